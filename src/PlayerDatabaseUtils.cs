using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;

public static partial class PlayerDatabaseUtils {
    /// <summary>
    /// Set to false while a screen of its own (e.g. the loot crate) covers the saves; enableRequestUI
    /// shows nothing until it is set back to true.
    /// </summary>
    public static ObscuredBool should_show_save_ui = true;

    /// <summary>
    /// A LoginExemptHttpRequest that also carries Account.user_token, sent as the header
    /// "Authorization: Token (user_token)" and read once, when the request is built.
    /// </summary>
    public class LoginRequiredHttpRequest : LoginExemptHttpRequest {
        public LoginRequiredHttpRequest(ObscuredString url_suffix, HTTPMethods http_method, OnRequestFinishedDelegate callback)
            : base(url_suffix, http_method, callback) {
            setHeader("Authorization", "Token " + Account.user_token);
        }
    }

    /// <summary>
    /// Turns a display or object name into the key of its resources and definitions: "Sandy Eagle"
    /// and "SandyEagle(Clone)" both give "SandyEagle".
    /// </summary>
    public static ObscuredString cleanString(ObscuredString the_string) {
        return cleanString(the_string, true, true);
    }

    public static ObscuredString cleanString(ObscuredString the_string, ObscuredBool should_remove_clone_suffix, ObscuredBool should_remove_spaces) {
        if (the_string == null) {
            return null;
        }

        string clean_string = the_string;

        if (should_remove_clone_suffix) {
            clean_string = clean_string.Replace("(Clone)", string.Empty);
        }

        if (should_remove_spaces) {
            StringBuilder string_builder = new StringBuilder(clean_string.Length);

            foreach (char character in clean_string) {
                if (!char.IsWhiteSpace(character)) {
                    string_builder.Append(character);
                }
            }

            clean_string = string_builder.ToString();
        }

        return clean_string;
    }

    /// <summary>
    /// Puts the spaces back into a cleaned name: one before each capital that follows a letter or
    /// digit and one before digits that follow a lower-case letter, so "CountrysideDay" gives
    /// "Countryside Day", "Clock24" gives "Clock 24" and "SL-58" gives "S L-58".
    /// </summary>
    public static ObscuredString decleanString(ObscuredString the_string) {
        if (the_string == null) {
            return null;
        }

        string clean_string = the_string;
        StringBuilder string_builder = new StringBuilder(clean_string.Length * 2);

        for (int i = 0; i < clean_string.Length; i++) {
            char character = clean_string[i];

            if (i > 0) {
                char previous_character = clean_string[i - 1];

                if ((char.IsUpper(character) && char.IsLetterOrDigit(previous_character))
                    || (char.IsDigit(character) && char.IsLower(previous_character))) {
                    string_builder.Append(' ');
                }
            }

            string_builder.Append(character);
        }

        return string_builder.ToString();
    }

    /// <summary>
    /// The local (prefs) counterpart of onRequestFinished: there is no response, only the log line.
    /// </summary>
    public static void onRequestFinished_Prefs(ObscuredString api_name) {
        Debug.Log(colorMessage(api_name + " was called! (prefs)", API_DEBUG_COLOR));
    }

    /// <summary>
    /// Shows the busy overlay; request_name only labels the log line.
    /// </summary>
    public static void enableRequestUI(ObscuredString request_name) {
        if (!should_show_save_ui) {
            Debug.Log(colorMessage("Request UI not shown for " + request_name, API_DEBUG_COLOR));
            return;
        }

        Debug.Log(colorMessage("Request UI enabled by " + request_name, API_DEBUG_COLOR));

        if (PlayerDatabaseRequestUI.instance != null) {
            PlayerDatabaseRequestUI.instance.startAnimation();
        }
    }

    public static void disableRequestUI(ObscuredString request_name) {
        Debug.Log(colorMessage("Request UI disabled by " + request_name, API_DEBUG_COLOR));

        if (PlayerDatabaseRequestUI.instance != null) {
            PlayerDatabaseRequestUI.instance.finishAnimation();
        }
    }

    public static DateTime convertUnixTimeStampToDateTime(long unix_timestamp) {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unix_timestamp);
    }

    /// <summary>
    /// Game mode names as the server sends them, e.g. "Junk Shooting", to GameModeType members.
    /// </summary>
    public static List<GameMode.GameModeType> convertGameModeNameToTypes(List<ObscuredString> game_mode_names) {
        List<GameMode.GameModeType> game_mode_types = new List<GameMode.GameModeType>();

        if (game_mode_names == null) {
            return game_mode_types;
        }

        foreach (ObscuredString game_mode_name in game_mode_names) {
            game_mode_types.Add((GameMode.GameModeType)Enum.Parse(typeof(GameMode.GameModeType), cleanString(game_mode_name)));
        }

        return game_mode_types;
    }

    /// <summary>
    /// Positive when later_datetime is after earlier_datetime.
    /// </summary>
    public static double getSecondsBetweenDateTimes(DateTime later_datetime, DateTime earlier_datetime) {
        return (later_datetime - earlier_datetime).TotalSeconds;
    }
}
