/*
 * Keeps the player's time-limited demo content in five static dictionaries, one per inventory
 * type, each keyed by item name. checkDemoPackExpiration builds a DemoPack whenever none exists or
 * the current one has ended. A pack holds one random non-default item name per type and runs for a
 * two-hour UTC slot. addCurrentDemoPack copies the pack's names into the dictionaries as items
 * that each last 120 minutes from the moment they are added, skipping items the player already
 * owns. checkDemoItemExpirations later removes expired items and switches the equipped item of
 * that type back to a fixed default. current_demo_pack must be set before addCurrentDemoPack runs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class DemoItemInventory
{
    /// <summary>
    /// Used twice: as the lifetime of each added demo item, counted from now, and as the length of
    /// a pack, counted from its slot start.
    /// </summary>
    public const int DEMO_DURATION_IN_MINUTES = 120;

    /// <summary>
    /// Each entry maps an item name to its demo record; only addDemoContentItem adds entries and
    /// only removeDemoContentItem takes them out.
    /// </summary>
    public static Dictionary<ObscuredString, DemoContentItem> demo_bullet_trails = new Dictionary<ObscuredString, DemoContentItem>();
    public static Dictionary<ObscuredString, DemoContentItem> demo_characters = new Dictionary<ObscuredString, DemoContentItem>();
    public static Dictionary<ObscuredString, DemoContentItem> demo_fashion_items = new Dictionary<ObscuredString, DemoContentItem>();
    public static Dictionary<ObscuredString, DemoContentItem> demo_scenes = new Dictionary<ObscuredString, DemoContentItem>();
    public static Dictionary<ObscuredString, DemoContentItem> demo_weapons = new Dictionary<ObscuredString, DemoContentItem>();

    /// <summary>
    /// Returns the live dictionary rather than a copy, so callers add and remove through it.
    /// InventoryEnumType.None, or any other value not listed, throws.
    /// </summary>
    public static Dictionary<ObscuredString, DemoContentItem> getDemoContentItemsByType(ContentItem.InventoryEnumType demo_content_item_type)
    {
        switch (demo_content_item_type)
        {
            case ContentItem.InventoryEnumType.BulletTrail: return demo_bullet_trails;
            case ContentItem.InventoryEnumType.Character: return demo_characters;
            case ContentItem.InventoryEnumType.FashionItem: return demo_fashion_items;
            case ContentItem.InventoryEnumType.Scene: return demo_scenes;
            case ContentItem.InventoryEnumType.Weapon: return demo_weapons;
            default: throw new Exception("Invalid " + nameof(ContentItem.InventoryEnumType) + " of " + demo_content_item_type + " (" + nameof(DemoItemInventory) + ":" + nameof(getDemoContentItemsByType) + ")");
        }
    }

    //Add
    public static void addCurrentDemoPack()
    {
        // current_demo_pack is null until checkDemoPackExpiration has run, so that call has to
        // come first.
        addDemoPack(current_demo_pack);
        // Set only after every name in the pack has been added.
        current_demo_pack.ad_has_been_watched = true;
    }
    private static void addDemoPack(DemoPack demo_pack)
    {
        addSetFromDemoPack(demo_pack.bullet_trail_names, ContentItem.InventoryEnumType.BulletTrail);
        addSetFromDemoPack(demo_pack.character_names, ContentItem.InventoryEnumType.Character);
        addSetFromDemoPack(demo_pack.fashion_item_names, ContentItem.InventoryEnumType.FashionItem);
        addSetFromDemoPack(demo_pack.scene_names, ContentItem.InventoryEnumType.Scene);
        addSetFromDemoPack(demo_pack.weapon_names, ContentItem.InventoryEnumType.Weapon);
    }
    private static void addSetFromDemoPack(List<ObscuredString> names, ContentItem.InventoryEnumType content_item_type)
    {
        foreach (ObscuredString content_item_name in names)
        {
            addDemoContentItem(content_item_name, content_item_type);
        }
    }
    private static void addDemoContentItem(ObscuredString content_item_name, ContentItem.InventoryEnumType content_item_type)
    {
        // The end time is counted from now, not from the pack's slot. An item added at 13:45 ends
        // at 15:45, even though its pack ends at 14:00.
        ALTARIODateTime demo_end_datetime = DateTime.UtcNow.AddMinutes(DEMO_DURATION_IN_MINUTES);
        DemoContentItem demo_content_item = new DemoContentItem(content_item_name, DateTime.UtcNow, demo_end_datetime, content_item_type);

        addDemoContentItem(demo_content_item);
    }
    private static void addDemoContentItem(DemoContentItem demo_content_item)
    {
        Dictionary<ObscuredString, DemoContentItem> demo_content_items = getDemoContentItemsByType(demo_content_item.inventory_enum_type);

        // Items the player already owns permanently are skipped, so no demo record ever shadows a
        // real one.
        if (isAlreadyOwned(demo_content_item) == false)
        {
            // The indexer overwrites any existing demo entry with the same name, which restarts
            // that item's 120-minute window.
            demo_content_items[demo_content_item.name] = demo_content_item;
        }
    }

    //Remove
    private static void removeDemoContentItem(ObscuredString content_item_name, ContentItem.InventoryEnumType content_item_type)
    {
        Dictionary<ObscuredString, DemoContentItem> bullet_trail_names = getDemoContentItemsByType(content_item_type);
        removeDemoContentItem(content_item_name, ref bullet_trail_names);
    }
    private static void removeDemoContentItem(ObscuredString content_item_name, ref Dictionary<ObscuredString, DemoContentItem> demo_content_items)
    {
        // A missing name is ignored rather than treated as an error.
        if (demo_content_items.ContainsKey(content_item_name))
        {
            demo_content_items.Remove(content_item_name);
        }
    }
    /// <summary>
    /// Each dictionary is checked on its own, so the type passed on to the reset step comes from a
    /// single dictionary's items.
    /// </summary>
    public static void checkDemoItemExpirations()
    {
        checkDemoItemExpirations(demo_bullet_trails);
        checkDemoItemExpirations(demo_characters);
        checkDemoItemExpirations(demo_fashion_items);
        checkDemoItemExpirations(demo_scenes);
        checkDemoItemExpirations(demo_weapons);
    }
    public static void checkDemoItemExpirations(Dictionary<ObscuredString, DemoContentItem> demo_content_items)
    {
        // An empty dictionary returns before the loop, so no equipped item is reset.
        if (demo_content_items.Count == 0)
        {
            return;
        }

        // Expired keys are collected first because removing entries from a Dictionary while
        // enumerating it throws InvalidOperationException.
        List<ObscuredString> expired_items = new List<ObscuredString>();
        // Stays None only if the loop never runs, and the empty check above rules that out. Every
        // item in one dictionary carries that dictionary's type when it is added through
        // addDemoContentItem.
        ContentItem.InventoryEnumType demo_content_item_type = ContentItem.InventoryEnumType.None;

        foreach (KeyValuePair<ObscuredString, DemoContentItem> demo_content_item_set in demo_content_items)
        {
            demo_content_item_type = demo_content_item_set.Value.inventory_enum_type;

            // Strict less-than, so an item is still valid at its exact end instant. The pack check
            // further down uses <= instead.
            if (demo_content_item_set.Value.demo_end_datetime < DateTime.UtcNow)
            {
                expired_items.Add(demo_content_item_set.Key);
            }
        }

        foreach (ObscuredString expired_item_name in expired_items)
        {
            // The reset runs once for each expired item. It does not check whether the expired
            // item is the one currently equipped.
            resetCurrentEquippedContentItem(demo_content_item_type);
            removeDemoContentItem(expired_item_name, ref demo_content_items);
        }
    }
    /// <summary>
    /// Each type falls back to a fixed item name. Scene and None change nothing, and any other
    /// value throws.
    /// </summary>
    public static void resetCurrentEquippedContentItem(ContentItem.InventoryEnumType content_item_type) //After time expires, return to the default equipped loadout.
    {
        switch (content_item_type)
        {
            case ContentItem.InventoryEnumType.BulletTrail: BulletTrailInventory.setCurrentBulletTrail("None"); break;
            case ContentItem.InventoryEnumType.Character: CharacterInventory.setCurrentCharacter("Pooli"); break;
            case ContentItem.InventoryEnumType.FashionItem: FashionItemInventory.setCurrentFashionItem("None"); break;
            case ContentItem.InventoryEnumType.Scene: break; //Scene isn't currently being checked for
            case ContentItem.InventoryEnumType.Weapon: WeaponInventory.setCurrentWeapon("Sandy Eagle"); break;
            case ContentItem.InventoryEnumType.None: break;
            default: throw new Exception("Invalid " + nameof(ContentItem.InventoryEnumType) + " of " + content_item_type + " (" + nameof(DemoItemInventory) + ":" + nameof(resetCurrentEquippedContentItem) + ")");
        }
    }

    /// <summary>
    /// Holds one demo grant. Its name, type and end time decide which dictionary it sits in and
    /// when it is removed.
    /// </summary>
    public class DemoContentItem
    {
        public ObscuredString name;
        public ALTARIODateTime demo_start_datetime;
        public ALTARIODateTime demo_end_datetime;
        public ContentItem.InventoryEnumType inventory_enum_type;
        public DemoContentItem() { }
        public DemoContentItem(ObscuredString _name, ALTARIODateTime _demo_start_datetime, ALTARIODateTime _demo_end_time, ContentItem.InventoryEnumType _inventory_enum_type)
        {
            name = _name;
            demo_start_datetime = _demo_start_datetime;
            demo_end_datetime = _demo_end_time;
            inventory_enum_type = _inventory_enum_type;
        }
        public ObscuredString clean_name
        {
            get
            {
                return PlayerDatabaseUtils.cleanString(name);
            }
        }
        public override string ToString()
        {
            // Records made with the parameterless constructor have a null name, and this branch
            // covers them.
            if (name == null)
            {
                return "Empty DemoContentItem.";
            }
            else
            {
                return name + " demo started at " + demo_start_datetime + " and ends at " + demo_end_datetime;
            }
        }
    }

    /// <summary>
    /// Describes one two-hour offer. Its name lists are copied into the dictionaries by
    /// addDemoPack.
    /// </summary>
    public class DemoPack
    {
        public ALTARIODateTime demo_start_datetime;
        public ALTARIODateTime demo_end_datetime;
        public ObscuredBool ad_has_been_watched;
        public List<ObscuredString> bullet_trail_names = new List<ObscuredString>();
        public List<ObscuredString> character_names = new List<ObscuredString>();
        public List<ObscuredString> fashion_item_names = new List<ObscuredString>();
        public List<ObscuredString> scene_names = new List<ObscuredString>();
        public List<ObscuredString> weapon_names = new List<ObscuredString>();

        public DemoPack() { }
        /// <summary>
        /// Formats as hours:minutes:seconds using only the Hours component, which is enough because
        /// a pack never lasts a full day. For example, 1 h 5 min 9 s left gives "1:05:09".
        /// </summary>
        public ObscuredString demo_time_remaining
        {
            get
            {
                TimeSpan ts = demo_end_datetime.Subtract(DateTime.UtcNow);
                return (ObscuredString)string.Format("{0:d}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            }
        }
    }
    /// <summary>
    /// Null until the first checkDemoPackExpiration call, which replaces it whenever it has ended.
    /// </summary>
    public static DemoPack current_demo_pack;
    public static DemoPack createDemoPack()
    {
        DemoPack demo_pack = new DemoPack();

        // Each list gets exactly one name. The call fails if a type has no definitions outside its
        // default-owned names.
        ObscuredString bullet_trail_name = getRandomContentItemName(BulletTrailInventory.bullet_trail_definitions_as_content_items, BulletTrailInventory.DEFAULT_OWNED_BULLET_TRAIL_NAMES);
        ObscuredString character_name = getRandomContentItemName(CharacterInventory.character_definitions_as_content_items, CharacterInventory.DEFAULT_OWNED_CHARACTER_NAMES);
        ObscuredString fashion_item_name = getRandomContentItemName(FashionItemInventory.fashion_item_definitions_as_content_items, FashionItemInventory.DEFAULT_OWNED_FASHION_ITEM_NAMES);
        ObscuredString scene_name = getRandomContentItemName(SceneInventory.scene_definitions_as_content_items, SceneInventory.DEFAULT_OWNED_SCENE_NAMES);
        ObscuredString weapon_name = getRandomContentItemName(WeaponInventory.weapon_definitions_as_content_items, WeaponInventory.DEFAULT_OWNED_WEAPON_NAMES);

        demo_pack.bullet_trail_names.Add(bullet_trail_name);
        demo_pack.character_names.Add(character_name);
        demo_pack.fashion_item_names.Add(fashion_item_name);
        demo_pack.scene_names.Add(scene_name);
        demo_pack.weapon_names.Add(weapon_name);

        // Counting the end from the slot start means a pack created at 13:45 runs from 12:00 to
        // 14:00, so it only has 15 minutes left.
        demo_pack.demo_start_datetime = getLastInterval();
        demo_pack.demo_end_datetime = demo_pack.demo_start_datetime;
        demo_pack.demo_end_datetime = demo_pack.demo_end_datetime.AddMinutes(DEMO_DURATION_IN_MINUTES); //2 hours

        return demo_pack;
    }
    public static void checkDemoPackExpiration() //Resets if time has expired.
    {
        // Using <= means the pack is replaced exactly at its end time. Calling this often creates
        // at most one pack per slot.
        if (current_demo_pack == null || current_demo_pack.demo_end_datetime <= DateTime.UtcNow)
        {
            current_demo_pack = createDemoPack();
        }
    }
    private static ObscuredString getRandomContentItemName(Dictionary<ObscuredString, ContentItem> content_item_definitions, ObscuredString[] default_content_item_names)
    {
        List<ObscuredString> unowned_content_item_names = new List<ObscuredString>();

        // Removes the entry from the caller's own definitions dictionary, not from a local copy,
        // so "Mafia Hat" can never be chosen in any later call either.
        if (content_item_definitions.ContainsKey("Mafia Hat"))
        {
            content_item_definitions.Remove("Mafia Hat");
        }

        foreach (KeyValuePair<ObscuredString, ContentItem> bullet_trail_definition in content_item_definitions)
        {
            // Uses LINQ Contains on the array to leave out items every player owns by default.
            if (default_content_item_names.Contains(bullet_trail_definition.Key) == false)
            {
                unowned_content_item_names.Add(bullet_trail_definition.Key);
            }
        }

        // Random.Range with int arguments excludes the upper bound, so the index is always inside
        // the list. With an empty list, indexing throws ArgumentOutOfRangeException.
        return unowned_content_item_names[UnityEngine.Random.Range(0, unowned_content_item_names.Count)];
    }
    public static ObscuredBool isAlreadyOwned(DemoContentItem demo_content_item)
    {
        // Looks only at the permanent inventories, not the demo dictionaries. None and any
        // unlisted type throw.
        switch (demo_content_item.inventory_enum_type)
        {
            case ContentItem.InventoryEnumType.BulletTrail: return BulletTrailInventory.owned_bullet_trails.ContainsKey(demo_content_item.name);
            case ContentItem.InventoryEnumType.Character: return CharacterInventory.owned_characters.ContainsKey(demo_content_item.name);
            case ContentItem.InventoryEnumType.FashionItem: return FashionItemInventory.owned_fashion_items.ContainsKey(demo_content_item.name);
            case ContentItem.InventoryEnumType.Scene: return SceneInventory.owned_scenes.ContainsKey(demo_content_item.name);
            case ContentItem.InventoryEnumType.Weapon: return WeaponInventory.owned_weapons.ContainsKey(demo_content_item.name);
            default:
                throw new Exception("Invalid " + nameof(ContentItem.InventoryEnumType) + " of " + demo_content_item.inventory_enum_type + " (" + nameof(DemoItemInventory) + ":" + nameof(isAlreadyOwned) + ")");
        }
    }
    /// <summary>
    /// Rounds the current UTC time down to the start of its even-hour slot. At 13:45, 13 / 2 = 6 in
    /// integer division, and 6 * 2 gives 12:00 that day.
    /// </summary>
    private static DateTime getLastInterval()
    {
        DateTime current_time = DateTime.UtcNow;
        TimeSpan time_since_last_day = current_time.Subtract(DateTime.UtcNow.Date);
        int segments_since_last_day = time_since_last_day.Hours / 2;

        return DateTime.UtcNow.Date.AddHours(segments_since_last_day * 2);
    }
}
