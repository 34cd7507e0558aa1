/*
 * Sends one POST, which needs no login, to announce that the current player's save test has
 * started, along with the UTC start time. The finish handler is curried with the caller's
 * callback. It sorts the response into errors, actions and the test id. A request that gets no
 * response is retried through PlayerDatabaseUtils.retryRequest.
 */
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

/// <summary>
/// Registers the start of a save test for the current player; the test id it returns is what
/// StressTestSaveEndAPI reports against. The sibling of StressTestLoadStartAPI.
/// </summary>
public static class StressTestSaveStartAPI {

    public const string API_NAME = "StressTestSaveStartAPI";

    public static ObscuredInt retry_count;

    public delegate void StressTestSaveStartRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, StressTestSaveStartCallbackDelegate call_back);

    /// <summary>
    /// Binds call_back into BestHTTP's two-argument finish handler, so the static handler below
    /// receives the caller's callback.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(StressTestSaveStartRequestFinishedDelegate request_finished_function, StressTestSaveStartCallbackDelegate call_back) {
        return (x, y) => request_finished_function(x, y, call_back);
    }

    /// <summary>
    /// JsonUtility maps fields by name, so these field names must match the response's JSON keys.
    /// </summary>
    [Serializable]
    private class StressTestSaveStartResponseDataObject {
        public int stress_test_id;
    }

    [Serializable]
    private class StressTestSaveStartResponseObject : PlayerDatabaseUtils.ResponseObject {
        public StressTestSaveStartResponseDataObject data;
    }


    public delegate void StressTestSaveStartCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, ObscuredInt stress_test_id);

    public static void stressTestSaveStart(StressTestSaveStartCallbackDelegate call_back) {
        // Reset on every call so that retries counted through the ref start again from zero.
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_delegate = Curry(stressTestSaveStart_RequestFinished, call_back);

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/stress_test_manager/no_login/stress_test_save_start/", HTTPMethods.Post, request_finished_delegate);
        request.addField("username", PlayerDatabase2.username);
        request.addField("test_start_datetime", PlayerDatabaseUtils.toUnixTime(DateTime.UtcNow).ToString());
        request.addField("package", "<PACKAGE_SECRET>");
        request.send();
    }

    static StressTestSaveStartRequestFinishedDelegate stressTestSaveStart_RequestFinished = delegate (HTTPRequest request, HTTPResponse response, StressTestSaveStartCallbackDelegate call_back) {

        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        if (response == null) {
            // When retryRequest returns true the request has been handed on for another try, so
            // the callback is left to that attempt.
            if ((bool)PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) return;
            // Every failure path reports an id of 0, which PlayerDatabase2 treats as "no test".
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[0], 0);
            return;
        }
        // Any status at or above INTERNAL_SERVER_ERROR counts as a server-side error; any other
        // status that is not OK reports OTHER_ERROR.
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) { call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0], 0); return; }
        if (response.StatusCode != PlayerDatabaseUtils.StatusCodes.OK) { call_back(PlayerDatabaseUtils.ObscuredResponseError.OTHER_ERROR, new ObscuredString[0], 0); return; }
        // Only an OK body is parsed, and its errors and actions are passed on with the id.
        StressTestSaveStartResponseObject response_object = JsonUtility.FromJson<StressTestSaveStartResponseObject>(response.DataAsText);
        Debug.Log(response_object.data.stress_test_id);
        call_back(response_object.obscured_errors, response_object.obscured_actions, response_object.data.stress_test_id);
    };
}
