/*
 * Sends a username change to the server without a login session and reports the result through a
 * callback supplied by the caller. changeUsername builds and posts the request. Curry binds the
 * callback into the two-argument handler that the HTTP library expects.
 * changeUsername_RequestFinished turns the response, or the lack of one, into an error array and
 * an action array.
 */
using System;

using BestHTTP;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

public static class ChangeUsernameAPI {
    public const string API_NAME = "ChangeUsernameAPI";

    public delegate void ChangeUsernameRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, ChangeUsernameCallbackDelegate call_back);
    public delegate void ChangeUsernameCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);

    /// <summary>
    /// This counter is shared by every username change. It is reset when a change starts and is
    /// passed by reference to the retry helper.
    /// </summary>
    public static ObscuredInt retry_count;

    /// <summary>
    /// Wraps the three-argument handler in a closure that captures call_back, so the library can
    /// call it with only the request and the response.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(ChangeUsernameRequestFinishedDelegate request_finished_function, ChangeUsernameCallbackDelegate call_back) {
        return delegate (HTTPRequest x, HTTPResponse y) {
            request_finished_function(x, y, call_back);
        };
    }

    public static void changeUsername(ObscuredString old_username, ObscuredString new_username, ObscuredString password, ChangeUsernameCallbackDelegate call_back) {
        retry_count = 0;

        OnRequestFinishedDelegate changeUsername_RequestFinished_function = Curry(changeUsername_RequestFinished, call_back);

        // Call the API
        PlayerDatabaseUtils.LoginExemptHttpRequest the_request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/account_manager/no_login/change_username/", HTTPMethods.Post, changeUsername_RequestFinished_function);

        the_request.addField("old_username", old_username);
        the_request.addField("new_username", new_username);
        the_request.addField("password", password);

        the_request.send();
    }

    private static void changeUsername_RequestFinished(HTTPRequest request, HTTPResponse response, ChangeUsernameCallbackDelegate call_back) {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        // A null response means no reply arrived. If the retry helper resends the request, this
        // handler returns and the callback waits for the resent request to finish.
        if (response == null) {
            if (PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) {
                return;
            }

            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[] { });
            return;
        }

        // A 426 status ends handling here without calling the callback.
        if (response.StatusCode == 426) {
            return;
        }

        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[] { });
            return;
        }

        // Any status below the server-error threshold, client errors included, is parsed as JSON.
        // Its errors and actions go to the callback unchanged.
        ChangeUsernameResponseObject the_whole_response = JsonUtility.FromJson<ChangeUsernameResponseObject>(response.DataAsText);
        call_back(the_whole_response.obscured_errors, the_whole_response.obscured_actions);
    }

    [Serializable]
    private class ChangeUsernameResponseObject : PlayerDatabaseUtils.ResponseObject {
        public ChangeUsernameResponseDataObject data;
    }

    [Serializable]
    private class ChangeUsernameResponseDataObject {
        // Currently no data in return!
    }
}
