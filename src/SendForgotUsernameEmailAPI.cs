/*
 * Asks the server to email the username tied to an email address, using a request that needs no
 * login. sendForgotUsernameEmail zeroes the static retry counter, wraps the callback with Curry
 * and sends the "email" field. A missing response is retried through
 * PlayerDatabaseUtils.retryRequest, and the finish handler reports SERVER_IS_DOWN once that call
 * returns false. Statuses at or above INTERNAL_SERVER_ERROR give SERVER_SIDE_ERROR; any other
 * response passes on the server's own errors and actions.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using UnityEngine;
using BestHTTP;

public static class SendForgotUsernameEmailAPI
{
    public const string API_NAME = "SendForgotUsernameEmailAPI";
    public static ObscuredInt retry_count;

    /// <summary>
    /// Empty payload: success or failure is carried only by the errors and actions of the base
    /// response.
    /// </summary>
    [Serializable]
    private class SendForgotUsernameEmailResponseDataObject
    {
    }

    [Serializable]
    private class SendForgotUsernameEmailResponseObject : PlayerDatabaseUtils.ResponseObject
    {
        public SendForgotUsernameEmailResponseDataObject data;
    }

    public delegate void SendForgotUsernameEmailCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);
    public delegate void SendForgotUsernameEmailRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, SendForgotUsernameEmailCallbackDelegate call_back);

    public static OnRequestFinishedDelegate Curry(SendForgotUsernameEmailRequestFinishedDelegate request_finished_function, SendForgotUsernameEmailCallbackDelegate call_back)
    {
        // Captures call_back so that the handler, invoked with only request and response, can
        // still reach the caller.
        return (x, y) => { request_finished_function(x, y, call_back); };
    }

    public static void sendForgotUsernameEmail(ObscuredString email, SendForgotUsernameEmailCallbackDelegate call_back)
    {
        // Zeroed so that the count retryRequest sees by ref starts fresh for each new send.
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_function = Curry(sendForgotUsernameEmail_RequestFinished, call_back);
        PlayerDatabaseUtils.LoginExemptHttpRequest send_forgot_username_email_request
            = new PlayerDatabaseUtils.LoginExemptHttpRequest("/account_manager/no_login/send_forgot_username_email/", HTTPMethods.Post, request_finished_function);
        send_forgot_username_email_request.addField("email", email);
        send_forgot_username_email_request.send();

    }

    private static void sendForgotUsernameEmail_RequestFinished(HTTPRequest request, HTTPResponse response, SendForgotUsernameEmailCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);

        if (response == null)//Probably "code":"ConnectionRefused"
        {
            // As long as retryRequest returns true, nothing is reported yet.
            if (PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count))
                return;
            else
            {
                call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN, new ObscuredString[0] { });
                return;
            }
        }
        else if (response.StatusCode == 426)
        {
            // A 426 status stops here, and call_back is not invoked.
            return;
        }
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR)//Server-side issues
        {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0] { });
            return;
        }

        // Any status below the server-error range, 4xx included, is parsed as a normal response
        // body.
        SendForgotUsernameEmailResponseObject responseData = JsonUtility.FromJson<SendForgotUsernameEmailResponseObject>(response.DataAsText);

        call_back(responseData.obscured_errors,responseData.obscured_actions);
    }
}
