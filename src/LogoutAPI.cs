/*
 * Signs the player out on both sides. logout resets the shared retry counter and posts to the
 * login-required destroy-token endpoint with no fields. The handler first stores local progress
 * and guest state. It then retries or reports SERVER_IS_DOWN when there is no response, stops
 * silently on 426, or reports SERVER_SIDE_ERROR on server errors; otherwise it passes the reply's
 * errors and actions on.
 */
using UnityEngine;
using BestHTTP;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

using SimpleJSON;


/// <summary>
/// Sign-out: saves progress locally, stores "Guest" as the username and clears the stored token,
/// then tells the server to drop the token.
/// </summary>
public static class LogoutAPI {
	public const string API_NAME = "LogoutAPI";
    public static ObscuredInt retry_count = 0;


    /// <summary>
    /// Unlike the other API callbacks, this one takes no data argument; the reply's data object is
    /// empty.
    /// </summary>
    public delegate void LogoutCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);
    public delegate void LogoutRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, LogoutCallbackDelegate call_back);
    public static OnRequestFinishedDelegate Curry(LogoutRequestFinishedDelegate request_finished_function, LogoutCallbackDelegate call_back) {
		return (HTTPRequest x, HTTPResponse y)	=>	request_finished_function(x, y, call_back);
	}

    public static void logout(LogoutCallbackDelegate call_back) {
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_callback = Curry(logout_RequestFinished, call_back);

        var request = new PlayerDatabaseUtils.LoginRequiredHttpRequest("/account_manager/login/destroy_user_token/", HTTPMethods.Post, request_finished_callback);
        request.send();
    }

    [Serializable] private class LogoutResponseObject : PlayerDatabaseUtils.ResponseObject {
        public LogoutResponseDataObject data;
    }
    /// <summary>
    /// Empty: the reply's data field holds nothing that this code reads.
    /// </summary>
    [Serializable] private class LogoutResponseDataObject {
    }


    private static void logout_RequestFinished(HTTPRequest request, HTTPResponse response, LogoutCallbackDelegate call_back) {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        // Progress is saved, the username set to "Guest" and the token cleared before the status
        // checks, so this happens on every outcome, including 426 and server errors.
        SaveAllAccountDataAPI.saveAllAccountDataToPrefs(PlayerDatabase.getAllAccountData());

        JSONNode username_json = PrefManager.createSimpleJSONNode("current_logged_in_username", "Guest");
        PrefManager.saveObjectToPrefs("current_logged_in_username", username_json, "general_data");

        // Only the prefs change here; Account.username in memory is not set by this handler.
        SimpleJSON.JSONNode node = PrefManager.createSimpleJSONNode("user_token", string.Empty);
        PrefManager.saveObjectToPrefs("user_token", node, "general_data");

        if (response == null) {
            var retried = PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count);
            if (retried)
                return;
            // Reached only when retryRequest returns false; the local sign-out above has already
            // happened by this point.
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[] { });
            return;
        }
        else if (response.StatusCode == 426)
            return;
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[] { });
            return;
        }

        var response_object = JsonUtility.FromJson<LogoutResponseObject>(response.DataAsText);

        // Any status below INTERNAL_SERVER_ERROR other than 426 reaches this parse, and its errors
        // and actions go to the caller unchanged.
        call_back(response_object.obscured_errors, response_object.obscured_actions);
    }
}
