using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

////////////////////////////
//This part of Account holds how LoadAllAccountData puts the fetched account data into memory.
public static partial class Account
{
    public partial class LoadAllAccountData
    {
        /// <summary>
        /// all_account_data is the server's copy when it had newer data, otherwise the local copy
        /// (FetchAllAccountDataAPI swaps it in when has_data is false), and null when neither
        /// exists. On errors or null data the state in memory is kept. The flag is raised in every
        /// case so callAsync never waits forever.
        /// </summary>
        protected void processAllAccountDataCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, SaveAllAccountDataAPI.AllAccountData all_account_data)
        {
            ObscuredString errors_as_string;
            ObscuredString actions_as_string;
            if (errors.Length > 0)
            {
                errors_as_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
                Debug.LogError(errors_as_string);
            }
            else
            {
                actions_as_string = PlayerDatabaseUtils.getConcatenatedActions(actions);

                if (all_account_data != null)
                {
                    loadAccountData(all_account_data);
                }
            }

            all_account_data_is_downloaded = true;
        }

        /// <summary>
        /// The inverse of PlayerDatabase.getAllAccountData: every list replaces its inventory
        /// wholesale, so nothing from a previously loaded account is left behind.
        /// </summary>
        protected void loadAccountData(SaveAllAccountDataAPI.AllAccountData all_account_data)
        {
            initializeAccountData(all_account_data);

            //Account
            account_type = all_account_data.account_type;
            fame_tokens = all_account_data.fame_tokens;
            setDeulTokens(all_account_data.deul_tokens);
            setExtraLives(all_account_data.extra_lives);
            loot_crates = all_account_data.loot_crates;

            // The excess from the experience modifier is not saved, so it starts at 0.
            ExperienceManager.initialize(
                all_account_data.player_level,
                all_account_data.current_experience,
                all_account_data.total_experience,
                0,
                all_account_data.loot_crate_points
            );

            //Inventories
            AugmentInventory.unlocked_augment_types = toDictionaryByName(all_account_data.unlocked_augment_types, x => x.name);
            BulletTrailInventory.unlocked_bullet_trails = toDictionaryByName(all_account_data.unlocked_bullet_trails, x => x.name);
            CharacterInventory.unlocked_characters = toDictionaryByName(all_account_data.unlocked_characters, x => x.name);
            FashionItemInventory.unlocked_fashion_items = toDictionaryByName(all_account_data.unlocked_fashion_items, x => x.name);
            MinigameInventory.unlocked_minigames = toDictionaryByName(all_account_data.unlocked_minigames, x => x.name);
            SceneInventory.unlocked_scenes = toDictionaryByName(all_account_data.unlocked_scenes, x => x.name);
            WeaponInventory.unlocked_weapons = toDictionaryByName(all_account_data.unlocked_weapons, x => x.name);

            AchievementInventory.owned_achievements = toDictionaryByName(all_account_data.owned_achievements, x => x.name);
            // The augment stacks are saved as the inventory's own lists, so they are taken back
            // the same way.
            AugmentInventory.equipped_owned_augment_stacks = all_account_data.equipped_owned_augment_stacks;
            AugmentInventory.unequipped_owned_augment_stacks = all_account_data.unequipped_owned_augment_stacks;
            BreakableInventory.owned_breakables = toDictionaryByName(all_account_data.owned_breakables, x => x.name);
            BulletTrailInventory.owned_bullet_trails = toDictionaryByName(all_account_data.owned_bullet_trails, x => x.name);
            CharacterInventory.owned_characters = toDictionaryByName(all_account_data.owned_characters, x => x.name);
            FashionItemInventory.owned_fashion_items = toDictionaryByName(all_account_data.owned_fashion_items, x => x.name);
            GiftInventory.owned_gifts = toDictionaryByName(all_account_data.owned_gifts, x => x.name);
            MinigameInventory.owned_minigames = toDictionaryByName(all_account_data.owned_minigames, x => x.name);
            SceneInventory.owned_scenes = toDictionaryByName(all_account_data.owned_scenes, x => x.name);
            SkillInventory.owned_skills = toDictionaryByName(all_account_data.owned_skills, x => x.name);
            StatisticInventory.owned_datetime_statistics = toDictionaryByName(all_account_data.owned_datetime_statistics, x => x.name);
            StatisticInventory.owned_float_statistics = toDictionaryByName(all_account_data.owned_float_statistics, x => x.name);
            StatisticInventory.owned_integer_statistics = toDictionaryByName(all_account_data.owned_integer_statistics, x => x.name);
            StatisticInventory.owned_string_statistics = toDictionaryByName(all_account_data.owned_string_statistics, x => x.name);
            WeaponInventory.owned_weapons = toDictionaryByName(all_account_data.owned_weapons, x => x.name);

            // Sessions not yet accepted by the server go back to the recorder, so the next save
            // sends them. The current session (play_session_stat) stays the one running now; a
            // stored one was already folded into this list by the fetch.
            StatisticRecorder.play_session_stats = all_account_data.play_session_stats;

            setDefaultsForAccount();

            // The current items are set last: the character and weapon fall back to "Pooli" and
            // "Sandy Eagle", which only exist once the defaults are in, and the fashion item looks
            // at the current character. A null fashion item or bullet trail was saved for "none
            // equipped".
            CharacterInventory.setCurrentCharacter(all_account_data.current_character_name);
            WeaponInventory.setCurrentWeapon(all_account_data.current_weapon_name);
            FashionItemInventory.setCurrentFashionItem(all_account_data.current_fashion_item_name != null ? all_account_data.current_fashion_item_name : (ObscuredString)"None");
            BulletTrailInventory.setCurrentBulletTrail(all_account_data.current_bullet_trail_name != null ? all_account_data.current_bullet_trail_name : (ObscuredString)"None");
        }

        /// <summary>
        /// Null entries are skipped, and a repeated name keeps the last entry instead of throwing.
        /// </summary>
        private static Dictionary<ObscuredString, T> toDictionaryByName<T>(List<T> items, Func<T, ObscuredString> get_name) where T : class
        {
            Dictionary<ObscuredString, T> dictionary = new Dictionary<ObscuredString, T>();
            foreach (T item in items)
            {
                if (item != null)
                {
                    dictionary[get_name(item)] = item;
                }
            }
            return dictionary;
        }
    }
}
