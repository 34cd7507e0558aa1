/*
 * Loads the message-of-the-day list and the ad settings from the player database in a coroutine
 * and publishes them through static fields. callAsync starts the fetch and waits until
 * processMessageOfTheDayDefinitionsCallback raises the downloaded flag. It then runs the caller's
 * callback and marks the operation done. The handler stores the definitions and the ad data and
 * seeds the account's interstitial countdown once per session.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using BestHTTP;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;
using UnityEngine.UI;

public static class MessageOfTheDayInformation {
    /// <summary>
    /// This is the upper bound passed to the fetch for how many messages to return.
    /// </summary>
    public const int NUMBER_OF_MESSAGES_TO_RETURN = 10;

    public static AdData ad_data;

    public delegate void LoadMessagesOfTheDayCallback();
    public static List<MessageOfTheDayDefinition> message_of_the_day_definitions = new List<MessageOfTheDayDefinition>();

    public static ObscuredBool message_of_the_day_enabled = true;
    public static ObscuredBool message_of_the_day_definitions_are_downloaded;
    public static ObscuredBool loading_is_complete;

    public static LoadMessageOfTheDayData loadMessageOfTheDayData = new LoadMessageOfTheDayData();
    public class LoadMessageOfTheDayData : ALTARIOAsyncOperation {
        /// <summary>
        /// Both flags are lowered before the request, so the wait below cannot pass on a flag left
        /// true by an earlier load. The extra arguments are not read.
        /// </summary>
        public IEnumerator callAsync(LoadMessagesOfTheDayCallback call_back, params object[] arguments) {
            message_of_the_day_definitions_are_downloaded = false;
            loading_is_complete = false;

            progress = 0f;
            yield return 0;

            PlayerDatabase.fetchMessageOfTheDayDefinitions(NUMBER_OF_MESSAGES_TO_RETURN, DeviceData.language_setting, processMessageOfTheDayDefinitionsCallback);
            yield return new WaitUntil(() => message_of_the_day_definitions_are_downloaded);

            // call_back runs before is_done and loading_is_complete are set, so code that polls
            // those flags sees them raised only after it returns.
            if (call_back != null) {
                call_back();
            }

            progress = 1f;

            is_done = true;
            loading_is_complete = true;
        }

        /// <summary>
        /// When the request fails, messages stay enabled only if some were already loaded before.
        /// On success the ad interval is set from duels_per_ad. The downloaded flag is raised in
        /// both cases, so the loader is always released.
        /// </summary>
        protected void processMessageOfTheDayDefinitionsCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, MessageOfTheDayDefinition[] the_message_of_the_day_definitions, AdData the_ad_data) {
            if (errors.Length > 0) {
                string full_erros = PlayerDatabaseUtils.getConcatenatedErrors(errors);
                if (message_of_the_day_definitions.Count == 0) {
                    message_of_the_day_enabled = false;
                }
            } else {
                string full_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);

                setMessageOfTheDayDefinitions(the_message_of_the_day_definitions);

                ad_data = the_ad_data;
                // The original value is refreshed on every successful load, while the running
                // countdown below is filled only once.
                Account.levels_till_next_interstitial_original_value = ad_data.duels_per_ad;
                // Filled once per session (as MainMenuUI does), so a later menu visit does not
                // reset the countdown the player has already advanced.
                if (!Account.updated_interstitial_rules) {
                    Account.updated_interstitial_rules = true;
                    Account.levels_till_next_interstitial = Account.levels_till_next_interstitial_original_value;
                }
            }

            message_of_the_day_definitions_are_downloaded = true;
        }
    }

    public static void setMessageOfTheDayDefinitions(MessageOfTheDayDefinition[] the_message_of_the_day_definitions) {
        // Replaces the list with a new list built from the array rather than appending to it, so
        // only the latest download is kept. A null array makes ToList throw.
        message_of_the_day_definitions = the_message_of_the_day_definitions.ToList();
    }

    [Serializable]
    public class MessageOfTheDayDefinition {
        public ObscuredString name;
        /// <summary>
        /// The value is recomputed from name on each read, not stored.
        /// </summary>
        public ObscuredString clean_name {
            get {
                return PlayerDatabaseUtils.cleanString(name);
            }
        }
        public ObscuredString description;

        public ObscuredString datetime_string;

        public ObscuredInt id;
    }

    public class MessageOfTheDayListWrapper {
        public List<int> message_of_day_ids;
    }

    [Serializable]
    public class AdData {
        /// <summary>
        /// This value is copied into the account's interstitial countdown when the definitions
        /// load. The other three fields are only stored with ad_data here.
        /// </summary>
        public ObscuredInt duels_per_ad;
        public ObscuredInt min_duels_per_gift_gaming;
        public ObscuredInt max_duels_per_gift_gaming;
        public ObscuredInt deul_tokens_per_gift_gaming;
    }
}
