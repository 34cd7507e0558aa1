/*
 * Keeps a pool of content items the player does not own yet and hands out random items from it,
 * weighted by each item's unlock weight. buildContentUnlocker fills the pool from the locked or
 * unowned definitions of seven inventories, and it must run before any draw because the pool
 * starts empty. lootCrateFromMainMenu spends one crate, draws up to three items without
 * replacement, unlocks them and records statistics. It then saves the account and returns a crate
 * model for the UI. The pool and the level reward table are static, so every caller shares them.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

public class LootCrateManager : MonoBehaviour {
    /// <summary>
    /// Drawn items are removed from this list, so later draws from the same build skip them.
    /// </summary>
    private static List<ContentItem> box_unlock_content_items = new List<ContentItem>();
    /// <summary>
    /// Maps a player level to a token amount. buildLevelBasedUnlocksInventory fills it for levels 1
    /// to 50.
    /// </summary>
    private static Dictionary<ObscuredInt, ObscuredInt> level_based_deul_tokens_rewards = new Dictionary<ObscuredInt, ObscuredInt>();

    private static LootCrateUI loot_box_ui_script;
    private static LevelUpNotificationUI level_up_notification_ui_script;

    /// <summary>
    /// Holds the items from the last crate fill, and lootCrateFromMainMenu reads it to build the UI
    /// list. It stays empty when the pool had nothing to draw.
    /// </summary>
    private static List<ContentItem> content_items_for_ui;


    public static ObscuredBool is_opening_crate = false;

    public static LootCrate lootCrateFromMainMenu() {
        // The crate count drops before the draw, even when the pool is empty and the crate ends up
        // with no items.
        Account.loot_crates -= 1;
        content_items_for_ui = new List<ContentItem>();
        // This call runs synchronously up to the save request, so content_items_for_ui is set
        // before the loop below reads it.
        fillAndActivateLootCrate(3);

        List<LootCrate.ContentItemUI> the_content_items = new List<LootCrate.ContentItemUI>();
        foreach (ContentItem the_content_item in content_items_for_ui) {
            // Token rewards use the untranslated name and description with a fixed sprite. Every
            // other type uses translated text and its own preview image, loaded from Resources by
            // file name.
            if (the_content_item.inventory_enum_type == ContentItem.InventoryEnumType.DEULTokens) {
                the_content_items.Add(new LootCrate.ContentItemUI(the_content_item.name, the_content_item.description, Resources.Load<Sprite>("DeulTokenImage"), ContentItem.InventoryEnumType.DEULTokens));
            } else {
                the_content_items.Add(new LootCrate.ContentItemUI(the_content_item.translated_name, the_content_item.translated_description, Resources.Load<Sprite>(the_content_item.preview_image_file_name), the_content_item.inventory_enum_type));
            }
        }

        return new LootCrate(the_content_items);
    }

    private static void fillAndActivateLootCrate(ObscuredInt number_of_crates) {
        List<ContentItem> the_unlocks = new List<ContentItem>();
        the_unlocks.AddRange(unlockRandomItems(number_of_crates));

        // When there is nothing to draw, the crate UI is shown directly and the account is still
        // saved.
        if (the_unlocks.Count < 1) {
            Debug.Log("No unlocks");

            loot_box_ui_script.showLootBox();
            PlayerDatabaseUtils.should_show_save_ui = false;

            PlayerDatabase.saveAllAccountData(checkForUnlocks);
            
            return;
        }

        // Items are unlocked and recorded before the save, so the saved account data includes
        // them.
        unlockItems(the_unlocks);

        // should_show_save_ui is cleared just before the save call in both branches.
        PlayerDatabaseUtils.should_show_save_ui = false;
        content_items_for_ui = the_unlocks;
        PlayerDatabase.saveAllAccountData(checkForUnlocks);
    }

    /// <summary>
    /// This is the completion handler for the crate save. It only builds text from the errors or
    /// the actions and changes no state.
    /// </summary>
    public static void checkForUnlocks(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions) {
        if (errors.Length > 0) {
            string full_erros = PlayerDatabaseUtils.getConcatenatedErrors(errors);
        } else {
            string full_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }
    }

    /// <summary>
    /// Draws one weighted item and removes it from the pool. Returns null when the pool is empty.
    /// </summary>
    public static ContentItem unlockRandomItem() {
        if (box_unlock_content_items.Count < 1) {
            Debug.Log("No more random unlocks available!");

            return null;
        }

        ContentItem the_random_item = getRandomItem();
        box_unlock_content_items.Remove(the_random_item);

        return the_random_item;
    }

    /// <summary>
    /// Draws up to number_of_unlocks items without replacement. It returns fewer items, or none,
    /// when the pool runs out first, and a zero or negative count returns an empty list.
    /// </summary>
    public static List<ContentItem> unlockRandomItems(ObscuredInt number_of_unlocks) {
        List<ContentItem> the_random_items = new List<ContentItem>();

        if (box_unlock_content_items.Count < 1) {
            Debug.Log("No more random unlocks available!");

            return the_random_items;
        }

        while(number_of_unlocks > 0) {
            if (box_unlock_content_items.Count < 1) {
                Debug.Log("No more random unlocks available!");

                break;
            }

            ContentItem the_random_item = getRandomItem();
            the_random_items.Add(the_random_item);
            box_unlock_content_items.Remove(the_random_item);
            number_of_unlocks -= 1;
        }

        // For each drawn item, the first remaining pool entry with the same name is also removed,
        // so this build does not draw that name again through that entry. Breaking right after
        // Remove stops the enumeration before it continues over the changed list.
        foreach (ContentItem the_random_item in the_random_items) {
            foreach (ContentItem the_content_item in box_unlock_content_items) {
                if (the_content_item.name == the_random_item.name) {
                    box_unlock_content_items.Remove(the_content_item);
                    break;
                }
            }
        }

        return the_random_items;
    }

    /// <summary>
    /// Picks an item by walking down from the total weight. With weights 5, 3 and 2 the total is 10
    /// and random falls in 0 to 9. After the first item the total is 5, so random 5 to 9 picks it
    /// (5 in 10). After the second it is 2, so 2 to 4 picks it (3 in 10), and 0 or 1 picks the
    /// third (2 in 10). Returns null on an empty pool.
    /// </summary>
    private static ContentItem getRandomItem() {
        int total_weight = 0;
        foreach (ContentItem the_item in box_unlock_content_items) {
            total_weight += the_item.unlock_weight;
        }

        int random = UnityEngine.Random.Range(0, total_weight);
        foreach (ContentItem the_item in box_unlock_content_items) {
            total_weight -= the_item.unlock_weight;
            if (total_weight <= random) {
                return the_item;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same weighted walk as getRandomItem, but only over pool items of the given type,
    /// and it removes nothing from the pool.
    /// </summary>
    private static ContentItem getRandomItemByType(ContentItem.InventoryEnumType the_inventory_enum_type) {
        List<ContentItem> the_box_unlock_content_items = getContentItemsByTypeFromBoxUnlockItems(the_inventory_enum_type);

        int total_weight = 0;
        foreach (ContentItem the_item in the_box_unlock_content_items) {
            total_weight += the_item.unlock_weight;
        }

        int random = UnityEngine.Random.Range(0, total_weight);
        foreach (ContentItem the_item in the_box_unlock_content_items) {
            total_weight -= the_item.unlock_weight;
            if (total_weight <= random) {
                return the_item;
            }
        }

        return null;
    }

    private static List<ContentItem> getContentItemsByTypeFromBoxUnlockItems(ContentItem.InventoryEnumType the_inventory_enum_type) {
        List<ContentItem> the_items = new List<ContentItem>();

        foreach (ContentItem the_item in box_unlock_content_items) {
            if (the_item.inventory_enum_type == the_inventory_enum_type) {
                the_items.Add(the_item);
            }
        }

        return the_items;
    }

    /// <summary>
    /// Each unlock is logged with a UTC timestamp. It goes to the running game mode when there is
    /// one, and otherwise to the session statistics kept outside game modes.
    /// </summary>
    private static void unlockItems(List<ContentItem> the_unlocked_items) {
        foreach (ContentItem the_unlocked_item in the_unlocked_items) {
            unlockItem(the_unlocked_item);
            StatisticRecorder.ContentItemStat the_content_item_stat = new StatisticRecorder.ContentItemStat(DateTime.UtcNow, the_unlocked_item.name);

            if (GameManager.game_mode != null) {
                GameManager.game_mode.recordNewUnlock(the_content_item_stat);
            } else {
                StatisticRecorder.play_session_stat.outside_of_game_mode_unlocked_content_item_stats.Add(the_content_item_stat);
            }

            if (the_unlocked_item.inventory_enum_type == ContentItem.InventoryEnumType.Scene) {
                ALTARIOSceneManager.random_scene_manager.initializeManager();
            }
        }
    }

    private static void unlockItem(ContentItem the_content_item) {
        the_content_item.unlock();
    }

    /// <summary>
    /// The pool is a snapshot taken at build time. Items unlocked by other means stay in it until
    /// this method runs again.
    /// </summary>
    public static void buildContentUnlocker() {
        box_unlock_content_items = new List<ContentItem>();

        box_unlock_content_items.AddRange(BreakableInventory.getUnownedBreakableDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(BulletTrailInventory.getLockedBulletTrailDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(CharacterInventory.getLockedCharacterDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(FashionItemInventory.getLockedFashionItemDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(GiftInventory.getUnownedGiftDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(SceneInventory.getLockedSceneDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(WeaponInventory.getLockedWeaponDefinitions().Cast<ContentItem>().ToList());

        // The reward dictionary is filled with Dictionary.Add, so it is cleared before each
        // rebuild.
        level_based_deul_tokens_rewards.Clear();
        buildLevelBasedUnlocksInventory();
    }

    /// <summary>
    /// Registers fifty consecutive levels, each rewarding 10000 tokens.
    /// </summary>
    private static void buildLevelBasedUnlocksInventory() {
        addLevelBasedDeulTokensReward(1, 10000);
        addLevelBasedDeulTokensReward(2, 10000);
        addLevelBasedDeulTokensReward(3, 10000);
        addLevelBasedDeulTokensReward(4, 10000);
        addLevelBasedDeulTokensReward(5, 10000);
        addLevelBasedDeulTokensReward(6, 10000);
        addLevelBasedDeulTokensReward(7, 10000);
        addLevelBasedDeulTokensReward(8, 10000);
        addLevelBasedDeulTokensReward(9, 10000);
        addLevelBasedDeulTokensReward(10, 10000);
        addLevelBasedDeulTokensReward(11, 10000);
        addLevelBasedDeulTokensReward(12, 10000);
        addLevelBasedDeulTokensReward(13, 10000);
        addLevelBasedDeulTokensReward(14, 10000);
        addLevelBasedDeulTokensReward(15, 10000);
        addLevelBasedDeulTokensReward(16, 10000);
        addLevelBasedDeulTokensReward(17, 10000);
        addLevelBasedDeulTokensReward(18, 10000);
        addLevelBasedDeulTokensReward(19, 10000);
        addLevelBasedDeulTokensReward(20, 10000);
        addLevelBasedDeulTokensReward(21, 10000);
        addLevelBasedDeulTokensReward(22, 10000);
        addLevelBasedDeulTokensReward(23, 10000);
        addLevelBasedDeulTokensReward(24, 10000);
        addLevelBasedDeulTokensReward(25, 10000);
        addLevelBasedDeulTokensReward(26, 10000);
        addLevelBasedDeulTokensReward(27, 10000);
        addLevelBasedDeulTokensReward(28, 10000);
        addLevelBasedDeulTokensReward(29, 10000);
        addLevelBasedDeulTokensReward(30, 10000);
        addLevelBasedDeulTokensReward(31, 10000);
        addLevelBasedDeulTokensReward(32, 10000);
        addLevelBasedDeulTokensReward(33, 10000);
        addLevelBasedDeulTokensReward(34, 10000);
        addLevelBasedDeulTokensReward(35, 10000);
        addLevelBasedDeulTokensReward(36, 10000);
        addLevelBasedDeulTokensReward(37, 10000);
        addLevelBasedDeulTokensReward(38, 10000);
        addLevelBasedDeulTokensReward(39, 10000);
        addLevelBasedDeulTokensReward(40, 10000);
        addLevelBasedDeulTokensReward(41, 10000);
        addLevelBasedDeulTokensReward(42, 10000);
        addLevelBasedDeulTokensReward(43, 10000);
        addLevelBasedDeulTokensReward(44, 10000);
        addLevelBasedDeulTokensReward(45, 10000);
        addLevelBasedDeulTokensReward(46, 10000);
        addLevelBasedDeulTokensReward(47, 10000);
        addLevelBasedDeulTokensReward(48, 10000);
        addLevelBasedDeulTokensReward(49, 10000);
        addLevelBasedDeulTokensReward(50, 10000);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate level, so each level can be added only once per build.
    /// </summary>
    private static void addLevelBasedDeulTokensReward(ObscuredInt level_to_reward_player, ObscuredInt amount_of_reward) {
        level_based_deul_tokens_rewards.Add(level_to_reward_player, amount_of_reward);
    }
}
