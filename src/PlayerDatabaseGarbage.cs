/*
 * Supplies fixed game data and moves account data between the static inventories and saved JSON.
 * The credits, mini-game and leaderboard methods build new arrays on each call from literal
 * values. Small converters turn serializable records, each holding a name plus an integer
 * timestamp or point count, into in-game inventory objects. The two nested account-data classes
 * use these converters to read an older JSON layout from ObscuredPrefs, replace the static
 * inventories with empty collections, rebuild them from the parsed lists, select the current
 * items, and then call saveAllAccountData. saveAllAccountData reads Account, ExperienceManager and
 * the inventories, so those must be populated before it runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Static holder with no fields of its own; everything it reads or writes lives in other static
/// classes such as Account, ExperienceManager and the *Inventory classes.
/// </summary>
public static class PlayerDatabaseGarbage
{
    /// <summary>
    /// Returns a constant 3 that no saved data affects, so every caller sees the same slot count
    /// whatever the account's progress.
    /// </summary>
    public static ObscuredInt getNumberOfUnlockedAugmentSlots()
    {
        ObscuredInt unlocked_augment_slots = 3; //Default

        return unlocked_augment_slots;
    }

    /// <summary>
    /// Builds six credit entries for the current Localizer language. Only the exact names "US
    /// English" and "Russian" are matched. For any other language the array still has length 6, but
    /// every slot stays null, so a caller that iterates it must handle null entries.
    /// </summary>
    public static CreditsUI.Credit[] getCredits()
    {
        // The size of 6 must match the six indices filled in each language branch; adding a credit
        // means growing this size and adding an entry to both branches.
        CreditsUI.Credit[] credits = new CreditsUI.Credit[6];

        // The comparison is exact and case-sensitive, so the language name must match the string
        // Localizer stores character for character.
        if (Localizer.current_language_name == "US English")
        {
            credits[0] = new CreditsUI.Credit();
            credits[0].description = "Publishing";
            credits[0].name = "Bluepeak Publishing";
            credits[1] = new CreditsUI.Credit();
            credits[1].description = "Original creator, initial game design,\nprogrammer, characters & weapons artist,\ninitial UI design, scenes & initial physics setup";
            credits[1].name = "Alex Carver";
            credits[2] = new CreditsUI.Credit();
            credits[2].description = "Northfield Studio CEO,\nsystem designer & programmer";
            credits[2].name = "Sam Porter";
            credits[3] = new CreditsUI.Credit();
            credits[3].description = "Backgrounds artist, music composer & foley, playtester";
            credits[3].name = "Chris Dalton";
            credits[4] = new CreditsUI.Credit();
            credits[4].description = "Programmer, backend programming for UI,\nsystem designer & game balancing";
            credits[4].name = "Jordan Wells";
            credits[5] = new CreditsUI.Credit();
            credits[5].description = "Programmer";
            credits[5].name = "Morgan Hale";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            credits[0] = new CreditsUI.Credit();
            credits[0].description = "Издано";
            credits[0].name = "Bluepeak Publishing";
            credits[1] = new CreditsUI.Credit();
            credits[1].description = "Автор идеи и оригинала, изначальный гейм дизайн,\nпрограммист, графика персонажей и оружия,\nизначальный дизайн интерфейсов, сборка сцен и\nизначальная настройка физики";
            credits[1].name = "Alex Carver";
            credits[2] = new CreditsUI.Credit();
            credits[2].description = "Исполнительный директор Northfield Studio,\nсистемный дизайнер и программист";
            credits[2].name = "Sam Porter";
            credits[3] = new CreditsUI.Credit();
            credits[3].description = "Художник по фонам, композитор и шумовик,\nтестирование игры";
            credits[3].name = "Chris Dalton";
            credits[4] = new CreditsUI.Credit();
            credits[4].description = "Программист, программирование интерфейсов,\nсистемный дизайнер и балансировка игры";
            credits[4].name = "Jordan Wells";
            credits[5] = new CreditsUI.Credit();
            credits[5].description = "Программист";
            credits[5].name = "Morgan Hale";
        }

        // The same array is returned whether or not a branch ran, so the result is never null, but
        // its elements can be.
        return credits;
    }

    /// <summary>
    /// Returns the three mini-game cards, each tying a GameModeType to display text and a poster
    /// sprite. Unlike getCredits, the text here does not depend on the current language.
    /// </summary>
    public static MiniGamesUI.MiniGame[] getMiniGames()
    {
        // The array is sized to exactly the three entries filled below, and callers receive them
        // in this index order.
        MiniGamesUI.MiniGame[] mini_games = new MiniGamesUI.MiniGame[3];

        mini_games[0] = new MiniGamesUI.MiniGame();
        mini_games[0].game_mode_type = GameMode.GameModeType.JunkShooting;
        mini_games[0].name = "Junk Shooting";
        mini_games[0].description = "Have fun shooting random junk and collecting deul tokens!";
        // Resources.Load finds the sprite by name under a Resources folder and returns null if no
        // Sprite of that name exists, so a renamed poster asset leaves this card's sprite null
        // without any error.
        mini_games[0].sprite = Resources.Load<Sprite>("JunkShootingPoster");

        mini_games[1] = new MiniGamesUI.MiniGame();
        mini_games[1].game_mode_type = GameMode.GameModeType.PuppetMasters;
        mini_games[1].name = "Puppet Masters";
        mini_games[1].description = "Help your character fight the AI by flinging him around like a ragdoll as he attempts to kick and punch his enemy! Just make sure you hide your character's other parts except fists and feet from being attacked.";
        mini_games[1].sprite = Resources.Load<Sprite>("PuppetMastersPoster");

        mini_games[2] = new MiniGamesUI.MiniGame();
        mini_games[2].game_mode_type = GameMode.GameModeType.LocalVersus;
        mini_games[2].name = "Local Versus";
        mini_games[2].description = "Set a score limit and play with your friend!";
        mini_games[2].sprite = Resources.Load<Sprite>("LocalVersusPoster");

        return mini_games;
    }

    /// <summary>
    /// Builds placeholder leaderboard rows from a formula; no scores are read from storage. The
    /// array length comes from number_of_leaders through ObscuredInt's implicit int conversion.
    /// Zero gives an empty array, and a negative count makes the allocation throw. Rows are ranked
    /// from 1, and the score drops by one per row from a base that depends on the leaderboard type.
    /// </summary>
    public static LeaderboardsUI.LeaderboardLeader[] getLeaderboards(LeaderboardsUI.LeaderboardType leaderboard_type, ObscuredInt number_of_leaders)
    {
        // Elements start as null and are filled only inside a matching case below.
        LeaderboardsUI.LeaderboardLeader[] leaderboard_leaders = new LeaderboardsUI.LeaderboardLeader[number_of_leaders];

        // Every case follows the same pattern with a different label and base score. A
        // LeaderboardType that has no case here returns an array whose elements are all null.
        switch (leaderboard_type)
        {
            // Example with 3 leaders: positions 1, 2 and 3, names "Daily Player 1" to "Daily
            // Player 3", scores 80, 79 and 78.
            case LeaderboardsUI.LeaderboardType.Daily:
                {
                    for (int i = 0; i < leaderboard_leaders.Length; i++)
                    {
                        leaderboard_leaders[i] = new LeaderboardsUI.LeaderboardLeader();
                        leaderboard_leaders[i].position = i + 1;
                        leaderboard_leaders[i].name = "Daily Player " + (i + 1);
                        // The score is the base minus the index, so with 82 or more daily leaders
                        // the last rows get negative scores.
                        leaderboard_leaders[i].score = 80 - i;
                    }

                    break;
                }
            // The weekly base is 140, so 3 leaders score 140, 139 and 138.
            case LeaderboardsUI.LeaderboardType.Weekly:
                {
                    for (int i = 0; i < leaderboard_leaders.Length; i++)
                    {
                        leaderboard_leaders[i] = new LeaderboardsUI.LeaderboardLeader();
                        leaderboard_leaders[i].position = i + 1;
                        leaderboard_leaders[i].name = "Weekly Player " + (i + 1);
                        leaderboard_leaders[i].score = 140 - i;
                    }

                    break;
                }
            // The monthly base is 200, so the first row scores 200 and row n scores 201 minus n.
            case LeaderboardsUI.LeaderboardType.Monthly:
                {
                    for (int i = 0; i < leaderboard_leaders.Length; i++)
                    {
                        leaderboard_leaders[i] = new LeaderboardsUI.LeaderboardLeader();
                        leaderboard_leaders[i].position = i + 1;
                        leaderboard_leaders[i].name = "Monthly Player " + (i + 1);
                        leaderboard_leaders[i].score = 200 - i;
                    }

                    break;
                }
            // The lifetime base is 300, the largest of the four bases, so at any given position
            // the lifetime score is higher than the monthly, weekly and daily scores.
            case LeaderboardsUI.LeaderboardType.Lifetime:
                {
                    for (int i = 0; i < leaderboard_leaders.Length; i++)
                    {
                        leaderboard_leaders[i] = new LeaderboardsUI.LeaderboardLeader();
                        leaderboard_leaders[i].position = i + 1;
                        leaderboard_leaders[i].name = "Lifetime Player " + (i + 1);
                        leaderboard_leaders[i].score = 300 - i;
                    }

                    break;
                }
        }

        // The array length always equals number_of_leaders, whichever case ran.
        return leaderboard_leaders;
    }

    /// <summary>
    /// Each unlocked-item converter copies the record's name and passes its integer timestamp
    /// through PlayerDatabaseUtils.convertUnixTimeStampToDateTime to fill unlock_datetime. None of
    /// them checks for null, so a null record throws when its fields are read; the loaders remove
    /// nulls with Where before calling them. Each call allocates a new object.
    /// </summary>
    public static AugmentInventory.UnlockedAugmentType getUnlockedAugmentType(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        AugmentInventory.UnlockedAugmentType unlocked_augment_type = new AugmentInventory.UnlockedAugmentType()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_augment_type;
    }

    /// <summary>
    /// Same mapping as the augment-type converter, applied to bullet trails. The loaders call it
    /// once for the dictionary key and once more for the stored value, so the key always equals the
    /// stored item's name.
    /// </summary>
    public static BulletTrailInventory.UnlockedBulletTrail getUnlockedBulletTrail(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        BulletTrailInventory.UnlockedBulletTrail unlocked_bullet_trail = new BulletTrailInventory.UnlockedBulletTrail()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_bullet_trail;
    }

    /// <summary>
    /// Character version. The resulting name becomes the key in
    /// CharacterInventory.unlocked_characters, so two saved records with the same name cannot both
    /// be loaded.
    /// </summary>
    public static CharacterInventory.UnlockedCharacter getUnlockedCharacter(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        CharacterInventory.UnlockedCharacter unlocked_character = new CharacterInventory.UnlockedCharacter()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_character;
    }

    /// <summary>
    /// Fashion-item version of the unlocked mapping; it uses the same name and timestamp fields and
    /// the same conversion.
    /// </summary>
    public static FashionItemInventory.UnlockedFashionItem getUnlockedFashionItem(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        FashionItemInventory.UnlockedFashionItem unlocked_fashion_item = new FashionItemInventory.UnlockedFashionItem()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_fashion_item;
    }

    /// <summary>
    /// Minigame version. The saved name must match whatever name MinigameInventory uses for
    /// lookups, because the name is copied unchanged.
    /// </summary>
    public static MinigameInventory.UnlockedMinigame getUnlockedMinigame(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        MinigameInventory.UnlockedMinigame unlocked_minigame = new MinigameInventory.UnlockedMinigame()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_minigame;
    }

    /// <summary>
    /// Scene version of the unlocked mapping, with the name copied unchanged and the timestamp
    /// converted.
    /// </summary>
    public static SceneInventory.UnlockedScene getUnlockedScene(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        SceneInventory.UnlockedScene unlocked_scene = new SceneInventory.UnlockedScene()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_scene;
    }

    /// <summary>
    /// Weapon version of the unlocked mapping, with the name copied unchanged and the timestamp
    /// converted.
    /// </summary>
    public static WeaponInventory.UnlockedWeapon getUnlockedWeapon(PlayerDatabaseGarbage.SerializableUnlockedThingy serializable_unlocked_thingy)
    {
        WeaponInventory.UnlockedWeapon unlocked_weapon = new WeaponInventory.UnlockedWeapon()
        {
            name = serializable_unlocked_thingy.name,
            unlock_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_unlocked_thingy.unlock_timestamp)
        };

        return unlocked_weapon;
    }

    /// <summary>
    /// Achievement records store code_name instead of name. That value lands in
    /// OwnedAchievement.name, which the loaders use as the key of
    /// AchievementInventory.owned_achievements, and acquisition_timestamp becomes
    /// acquisition_datetime.
    /// </summary>
    public static AchievementInventory.OwnedAchievement getOwnedAchievement(PlayerDatabaseGarbage.SerializableOwnedAchievement serializable_owned_thingy)
    {
        AchievementInventory.OwnedAchievement owned_achievement = new AchievementInventory.OwnedAchievement()
        {
            name = serializable_owned_thingy.code_name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_achievement;
    }

    /// <summary>
    /// Flattens a saved stack and its nested expiration record into one OwnedAugmentStack. The
    /// nested owned_augment_stack_expiration must be non-null, because its remaining amount and
    /// activation timestamp are read without a check.
    /// </summary>
    public static AugmentInventory.OwnedAugmentStack getOwnedAugmentStack(SerializableOwnedAugmentStack serializable_owned_thingy)
    {
        // stack_id is copied unchanged, so each stack keeps its identity through a save and load.
        // The loaders store stacks in lists rather than name-keyed dictionaries, so several stacks
        // may share a name.
        AugmentInventory.OwnedAugmentStack owned_augment_stack = new AugmentInventory.OwnedAugmentStack()
        {
            stack_id = serializable_owned_thingy.stack_id,
            name = serializable_owned_thingy.name,
            expiration_amount_remaining = serializable_owned_thingy.owned_augment_stack_expiration.expiration_amount_remaining,
            activation_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.owned_augment_stack_expiration.activation_timestamp),
            stack_amount = serializable_owned_thingy.stack_amount
        };

        return owned_augment_stack;
    }

    /// <summary>
    /// The owned-item converters from here on take the shared SerializableOwnedThingy and convert
    /// acquisition_timestamp into acquisition_datetime, the same way the unlocked converters handle
    /// unlock_timestamp.
    /// </summary>
    public static BreakableInventory.OwnedBreakable getOwnedBreakable(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        BreakableInventory.OwnedBreakable owned_breakable = new BreakableInventory.OwnedBreakable()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_breakable;
    }

    /// <summary>
    /// Bullet-trail version of the owned mapping; the name becomes the key in
    /// BulletTrailInventory.owned_bullet_trails when the loaders call it.
    /// </summary>
    public static BulletTrailInventory.OwnedBulletTrail getOwnedBulletTrail(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        BulletTrailInventory.OwnedBulletTrail owned_bullet_trail = new BulletTrailInventory.OwnedBulletTrail()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_bullet_trail;
    }

    /// <summary>
    /// Character version of the owned mapping. Its names are what
    /// CharacterInventory.setCurrentCharacter later receives through character_name.
    /// </summary>
    public static CharacterInventory.OwnedCharacter getOwnedCharacter(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        CharacterInventory.OwnedCharacter owned_character = new CharacterInventory.OwnedCharacter()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_character;
    }

    /// <summary>
    /// Fashion-item version of the owned mapping, with the name copied unchanged and the
    /// acquisition time converted.
    /// </summary>
    public static FashionItemInventory.OwnedFashionItem getOwnedFashionItem(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        FashionItemInventory.OwnedFashionItem owned_fashion_item = new FashionItemInventory.OwnedFashionItem()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_fashion_item;
    }

    /// <summary>
    /// Gift version of the owned mapping; gifts use the same generic record as the other owned
    /// items.
    /// </summary>
    public static GiftInventory.OwnedGift getOwnedGift(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        GiftInventory.OwnedGift owned_gift = new GiftInventory.OwnedGift()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_gift;
    }

    /// <summary>
    /// Minigame version of the owned mapping, with the name copied unchanged and the acquisition
    /// time converted.
    /// </summary>
    public static MinigameInventory.OwnedMinigame getOwnedMinigame(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        MinigameInventory.OwnedMinigame owned_minigame = new MinigameInventory.OwnedMinigame()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_minigame;
    }

    /// <summary>
    /// Scene version of the owned mapping, with the name copied unchanged and the acquisition time
    /// converted.
    /// </summary>
    public static SceneInventory.OwnedScene getOwnedScene(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        SceneInventory.OwnedScene owned_scene = new SceneInventory.OwnedScene()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_scene;
    }

    /// <summary>
    /// Skills carry a point count instead of a timestamp, so no date conversion happens and
    /// current_points is copied as a plain int.
    /// </summary>
    public static SkillInventory.OwnedSkill getOwnedSkill(SerializableOwnedSkill serializable_owned_thingy)
    {
        SkillInventory.OwnedSkill owned_skill = new SkillInventory.OwnedSkill()
        {
            name = serializable_owned_thingy.name,
            current_points = serializable_owned_thingy.current_points
        };

        return owned_skill;
    }

    /// <summary>
    /// Weapon version of the owned mapping. Its names are what WeaponInventory.setCurrentWeapon
    /// later receives through weapon_name.
    /// </summary>
    public static WeaponInventory.OwnedWeapon getOwnedWeapon(PlayerDatabaseGarbage.SerializableOwnedThingy serializable_owned_thingy)
    {
        WeaponInventory.OwnedWeapon owned_weapon = new WeaponInventory.OwnedWeapon()
        {
            name = serializable_owned_thingy.name,
            acquisition_datetime = PlayerDatabaseUtils.convertUnixTimeStampToDateTime(serializable_owned_thingy.acquisition_timestamp)
        };

        return owned_weapon;
    }

    /// <summary>
    /// Record shape shared by every unlocked-item list in the saved JSON: a name and an integer
    /// unlock timestamp. It is [Serializable] with public fields, so JsonUtility reads and writes
    /// it by field name, and renaming a field stops existing saves from loading into it.
    /// </summary>
    [Serializable]
    public class SerializableUnlockedThingy
    {
        public string name;
        /// <summary>
        /// Held as a 32-bit int, so any timestamp the converter receives must fit the Int32 range.
        /// </summary>
        public int unlock_timestamp;
    }

    /// <summary>
    /// Achievement record. Its key field is code_name rather than name, and it must stay that way
    /// for JsonUtility to match the saved JSON key.
    /// </summary>
    [Serializable]
    public class SerializableOwnedAchievement
    {
        public string code_name;
        public int acquisition_timestamp;
    }

    /// <summary>
    /// Expiration data nested inside each augment stack record. Its amounts are floats, so
    /// fractional remaining amounts survive a save and load. activation_timestamp is the only time
    /// field and feeds OwnedAugmentStack.activation_datetime.
    /// </summary>
    [Serializable]
    public class SerializableOwnedAugmentStackExpiration
    {
        public string expiration_type_name;
        public float expiration_amount_total;
        public float expiration_amount_remaining;
        public int activation_timestamp;
    }

    /// <summary>
    /// Saved augment stack. owned_augment_stack_expiration appears as a nested object in the JSON,
    /// and getOwnedAugmentStack reads it without checking for null.
    /// </summary>
    [Serializable]
    public class SerializableOwnedAugmentStack
    {
        public string stack_id;
        public string name;
        public string augment_type_name;
        public int stack_amount;
        public SerializableOwnedAugmentStackExpiration owned_augment_stack_expiration;
    }

    /// <summary>
    /// Generic owned-item record used for breakables, bullet trails, characters, fashion items,
    /// gifts, minigames, scenes and weapons: a name plus an acquisition timestamp.
    /// </summary>
    [Serializable]
    public class SerializableOwnedThingy
    {
        public string name;
        public int acquisition_timestamp;
    }

    /// <summary>
    /// Skill record that pairs a name with an integer point total instead of a timestamp.
    /// </summary>
    [Serializable]
    public class SerializableOwnedSkill
    {
        public string name;
        public int current_points;
    }

    /// <summary>
    /// Copies the whole account from the static inventories, Account and ExperienceManager into one
    /// AllAccountData object, logs it as JSON, and passes it to SaveAllAccountDataAPI to store in
    /// prefs. The outcome arrives through saveAllAccountDataCallback. The current character and
    /// weapon are read without null checks, so they must be set first; the loaders do this with
    /// setCurrentCharacter and setCurrentWeapon before calling here.
    /// </summary>
    public static void saveAllAccountData()
    {
        // A new object is built on each call, so no field carries over from an earlier save.
        SaveAllAccountDataAPI.AllAccountData local_all_account_data = new SaveAllAccountDataAPI.AllAccountData();

        // The username is fixed to "Guest", the same key both getFromPrefs readers look up. The
        // save time uses UTC, so it does not depend on the device's time zone.
        local_all_account_data.username = "Guest";
        local_all_account_data.last_data_save_datetime = DateTime.UtcNow;

        //Account
        local_all_account_data.account_type = Account.account_type;
        // Read without a check: a null current character or weapon throws here. The fashion item
        // and bullet trail on the next lines may be null, and in that case a null name is saved.
        local_all_account_data.current_character_name = CharacterInventory.current_owned_character.name;
        local_all_account_data.current_weapon_name = WeaponInventory.current_owned_weapon.name;
        local_all_account_data.current_fashion_item_name = FashionItemInventory.current_owned_fashion_item != null ? FashionItemInventory.current_owned_fashion_item.name : null;
        local_all_account_data.current_bullet_trail_name = BulletTrailInventory.current_owned_bullet_trail != null ? BulletTrailInventory.current_owned_bullet_trail.name : null;
        // Token counts are read straight from Account, including any values loadSpecialData set
        // during a migration.
        local_all_account_data.fame_tokens = Account.fame_tokens;
        local_all_account_data.deul_tokens = Account.deul_tokens;
        // Level, progress toward the next level, and lifetime experience are stored separately and
        // passed back to ExperienceManager.initialize in that order when an older save is loaded.
        local_all_account_data.player_level = ExperienceManager.player_level;
        local_all_account_data.current_experience = ExperienceManager.current_experience_toward_leveling;
        local_all_account_data.total_experience = ExperienceManager.total_account_experience;

        //unlocked_thingies
        local_all_account_data.unlocked_augment_types = AugmentInventory.unlocked_augment_types.Values.ToList();
        // Values.ToList copies each dictionary's values into a new list, so adding or removing
        // inventory entries after this does not change the saved lists. The keys are dropped
        // because each value carries its own name, and the loaders rebuild the keys from that
        // name.
        local_all_account_data.unlocked_bullet_trails = BulletTrailInventory.unlocked_bullet_trails.Values.ToList();
        local_all_account_data.unlocked_characters = CharacterInventory.unlocked_characters.Values.ToList();
        local_all_account_data.unlocked_fashion_items = FashionItemInventory.unlocked_fashion_items.Values.ToList();
        local_all_account_data.unlocked_minigames = MinigameInventory.unlocked_minigames.Values.ToList();
        local_all_account_data.unlocked_scenes = SceneInventory.unlocked_scenes.Values.ToList();
        local_all_account_data.unlocked_weapons = WeaponInventory.unlocked_weapons.Values.ToList();

        //owned_achievements
        local_all_account_data.owned_achievements = AchievementInventory.owned_achievements.Values.ToList();

        //owned_augment_stacks
        local_all_account_data.equipped_owned_augment_stacks = AugmentInventory.equipped_owned_augment_stacks;
        // The augment stacks are already lists in AugmentInventory and are assigned directly
        // without ToList, unlike the dictionary-backed collections around them.
        local_all_account_data.unequipped_owned_augment_stacks = AugmentInventory.unequipped_owned_augment_stacks;

        //owned_breakables
        local_all_account_data.owned_breakables = BreakableInventory.owned_breakables.Values.ToList();

        //owned_bullet_trails
        local_all_account_data.owned_bullet_trails = BulletTrailInventory.owned_bullet_trails.Values.ToList();

        //owned_characters
        local_all_account_data.owned_characters = CharacterInventory.owned_characters.Values.ToList();

        //owned_fashion_items
        local_all_account_data.owned_fashion_items = FashionItemInventory.owned_fashion_items.Values.ToList();

        //owned_gifts
        local_all_account_data.owned_gifts = GiftInventory.owned_gifts.Values.ToList();

        //owned_minigames
        local_all_account_data.owned_minigames = MinigameInventory.owned_minigames.Values.ToList();

        //owned_scenes
        local_all_account_data.owned_scenes = SceneInventory.owned_scenes.Values.ToList();

        //owned_skills
        local_all_account_data.owned_skills = SkillInventory.owned_skills.Values.ToList();

        //owned_datetime_statistics
        local_all_account_data.owned_datetime_statistics = StatisticInventory.owned_datetime_statistics.Values.ToList();

        //owned_float_statistics
        local_all_account_data.owned_float_statistics = StatisticInventory.owned_float_statistics.Values.ToList();

        //owned_integer_statistics
        local_all_account_data.owned_integer_statistics = StatisticInventory.owned_integer_statistics.Values.ToList();

        //owned_string_statistics
        local_all_account_data.owned_string_statistics = StatisticInventory.owned_string_statistics.Values.ToList();

        //owned_weapons
        local_all_account_data.owned_weapons = WeaponInventory.owned_weapons.Values.ToList();

        // The whole snapshot, including every list above, is converted to JSON for the log before
        // saving, so the size of this log entry grows with the account.
        SuperLogger.Log(JsonUtility.ToJson(local_all_account_data));

        //Save it to prefs
        SaveAllAccountDataAPI.saveAllAccountData_Prefs(local_all_account_data, saveAllAccountDataCallback);
    }

    /// <summary>
    /// Receives the save outcome from SaveAllAccountDataAPI. A non-empty errors array takes the
    /// error branch; otherwise the reported actions are joined into one string. errors must not be
    /// null, because its Length is read directly.
    /// </summary>
    private static void saveAllAccountDataCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        if (errors.Length > 0)
        {
            ObscuredString errorsText = PlayerDatabaseUtils.getConcatenatedErrors(errors);
        }
        else
        {
            ObscuredString actionsText = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }
    }

    //This is used to update old data, do not delete!
    [Serializable]
    public class AccountDataPreVersion0_9_8
    {
        //Error Values
        public string character_name;
        /// <summary>
        /// These sit at the top level of the class, so JsonUtility fills them if the JSON has
        /// matching keys, but loadSpecialData always overwrites all four with the saved current
        /// names or fallbacks before loadOldData uses them to select items.
        /// </summary>
        public string weapon_name;
        public string fashion_item_name;
        public string bullet_trail_name;

        /// <summary>
        /// Account block of the older layout, nested under account_data, for example
        /// {"account_data":{"fame_tokens":5}}. Field names must match those JSON keys for
        /// JsonUtility to fill them.
        /// </summary>
        [Serializable]
        public class SerializableAccountData
        {
            public string account_type;
            public string current_character_name;
            public string current_weapon_name;
            public string current_fashion_item_name;
            public string current_bullet_trail_name;
            public int fame_tokens;
            public int deul_tokens;
            public int player_level;
            public int current_experience;
            public int total_experience;
        }

        /// <summary>
        /// loadSpecialData reads every account value through this field without a null check.
        /// </summary>
        public SerializableAccountData account_data;

        //unlocked_augment_types
        [Serializable]
        public class UnlockedAugmentTypesWrapper
        {
            /// <summary>
            /// The older layout wraps each list in an object with a field of the same name, so the
            /// JSON reads {"unlocked_augment_types":{"unlocked_augment_types":[...]}}. loadOldData
            /// therefore reaches the list through two levels with the same name.
            /// </summary>
            public List<SerializableUnlockedThingy> unlocked_augment_types;
        }

        /// <summary>
        /// Outer half of the double nesting; loadOldData calls Where on its inner list directly, so
        /// that inner list must not be null.
        /// </summary>
        public UnlockedAugmentTypesWrapper unlocked_augment_types;

        //unlocked_bullet_trails
        [Serializable]
        public class UnlockedBulletTrailsWrapper
        {
            public List<SerializableUnlockedThingy> unlocked_bullet_trails;
        }

        public UnlockedBulletTrailsWrapper unlocked_bullet_trails;

        //unlocked_characters
        [Serializable]
        public class UnlockedCharactersWrapper
        {
            public List<SerializableUnlockedThingy> unlocked_characters;
        }

        public UnlockedCharactersWrapper unlocked_characters;

        //unlocked_fashion_items
        [Serializable]
        public class UnlockedFashionItemsWrapper
        {
            public List<SerializableUnlockedThingy> unlocked_fashion_items;
        }

        public UnlockedFashionItemsWrapper unlocked_fashion_items;

        //unlocked_minigames
        [Serializable]
        public class UnlockedMinigamesWrapper
        {
            public List<SerializableUnlockedThingy> unlocked_minigames;
        }

        public UnlockedMinigamesWrapper unlocked_minigames;

        //unlocked_scenes
        [Serializable]
        public class UnlockedScenesWrapper
        {
            public List<SerializableUnlockedThingy> unlocked_scenes;
        }

        public UnlockedScenesWrapper unlocked_scenes;

        //unlocked_weapons
        [Serializable]
        public class UnlockedWeaponsWrapper
        {
            public List<SerializableUnlockedThingy> unlocked_weapons;
        }

        public UnlockedWeaponsWrapper unlocked_weapons;

        //owned_achievements
        [Serializable]
        public class OwnedAchievementsWrapper
        {
            public List<SerializableOwnedAchievement> owned_achievements;
        }

        public OwnedAchievementsWrapper owned_achievements;

        //owned_augment_stacks
        [Serializable]
        public class OwnedAugmentStacksWrapper
        {
            /// <summary>
            /// The save keeps equipped and unequipped stacks in separate lists under one wrapper,
            /// but loadOldData places both sets in the unequipped list.
            /// </summary>
            public List<SerializableOwnedAugmentStack> equipped_owned_augment_stacks;
            public List<SerializableOwnedAugmentStack> unequipped_owned_augment_stacks;
        }

        /// <summary>
        /// Unlike the other wrappers this one holds two lists, and loadOldData checks each of them
        /// for null before reading it.
        /// </summary>
        public OwnedAugmentStacksWrapper owned_augment_stacks;

        //owned_breakables
        [Serializable]
        public class OwnedBreakablesWrapper
        {
            public List<SerializableOwnedThingy> owned_breakables;
        }

        public OwnedBreakablesWrapper owned_breakables;

        //owned_bullet_trails
        [Serializable]
        public class OwnedBulletTrailsWrapper
        {
            public List<SerializableOwnedThingy> owned_bullet_trails;
        }

        public OwnedBulletTrailsWrapper owned_bullet_trails;

        //owned_characters
        [Serializable]
        public class OwnedCharactersWrapper
        {
            public List<SerializableOwnedThingy> owned_characters;
        }

        public OwnedCharactersWrapper owned_characters;

        //owned_fashion_items
        [Serializable]
        public class OwnedFashionItemsWrapper
        {
            public List<SerializableOwnedThingy> owned_fashion_items;
        }

        public OwnedFashionItemsWrapper owned_fashion_items;

        //owned_gifts
        [Serializable]
        public class OwnedGiftsWrapper
        {
            public List<SerializableOwnedThingy> owned_gifts;
        }

        public OwnedGiftsWrapper owned_gifts;

        //owned_minigames
        [Serializable]
        public class OwnedMinigamesWrapper
        {
            public List<SerializableOwnedThingy> owned_minigames;
        }

        public OwnedMinigamesWrapper owned_minigames;

        //owned_scenes
        [Serializable]
        public class OwnedScenesWrapper
        {
            public List<SerializableOwnedThingy> owned_scenes;
        }

        public OwnedScenesWrapper owned_scenes;

        //owned_skills
        [Serializable]
        public class OwnedSkillsWrapper
        {
            public List<SerializableOwnedSkill> owned_skills;
        }

        public OwnedSkillsWrapper owned_skills;

        //owned_weapons
        [Serializable]
        public class OwnedWeaponsWrapper
        {
            public List<SerializableOwnedThingy> owned_weapons;
        }

        public OwnedWeaponsWrapper owned_weapons;

        //Methods
        public void loadSpecialData()
        {
            // A null account_type falls back to "Default". Fame tokens are assigned directly,
            // while deul tokens go through Account.addDeulTokensWithoutModifier.
            Account.account_type = account_data.account_type != null ? account_data.account_type : "Default";

            // Read into ObscuredInt locals, the Anti-Cheat Toolkit type that keeps the value
            // encoded in memory, before being passed to ExperienceManager.
            ObscuredInt player_level = account_data.player_level;
            ObscuredInt current_experience = account_data.current_experience;
            ObscuredInt total_experience = account_data.total_experience;

            Account.fame_tokens = account_data.fame_tokens;
            // Extra lives are called with 0 and loot crates are set to 0, so neither takes a value
            // from the older save.
            Account.addDeulTokensWithoutModifier(account_data.deul_tokens);
            Account.addExtraLives(0);
            Account.loot_crates = 0;

            // The last two initialize arguments are passed as 0, because the older layout has no
            // saved values for them.
            ExperienceManager.initialize(player_level, current_experience, total_experience, 0, 0);

            // Missing names fall back to fixed defaults: a default character and weapon, and
            // "None" for the fashion item and bullet trail, which saveAllAccountData may save as
            // null.
            character_name = account_data.current_character_name != null ? account_data.current_character_name : "Pooli";
            weapon_name = account_data.current_weapon_name != null ? account_data.current_weapon_name : "Sandy Eagle";
            fashion_item_name = account_data.current_fashion_item_name != null ? account_data.current_fashion_item_name : "None";
            bullet_trail_name = account_data.current_bullet_trail_name != null ? account_data.current_bullet_trail_name : "None";
        }

        /// <summary>
        /// Moves an older save into the live game state. loadSpecialData runs first. Then the
        /// static collections are replaced with empty ones, and each saved list is filtered for
        /// nulls and turned into a dictionary keyed by item name. After that the current items are
        /// selected, defaults are applied, and the result is saved again. ToDictionary throws on
        /// two records with the same name, and Where throws on a null list; either failure leaves
        /// the inventories reset but only partly refilled.
        /// </summary>
        public void loadOldData()
        {
            // Must run first, because it fills character_name and the other three selection fields
            // that the final item selection reads.
            loadSpecialData();

            //Preload Custom Items
            //unlocked_augment_types
            AugmentInventory.unlocked_augment_types = new Dictionary<ObscuredString, AugmentInventory.UnlockedAugmentType>();

            //unlocked_bullet_trails
            BulletTrailInventory.unlocked_bullet_trails = new Dictionary<ObscuredString, BulletTrailInventory.UnlockedBulletTrail>();

            //unlocked_characters
            CharacterInventory.unlocked_characters = new Dictionary<ObscuredString, CharacterInventory.UnlockedCharacter>();

            //unlocked_fashion_items
            FashionItemInventory.unlocked_fashion_items = new Dictionary<ObscuredString, FashionItemInventory.UnlockedFashionItem>();

            //unlocked_minigames
            MinigameInventory.unlocked_minigames = new Dictionary<ObscuredString, MinigameInventory.UnlockedMinigame>();

            //unlocked_scenes
            SceneInventory.unlocked_scenes = new Dictionary<ObscuredString, SceneInventory.UnlockedScene>();

            //unlocked_weapons
            WeaponInventory.unlocked_weapons = new Dictionary<ObscuredString, WeaponInventory.UnlockedWeapon>();

            //owned_achievements
            AchievementInventory.owned_achievements = new Dictionary<ObscuredString, AchievementInventory.OwnedAchievement>();

            //owned_augment_stacks
            AugmentInventory.equipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();
            // The unequipped list must exist at this point, because the stack loop further down
            // calls Add on it rather than assigning a new list.
            AugmentInventory.unequipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();

            //owned_breakables
            BreakableInventory.owned_breakables = new Dictionary<ObscuredString, BreakableInventory.OwnedBreakable>();

            //owned_bullet_trails
            BulletTrailInventory.owned_bullet_trails = new Dictionary<ObscuredString, BulletTrailInventory.OwnedBulletTrail>();

            //owned_characters
            CharacterInventory.owned_characters = new Dictionary<ObscuredString, CharacterInventory.OwnedCharacter>();

            //owned_fashion_items
            FashionItemInventory.owned_fashion_items = new Dictionary<ObscuredString, FashionItemInventory.OwnedFashionItem>();

            //owned_gifts
            GiftInventory.owned_gifts = new Dictionary<ObscuredString, GiftInventory.OwnedGift>();

            //owned_minigames
            MinigameInventory.owned_minigames = new Dictionary<ObscuredString, MinigameInventory.OwnedMinigame>();

            //owned_scenes
            SceneInventory.owned_scenes = new Dictionary<ObscuredString, SceneInventory.OwnedScene>();

            //owned_skills
            SkillInventory.owned_skills = new Dictionary<ObscuredString, SkillInventory.OwnedSkill>();

            //owned_weapons
            WeaponInventory.owned_weapons = new Dictionary<ObscuredString, WeaponInventory.OwnedWeapon>();

            //Stat resetting
            //StatisticInventory
            StatisticInventory.owned_datetime_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedDatetimeStatistic>();
            // The statistics dictionaries are emptied, and the older layout has no statistic
            // fields to refill them, so the next save writes only what later steps add.
            StatisticInventory.owned_float_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedFloatStatistic>();
            StatisticInventory.owned_integer_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedIntegerStatistic>();
            StatisticInventory.owned_string_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedStringStatistic>();

            //unlocked_thingies
            //unlocked_augment_types
            AugmentInventory.unlocked_augment_types = unlocked_augment_types.unlocked_augment_types.Where(x => x != null).ToDictionary(x => getUnlockedAugmentType(x).name, getUnlockedAugmentType);

            //unlocked_bullet_trails
            BulletTrailInventory.unlocked_bullet_trails = unlocked_bullet_trails.unlocked_bullet_trails.Where(x => x != null).ToDictionary(x => getUnlockedBulletTrail(x).name, getUnlockedBulletTrail);

            //unlocked_characters
            CharacterInventory.unlocked_characters = unlocked_characters.unlocked_characters.Where(x => x != null).ToDictionary(x => getUnlockedCharacter(x).name, getUnlockedCharacter);

            //unlocked_fashion_items
            FashionItemInventory.unlocked_fashion_items = unlocked_fashion_items.unlocked_fashion_items.Where(x => x != null).ToDictionary(x => getUnlockedFashionItem(x).name, getUnlockedFashionItem);

            //unlocked_minigames
            MinigameInventory.unlocked_minigames = unlocked_minigames.unlocked_minigames.Where(x => x != null).ToDictionary(x => getUnlockedMinigame(x).name, getUnlockedMinigame);

            //unlocked_scenes
            SceneInventory.unlocked_scenes = unlocked_scenes.unlocked_scenes.Where(x => x != null).ToDictionary(x => getUnlockedScene(x).name, getUnlockedScene);

            //unlocked_weapons
            WeaponInventory.unlocked_weapons = unlocked_weapons.unlocked_weapons.Where(x => x != null).ToDictionary(x => getUnlockedWeapon(x).name, getUnlockedWeapon);

            //owned_thingies
            //AchievementInventory
            AchievementInventory.owned_achievements = owned_achievements.owned_achievements.Where(x => x != null).ToDictionary(x => getOwnedAchievement(x).name, getOwnedAchievement);

            //AugmentInventory
            AugmentInventory.equipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();

            // Unequipped stacks are converted one by one and appended to the list created earlier.
            // A null list is skipped, but a null element inside it throws in getOwnedAugmentStack.
            if (owned_augment_stacks.unequipped_owned_augment_stacks != null)
            {
                foreach (SerializableOwnedAugmentStack unequipped_owned_augment_stack in owned_augment_stacks.unequipped_owned_augment_stacks)
                {
                    AugmentInventory.unequipped_owned_augment_stacks.Add(getOwnedAugmentStack(unequipped_owned_augment_stack));
                }
            }

            //If any stacks are for some reason marked as innappropriately equipped, unequip them anyway
            List<AugmentInventory.OwnedAugmentStack> supplemental_unequipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();

            // Stacks saved as equipped are converted into a side list and appended after the
            // unequipped ones, so nothing is equipped after loading. Example: 2 unequipped and 1
            // equipped saved stack give an unequipped list of 3, with the formerly equipped stack
            // last.
            if (owned_augment_stacks.equipped_owned_augment_stacks != null)
            {
                foreach (SerializableOwnedAugmentStack equipped_owned_augment_stack in owned_augment_stacks.equipped_owned_augment_stacks)
                {
                    supplemental_unequipped_owned_augment_stacks.Add(getOwnedAugmentStack(equipped_owned_augment_stack));
                }
            }

            // The owned collections that follow are rebuilt with the same filter-and-key pattern
            // as the unlocked ones, each keyed by the converted item's name.
            AugmentInventory.unequipped_owned_augment_stacks.AddRange(supplemental_unequipped_owned_augment_stacks);

            //BreakableInventory
            BreakableInventory.owned_breakables = owned_breakables.owned_breakables.Where(x => x != null).ToDictionary(x => getOwnedBreakable(x).name, getOwnedBreakable);

            //BulletTrailInventory
            BulletTrailInventory.owned_bullet_trails = owned_bullet_trails.owned_bullet_trails.Where(x => x != null).ToDictionary(x => getOwnedBulletTrail(x).name, getOwnedBulletTrail);

            //CharacterInventory
            CharacterInventory.owned_characters = owned_characters.owned_characters.Where(x => x != null).ToDictionary(x => getOwnedCharacter(x).name, getOwnedCharacter);

            //FashionItemInventory
            FashionItemInventory.owned_fashion_items = owned_fashion_items.owned_fashion_items.Where(x => x != null).ToDictionary(x => getOwnedFashionItem(x).name, getOwnedFashionItem);

            //GiftInventory
            GiftInventory.owned_gifts = owned_gifts.owned_gifts.Where(x => x != null).ToDictionary(x => getOwnedGift(x).name, getOwnedGift);

            //MinigameInventory
            MinigameInventory.owned_minigames = owned_minigames.owned_minigames.Where(x => x != null).ToDictionary(x => getOwnedMinigame(x).name, getOwnedMinigame);

            //SceneInventory
            SceneInventory.owned_scenes = owned_scenes.owned_scenes.Where(x => x != null).ToDictionary(x => getOwnedScene(x).name, getOwnedScene);

            //SkillInventory
            SkillInventory.owned_skills = owned_skills.owned_skills.Where(x => x != null).ToDictionary(x => getOwnedSkill(x).name, getOwnedSkill);

            //WeaponInventory
            WeaponInventory.owned_weapons = owned_weapons.owned_weapons.Where(x => x != null).ToDictionary(x => getOwnedWeapon(x).name, getOwnedWeapon);

            //Final Loads
            CharacterInventory.setCurrentCharacter(character_name);
            // Item selection runs after every owned dictionary has been rebuilt and uses the names
            // loadSpecialData chose. Account defaults are then applied, and saveAllAccountData
            // writes the migrated state; it needs the current character and weapon that these
            // calls set.
            WeaponInventory.setCurrentWeapon(weapon_name);
            FashionItemInventory.setCurrentFashionItem(fashion_item_name);
            BulletTrailInventory.setCurrentBulletTrail(bullet_trail_name);

            //Load Default Achievements

            Account.LoadAllAccountData.setDefaultsForAccount();

            //Save everything into the new database format
            PlayerDatabaseGarbage.saveAllAccountData();
        }

        /// <summary>
        /// Reads the raw "user_data" prefs string, with null as the default when the key is absent,
        /// cuts it down to the "Guest" entry, and deserializes that entry as the older layout.
        /// </summary>
        public static AccountDataPreVersion0_9_8 getFromPrefs()
        {
            // The value is read through ObscuredPrefs, which stores entries in encoded form, so a
            // plain PlayerPrefs read of this key would not give usable JSON.
            ObscuredString user_data_string = (ObscuredString)ObscuredPrefs.GetString("user_data", null);
            // At this point the string holds only the Guest object's JSON, or an empty string when
            // that entry is missing.
            ObscuredString whole_string = getStringFromPrefs(user_data_string);

            return JsonUtility.FromJson<AccountDataPreVersion0_9_8>(whole_string);
        }

        /// <summary>
        /// Uses SimpleJSON to pick out the "Guest" entry by name, then serializes that node back to
        /// a JSON string for JsonUtility, which only maps JSON onto fixed class fields.
        /// </summary>
        protected static ObscuredString getStringFromPrefs(ObscuredString user_data_string)
        {
            JSONNode json_node = JSON.Parse(user_data_string);
            JSONNode player_node = json_node["Guest"];

            // A missing Guest entry gives an empty string rather than null.
            return player_node != null ? player_node.ToString() : string.Empty;
        }
    }

    //Saving For the New Version
    [Serializable]
    public class AccountDataVersion0_9_8
    {
        //Error Value Remnant
        public string character_name;
        /// <summary>
        /// Same role as in the older class: loadSpecialData overwrites these four with the saved
        /// current names or fallbacks before loadOldData selects the items.
        /// </summary>
        public string weapon_name;
        public string fashion_item_name;
        public string bullet_trail_name;

        //Save Timestamp Remnant
        public int save_timestamp;

        //Account
        public string account_type;
        public string current_character_name;
        public string current_weapon_name;
        public string current_fashion_item_name;
        public string current_bullet_trail_name;
        /// <summary>
        /// In this layout the account values are top-level fields rather than a nested account_data
        /// block, so loadSpecialData reads them straight from this object.
        /// </summary>
        public int fame_tokens;
        public int deul_tokens;
        public int player_level;
        public int current_experience;
        public int total_experience;

        //unlocked_thingies
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_augment_types;
        /// <summary>
        /// Each list is stored directly as an array field, for example
        /// {"unlocked_characters":[...]}, with no wrapper objects; the record types are the same
        /// ones the older layout uses.
        /// </summary>
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_bullet_trails;
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_characters;
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_fashion_items;
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_minigames;
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_scenes;
        public List<PlayerDatabaseGarbage.SerializableUnlockedThingy> unlocked_weapons;

        //owned_achievements
        public List<PlayerDatabaseGarbage.SerializableOwnedAchievement> owned_achievements;

        //owned_augment_stacks
        public List<PlayerDatabaseGarbage.SerializableOwnedAugmentStack> equipped_owned_augment_stacks;
        /// <summary>
        /// Both augment lists are read, but as in the older class every equipped stack ends up in
        /// the unequipped list after loading.
        /// </summary>
        public List<PlayerDatabaseGarbage.SerializableOwnedAugmentStack> unequipped_owned_augment_stacks;

        //owned_breakables
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_breakables;

        //owned_bullet_trails
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_bullet_trails;

        //owned_characters
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_characters;

        //owned_fashion_items
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_fashion_items;

        //owned_gifts
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_gifts;

        //owned_minigames
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_minigames;

        //owned_scenes
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_scenes;

        //owned_skills
        public List<PlayerDatabaseGarbage.SerializableOwnedSkill> owned_skills;

        //owned_weapons
        public List<PlayerDatabaseGarbage.SerializableOwnedThingy> owned_weapons;

        /// <summary>
        /// Uses the same prefs key and Guest entry as the older reader, but the account object sits
        /// one level deeper, under all_user_data.
        /// </summary>
        public static AccountDataVersion0_9_8 getFromPrefs()
        {
            ObscuredString user_data_string = (ObscuredString)ObscuredPrefs.GetString("user_data", null);
            ObscuredString whole_string = getStringFromPrefs(user_data_string);

            return JsonUtility.FromJson<AccountDataVersion0_9_8>(whole_string);
        }

        /// <summary>
        /// Walks user_data, then Guest, then all_user_data with SimpleJSON. It returns an empty
        /// string as soon as a level is missing, and otherwise the JSON text of the all_user_data
        /// node.
        /// </summary>
        protected static ObscuredString getStringFromPrefs(ObscuredString user_data_string)
        {
            JSONNode json_node = JSON.Parse(user_data_string);
            JSONNode player_node = json_node["Guest"];

            // Stops before indexing a missing Guest node, so only a present node is indexed for
            // all_user_data.
            if (player_node == null)
            {
                return string.Empty;
            }

            JSONNode all_user_data_node = player_node["all_user_data"];

            return all_user_data_node != null ? all_user_data_node.ToString() : string.Empty;
        }

        //Methods
        public void loadSpecialData()
        {
            // Applies the same fallbacks as the older loadSpecialData, reading this object's
            // top-level fields instead of a nested block.
            Account.account_type = account_type != null ? account_type : "Default";

            // The this. prefix is required because these locals have the same names as the fields
            // they copy.
            ObscuredInt player_level = this.player_level;
            ObscuredInt current_experience = this.current_experience;
            ObscuredInt total_experience = this.total_experience;

            Account.fame_tokens = fame_tokens;
            Account.addDeulTokensWithoutModifier(deul_tokens);
            Account.addExtraLives(0);
            Account.loot_crates = 0;

            // Experience is restored with the same two trailing zeros the older loader passes.
            ExperienceManager.initialize(player_level, current_experience, total_experience, 0, 0);

            // The selection fields are always overwritten from the current_* fields, so any values
            // JsonUtility placed in character_name and the other three are replaced.
            character_name = current_character_name != null ? current_character_name : "Pooli";
            weapon_name = current_weapon_name != null ? current_weapon_name : "Sandy Eagle";
            fashion_item_name = current_fashion_item_name != null ? current_fashion_item_name : "None";
            bullet_trail_name = current_bullet_trail_name != null ? current_bullet_trail_name : "None";
        }

        /// <summary>
        /// Runs the same migration sequence as the older loadOldData, reading this layout's flat
        /// lists. Each list field must be non-null for its Where call; null elements are dropped
        /// before conversion, and duplicate names within one list make ToDictionary throw.
        /// </summary>
        public void loadOldData()
        {
            // Fills the selection fields first; the item selection at the end of this method reads
            // them.
            loadSpecialData();

            //Preload Custom Items
            //unlocked_augment_types
            AugmentInventory.unlocked_augment_types = new Dictionary<ObscuredString, AugmentInventory.UnlockedAugmentType>();

            //unlocked_bullet_trails
            BulletTrailInventory.unlocked_bullet_trails = new Dictionary<ObscuredString, BulletTrailInventory.UnlockedBulletTrail>();

            //unlocked_characters
            CharacterInventory.unlocked_characters = new Dictionary<ObscuredString, CharacterInventory.UnlockedCharacter>();

            //unlocked_fashion_items
            FashionItemInventory.unlocked_fashion_items = new Dictionary<ObscuredString, FashionItemInventory.UnlockedFashionItem>();

            //unlocked_minigames
            MinigameInventory.unlocked_minigames = new Dictionary<ObscuredString, MinigameInventory.UnlockedMinigame>();

            //unlocked_scenes
            SceneInventory.unlocked_scenes = new Dictionary<ObscuredString, SceneInventory.UnlockedScene>();

            //unlocked_weapons
            WeaponInventory.unlocked_weapons = new Dictionary<ObscuredString, WeaponInventory.UnlockedWeapon>();

            //owned_achievements
            AchievementInventory.owned_achievements = new Dictionary<ObscuredString, AchievementInventory.OwnedAchievement>();

            //owned_augment_stacks
            AugmentInventory.equipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();
            // Created empty here; the unequipped list is filled later with Add, and the equipped
            // list is reassigned empty again before that.
            AugmentInventory.unequipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();

            //owned_breakables
            BreakableInventory.owned_breakables = new Dictionary<ObscuredString, BreakableInventory.OwnedBreakable>();

            //owned_bullet_trails
            BulletTrailInventory.owned_bullet_trails = new Dictionary<ObscuredString, BulletTrailInventory.OwnedBulletTrail>();

            //owned_characters
            CharacterInventory.owned_characters = new Dictionary<ObscuredString, CharacterInventory.OwnedCharacter>();

            //owned_fashion_items
            FashionItemInventory.owned_fashion_items = new Dictionary<ObscuredString, FashionItemInventory.OwnedFashionItem>();

            //owned_gifts
            GiftInventory.owned_gifts = new Dictionary<ObscuredString, GiftInventory.OwnedGift>();

            //owned_minigames
            MinigameInventory.owned_minigames = new Dictionary<ObscuredString, MinigameInventory.OwnedMinigame>();

            //owned_scenes
            SceneInventory.owned_scenes = new Dictionary<ObscuredString, SceneInventory.OwnedScene>();

            //owned_skills
            SkillInventory.owned_skills = new Dictionary<ObscuredString, SkillInventory.OwnedSkill>();

            //owned_weapons
            WeaponInventory.owned_weapons = new Dictionary<ObscuredString, WeaponInventory.OwnedWeapon>();

            //Stat resetting
            //StatisticInventory
            StatisticInventory.owned_datetime_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedDatetimeStatistic>();
            // The statistics are cleared, and this layout carries none, so the next save writes
            // only statistics that later steps add.
            StatisticInventory.owned_float_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedFloatStatistic>();
            StatisticInventory.owned_integer_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedIntegerStatistic>();
            StatisticInventory.owned_string_statistics = new Dictionary<ObscuredString, StatisticInventory.OwnedStringStatistic>();

            //unlocked_thingies
            //unlocked_augment_types
            AugmentInventory.unlocked_augment_types = unlocked_augment_types.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedAugmentType(x).name, PlayerDatabaseGarbage.getUnlockedAugmentType);

            //unlocked_bullet_trails
            BulletTrailInventory.unlocked_bullet_trails = unlocked_bullet_trails.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedBulletTrail(x).name, PlayerDatabaseGarbage.getUnlockedBulletTrail);

            //unlocked_characters
            CharacterInventory.unlocked_characters = unlocked_characters.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedCharacter(x).name, PlayerDatabaseGarbage.getUnlockedCharacter);

            //unlocked_fashion_items
            FashionItemInventory.unlocked_fashion_items = unlocked_fashion_items.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedFashionItem(x).name, PlayerDatabaseGarbage.getUnlockedFashionItem);

            //unlocked_minigames
            MinigameInventory.unlocked_minigames = unlocked_minigames.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedMinigame(x).name, PlayerDatabaseGarbage.getUnlockedMinigame);

            //unlocked_scenes
            SceneInventory.unlocked_scenes = unlocked_scenes.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedScene(x).name, PlayerDatabaseGarbage.getUnlockedScene);

            //unlocked_weapons
            WeaponInventory.unlocked_weapons = unlocked_weapons.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getUnlockedWeapon(x).name, PlayerDatabaseGarbage.getUnlockedWeapon);

            //owned_thingies
            //AchievementInventory
            AchievementInventory.owned_achievements = owned_achievements.Where(x => x != null).ToDictionary(x => PlayerDatabaseGarbage.getOwnedAchievement(x).name, PlayerDatabaseGarbage.getOwnedAchievement);

            //AugmentInventory
            AugmentInventory.equipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();

            // A null list is skipped. Each stack in it is converted with getOwnedAugmentStack and
            // appended in saved order.
            if (unequipped_owned_augment_stacks != null)
            {
                foreach (SerializableOwnedAugmentStack unequipped_owned_augment_stack in unequipped_owned_augment_stacks)
                {
                    AugmentInventory.unequipped_owned_augment_stacks.Add(getOwnedAugmentStack(unequipped_owned_augment_stack));
                }
            }

            //If any stacks are for some reason marked as innappropriately equipped, unequip them anyway
            List<AugmentInventory.OwnedAugmentStack> supplemental_unequipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();

            // Equipped stacks are collected separately so they can be appended after the
            // unequipped ones, leaving the equipped list empty.
            if (equipped_owned_augment_stacks != null)
            {
                foreach (SerializableOwnedAugmentStack equipped_owned_augment_stack in equipped_owned_augment_stacks)
                {
                    supplemental_unequipped_owned_augment_stacks.Add(getOwnedAugmentStack(equipped_owned_augment_stack));
                }
            }

            // Example: saved lists of 1 unequipped and 2 equipped stacks produce 3 unequipped
            // stacks in that order and 0 equipped.
            AugmentInventory.unequipped_owned_augment_stacks.AddRange(supplemental_unequipped_owned_augment_stacks);

            //BreakableInventory
            BreakableInventory.owned_breakables = owned_breakables.Where(x => x != null).ToDictionary(x => getOwnedBreakable(x).name, getOwnedBreakable);

            //BulletTrailInventory
            BulletTrailInventory.owned_bullet_trails = owned_bullet_trails.Where(x => x != null).ToDictionary(x => getOwnedBulletTrail(x).name, getOwnedBulletTrail);

            //CharacterInventory
            CharacterInventory.owned_characters = owned_characters.Where(x => x != null).ToDictionary(x => getOwnedCharacter(x).name, getOwnedCharacter);

            //FashionItemInventory
            FashionItemInventory.owned_fashion_items = owned_fashion_items.Where(x => x != null).ToDictionary(x => getOwnedFashionItem(x).name, getOwnedFashionItem);

            //GiftInventory
            GiftInventory.owned_gifts = owned_gifts.Where(x => x != null).ToDictionary(x => getOwnedGift(x).name, getOwnedGift);

            //MinigameInventory
            MinigameInventory.owned_minigames = owned_minigames.Where(x => x != null).ToDictionary(x => getOwnedMinigame(x).name, getOwnedMinigame);

            //SceneInventory
            SceneInventory.owned_scenes = owned_scenes.Where(x => x != null).ToDictionary(x => getOwnedScene(x).name, getOwnedScene);

            //SkillInventory
            SkillInventory.owned_skills = owned_skills.Where(x => x != null).ToDictionary(x => getOwnedSkill(x).name, getOwnedSkill);

            //WeaponInventory
            WeaponInventory.owned_weapons = owned_weapons.Where(x => x != null).ToDictionary(x => getOwnedWeapon(x).name, getOwnedWeapon);

            //Final Loads
            CharacterInventory.setCurrentCharacter(character_name);
            // Current items are selected only after every owned dictionary exists. Account
            // defaults and saveAllAccountData follow, so the account is saved again in the format
            // SaveAllAccountDataAPI writes.
            WeaponInventory.setCurrentWeapon(weapon_name);
            FashionItemInventory.setCurrentFashionItem(fashion_item_name);
            BulletTrailInventory.setCurrentBulletTrail(bullet_trail_name);

            //Load Default Achievements
            Account.LoadAllAccountData.setDefaultsForAccount();

            //Save everything into the new database format
            PlayerDatabaseGarbage.saveAllAccountData();
        }
    }
}
