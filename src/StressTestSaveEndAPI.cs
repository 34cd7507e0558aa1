/*
 * Marks a stress test's save phase as ended by posting the test id and the current UTC time as
 * Unix time. The request is sent login-exempt, and the reply comes back to the caller as error and
 * action lists. stressTestSaveEnd resets the shared retry counter, binds the caller's callback to
 * the static finished handler with Curry, and sends the request. When it completes, the handler
 * retries a null response or reports an error code, and otherwise parses the JSON body.
 */
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public static class StressTestSaveEndAPI {

    public const string API_NAME = "StressTestSaveEndAPI";

    /// <summary>
    /// One static counter for every call of this class, reset per request and updated by
    /// retryRequest through ref.
    /// </summary>
    public static ObscuredInt retry_count;

    public delegate void StressTestSaveEndRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, StressTestSaveEndCallbackDelegate call_back);

    /// <summary>
    /// Closes over call_back so the shared static handler can serve many requests, each with its
    /// own caller.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(StressTestSaveEndRequestFinishedDelegate request_finished_function, StressTestSaveEndCallbackDelegate call_back) {
        return (x, y) => request_finished_function(x, y, call_back);
    }

    public delegate void StressTestSaveEndCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);

    public static void stressTestSaveEnd(ObscuredInt stress_test_id, StressTestSaveEndCallbackDelegate call_back) {
        // Starts each request with a fresh retry budget.
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_delegate = Curry(stressTestSaveEnd_RequestFinished, call_back);

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/stress_test_manager/no_login/stress_test_save_end/", HTTPMethods.Post, request_finished_delegate);
        request.addField("id", stress_test_id);
        request.addField("test_end_datetime", PlayerDatabaseUtils.toUnixTime(DateTime.UtcNow).ToString());
        request.addField("package", string.Empty);
        request.send();
    }

    static StressTestSaveEndRequestFinishedDelegate stressTestSaveEnd_RequestFinished = delegate (HTTPRequest request, HTTPResponse response, StressTestSaveEndCallbackDelegate call_back) {

        // Runs on every completion, including a null response, before any outcome is chosen.
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        if (response == null) {
            // A true result means the handler leaves without calling call_back; otherwise the
            // caller gets SERVER_IS_DOWN and no actions.
            if ((bool)PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) return;
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[0]);
            return;
        }
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) { call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0]); return; }
        // Reached only below INTERNAL_SERVER_ERROR, so this catches non-OK codes such as 404 as
        // OTHER_ERROR.
        if (response.StatusCode != PlayerDatabaseUtils.StatusCodes.OK) { call_back(PlayerDatabaseUtils.ObscuredResponseError.OTHER_ERROR, new ObscuredString[0]); return; }
        PlayerDatabaseUtils.ResponseObject response_object = JsonUtility.FromJson<PlayerDatabaseUtils.ResponseObject>(response.DataAsText);
        call_back(response_object.obscured_errors, response_object.obscured_actions);
    };
}
