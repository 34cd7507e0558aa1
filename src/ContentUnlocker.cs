/*
 * Unlocks locked game content and grants augment stacks through four entry points: a main-menu
 * loot crate, a random crate, an augment-only crate and a level-up crate. buildContentUnlocker
 * must run first. It fills a pool of locked items from the item inventories and builds a per-level
 * reward table, and every draw removes its item from the pool until the pool is rebuilt. Drawn
 * items go through unlockItems, which unlocks each one and records a timestamped statistic, while
 * augments go through acquireAugments. Each entry point then calls
 * PlayerDatabase.saveAllAccountData with checkForUnlocks as the callback, and content_items_for_ui
 * keeps the last unlocked set for the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// This class unlocks items. It should call PlayerDatabase.saveAllAccountData() unless it is to be combined with a call later
/// </summary>
public static class ContentUnlocker
{
    /// <summary>
    /// Five ascending player levels held as ObscuredInt, the Anti-Cheat Toolkit type that keeps the
    /// value encoded in memory instead of as a plain int.
    /// </summary>
    public static readonly ObscuredInt[] LEVELS_THE_PLAER_UNLOCKS_AUGMENT_SLOTS = new ObscuredInt[] { 9, 14, 22, 33, 45 }; 
    /// <summary>
    /// Base chance of the optional extra augment roll in getAugmentPack, before the luck bonus is
    /// added.
    /// </summary>
    private const float MIN_CHANCE_EXTRA_AUGMENT = 0.10f;
    private const float MAX_CHANCE_EXTRA_AUGMENT = 0.60f;
    /// <summary>
    /// Pool of still-locked items that random draws pick from, filled by buildContentUnlocker.
    /// Every successful draw removes its item, so the pool only shrinks between rebuilds, and an
    /// empty pool makes the draw methods return null or an empty list.
    /// </summary>
    private static List<ContentItem> box_unlock_content_items = new List<ContentItem>();
    /// <summary>
    /// Pending level rewards. getLevelBasedItems removes an entry once it grants something, so each
    /// entry pays out at most once per build.
    /// </summary>
    private static List<LevelBasedItem> level_based_items = new List<LevelBasedItem>();
    /// <summary>
    /// Token rewards keyed by level. Entries are never removed, so one is credited each time
    /// getLevelBasedItems runs while player_level equals its level.
    /// </summary>
    private static List<LevelBasedDEULTokensReward> level_based_deul_tokens_rewards = new List<LevelBasedDEULTokensReward>();
    /// <summary>
    /// Both UI scripts are dereferenced directly by the crate methods, so they must be assigned
    /// before any crate is opened.
    /// </summary>
    public static LootCrateUI loot_box_ui_script;
    public static LevelUpNotificationUI level_up_notification_ui_script; 
    /// <summary>
    /// Written on every pack roll in getAugmentPack, so it holds the chance used by the most recent
    /// roll.
    /// </summary>
    private static ObscuredFloat chance_of_extra_augment = 0;
    /// <summary>
    /// Only ever set to true in this class, by randomUnlockCrate.
    /// </summary>
    public static ObscuredBool is_opening_crate = false;

    /// <summary>
    /// Items unlocked by the most recent draw that produced any. lootCrateFromMainMenu reads it
    /// after filling the crate, so a draw that unlocks nothing leaves the previous contents in
    /// place unless the caller reset the list first.
    /// </summary>
    private static List<ContentItem> content_items_for_ui;
    private static List<ContentItem> augments_for_ui;

    /// <summary>
    /// One scheduled level reward. A name of "Random" means a weighted pick of any pooled item of
    /// inventory_enum_type when the level is reached. Any other name selects that exact item
    /// through getContentItemWithStringAndInventoryType.
    /// </summary>
    public class LevelBasedItem
    {
        public ObscuredString name;
        public ObscuredInt level_to_unlock;
        public ContentItem.InventoryEnumType inventory_enum_type;

        public LevelBasedItem(ObscuredString the_name, ObscuredInt the_level, ContentItem.InventoryEnumType the_inventory_enum_type)
        {
            name = the_name;
            level_to_unlock = the_level;
            inventory_enum_type = the_inventory_enum_type;
        }
    }

    /// <summary>
    /// A flat token grant paid when player_level equals level_player_earns_tokens.
    /// </summary>
    public struct LevelBasedDEULTokensReward
    {
        public ObscuredInt level_player_earns_tokens;
        public ObscuredInt amount_of_tokens;
    }

    // This one is used in the main menu
    public static LootCrate lootCrateFromMainMenu()
    {
        // Spends one crate from the account, then clears both UI lists so stale items from an
        // earlier crate are not shown. The draw and the save request both happen inside
        // fillAndActivateLootCrate, before the LootCrate below is built. If the pool is empty,
        // content_items_for_ui stays the fresh empty list and the returned crate has no entries.
        Account.loot_crates--;
        content_items_for_ui = new List<ContentItem>();
        augments_for_ui = new List<ContentItem>();
        fillAndActivateLootCrate(4);
        List<LootCrate.ContentItemUI> ContentItemUIs = new List<LootCrate.ContentItemUI>();
        foreach (ContentItem CI in content_items_for_ui)
        {
            // Token rewards carry the token amount as their description, so they are shown with
            // their raw name and description and a fixed sprite. Other items use their translated
            // text.
            if(CI.inventory_enum_type == ContentItem.InventoryEnumType.DEULTokens)
            {
                ContentItemUIs.Add(new LootCrate.ContentItemUI(CI.name, CI.description, Resources.Load<Sprite>("DeulTokenImage"), ContentItem.InventoryEnumType.DEULTokens));
            }
            else
            {
                // The preview sprite is loaded from Resources by the file name stored on the item.
                ContentItemUIs.Add(new LootCrate.ContentItemUI(CI.translated_name, CI.translated_description, Resources.Load<Sprite>(CI.preview_image_file_name), CI.inventory_enum_type));
            }
        }
        LootCrate LC = new LootCrate(ContentItemUIs);
        return LC;
    }

    /// <summary>
    /// Draws up to three pooled items, unlocks them, always adds one augment pack, shows the loot
    /// box and saves.
    /// </summary>
    public static void randomUnlockCrate()
    {
         
        List<ContentItem> crates;


        
        is_opening_crate = true;

        if (box_unlock_content_items.Count > 0)
        {
            crates = new List<ContentItem>();
            // The pool check above only proves one item remains. When fewer than three are left,
            // the later draws return null, and RemoveAll strips those nulls before unlockItems
            // reads the items. Example: with two pooled items, the third call returns null and two
            // items are unlocked.
            crates.Add(unlockRandomItem());
            crates.Add(unlockRandomItem());
            crates.Add(unlockRandomItem());
            crates.RemoveAll(CI => CI == null);
            unlockItems(crates);

            // Set only when the pool was non-empty. Otherwise the UI keeps whatever list was
            // stored before.
            content_items_for_ui = crates;
            
        }
        // The augment pack is granted even when no item could be drawn, so this crate never comes
        // out empty.
        List<ContentItem> augments = getAugmentPack();
        acquireAugments(augments);
        loot_box_ui_script.setAugmentItemsAcquired(augments);
        loot_box_ui_script.showLootBox();
        // The save UI flag is cleared before the save is requested, and checkForUnlocks receives
        // the save's errors and actions.
        PlayerDatabaseUtils.should_show_save_ui = false;
        PlayerDatabase.saveAllAccountData(checkForUnlocks);
    }

    // This one gives the player augments
    public static void augmentOnlyCrate()
    {
        // Grants one augment pack (three to four augments) with no item draws, then shows it and
        // saves the same way as randomUnlockCrate.
        List<ContentItem> augments = getAugmentPack();
        acquireAugments(augments);
        loot_box_ui_script.setAugmentItemsAcquired(augments);
        loot_box_ui_script.showLootBox();
        PlayerDatabaseUtils.should_show_save_ui = false;
        PlayerDatabase.saveAllAccountData(checkForUnlocks);
    }

    /// <summary>
    /// Builds the level-up reward: scheduled level items and token grants first, then random draws
    /// to top the list up to one item per level gained, and one augment pack per level gained.
    /// </summary>
    public static void activateLevelBasedLootCrate(ObscuredInt number_of_level_ups)
    {
        List<ContentItem> crates = new List<ContentItem>();
        // Only rewards for the current ExperienceManager.player_level are matched. A two-level
        // jump from 3 to 5 therefore collects level 5's entries, and level 4's entries are not
        // matched here.
        crates = getLevelBasedItems();

        // number_of_level_ups packs are rolled, so three level-ups give between 9 and 12 augments.
        List<ContentItem> augments = getAugmentPack(number_of_level_ups);

        // Example: two level-ups with one scheduled item leads to one random draw. If the level
        // rewards already number two or more, nothing extra is drawn. The loop stops early once
        // the pool runs dry.
        while (crates.Count < number_of_level_ups)
        {
            ContentItem crate = unlockRandomItem();
            if (crate == null)
            {
                Debug.Log("no more random unlocks");
                break;
            }
            crates.Add(crate);
        }
        // Both branches grant the augments, show the notification and save. Only the second
        // unlocks items and replaces content_items_for_ui.
        if (crates.Count < 1)
        {
            Debug.Log("No unlocks");
            acquireAugments(augments);
            loot_box_ui_script.setAugmentItemsAcquired(augments);
            level_up_notification_ui_script.showLevelUpNotification(loot_box_ui_script);
            PlayerDatabaseUtils.should_show_save_ui = false;
            PlayerDatabase.saveAllAccountData(checkForUnlocks);
        }
        else
        {
            unlockItems(crates);
            acquireAugments(augments);
            loot_box_ui_script.setAugmentItemsAcquired(augments);
            content_items_for_ui = crates;
            level_up_notification_ui_script.showLevelUpNotification(loot_box_ui_script);
            PlayerDatabaseUtils.should_show_save_ui = false;
            PlayerDatabase.saveAllAccountData(checkForUnlocks);
        }

       
    }

    //This one will give the player a certain amount of crates
    private static void fillAndActivateLootCrate(ObscuredInt number_of_crates)
    {

        // Draws up to number_of_crates items in one batch. With no items it shows the loot box
        // directly and still saves. Otherwise it unlocks the items and stores them for the caller
        // to display, without opening the UI itself.
        List<ContentItem> crates = new List<ContentItem>();
        crates.AddRange(unlockRandomItems(number_of_crates));

        if (crates.Count < 1)
        {
            Debug.Log("No unlocks");
            loot_box_ui_script.showLootBox();
            PlayerDatabaseUtils.should_show_save_ui = false;
            PlayerDatabase.saveAllAccountData(checkForUnlocks);
        }
        else
        {
            unlockItems(crates);
            content_items_for_ui = crates;
            PlayerDatabaseUtils.should_show_save_ui = false;
            PlayerDatabase.saveAllAccountData(checkForUnlocks);
        }

       
    }


    /// <summary>
    /// deal with the callbacks that update the items that have been unlocked to the server
    /// </summary>
    public static void checkForUnlocks(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {

        // Save callback. When the save reported any error, the errors are concatenated into one
        // message. Otherwise the returned action strings are concatenated.
        if (errors.Length > 0)
        {
            ObscuredString error_message = PlayerDatabaseUtils.getConcatenatedErrors(errors);
        }
        else
        {
            ObscuredString action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }
    }

    // This is the most common function to call the one dealing with all of the random unlocks
    public static ContentItem unlockRandomItem()
    {
        // Single weighted draw that removes its pick from the pool. It returns null on an empty
        // pool, which callers either filter out or use to stop drawing.
        if(box_unlock_content_items.Count < 1)
        {
            Debug.Log("No more random unlocks available!");
            return null;
        }

        ContentItem the_chosen_item = getRandomItem();

        box_unlock_content_items.Remove(the_chosen_item);

        return the_chosen_item;
    }

    // This is used in loot crates
    public static List<ContentItem> unlockRandomItems(ObscuredInt number_of_unlocks)
    {
        // An empty pool returns an empty list, never null, so callers can AddRange the result
        // without a check.
        List<ContentItem> content_items_to_unlock = new List<ContentItem>();
        if (box_unlock_content_items.Count < 1)
        {
            Debug.Log("No more random unlocks available!");
            return content_items_to_unlock;
        }

        // Each draw is removed from the pool, so one batch never picks the same item twice.
        while (number_of_unlocks > 0)
        {
            if (box_unlock_content_items.Count < 1)
            {
                Debug.Log("No more random unlocks available!");
                break;
            }
            ContentItem the_chosen_item = getRandomItem();

            content_items_to_unlock.Add(the_chosen_item);
            box_unlock_content_items.Remove(the_chosen_item);
            
            number_of_unlocks--;
        }

        return content_items_to_unlock;
    }

    /// <summary>
    /// Weighted roulette over the pool. The index falls in [0, total) because the integer
    /// Random.Range excludes its maximum. The loop then subtracts each weight from the total and
    /// picks the first item whose remaining total is at or below the index. Example: weights 3, 5
    /// and 2 give a total of 10. The first item wins for index 7 to 9, the second for 2 to 6 and
    /// the third for 0 to 1, which is 3, 5 and 2 chances out of 10. The item is not removed here.
    /// </summary>
    private static ContentItem getRandomItem()
    {

        ObscuredInt total_item_weight = 0;
        foreach (ContentItem CI in box_unlock_content_items)
        {
            total_item_weight = total_item_weight + CI.unlock_weight;
        }

        ObscuredInt index = UnityEngine.Random.Range(0, total_item_weight);

        foreach (ContentItem CI in box_unlock_content_items)
        {
            total_item_weight = total_item_weight - CI.unlock_weight;

            if (total_item_weight <= index)
            {
                return CI;
            }
        }
        // Reached only when the pool is empty and neither loop runs. With non-negative weights,
        // the last item always ends the loop with a remaining total of 0.
        return null;
    }

    /// <summary>
    /// Same weighted pick as getRandomItem, limited to one type. It returns null when no locked
    /// item of that type remains. The pick leaves the pool, so a crate cannot draw it again.
    /// </summary>
    private static ContentItem getRandomItemByType(ContentItem.InventoryEnumType the_inventory_enum_type)
    {
        // With no pooled item of this type, the list is empty, the loops do nothing, and the null
        // below is returned.
        List<ContentItem> specified_content_items = getContentItemsByTypeFromBoxUnlockItems(the_inventory_enum_type);
        ObscuredInt total_item_weight = 0;
        foreach (ContentItem CI in specified_content_items)
        {
            total_item_weight = total_item_weight + CI.unlock_weight;
        }

        ObscuredInt index = UnityEngine.Random.Range(0, total_item_weight);

        foreach (ContentItem CI in specified_content_items)
        {
            total_item_weight = total_item_weight - CI.unlock_weight;

            if (total_item_weight <= index)
            {
                box_unlock_content_items.Remove(CI);
                return CI;
            }
        }
        return null;    }

    private static List<ContentItem> getContentItemsByTypeFromBoxUnlockItems(ContentItem.InventoryEnumType the_inventory_enum_type)
    {
        // A new list is returned, so the caller may remove from the pool while iterating this
        // result.
        List<ContentItem> specified_content_items = new List<ContentItem>();
        foreach (ContentItem CI in box_unlock_content_items)
        {
            if (CI.inventory_enum_type == the_inventory_enum_type)
            {
                specified_content_items.Add(CI);
            }
        }
        return specified_content_items;
    }

    private static List<ContentItem> getLevelBasedItems()
    {
        List<ContentItem> leveled_up_items = new List<ContentItem>();

        // These flags decide the fallback below. The item flag turns true on any level match, even
        // when a "Random" pick found nothing.
        ObscuredBool deul_tokens_reward_acquired = false;
        ObscuredBool level_based_item_reward_acquired = false;

        for (ObscuredInt i = 0; i < level_based_deul_tokens_rewards.Count; i++)
        {
            // getDeulTokenContentItem credits the tokens to the account immediately, before any
            // item is unlocked or saved.
            if (ExperienceManager.player_level == level_based_deul_tokens_rewards[i].level_player_earns_tokens)
            {
                Debug.Log("New DEUL Tokens Reward");
                ContentItem deul_tokens = getDeulTokenContentItem(level_based_deul_tokens_rewards[i]);
                leveled_up_items.Add(deul_tokens);
                deul_tokens_reward_acquired = true;
            }
        }

        // Early exit only when nothing is scheduled at all. Tokens already collected are still
        // returned.
        if (level_based_items.Count < 1 && leveled_up_items.Count < 1)
        {
            Debug.Log("No more level based unlocks available!");
            return leveled_up_items;
        }

        // Walks backwards because matching entries are removed inside the loop, and going from the
        // end keeps the indices still to be visited valid.
        for (ObscuredInt i = level_based_items.Count - 1; i >= 0; i--)
        {
            if (ExperienceManager.player_level == level_based_items[i].level_to_unlock)
            {
                level_based_item_reward_acquired = true;
                if (level_based_items[i].name == "Random")
                {
                    ContentItem leveled_up_item = getRandomItemByType(level_based_items[i].inventory_enum_type);
                    // When no pooled item of that type is left, the entry stays in
                    // level_based_items and can only pay out on a later call at the same
                    // player_level.
                    if (leveled_up_item != null)
                    {
                        leveled_up_items.Add(leveled_up_item);
                        level_based_items.Remove(level_based_items[i]);
                    }

                }
                else
                {
                    // Named entries are looked up directly and removed unconditionally. For an
                    // Augment this is a new wrapper object, otherwise the shared definition from
                    // its inventory.
                    ContentItem leveled_up_item = getContentItemWithStringAndInventoryType(level_based_items[i]);
                    leveled_up_items.Add(leveled_up_item);
                    level_based_items.Remove(level_based_items[i]);
                }

            }
        }
        // A level with tokens but no scheduled item gets three random draws on top. Example: level
        // 13 has no item entries, so it yields the token item plus up to three pooled items. Level
        // 5 yields tokens plus its Minigame and BulletTrail picks and no extra draws.
        if (deul_tokens_reward_acquired && !level_based_item_reward_acquired)
        {
            List<ContentItem> random_unlocked_items = unlockRandomItems(3);
            leveled_up_items.AddRange(random_unlocked_items);
        }

        return leveled_up_items;
    }

    private static ContentItem getAugmentSlotContentItem()
    {
        // Only the two named language settings produce an item. Any other value of
        // current_language_name returns null.
        ContentItem augment_slot = null;

        if (Localizer.current_language_name == "US English")
        {
            augment_slot = new ContentItem("Augment Slot", string.Empty, ContentItem.InventoryEnumType.AugmentSlot);
        }
        else if (Localizer.current_language_name == "Russian")
        {
            augment_slot = new ContentItem("Слот для примочки", string.Empty, ContentItem.InventoryEnumType.AugmentSlot);
        }
        return augment_slot;
    }

    private static ContentItem getDeulTokenContentItem(LevelBasedDEULTokensReward deul_tokens_reward)
    {
        // As with the augment slot item, the item stays null for other languages, but the tokens
        // are still credited below.
        ContentItem deul_tokens = null;
        if (Localizer.current_language_name == "US English")
        {
            deul_tokens = new ContentItem("DEUL Tokens", deul_tokens_reward.amount_of_tokens.ToString(), ContentItem.InventoryEnumType.DEULTokens);
        }
        else if (Localizer.current_language_name == "Russian")
        {
            deul_tokens = new ContentItem("Жетоны", deul_tokens_reward.amount_of_tokens.ToString(), ContentItem.InventoryEnumType.DEULTokens);
        }
        Account.addDeulTokensWithoutModifier(deul_tokens_reward.amount_of_tokens);
        return deul_tokens;
    }

    private static void unlockItems(List<ContentItem> the_unlocked_items)
    {
        // Each item is unlocked, then a statistic with the UTC time and item name is stored. It
        // goes to the running game mode when there is one, or to the play-session list outside a
        // game mode.
        foreach (ContentItem CI in the_unlocked_items)
        {
            unlockItem(CI);
            StatisticRecorder.ContentItemStat the_unlocked_content_item_stat = new StatisticRecorder.ContentItemStat(DateTime.UtcNow, CI.name);
            if (GameManager.game_mode != null)
            {
                GameManager.game_mode.recordNewUnlock(the_unlocked_content_item_stat);
            }
            else
            {
                StatisticRecorder.play_session_stat.outside_of_game_mode_unlocked_content_item_stats.Add(the_unlocked_content_item_stat);
            }
            // A scene unlock re-initializes the random scene manager right after the scene is
            // unlocked.
            if(CI.inventory_enum_type == ContentItem.InventoryEnumType.Scene)
            {
                ALTARIOSceneManager.random_scene_manager.initializeManager();
            }
        }
    }
    private static void acquireAugments(List<ContentItem> the_augments_acquired)
    {
        // Each entry adds one stack of the augment named by CI.name, so duplicates in the pack add
        // several stacks. Each entry is logged as an acquirement, not an unlock.
        foreach (ContentItem CI in the_augments_acquired)
        {
            AugmentInventory.acquireAugmentStack(CI.name, 1);
            StatisticRecorder.ContentItemStat the_acquired_content_item_stat = new StatisticRecorder.ContentItemStat(DateTime.UtcNow, CI.name);
            if (GameManager.game_mode != null)
            {
                GameManager.game_mode.recordNewAcquirement(the_acquired_content_item_stat);
            }
            else
            {
                StatisticRecorder.play_session_stat.outside_of_game_mode_acquired_content_item_stats.Add(the_acquired_content_item_stat);
            }
        }
    }


    private static void unlockItem(ContentItem the_content_item)
    {
        // Augment items also unlock the matching type definition in AugmentInventory, looked up by
        // name, before the item itself is unlocked.
        if(the_content_item.inventory_enum_type == ContentItem.InventoryEnumType.Augment)
        {
            AugmentInventory.augment_type_definitions[the_content_item.name].unlock();
        }
        the_content_item.unlock();   
    }

    private static List<ContentItem> getAugmentPack(int number_of_packs = 1)
    {
        // One list of weights is reused for every roll, which is why it is cleared before each
        // fill.
        List<ContentItem> augments_acquired = new List<ContentItem>();
        List<WeightedInt> weighted_ints = new List<WeightedInt>();
        while (number_of_packs > 0)
        {
            // Each roll draws from its own weights only.
            weighted_ints.Clear();
            // Each set of weights goes to RNGUtility.getWeightedRandomInt, and its result selects
            // the augment group in getRandomAugment. The third guaranteed roll and the optional
            // roll use their own, longer sets.
            weighted_ints.Add(new WeightedInt(1, 65));
            weighted_ints.Add(new WeightedInt(1, 35));
            augments_acquired.Add(getRandomAugment(weighted_ints));

            weighted_ints.Clear();
            weighted_ints.Add(new WeightedInt(1, 65));
            weighted_ints.Add(new WeightedInt(1, 35));
            augments_acquired.Add(getRandomAugment(weighted_ints));

            weighted_ints.Clear();
            weighted_ints.Add(new WeightedInt(1, 75));
            weighted_ints.Add(new WeightedInt(1, 20));
            weighted_ints.Add(new WeightedInt(1, 5));
            augments_acquired.Add(getRandomAugment(weighted_ints));

            // Per pack: three guaranteed augments plus one optional roll. The float Random.Range
            // includes both ends, so the roll is in [0, 1].
            ObscuredFloat chance_of_unlock_a_third_augment = (float)UnityEngine.Random.Range(0f, 1f);

            // The chance is the base plus half the luck percentage. Example: luck 0.2 gives 0.10 +
            // 0.10 = 0.20, so rolls of 0.20 or less grant the extra augment.
            chance_of_extra_augment = MIN_CHANCE_EXTRA_AUGMENT + 0.5f * SkillInventory.calculateLuckPercentage();
            if (chance_of_unlock_a_third_augment <= chance_of_extra_augment)
            {
                weighted_ints.Clear();
                weighted_ints.Add(new WeightedInt(1, 30));
                weighted_ints.Add(new WeightedInt(1, 30));
                weighted_ints.Add(new WeightedInt(1, 20));
                weighted_ints.Add(new WeightedInt(1, 10));
                weighted_ints.Add(new WeightedInt(1, 10));
                augments_acquired.Add(getRandomAugment(weighted_ints));
            }
            number_of_packs--;
        }

        return augments_acquired;
    }

    private static AugmentInventory.AugmentDefinition getRandomAugment(List<WeightedInt> weighted_ints)
    {
        // Two-stage pick: a weighted integer chooses a group of definitions, then one member is
        // chosen uniformly. The group for the drawn value must be non-empty, because an empty one
        // leaves no valid index.
        ObscuredInt random_weight = RNGUtility.getWeightedRandomInt(weighted_ints);

        List<AugmentInventory.AugmentDefinition> augments_definitions_based_on_weight = AugmentInventory.getAugmentsByWeight(random_weight).ToList();

        ObscuredInt random_augment_index = UnityEngine.Random.Range(0, augments_definitions_based_on_weight.Count);

        return augments_definitions_based_on_weight[random_augment_index];
    }

    public static void buildContentUnlocker()
    {
        // Replaces the pool instead of appending, so calling this again rebuilds it from current
        // ownership and any earlier draws stop counting. Minigames and augments are not added
        // here.
        box_unlock_content_items = new List<ContentItem>();
        box_unlock_content_items.AddRange(BreakableInventory.getUnownedBreakableDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(BulletTrailInventory.getLockedBulletTrailDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(CharacterInventory.getLockedCharacterDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(FashionItemInventory.getLockedFashionItemDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(GiftInventory.getUnownedGiftDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(SceneInventory.getLockedSceneDefinitions().Cast<ContentItem>().ToList());
        box_unlock_content_items.AddRange(WeaponInventory.getLockedWeaponDefinitions().Cast<ContentItem>().ToList());

        // Must come after the pool is filled, because it removes named level rewards from the pool
        // so they cannot also come from random draws.
        buildLevelBasedUnlocksInventory();
    }

    private static ContentItem getContentItemWithStringAndInventoryType(LevelBasedItem the_item)
    {

        // Unknown types fall to the default case and return an empty ContentItem instead of null.
        ContentItem the_content_item = new ContentItem();
        switch (the_item.inventory_enum_type)
        {
            case ContentItem.InventoryEnumType.Augment:
                // Augments are wrapped in a new ContentItem carrying the definition's description.
                // Every other type returns the inventory's own definition object by name.
                the_content_item = new ContentItem(the_item.name, AugmentInventory.augment_type_definitions[the_item.name].description, the_item.inventory_enum_type);
                break;
            case ContentItem.InventoryEnumType.Breakable:
                the_content_item = BreakableInventory.breakable_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.BulletTrail:
                the_content_item = BulletTrailInventory.bullet_trail_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.Character:
                the_content_item = CharacterInventory.character_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.FashionItem:
                the_content_item = FashionItemInventory.fashion_item_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.Gift:
                the_content_item = GiftInventory.gift_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.Minigame:
                the_content_item = MinigameInventory.minigame_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.Scene:
                the_content_item = SceneInventory.scene_definitions[the_item.name];
                break;
            case ContentItem.InventoryEnumType.Weapon:
                the_content_item = WeaponInventory.weapon_definitions[the_item.name];
                break;
            default:
                the_content_item = new ContentItem();
                Debug.Log("Unlock not found");
                break;
        }
        return the_content_item;
    }

    private static void buildLevelBasedUnlocksInventory()
    {

        // Both tables are rebuilt from scratch, so repeated calls do not duplicate entries.
        level_based_items = new List<LevelBasedItem>();
        level_based_deul_tokens_rewards = new List<LevelBasedDEULTokensReward>();

        // Levels 1 to 50 each pay 10000 tokens, one entry per level, so at most one token reward
        // matches a given level.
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

        // Several entries can share a level. Level 15, for example, schedules four picks, one each
        // for character, scene, weapon and fashion item.
        addLevelBasedItem("Random", 1, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 2, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 3, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 4, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 5, ContentItem.InventoryEnumType.Minigame);
        addLevelBasedItem("Random", 5, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 6, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 6, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 7, ContentItem.InventoryEnumType.Minigame);
        addLevelBasedItem("Random", 7, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 8, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 8, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 9, ContentItem.InventoryEnumType.Minigame);
        addLevelBasedItem("Random", 10, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 10, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 10, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 11, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 12, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 12, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 14, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 15, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 15, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 15, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 15, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 16, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 17, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 18, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 18, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 19, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 19, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 19, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 20, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 20, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 20, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 21, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 21, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 23, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 23, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 23, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 24, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 24, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 25, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 25, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 25, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 27, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 27, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 27, ContentItem.InventoryEnumType.Breakable);
        addLevelBasedItem("Random", 30, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 30, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 30, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 32, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 32, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 33, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 33, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 35, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 35, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 35, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 38, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 38, ContentItem.InventoryEnumType.Gift);
        addLevelBasedItem("Random", 40, ContentItem.InventoryEnumType.Weapon);
        addLevelBasedItem("Random", 40, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 40, ContentItem.InventoryEnumType.FashionItem);
        addLevelBasedItem("Random", 45, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 45, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 45, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 48, ContentItem.InventoryEnumType.BulletTrail);
        addLevelBasedItem("Random", 49, ContentItem.InventoryEnumType.Character);
        addLevelBasedItem("Random", 49, ContentItem.InventoryEnumType.Scene);
        addLevelBasedItem("Random", 49, ContentItem.InventoryEnumType.Weapon);

        // For each entry, only the first pooled item with the same name is removed. "Random"
        // entries therefore affect the pool only if a pooled item is literally named "Random".
        foreach (LevelBasedItem LBI in level_based_items)
        {
            ObscuredInt index_to_removed = -1;
            for (ObscuredInt i = 0; i < box_unlock_content_items.Count; i++)
            {
                if (LBI.name == box_unlock_content_items[i].name)
                {
                    index_to_removed = i;
                    break;
                }
            }
            if (index_to_removed >= 0)
            {
                box_unlock_content_items.Remove(box_unlock_content_items[index_to_removed]);
            }
        }
    }

    private static void addLevelBasedItem(ObscuredString the_name, ObscuredInt the_level, ContentItem.InventoryEnumType the_inventory_enum_type)
    {
        // Entries whose name is already owned or unlocked in their inventory are skipped. For
        // "Random" entries the check is against that literal name. Types without a case are always
        // added.
        switch (the_inventory_enum_type)
        {
            case ContentItem.InventoryEnumType.Augment:
                if (AugmentInventory.unlocked_augment_types.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.Breakable:
                if (BreakableInventory.owned_breakables.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.BulletTrail:
                if (BulletTrailInventory.unlocked_bullet_trails.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.Character:
                if (CharacterInventory.unlocked_characters.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.FashionItem:
                if (FashionItemInventory.unlocked_fashion_items.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.Gift:
                if (GiftInventory.owned_gifts.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.Minigame:
                if (MinigameInventory.unlocked_minigames.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.Scene:
                if (SceneInventory.unlocked_scenes.ContainsKey(the_name))
                {
                    return;
                }
                break;
            case ContentItem.InventoryEnumType.Weapon:
                if (WeaponInventory.unlocked_weapons.ContainsKey(the_name))
                {
                    return;
                }
                break;
            default:
                break;
        }

        LevelBasedItem LBI = new LevelBasedItem(the_name, the_level, the_inventory_enum_type);
        level_based_items.Add(LBI);
    }

    private static void addLevelBasedDeulTokensReward(ObscuredInt level_to_reward_player, ObscuredInt amount_of_reward)
    {
        // Duplicate levels are not checked. Two entries for one level would both be credited when
        // that level is reached.
        LevelBasedDEULTokensReward delta = new LevelBasedDEULTokensReward();
        delta.level_player_earns_tokens = level_to_reward_player;
        delta.amount_of_tokens = amount_of_reward;
        level_based_deul_tokens_rewards.Add(delta);
    }
}
