/*
 * Registers a new account. createAccount resets the shared retry counter, posts the name,
 * username, email and password fields to the no-login create endpoint, and passes the email to
 * OneAudienceUnity right after sending, without waiting for the reply. BestHTTP then calls a
 * curried handler. It may retry, report SERVER_IS_DOWN or SERVER_SIDE_ERROR, or stop silently on
 * 426; otherwise it parses the JSON reply into errors, actions and a CreateAccountData for the
 * caller.
 */
using UnityEngine;
using BestHTTP;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

using SimpleJSON;


public static class CreateAccountAPI {
	public const string API_NAME = "CreateAccountAPI";
    /// <summary>
    /// Shared by every createAccount call: it is zeroed at the start of each one and passed by
    /// reference to retryRequest, which can update it between resends.
    /// </summary>
    public static ObscuredInt retry_count = 0;


    public delegate void CreateAccountCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, CreateAccountData create_account_data);
    public delegate void CreateAccountRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, CreateAccountCallbackDelegate call_back);
    /// <summary>
    /// Binds call_back as the third argument, which gives the two-argument
    /// OnRequestFinishedDelegate shape that the request constructor takes.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(CreateAccountRequestFinishedDelegate request_finished_function, CreateAccountCallbackDelegate call_back) {
		return (HTTPRequest x, HTTPResponse y)	=>	request_finished_function(x, y, call_back);
	}

    public static void createAccount(ObscuredString first_name, ObscuredString last_name, ObscuredString username, ObscuredString email, ObscuredString password, CreateAccountCallbackDelegate call_back) {
        retry_count = 0;
        OnRequestFinishedDelegate request_finished_callback = Curry(createAccount_RequestFinished, call_back);
        var request = new PlayerDatabaseUtils.LoginExemptHttpRequest("/account_manager/no_login/create_account/", HTTPMethods.Post, request_finished_callback);
	    request.addField("username", username);
        request.addField("password", password);

        request.addField("first_name", first_name);
        request.addField("last_name", last_name);
        request.addField("email", email);

        request.send();
        OneAudienceUnity.instance.setEmailAddress(email);
    }

    [Serializable] private class CreateAccountResponseObject : PlayerDatabaseUtils.ResponseObject {
        public CreateAccountResponseDataObject data;
    }
    [Serializable] public class CreateAccountResponseDataObject {
        public string username;
        public string password;
    }

    public class CreateAccountData {
        public ObscuredString username;
        public ObscuredString password;

        public CreateAccountData() {

        }

        /// <summary>
        /// Runs each string from the parsed reply through cleanString before storing it as an
        /// ObscuredString; LoginData has no such cleaning step.
        /// </summary>
        public CreateAccountData(CreateAccountResponseDataObject unobscured_data) {
            username = PlayerDatabaseUtils.cleanString(unobscured_data.username);
            password = PlayerDatabaseUtils.cleanString(unobscured_data.password);
        }
    }

    private static void createAccount_RequestFinished(HTTPRequest request, HTTPResponse response, CreateAccountCallbackDelegate call_back) {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);

        if (response == null) {
            var retried = PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count);
            if (retried)
                return;

            // Reached only when retryRequest returns false; the caller gets the SERVER_IS_DOWN
            // errors, no actions and null data.
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[] { }, null);
            return;
        }
        else if (response.StatusCode == 426)
            return;
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[] { }, null);
            return;
        }

        var response_object = JsonUtility.FromJson<CreateAccountResponseObject>(response.DataAsText);

        // Any status below INTERNAL_SERVER_ERROR other than 426 ends up here. The data object is
        // built even when the reply carries errors, so the caller receives it alongside them.
        call_back(response_object.obscured_errors, response_object.obscured_actions, new CreateAccountData(response_object.data));
    }
}
