/*
 * Uploads a player's full account snapshot to the server and keeps a local copy of it in obscured
 * prefs. saveAllAccountData serializes an AllAccountData with JsonUtility and posts it. Curry
 * builds the finish handler so that the callback and the snapshot reach
 * saveAllAccountData_RequestFinished. When no response arrives, the snapshot is written only to
 * prefs and the caller gets empty error arrays. When the server reports no errors, the play
 * session stats are cleared and the snapshot is cached. saveAllAccountDataToPrefs keeps one entry
 * per username inside a single AccountData JSON string stored under "account_data".
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;

public static class SaveAllAccountDataAPI
{
    public const string API_NAME = "SaveAllAccountDataAPI";
    public static ObscuredInt retry_count;

    /// <summary>
    /// One account's snapshot; JsonUtility.ToJson of this object is both the uploaded form field
    /// and the entry kept in the prefs list, so every field here ends up in both.
    /// </summary>
    [Serializable]
    public class AllAccountData
    {
        public ALTARIODateTime last_data_save_datetime;
        public ObscuredString username;

        public ObscuredString account_type;

        public ObscuredString current_character_name;
        public ObscuredString current_weapon_name;
        public ObscuredString current_fashion_item_name;
        public ObscuredString current_bullet_trail_name;
        public ObscuredInt fame_tokens;
        public ObscuredInt deul_tokens;
        public ObscuredInt extra_lives;
        public ObscuredInt loot_crates;
        public ObscuredInt loot_crate_points;
        public ObscuredInt player_level;
        public ObscuredInt current_experience;
        public ObscuredInt total_experience;

        //Inventories
        public List<AugmentInventory.UnlockedAugmentType> unlocked_augment_types;
        public List<BulletTrailInventory.UnlockedBulletTrail> unlocked_bullet_trails;
        public List<CharacterInventory.UnlockedCharacter> unlocked_characters;
        public List<FashionItemInventory.UnlockedFashionItem> unlocked_fashion_items;
        public List<MinigameInventory.UnlockedMinigame> unlocked_minigames;
        public List<SceneInventory.UnlockedScene> unlocked_scenes;
        public List<WeaponInventory.UnlockedWeapon> unlocked_weapons;

        public List<AchievementInventory.OwnedAchievement> owned_achievements;
        public List<AugmentInventory.OwnedAugmentStack> equipped_owned_augment_stacks;
        public List<AugmentInventory.OwnedAugmentStack> unequipped_owned_augment_stacks;
        public List<BreakableInventory.OwnedBreakable> owned_breakables;
        public List<BulletTrailInventory.OwnedBulletTrail> owned_bullet_trails;
        public List<CharacterInventory.OwnedCharacter> owned_characters;
        public List<FashionItemInventory.OwnedFashionItem> owned_fashion_items;
        public List<GiftInventory.OwnedGift> owned_gifts;
        public List<MinigameInventory.OwnedMinigame> owned_minigames;
        public List<SceneInventory.OwnedScene> owned_scenes;
        public List<SkillInventory.OwnedSkill> owned_skills;
        public List<StatisticInventory.OwnedDatetimeStatistic> owned_datetime_statistics;
        public List<StatisticInventory.OwnedFloatStatistic> owned_float_statistics;
        public List<StatisticInventory.OwnedIntegerStatistic> owned_integer_statistics;
        public List<StatisticInventory.OwnedStringStatistic> owned_string_statistics;
        public List<WeaponInventory.OwnedWeapon> owned_weapons;

        public List<StatisticRecorder.PlaySessionStat> play_session_stats;
        public StatisticRecorder.PlaySessionStat play_session_stat;

        /// <summary>
        /// Starts the save stamp at ALTARIODateTime(0); saveAllAccountDataToPrefs overwrites it
        /// with the current UTC time.
        /// </summary>
        public AllAccountData()
        {
            last_data_save_datetime = new ALTARIODateTime(0);
        }
    }

    /// <summary>
    /// Wraps the cached accounts in an object, because JsonUtility serializes objects rather than a
    /// bare top-level list; this is the shape stored under "account_data".
    /// </summary>
    [Serializable]
    public class AccountData
    {
        public List<AllAccountData> accounts;
        public AccountData()
        {
        }
    }

    [Serializable]
    public class AllAccountDataResponseObject : PlayerDatabaseUtils.ResponseObject
    {
        public AllAccountData data;
        public ObscuredBool has_data;
    }

    /// <summary>
    /// An empty errors array means the save was accepted by the server or, with no response,
    /// written to prefs only.
    /// </summary>
    public delegate void SaveAllAccountDataCallbackDelegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions);

    public delegate void SaveAllAccountDataRequestFinishedDelegate(HTTPRequest request, HTTPResponse response, SaveAllAccountDataCallbackDelegate call_back, AllAccountData all_account_data);

    /// <summary>
    /// Adapts the four-argument finish handler to the library's two-argument
    /// OnRequestFinishedDelegate by capturing call_back and all_account_data in a closure, so the
    /// handler works on the same snapshot object the caller passed in.
    /// </summary>
    public static OnRequestFinishedDelegate Curry(SaveAllAccountDataRequestFinishedDelegate request_finished_function, SaveAllAccountDataCallbackDelegate call_back, AllAccountData all_account_data)
    {
        return (x, y) => { request_finished_function(x, y, call_back, all_account_data); };
    }

    /// <summary>
    /// Saves all account data of a certain user
    /// </summary>
    /// <param name="call_back">The function to call when the asynchronous request has a response</param>
    public static void saveAllAccountData(AllAccountData all_account_data, SaveAllAccountDataCallbackDelegate call_back)
    {
        retry_count = 0;

        OnRequestFinishedDelegate request_finished_function = Curry(saveAllAccountData_RequestFinished, call_back, all_account_data);
        PlayerDatabaseUtils.LoginRequiredHttpRequest save_all_account_data_request
            = new PlayerDatabaseUtils.LoginRequiredHttpRequest("/account_manager/login/save_all_account_data/", HTTPMethods.Post, request_finished_function);
        Debug.Log(JsonUtility.ToJson(all_account_data));
        // The whole snapshot travels as one JSON string in the "all_account_data" form field.
        save_all_account_data_request.addField("all_account_data", JsonUtility.ToJson(all_account_data));
        save_all_account_data_request.send();

    }

    /// <summary>
    /// Offline path: it reports a prefs-only finish to PlayerDatabaseUtils, writes the snapshot
    /// locally, then calls back with empty error and action arrays, so the caller sees the same
    /// result as an accepted server save.
    /// </summary>
    public static void saveAllAccountData_Prefs(AllAccountData all_account_data, SaveAllAccountDataCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished_Prefs(API_NAME);

        saveAllAccountDataToPrefs(all_account_data);

        call_back(new PlayerDatabaseUtils.ObscuredResponseError[0], new ObscuredString[0] { });
    }

    private static void saveAllAccountData_RequestFinished(HTTPRequest request, HTTPResponse response, SaveAllAccountDataCallbackDelegate call_back, AllAccountData all_account_data)
    {
        PlayerDatabaseUtils.onRequestFinished(request, response, API_NAME);

        // No response: there is no retry here; the snapshot goes to prefs through the offline path
        // and is reported with no errors.
        if (response == null)//Probably "code":"ConnectionRefused"
        {
            saveAllAccountData_Prefs(all_account_data, call_back);
            return;
        }
        else if (response.StatusCode == 426)
        {
            // HTTP 426 (Upgrade Required) ends here without calling call_back.
            return;
        }
        else if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR)//Server-side issues
        {
            call_back(PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR, new ObscuredString[0] { });
            return;
        }

        // Any status below the server-error range has its body parsed, and the body's error list
        // alone decides whether the snapshot is cached.
        AllAccountDataResponseObject responseData = JsonUtility.FromJson<AllAccountDataResponseObject>(response.DataAsText);

        
        if (responseData.obscured_errors.Length == 0)
        {
            // The recorder's global list and the snapshot's copy are both emptied before the prefs
            // write, so neither one keeps the session stats this save carried.
            StatisticRecorder.play_session_stats = new List<StatisticRecorder.PlaySessionStat>();
            all_account_data.play_session_stats = new List<StatisticRecorder.PlaySessionStat>();
            saveAllAccountDataToPrefs(all_account_data);
        }

        call_back(responseData.obscured_errors, responseData.obscured_actions);
    }

    /// <summary>
    /// Inserts or replaces this account in the cached list, matched by username. If nothing is
    /// stored under "account_data" yet, or the stored string does not parse, nothing is written.
    /// </summary>
    public static void saveAllAccountDataToPrefs(AllAccountData all_account_data)
    {
        ObscuredString accounts_string = ObscuredPrefs.GetString("account_data", null);
        ObscuredInt accounts_index = 0;
        ObscuredBool account_found = false;
        // Implicit conversion of the current UTC time into ALTARIODateTime; the stamp is set on the
        // caller's object even if nothing ends up written.
        all_account_data.last_data_save_datetime = DateTime.UtcNow;

        if (accounts_string != null)
        {
            Debug.Log(accounts_string);
            AccountData accounts = JsonUtility.FromJson<AccountData>(accounts_string);
            if (accounts != null)
            {
                // accounts_index also counts null entries, so it stays equal to the list position.
                // Example: with stored [null, "Guest", "bob"], saving "bob" gives index 2 at the
                // break. Saving "amy" runs the index to 3, the list length, and the entry is
                // appended.
                foreach (AllAccountData nested_account_data in accounts.accounts)
                {
                    if (nested_account_data != null)
                    {
                        Debug.Log("Saved: found account Username:" + nested_account_data.username +
                            " found Account Username:" + all_account_data.username + "Username in passed in all_account_data:" +
                            all_account_data.username);
                        // Only the first entry with an equal username is replaced; any later
                        // duplicates are left as they are.
                        if (nested_account_data.username == all_account_data.username)
                        {
                            account_found = true;
                            break;
                        }
                    }
                    accounts_index++;
                }


                if (account_found)
                    accounts.accounts[accounts_index] = all_account_data;
                else
                    accounts.accounts.Add(all_account_data);

                accounts_string = JsonUtility.ToJson(accounts);

                Debug.Log("saveAllAccountDataToPrefs accounts_string thing aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
                Debug.Log(accounts_string);
                ObscuredPrefs.SetString("account_data", accounts_string);
            }
        }
    }

    /// <summary>
    /// Replaces the stored "Guest" entry, or appends one, with a fresh snapshot. Its username is
    /// "Guest", its save stamp is set, and every other field keeps its default.
    /// </summary>
    public static void resetGuestAccount()
    {
        AllAccountData guest_all_account_data = new AllAccountData
        {
            username = "Guest"
        };

        saveAllAccountDataToPrefs(guest_all_account_data);
    }
}
