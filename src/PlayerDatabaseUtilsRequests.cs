/*
 * Shared helpers for talking to the game's HTTP API and reporting results. Requests are built with
 * LoginExemptHttpRequest against the fixed base URL. onRequestFinished logs finished requests, and
 * retryRequest can resend them up to MAX_REQUEST_RETRIES times. Server JSON is read into the
 * serializable ResponseObject and ResponseError types, then turned into ObscuredResponseError and
 * ObscuredString arrays. getConcatenatedErrors and getConcatenatedActions join those arrays into
 * newline-separated text and log it. ObscuredResponseError also supplies ready-made error arrays
 * for client-side failures such as an unreachable server or offline play.
 */
using UnityEngine;
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;

public static partial class PlayerDatabaseUtils {
    public const string BASE_DATABASE_URL = "http://api.game-server.example";

    /// <summary>
    /// Unity rich-text color names that colorMessage uses for console output.
    /// </summary>
    public const string API_DEBUG_COLOR = "magenta";

    public const string API_ERROR_COLOR = "red";

    /// <summary>
    /// Upper bound on resends per request in retryRequest, not counting the first send.
    /// </summary>
    public const int MAX_REQUEST_RETRIES = 5;
    
    public class StatusCodes {
        public const int OK = 200;

        public const int BAD_REQUEST = 400;
        public const int UNAUTHORIZED = 401;
        public const int FORBIDDEN = 403;

        public const int INTERNAL_SERVER_ERROR = 500;
        public const int NOT_IMPLEMENTED = 501;
    }

    /// <summary>
    /// Wraps the message in Unity rich-text color tags, e.g. ("hi", "red") gives
    /// "&lt;color=red&gt;hi&lt;/color&gt;".
    /// </summary>
    public static ObscuredString colorMessage(ObscuredString message, ObscuredString color_name) {
        return (ObscuredString)"<color=" + color_name + ">" + message + "</color>";
    }
    
