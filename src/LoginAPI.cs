/*
 * Signs a player in. login resets the shared retry counter and posts the username and password to
 * the no-login token endpoint. The curried handler retries or reports SERVER_IS_DOWN when there is
 * no response, stops silently on 426, and reports SERVER_SIDE_ERROR on server errors; otherwise it
 * parses the reply into LoginData. Only a reply with no errors causes it to store the username and
 * user token in the general_data prefs, set Account.username, flush ObscuredPrefs and pass the
 * email on. call_back receives the parsed data either way.
 */
using UnityEngine;
using BestHTTP;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

using SimpleJSON;


public static class LoginAPI {
	public const string API_NAME = "LoginAPI";
    /// <summary>
    /// Shared across login calls: it is reset per call and passed by reference to retryRequest.
    /// </summary>
    public static ObscuredInt retry_count = 0;


    public delegate void LoginCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, LoginData login_data);
    public delegate void LoginRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, LoginCallbackDelegate call_back);
    public static OnRequestFinishedDelegate Curry(LoginRequestFinishedDelegate request_finished_function, LoginCallbackDelegate call_back) {
		return (HTTPRequest x, HTTPResponse y)	=>	request_finished_function(x, y, call_back);
	}

    public static void login(ObscuredString username, ObscuredString password, LoginCallbackDelegate call_back) {
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_callback = Curry(login_RequestFinished, call_back);

        var request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/account_manager/no_login/fetch_user_token/", HTTPMethods.Post, request_finished_callback);
        request.addField("username", username);
        request.addField("password", password);
        request.send();
    }

    [Serializable] private class LoginResponseObject : PlayerDatabaseUtils.ResponseObject {
        public LoginResponseDataObject data;
    }
    [Serializable] public class LoginResponseDataObject {
        public string user_token;
        public string username;
        public string email;
    }

    public class LoginData {
        public ObscuredString user_token;
        public ObscuredString username;
        public ObscuredString email;
        public LoginData() {

        }

        /// <summary>
        /// Copies the reply's strings straight into ObscuredString fields, with no cleaning step.
        /// </summary>
        public LoginData(LoginResponseDataObject unobscured_data) {
            user_token = unobscured_data.user_token;
            username = unobscured_data.username;
            email = unobscured_data.email;
        }   
    }

    private static void login_RequestFinished(HTTPRequest request, HTTPResponse response, LoginCallbackDelegate call_back) {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);

        if (response == null) {
            // If retryRequest returns true, the handler ends here without calling call_back.
            var retried = PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count);
            if (retried)
                return;

            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[] { }, null);
            return;
        }
        else if (response.StatusCode == 426)
            return;
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[] { }, null);
            return;
        }

        var response_object = JsonUtility.FromJson<LoginResponseObject>(response.DataAsText);
        // Built before the error check, so call_back gets this object even for a failed login.
        var login_data = new LoginData(response_object.data);

        if (response_object.obscured_errors.Length == 0) {
            SimpleJSON.JSONNode node = PrefManager.createSimpleJSONNode("current_logged_in_username", login_data.username);
            PrefManager.saveObjectToPrefs("current_logged_in_username", node, "general_data");
            Debug.Log(node);
            Debug.Log("Logging in as " + login_data.username);

            // This in-memory name is what FetchAllAccountDataAPI matches against when it picks the
            // local account record.
            Account.username = login_data.username;

            node = PrefManager.createSimpleJSONNode("user_token", login_data.user_token);
            PrefManager.saveObjectToPrefs("user_token", node, "general_data");

            Debug.Log("user_token saved to prefs");

            // Reads the token back only to log whether it is present; the node is not used
            // further.
            node = PrefManager.getObjectFromPrefs("user_token", "general_data");
            Debug.Log(node != null ? "user_token present in prefs" : "user_token missing from prefs");

            // Writes the pending ObscuredPrefs changes, including the two entries above, to
            // storage straight away.
            ObscuredPrefs.Save();


            OneAudienceUnity.instance.setEmailAddress(login_data.email);
        }
		call_back(response_object.obscured_errors, response_object.obscured_actions, login_data);
    }
}
