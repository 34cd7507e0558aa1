/*
 * Loads the current player's account data, preferring the server copy and falling back to the
 * local one. fetchAllAccountData finds the local record for Account.username and sends its last
 * save time to the login-required fetch endpoint. The curried handler then saves the server's data
 * to prefs, keeps the local record when the server has none, or falls back to
 * fetchAllAccountData_Prefs when no response arrives. fetchAccountFromAccounts is the shared
 * reader of the ObscuredPrefs "account_data" store, and it also folds a saved play session into
 * the session list.
 */
using UnityEngine;
using BestHTTP;
using System;
using System.Text;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using SimpleJSON;


public static class FetchAllAccountDataAPI {
	public const string API_NAME = "FetchAllAccountDataAPI";
    public static ObscuredInt retry_count = 0;


    public delegate void FetchAllAccountDataCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, SaveAllAccountDataAPI.AllAccountData all_account_data);
    public delegate void FetchAllAccountDataRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, FetchAllAccountDataCallbackDelegate call_back);
    public static OnRequestFinishedDelegate Curry(FetchAllAccountDataRequestFinishedDelegate request_finished_function, FetchAllAccountDataCallbackDelegate call_back) {
		return (HTTPRequest x, HTTPResponse y)	=>	request_finished_function(x, y, call_back);
	}

    public static void fetchAllAccountData(FetchAllAccountDataCallbackDelegate call_back) {
        retry_count = 0;
        OnRequestFinishedDelegate request_finished_callback = Curry(fetchAllAccountData_RequestFinished, call_back);
        var all_account_data = fetchAccountFromAccounts();

        // With no local record, the server receives this zero-constructed timestamp instead of a
        // real save time.
        ALTARIODateTime last_data_save_datetime = new ALTARIODateTime(0);

        if (all_account_data != null) {
            last_data_save_datetime = all_account_data.last_data_save_datetime;
        }
        Debug.Log((DateTime)last_data_save_datetime + "Local Last Save Date Time");

        var request = new PlayerDatabaseUtils.LoginRequiredHttpRequest("/account_manager/login/fetch_all_account_data/", HTTPMethods.Post, request_finished_callback);
        request.addField("last_data_save_datetime", JsonUtility.ToJson(last_data_save_datetime));
        request.send();
    }

    /// <summary>
    /// Offline path, also used when no response arrives: it answers from prefs alone, with empty
    /// errors and actions.
    /// </summary>
    public static void fetchAllAccountData_Prefs(FetchAllAccountDataCallbackDelegate call_back) {
        PlayerDatabaseUtils.onRequestFinished_Prefs(API_NAME);
        var all_account_data = fetchAccountFromAccounts();

        if (all_account_data == null) {
            // A guest with no local record has nothing further to fall back on, so the game is
            // flagged for restart and shows an error, and call_back is never called.
            if (Account.is_guest) {
                GameManager.game_restart_is_required = true;
                GameManager.createErrorMessageUI("Please restart the game to continue.", GameManager.shutDownGameFromError);
                return;
            }
            // A logged-in user with no local record is switched to the Guest account and the
            // lookup is repeated; if there is no guest record either, call_back gets null data.
            Account.username = "Guest";
            Account.is_guest = true;
            all_account_data = fetchAccountFromAccounts();
        }
        call_back(new PlayerDatabaseUtils.ObscuredResponseError[] { }, new ObscuredString[] { }, all_account_data);
    }

    private static void fetchAllAccountData_RequestFinished(HTTPRequest request, HTTPResponse response, FetchAllAccountDataCallbackDelegate call_back) {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);
        SaveAllAccountDataAPI.AllAccountData all_account_data;

        if (response == null) {
            // Unlike the other API handlers there is no retry here: a missing response goes
            // straight to the local copy.
            fetchAllAccountData_Prefs(call_back);
            return;
        }
        else if (response.StatusCode == 426) {
            return;
        }
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[] { }, null);
            return;
        }

        var response_object = JsonUtility.FromJson<SaveAllAccountDataAPI.AllAccountDataResponseObject>(response.DataAsText);
        // When the reply has errors, this data from the reply is passed on unchanged, and prefs
        // are not touched.
        all_account_data = response_object.data;

        if (response_object.obscured_errors.Length == 0) {

            if (response_object.has_data) {
                Debug.Log("IT HAD ACCOUNT DATAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                // The server copy replaces the local one in prefs and is also what call_back
                // receives.
                SaveAllAccountDataAPI.saveAllAccountDataToPrefs(all_account_data);
            }
            else {
                Debug.Log("IT DID NOT HAD ACCOUNT DATAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");

                // The server had nothing for this account, so the local record is returned
                // instead, which may be null.
                all_account_data = fetchAccountFromAccounts();
            }
        }
        call_back(response_object.obscured_errors, response_object.obscured_actions, all_account_data);
    }

    private static SaveAllAccountDataAPI.AllAccountData fetchAccountFromAccounts() {
        // A missing key yields null, which skips the parse and returns null.
        ObscuredString serialized_account_data = (ObscuredString)ObscuredPrefs.GetString("account_data", null);
        SaveAllAccountDataAPI.AllAccountData final_all_account_data = null;

        if (serialized_account_data != null) {
            var account_data_object = JsonUtility.FromJson<SaveAllAccountDataAPI.AccountData>(serialized_account_data);

            if (account_data_object != null) {
                // The first record whose username equals Account.username wins; null entries are
                // skipped, and no match leaves the result null.
                foreach (var account_data in account_data_object.accounts) {
                    if (account_data != null) { //if the account data doesn't exist, skip.
                        Debug.Log("Fetched: found account Username:"+ account_data.username +" found Account Username:" + Account.username);
                        if (account_data.username == Account.username) {
                            final_all_account_data = account_data;
                            // Folds the single play_session_stat into the play_session_stats list,
                            // creating the list when it is missing, unless it is the session still
                            // running (saved earlier in this session), which stays the current one.
                            if (final_all_account_data.play_session_stat != null && (StatisticRecorder.play_session_stat == null || final_all_account_data.play_session_stat.start_datetime.unix_timestamp != StatisticRecorder.play_session_stat.start_datetime.unix_timestamp)) {
                                if(final_all_account_data.play_session_stats == null) {
                                    final_all_account_data.play_session_stats = new List<StatisticRecorder.PlaySessionStat>();
                                }
                                // For example, a saved stat starting at timestamp 1000 while the
                                // running session started at 2000 is appended; if both are 2000 it
                                // is not. The change is made only on the parsed object, and this
                                // method does not write it back to prefs.
                                final_all_account_data.play_session_stats.Add(final_all_account_data.play_session_stat);
                            }
                            break;
                        }
                    }
                }
            }
        }

        Debug.Log(JsonUtility.ToJson(final_all_account_data));
        return final_all_account_data;
    }
}