    /// <summary>
    /// Extension method giving whole seconds since the Unix epoch. Convert.ToInt64 rounds the
    /// fractional seconds to the nearest whole number, e.g. 90.4 s becomes 90.
    /// </summary>
    public static long toUnixTime(this System.DateTime datetime) {
        var timeSpan = (datetime - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc));
        return System.Convert.ToInt64(timeSpan.TotalSeconds);
    }

    /// <summary>
    /// Wraps a BestHTTP request whose URL is the base URL followed by url_suffix. The callback runs
    /// when BestHTTP finishes the request, and nothing is sent until send is called.
    /// </summary>
    public class LoginExemptHttpRequest {
        //declaring this here to make it easier to use.
        public HTTPRequest request;

        public LoginExemptHttpRequest(ObscuredString url_suffix, HTTPMethods http_method, OnRequestFinishedDelegate callback) {
            request = new HTTPRequest(new System.Uri(BASE_DATABASE_URL + url_suffix), http_method, callback);
        }

        /// <summary>
        /// Null values are skipped, so the field is left out of the form entirely rather than sent
        /// empty.
        /// </summary>
        public void addField(ObscuredString name, ObscuredString value) {
            if (value == null) {
                return;
            }

            request.AddField(name, value);
        }

        public void addField(ObscuredString name, ObscuredInt value) {
            if (value == null) {
                return;
            }

            // Form fields are text, so the integer is sent in its decimal string form.
            request.AddField(name, value.ToString());
        }

        public void send() {
            request.Send();
        }

        public void setHeader(ObscuredString header_name, ObscuredString header_value) {
            request.SetHeader(header_name, header_value);
        }
    }

    /// <summary>
    /// Pairs a message meant for the player with a more technical one that getConcatenatedErrors
    /// writes to the log.
    /// </summary>
    public class ObscuredResponseError {
        public ObscuredString user_error_message;
        public ObscuredString system_error_message;

        public ObscuredResponseError() {
        }

        public ObscuredResponseError(PlayerDatabaseUtils.ResponseError response_error) {
            user_error_message = response_error.user_error_message;
            system_error_message = response_error.system_error_message;
        }

        public ObscuredResponseError(ObscuredString the_user_error_message, ObscuredString the_system_error_message) {
            user_error_message = the_user_error_message;
            system_error_message = the_system_error_message;
        }

        /// <summary>
        /// Each of these properties builds a new one-element array on every read. Callers can pass
        /// it to the same error callbacks as a server response, and can change it without affecting
        /// later reads.
        /// </summary>
        public static PlayerDatabaseUtils.ObscuredResponseError[] SERVER_IS_DOWN {
            get {
                ObscuredResponseError o = new ObscuredResponseError(
                    "DEUL server is down. Please try again later. Press X to quit the game.",
                    "DEUL server is down."
                );

                return new ObscuredResponseError[] { o };
            }
        }

        public static PlayerDatabaseUtils.ObscuredResponseError[] SERVER_SIDE_ERROR {
            get {
                ObscuredResponseError o = new ObscuredResponseError(
                    "There was an error on the DEUL server. Please send a detailed description of what happened to support@game-studio.example.",
                    "There was an error on the DEUL server."
                );

                return new ObscuredResponseError[] { o };
            }
        }

        public static PlayerDatabaseUtils.ObscuredResponseError[] OTHER_ERROR {
            get {
                ObscuredResponseError o = new ObscuredResponseError(
                    "There was an error on the DEUL server. Please send a detailed description of what happened to support@game-studio.example.",
                    "There was an error on the DEUL server."
                );

                return new ObscuredResponseError[] { o };
            }
        }

        public static PlayerDatabaseUtils.ObscuredResponseError[] OFFLINE_ERROR {
            get {
                ObscuredResponseError o = new ObscuredResponseError(
                    "You are playing offline. Please connect to the internet and try again.",
                    "The game is using offline data, so no request was sent to the DEUL server."
                );

                return new ObscuredResponseError[] { o };
            }
        }

        public static PlayerDatabaseUtils.ObscuredResponseError[] FIRST_GAME_DATA_LOAD_ERROR {
            get {
                ObscuredResponseError o = new ObscuredResponseError(
                    "The game data could not be downloaded. Please connect to the internet and restart the game. Press X to quit the game.",
                    "The game data could not be downloaded and none is saved on this device."
                );

                return new ObscuredResponseError[] { o };
            }
        }
    }

    /// <summary>
    /// Serializable with public fields so Unity's JsonUtility can fill it from a response body;
    /// field names must match the JSON keys.
    /// </summary>
    [System.Serializable]
    public class ResponseObject {
        public ResponseError[] errors;
        public string[] actions;

        /// <summary>
        /// Returns an empty array instead of null when the response had no errors field. That lets
        /// callers test Length, as PlayerDatabase2's callbacks do.
        /// </summary>
        public ObscuredResponseError[] obscured_errors {
            get {
                if (errors == null) {
                    return new ObscuredResponseError[0];
                }

                ObscuredResponseError[] the_obscured_errors = new ObscuredResponseError[errors.Length];

                for (ObscuredInt i = 0; i < errors.Length; i++) {
                    the_obscured_errors[i] = new ObscuredResponseError(errors[i]);
                }

                return the_obscured_errors;
            }
        }

        /// <summary>
        /// Same null-to-empty rule as obscured_errors, copying each action into an ObscuredString.
        /// </summary>
        public ObscuredString[] obscured_actions {
            get {
                if (actions == null) {
                    return new ObscuredString[0];
                }

                ObscuredString[] the_obscured_actions = new ObscuredString[actions.Length];

                for (ObscuredInt i = 0; i < actions.Length; i++) {
                    the_obscured_actions[i] = actions[i];
                }

                return the_obscured_actions;
            }
        }
    }

    [System.Serializable]
    public class ResponseError {
        public string user_error_message;
        public string system_error_message;
    }

    public static ObscuredString getConcatenatedErrors(ObscuredResponseError[] errors) {
        return getConcatenatedErrors(errors, false);
    }

    /// <summary>
    /// Joins one message per error with newlines. It picks system messages when the flag is true
    /// and user messages otherwise. System messages are gathered and logged in both cases. An empty
    /// array returns an empty string and logs nothing.
    /// </summary>
    public static ObscuredString getConcatenatedErrors(ObscuredResponseError[] errors, ObscuredBool is_for_system_errors) { //false = user errors, true = system errors
        ObscuredString concatenated_errors = string.Empty;
        ObscuredString concatenated_system_errors = string.Empty;

        ObscuredInt i = 0;
        foreach (ObscuredResponseError error in errors) {
            if (i >= 1) {
                concatenated_errors += "\n";
                concatenated_system_errors += "\n";
            }

            if (is_for_system_errors) {
                concatenated_errors += (error.system_error_message);
            }
            else {
                concatenated_errors += (error.user_error_message);
            }
            
            concatenated_system_errors += (error.system_error_message);

            i++;
        }

        // Skips logging when the text is empty or a single newline character, which is what two
        // errors with empty system messages produce.
        if (concatenated_system_errors != "\n" && concatenated_system_errors != string.Empty) {
            Debug.Log(concatenated_system_errors + "\n");
        }

        return concatenated_errors;
    }

    /// <summary>
    /// Joins actions one per line and logs them, using the same emptiness check as
    /// getConcatenatedErrors.
    /// </summary>
    public static ObscuredString getConcatenatedActions(ObscuredString[] actions) {
        ObscuredString concatenated_actions = string.Empty;

        ObscuredInt i = 0;
        foreach (ObscuredString action in actions) {
            if (i >= 1) {
                concatenated_actions += "\n";
            }

            concatenated_actions += action;

            i++;
        }

        if (concatenated_actions != "\n" && concatenated_actions != string.Empty) {
            Debug.Log(concatenated_actions + "\n");
        }

        return concatenated_actions;
    }

    /// <summary>
    /// Logs the outcome of a finished request under api_name. It logs a timeout notice if needed.
    /// With no response, it logs the exception or the request state; otherwise it logs the status
    /// code and body, colored red for any status other than 200.
    /// </summary>
    public static void onRequestFinished(HTTPRequest request, HTTPResponse response, ObscuredString api_name) {
        Debug.Log(colorMessage(api_name + " was called!", API_DEBUG_COLOR));

        // A timeout is only logged here; the null-response check below still runs.
        if (request.State == HTTPRequestStates.ConnectionTimedOut) {
            Debug.Log(colorMessage("Connection to server timed out", API_ERROR_COLOR));
        }

        if (response == null) {
            Debug.Log(colorMessage(request.Exception != null ? request.Exception.ToString() : request.State.ToString(), API_ERROR_COLOR));
            return;
        }

        ObscuredString status_code_message = response.StatusCode + " - Request Finished! Text received: ";
        ObscuredString response_body = response.DataAsText;

        if (response.StatusCode != StatusCodes.OK) {
            status_code_message = colorMessage(status_code_message, API_ERROR_COLOR);
        }

        Debug.Log(status_code_message + response_body);
    }
    
    /// <summary>
    /// Resends the same request and returns true while retry_count is under MAX_REQUEST_RETRIES.
    /// The caller owns the counter through ref. Starting from 0, counts 0 to 4 each trigger a
    /// resend, so a request is sent at most six times in all; the call that sees 5 returns false.
    /// </summary>
    public static ObscuredBool retryRequest(HTTPRequest request, ObscuredString api_name, ref ObscuredInt retry_count) {
        if (retry_count < MAX_REQUEST_RETRIES) {
            retry_count++;

            Debug.Log("Retrying " + api_name + ": " + retry_count);
            request.Send();

            return true;
        }
        
        return false;
    }
}
