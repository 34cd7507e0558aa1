/*
 * Checks the stored login with the server and updates the locally saved username and token from
 * its answer. verifyAuthentication sends a login-required request with no fields of its own. The
 * finish handler retries a missing response through PlayerDatabaseUtils.retryRequest, then builds
 * an AuthenticationData from the response. A 401 resets the saved login to "Guest" with an empty
 * token and marks the result as failed. An empty error list saves the returned username and token
 * under "general_data". The callback receives an AuthenticationData along with the errors and
 * actions.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using UnityEngine;
using BestHTTP;

public static class VerifyAuthenticationAPI
{
    /// <summary>
    /// Obscured copy of the checked identity handed to the callback; in this file,
    /// authentication_failed becomes true only after a 401.
    /// </summary>
    public class AuthenticationData
    {
        public ObscuredString user_token;
        public ObscuredString username;
        public ObscuredString email;

        public ObscuredBool authentication_failed;

        public AuthenticationData() { }
        public AuthenticationData(VerifyAuthenticationResponseDataObject unobscured_data)
        {
            user_token = unobscured_data.user_token;
            username = unobscured_data.username;
            email = unobscured_data.email;
            authentication_failed = false;
        }

        /// <summary>
        /// This file calls it only with false, on network and server failures, so
        /// authentication_failed does not flag those cases; the error array does.
        /// </summary>
        public AuthenticationData(ObscuredBool the_authentication_failed)
        {
            authentication_failed = the_authentication_failed;
        }
    }

    public const string API_NAME = "VerifyAuthenticationAPI";
    public static ObscuredInt retry_count;

    /// <summary>
    /// Plain strings as JsonUtility parses them from the body; the AuthenticationData constructor
    /// copies them into obscured fields.
    /// </summary>
    [Serializable]
    public class VerifyAuthenticationResponseDataObject
    {
        public string user_token;
        public string username;
        public string email;
    }

    [Serializable]
    public class VerifyAuthenticationResponseObject : PlayerDatabaseUtils.ResponseObject
    {
        public VerifyAuthenticationResponseDataObject data;
    }

    public delegate void VerifyAuthenticationCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, AuthenticationData authentication_data);
    public delegate void VerifyAuthenticationRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, VerifyAuthenticationCallbackDelegate call_back);

    public static OnRequestFinishedDelegate Curry(VerifyAuthenticationRequestFinishedDelegate request_finished_function, VerifyAuthenticationCallbackDelegate call_back)
    {
        return (x, y) => { request_finished_function(x, y, call_back); };
    }

    public static void verifyAuthentication(VerifyAuthenticationCallbackDelegate call_back)
    {
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_function = Curry(verifyAuthentication_RequestFinished, call_back);
        PlayerDatabaseUtils.LoginRequiredHttpRequest verify_authentication_request 
            = new PlayerDatabaseUtils.LoginRequiredHttpRequest("/account_manager/login/verify_authentication/", HTTPMethods.Post, request_finished_function);
        verify_authentication_request.send();

    }

    private static void verifyAuthentication_RequestFinished(HTTPRequest request, HTTPResponse response, VerifyAuthenticationCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);

        if (response == null)//Probably "code":"ConnectionRefused"
        {
            if (PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count))
                return;
            else
            {
                call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[0] { }, new AuthenticationData(false));
                return;
            }
        }
        else if (response.StatusCode == 426)
        {
            return;
        }
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR)//Server-side issues
        {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0] { }, new AuthenticationData(false));
            return;
        }

        VerifyAuthenticationResponseObject responseData = JsonUtility.FromJson<VerifyAuthenticationResponseObject>(response.DataAsText);
        // Built before the status checks, so a 401 also passes through this constructor with
        // whatever data its body held.
        AuthenticationData authentication_data = new AuthenticationData(responseData.data);


        // Invalid token: the saved login falls back to "Guest" with an empty token, both stored
        // under "general_data".
        if (response.StatusCode == PlayerDatabaseUtils.StatusCodes.UNAUTHORIZED)//Invalid token
        {
            JSONNode username_json = PrefManager.createSimpleJSONNode("current_logged_in_username", "Guest");
            PrefManager.saveObjectToPrefs("current_logged_in_username", username_json, "general_data");
            Debug.Log(username_json);

            JSONNode user_token_json = PrefManager.createSimpleJSONNode("user_token", "");
            PrefManager.saveObjectToPrefs("user_token", user_token_json, "general_data");


            authentication_data.authentication_failed = true;
        }
        // This check does not exclude the 401 branch; when both run, these writes replace the
        // Guest reset.
        if (responseData.obscured_errors.Length == 0)
        {
            JSONNode username_json = PrefManager.createSimpleJSONNode("current_logged_in_username", authentication_data.username);
            PrefManager.saveObjectToPrefs("current_logged_in_username", username_json, "general_data");
            Debug.Log(username_json);

            JSONNode user_token_json = PrefManager.createSimpleJSONNode("user_token", authentication_data.user_token);
            PrefManager.saveObjectToPrefs("user_token", user_token_json, "general_data");

            OneAudienceUnity.instance.setEmailAddress(authentication_data.email);
        }

        // Reached on a 401 and on server-reported errors as well as on success.
        call_back(responseData.obscured_errors, responseData.obscured_actions, authentication_data);

    }


}
