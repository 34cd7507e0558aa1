/*
 * Asks the server to start a stress test load phase for the current username, stamped with the
 * current UTC Unix time, and returns the id the server assigns along with error and action lists.
 * stressTestLoadStart resets the shared retry counter, binds the caller's callback through Curry,
 * and sends a login-exempt POST. The finished handler retries or reports failures with an id of 0.
 * On OK it parses the body into a subclass of ResponseObject that adds a data member holding the
 * id.
 */
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public static class StressTestLoadStartAPI {

    public const string API_NAME = "StressTestLoadStartAPI";

    /// <summary>
    /// Shared by every call of this class and passed by ref to retryRequest, which updates it
    /// across attempts.
    /// </summary>
    public static ObscuredInt retry_count;

    public delegate void StressTestLoadStartRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, StressTestLoadStartCallbackDelegate call_back);

    /// <summary>
    /// Captures call_back in a closure so the request's two-argument completion delegate can still
    /// reach the caller.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(StressTestLoadStartRequestFinishedDelegate request_finished_function, StressTestLoadStartCallbackDelegate call_back) {
        return (x, y) => request_finished_function(x, y, call_back);
    }

    [Serializable]
    private class StressTestLoadStartResponseDataObject {
        public int stress_test_id;
    }

    [Serializable]
    private class StressTestLoadStartResponseObject : PlayerDatabaseUtils.ResponseObject {
        public StressTestLoadStartResponseDataObject data;
    }


    public delegate void StressTestLoadStartCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, ObscuredInt stress_test_id);

    public static void stressTestLoadStart(StressTestLoadStartCallbackDelegate call_back) {
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_delegate = Curry(stressTestLoadStart_RequestFinished, call_back);

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/stress_test_manager/no_login/stress_test_load_start/", HTTPMethods.Post, request_finished_delegate);
        request.addField("username", PlayerDatabase2.username);
        request.addField("test_start_datetime", PlayerDatabaseUtils.toUnixTime(DateTime.UtcNow).ToString());
        request.addField("package", "<PACKAGE_SECRET>");
        request.send();
    }

    static StressTestLoadStartRequestFinishedDelegate stressTestLoadStart_RequestFinished = delegate (HTTPRequest request, HTTPResponse response, StressTestLoadStartCallbackDelegate call_back) {

        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        if (response == null) {
            if ((bool)PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) return;
            // Each failure path passes 0 as the id, so callers should check errors before using
            // stress_test_id.
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[0], 0);
            return;
        }
        // For example, a 503 reply hits this branch, while a 404 skips it and is caught by the OK
        // check below.
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) { call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0], 0); return; }
        if (response.StatusCode != PlayerDatabaseUtils.StatusCodes.OK) { call_back(PlayerDatabaseUtils.ObscuredResponseError.OTHER_ERROR, new ObscuredString[0], 0); return; }
        StressTestLoadStartResponseObject response_object = JsonUtility.FromJson<StressTestLoadStartResponseObject>(response.DataAsText);
        // Reads data directly, so a reply that parses without a data object would fail here before
        // the callback runs.
        Debug.Log(response_object.data.stress_test_id);
        call_back(response_object.obscured_errors, response_object.obscured_actions, response_object.data.stress_test_id);
    };
}
