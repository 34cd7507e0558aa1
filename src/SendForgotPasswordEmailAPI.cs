/*
 * Asks the server to email a password reset for a username, using a request that needs no login,
 * and passes the server's errors and actions to the caller. sendForgotPasswordEmail resets the
 * retry counter, curries the callback into the finish handler and sends the request. When no
 * response arrives, sendForgotPasswordEmail_RequestFinished retries until
 * PlayerDatabaseUtils.retryRequest returns false, then reports SERVER_IS_DOWN. It reports
 * SERVER_SIDE_ERROR for statuses at or above INTERNAL_SERVER_ERROR.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using UnityEngine;
using BestHTTP;

public static class SendForgotPasswordEmailAPI
{
    public const string API_NAME = "SendForgotPasswordEmailAPI";
    public static ObscuredInt retry_count;

    /// <summary>
    /// The server returns no payload for this call; only the base response's errors and actions are
    /// read.
    /// </summary>
    [Serializable]
    private class SendForgotPasswordEmailResponseDataObject
    {
    }

    [Serializable]
    private class SendForgotPasswordEmailResponseObject : PlayerDatabaseUtils.ResponseObject
    {
        public SendForgotPasswordEmailResponseDataObject data;
    }

    public delegate void SendForgotPasswordEmailCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);
    public delegate void SendForgotPasswordEmailRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, SendForgotPasswordEmailCallbackDelegate call_back);

    public static OnRequestFinishedDelegate Curry(SendForgotPasswordEmailRequestFinishedDelegate request_finished_function, SendForgotPasswordEmailCallbackDelegate call_back)
    {
        // The closure keeps call_back so that the library's two-argument finish handler can
        // forward it.
        return (x, y) => { request_finished_function(x, y, call_back); };
    }

    public static void sendForgotPasswordEmail(ObscuredString username, SendForgotPasswordEmailCallbackDelegate call_back)
    {
        // Each new request starts the static counter at zero; the finish handler passes it by ref
        // to retryRequest.
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_function = Curry(sendForgotPasswordEmail_RequestFinished, call_back);
        PlayerDatabaseUtils.LoginExemptHttpRequest send_forgot_password_email_request 
            = new PlayerDatabaseUtils.LoginExemptHttpRequest("/account_manager/no_login/send_forgot_password_email/", HTTPMethods.Post, request_finished_function);
        send_forgot_password_email_request.addField("username", username);
        send_forgot_password_email_request.send();

    }

    private static void sendForgotPasswordEmail_RequestFinished(HTTPRequest request, HTTPResponse response, SendForgotPasswordEmailCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);

        if (response == null)//Probably "code":"ConnectionRefused"
        {
            // When retryRequest returns true, this call returns without calling back; otherwise
            // the caller gets SERVER_IS_DOWN with no actions.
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
            // HTTP 426 (Upgrade Required) returns without invoking call_back.
            return;
        }
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR)//Server-side issues
        {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0] { });
            return;
        }

        // Statuses below the server-error range, including client errors, reach this parse.
        SendForgotPasswordEmailResponseObject responseData = JsonUtility.FromJson<SendForgotPasswordEmailResponseObject>(response.DataAsText);

        call_back(responseData.obscured_errors, responseData.obscured_actions);
    }
}
