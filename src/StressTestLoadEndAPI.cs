/*
 * Sends a login-exempt POST that marks a stress test's load phase as ended, carrying the test id
 * and the current UTC time as Unix time, and hands the reply to the caller as error and action
 * lists. stressTestLoadEnd resets the shared retry counter and binds the caller's callback into
 * the static finished handler through Curry. When the request completes, a null response goes to
 * retryRequest, and a real response is sorted by status code before its JSON body is parsed.
 */
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public static class StressTestLoadEndAPI {

    public const string API_NAME = "StressTestLoadEndAPI";

    /// <summary>
    /// Static, so one counter serves every call of this class; passed by ref so retryRequest can
    /// update it across attempts.
    /// </summary>
    public static ObscuredInt retry_count;

    public delegate void StressTestLoadEndRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, StressTestLoadEndCallbackDelegate call_back);

    /// <summary>
    /// Adapts the three-argument handler to the two-argument delegate the request expects by
    /// capturing call_back in a closure, so each request reaches its own caller.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(StressTestLoadEndRequestFinishedDelegate request_finished_function, StressTestLoadEndCallbackDelegate call_back) {
        return (x, y) => request_finished_function(x, y, call_back);
    }

    public delegate void StressTestLoadEndCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);

    public static void stressTestLoadEnd(ObscuredInt stress_test_id, StressTestLoadEndCallbackDelegate call_back) {
        // Resets the counter before a new request so earlier failures don't use up its retries.
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_delegate = Curry(stressTestLoadEnd_RequestFinished, call_back);

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/stress_test_manager/no_login/stress_test_load_end/", HTTPMethods.Post, request_finished_delegate);
        request.addField("id", stress_test_id);
        request.addField("test_end_datetime", PlayerDatabaseUtils.toUnixTime(DateTime.UtcNow).ToString());
        request.addField("package", string.Empty);
        request.send();
    }

    static StressTestLoadEndRequestFinishedDelegate stressTestLoadEnd_RequestFinished = delegate (HTTPRequest request, HTTPResponse response, StressTestLoadEndCallbackDelegate call_back) {

        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        if (response == null) {
            // When retryRequest yields true, the handler returns without calling call_back.
            if ((bool)PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) return;
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[0]);
            return;
        }
        // The server-error check comes first, so any code at or above INTERNAL_SERVER_ERROR maps
        // to SERVER_SIDE_ERROR, and only lower codes other than OK fall through to OTHER_ERROR.
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) { call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0]); return; }
        if (response.StatusCode != PlayerDatabaseUtils.StatusCodes.OK) { call_back(PlayerDatabaseUtils.ObscuredResponseError.OTHER_ERROR, new ObscuredString[0]); return; }
        PlayerDatabaseUtils.ResponseObject response_object = JsonUtility.FromJson<PlayerDatabaseUtils.ResponseObject>(response.DataAsText);
        call_back(response_object.obscured_errors, response_object.obscured_actions);
    };
}
