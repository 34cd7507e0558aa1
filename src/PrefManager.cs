/*
 * Stores game, account and message-of-the-day data as JSON strings in ObscuredPrefs, routed by a
 * data category name. createMissingPrefs seeds default entries. saveObjectToPrefs and
 * getObjectFromPrefs dispatch by category to per-category helpers, and savePrefs flushes the
 * changes. General data keeps one plain value per key, and definition data keeps a whole JSON
 * document per key. User data and message-of-the-day data each live in one JSON document keyed
 * first by username, then by object name. Reads of these per-user categories always use the
 * current Account.username.
 */
using System.Collections.Generic;

using UnityEngine;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public static class PrefManager {

    /// <summary>
    /// Fills in only the keys that are absent: an account list holding a single Guest account,
    /// Guest as the logged-in user, and an empty JSON object for message-of-the-day data. Existing
    /// values are left untouched.
    /// </summary>
    public static void createMissingPrefs() {
        ObscuredString account_data = ObscuredPrefs.GetString("account_data", null);
        if (account_data == null) {
            SaveAllAccountDataAPI.AccountData account_data_object = new SaveAllAccountDataAPI.AccountData();
            account_data_object.accounts = new List<SaveAllAccountDataAPI.AllAccountData>();

            var base_account_data_object = new SaveAllAccountDataAPI.AllAccountData();
            base_account_data_object.username = "Guest";

            account_data_object.accounts.Add(base_account_data_object);

            ObscuredPrefs.SetString("account_data", JsonUtility.ToJson(account_data_object));
        }

        ObscuredString current_logged_in_username = ObscuredPrefs.GetString("current_logged_in_username", null);
        if (current_logged_in_username == null) {
            ObscuredPrefs.SetString("current_logged_in_username", "Guest");
        }

        ObscuredString message_of_the_day_data = ObscuredPrefs.GetString("message_of_the_day_data", null);
        if (message_of_the_day_data == null) {
            ObscuredPrefs.SetString("message_of_the_day_data", "{}");
        }
        
    }

    /// <summary>
    /// Writes pending ObscuredPrefs changes to storage; the setters in this class do not call it
    /// themselves.
    /// </summary>
    public static void savePrefs() {
        Debug.Log("<color=blue>Saving Prefs!</color>");
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Passes an empty username, which makes the per-user categories save under the current
    /// Account.username.
    /// </summary>
    public static void saveObjectToPrefs(ObscuredString object_name, JSONNode object_node, ObscuredString data_category_name) {
        saveObjectToPrefs(object_name, object_node, data_category_name, string.Empty);
    }

    private static void saveObjectToPrefs(ObscuredString object_name, JSONNode object_node, ObscuredString data_category_name, ObscuredString username) {
        validate_data_category_name(data_category_name);

        // The name was validated above, so the default branch is reached only if the switch and
        // the validator disagree.
        switch ((string)data_category_name) {
            case "general_data":
                saveObjectToGeneralDataPrefs(object_name, object_node);
                break;
            case "definition_data":
            // definition_data and all_game_data share one storage path, so the same object name
            // under either category refers to the same key.
            case "all_game_data":
                saveObjectToDefinitionDataPrefs(object_name, object_node);
                break;
            case "user_data":
                if (username == string.Empty) {
                    saveObjectToUserDataPrefs(object_name, object_node, Account.username);
                }
                else {
                    saveObjectToUserDataPrefs(object_name, object_node, username);
                }
                
                break;
            case "message_of_the_day_data":
                if (username == string.Empty) {
                    saveObjectToMOTDDataPrefs(object_name, object_node, Account.username);
                }
                else {
                    saveObjectToMOTDDataPrefs(object_name, object_node, username);
                }

                break;
            default:
                throw new System.Exception("Bad data category name of \"" + data_category_name + "\"");
        }
    }

    /// <summary>
    /// Replaces the object with an empty JSON object instead of deleting the prefs key. The empty
    /// node goes through the category's normal save path.
    /// </summary>
    public static void removeObjectFromPrefs(ObscuredString object_name, ObscuredString data_category_name) {
        saveObjectToPrefs(object_name, createEmptyJSONNode(), data_category_name);
    }
    
    public static JSONNode getObjectFromPrefs(ObscuredString object_name, ObscuredString data_category_name) {
        validate_data_category_name(data_category_name);

        switch ((string)data_category_name) {
            case "general_data":
                return getObjectFromGeneralDataPrefs(object_name);
            case "definition_data":
            case "all_game_data":
                return getObjectFromDefinitionDataPrefs(object_name);
            case "user_data":
                return getObjectFromUserDataPrefs(object_name);
            case "message_of_the_day_data":
                return getObjectFromMOTDDataPrefs(object_name);
            default:
                throw new System.Exception("Bad data category name of \"" + data_category_name + "\"");
        }
    }

    //saves the object in question to Prefs that isn't username-specific.
    private static void saveObjectToGeneralDataPrefs(ObscuredString object_name, JSONNode object_node) {
        // Stores only the string value of the field named object_name. For example, name "volume"
        // with node {"volume":"0.5"} stores "0.5" under the key volume.
        // getObjectFromGeneralDataPrefs rebuilds {"volume":"0.5"} from it.
        ObscuredPrefs.SetString((string)object_name, (string)object_node[object_name].Value);
    }

    private static void saveObjectToDefinitionDataPrefs(ObscuredString object_name, JSONNode object_node) {
        // Stores the whole node as JSON text under object_name.
        ObscuredPrefs.SetString((string)object_name, object_node.ToString());
    }

    //saves the object in question to Prefs that is username-specific.
    private static void saveObjectToUserDataPrefs(ObscuredString object_name, JSONNode object_node, ObscuredString username) {
        // Read-modify-write of the whole user_data document, so each save rewrites every user's
        // entry.
        ObscuredString json_data = ObscuredPrefs.GetString("user_data", null);

        JSONNode data = JSON.Parse(json_data);

        // user_token is stored as the bare string value of its field, not the wrapping object. An
        // empty object_name replaces the user's whole entry.
        if (object_name == "user_token") {
            data[username][object_name] = object_node[object_name].Value;
        }
        else if (object_name == string.Empty) {
            data[username] = object_node;
        }
        else {
            data[username][object_name] = object_node;
        }

        ObscuredPrefs.SetString("user_data", data.ToString());
    }

    //saves the object in question to Prefs that is username-specific.
    private static void saveObjectToMOTDDataPrefs(ObscuredString object_name, JSONNode object_node, ObscuredString username) {
        ObscuredString json_data = ObscuredPrefs.GetString("message_of_the_day_data", null);

        JSONNode data = JSON.Parse(json_data);

        // Unlike user data, there are no special object names; the node is nested under username,
        // then object_name.
        data[username][object_name] = object_node;

        ObscuredPrefs.SetString("message_of_the_day_data", data.ToString());
    }

    private static JSONNode getObjectFromGeneralDataPrefs(ObscuredString object_name) {
        ObscuredString obj = ObscuredPrefs.GetString(object_name, null);

        // A missing key returns null instead of an empty node.
        if (obj == null) {
            return null;
        }

        JSONNode obj_node = createSimpleJSONNode(object_name, obj);
        return obj_node;
    }

    private static JSONNode getObjectFromDefinitionDataPrefs(ObscuredString object_name) {
        ObscuredString obj = ObscuredPrefs.GetString(object_name, null);

        if (obj == null) {
            return null;
        }

        JSONNode obj_node = JSON.Parse(obj);

        return obj_node;
    }
    
    //gets the object in question from Prefs that is username-specific.
    private static JSONNode getObjectFromUserDataPrefs(ObscuredString object_name) {
        ObscuredString json_data = ObscuredPrefs.GetString("user_data", null);

        // With no logged-in username there is no entry to look up, so this logs an error and
        // returns null.
        if (Account.username == null) {
            Debug.LogError("Account.username is null and trying to fetch Prefs");
            return null;
        }

        JSONNode data = JSON.Parse(json_data);

        // Looks up username first, then object_name, matching the layout written by
        // saveObjectToUserDataPrefs.
        JSONNode obj_node = data[Account.username][object_name];

        return obj_node;
    }
    
    private static JSONNode getObjectFromMOTDDataPrefs(ObscuredString object_name) {
        ObscuredString json_data = ObscuredPrefs.GetString("message_of_the_day_data", null);

        if (Account.username == null) {
            Debug.LogError("Account.username is null and trying to fetch Prefs");
            return null;
        }

        JSONNode data = JSON.Parse(json_data);

        JSONNode obj_node = data[Account.username][object_name];

        return obj_node;
    }

    private static void validate_data_category_name(ObscuredString data_category_name) {
        // Accepts exactly five category names; any other value throws before any prefs are read or
        // written.
        if (data_category_name != "general_data" && data_category_name != "definition_data" 
            && data_category_name != "all_game_data" && data_category_name != "user_data"
            && data_category_name != "message_of_the_day_data") {
            throw new System.Exception("Bad data category name of \"" + data_category_name + "\"");
        }
    }

    public static JSONNode createEmptyJSONNode() {
        return JSON.Parse("{}");
    }

    /// <summary>
    /// Builds a one-field object {object_name: value}. The overloads differ only in whether the
    /// value is stored as a string, an int or a float.
    /// </summary>
    public static JSONNode createSimpleJSONNode(ObscuredString object_name, ObscuredString object_value) {
        var series_object = createEmptyJSONNode();
        series_object[object_name] = object_value.ToString();
        return series_object;
    }

    public static JSONNode createSimpleJSONNode(ObscuredString object_name, ObscuredInt object_value) {
        var series_object = createEmptyJSONNode();
        series_object[object_name].AsInt = object_value;
        return series_object;
    }

    public static JSONNode createSimpleJSONNode(ObscuredString object_name, ObscuredFloat object_value) {
        var series_object = createEmptyJSONNode();
        series_object[object_name].AsFloat = object_value;
        return series_object;
    }
}
