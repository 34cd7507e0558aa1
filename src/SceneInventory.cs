/*
 * Tracks scenes and weighted scene pools in static dictionaries keyed by name: catalogues of scene
 * and pool definitions, plus the names the player has unlocked and owned, each stamped with the
 * UTC time it was recorded. Unlike minigames, unlocking a scene only marks it unlocked; ownership
 * comes from acquireScene, which buyScene calls after charging the definition's token cost. Pools
 * and scenes resolve their member names lazily against scene_definitions and
 * BreakableInventory.breakable_definitions, so those catalogues must be filled before the derived
 * properties are read. Every dictionary here starts null and must be assigned before use.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class SceneInventory 
{
    // authoritative source for scene and scene pool properties
    public static Dictionary<ObscuredString, ScenePoolDefinition> scene_pool_definitions = null;
    public static Dictionary<ObscuredString, SceneDefinition> scene_definitions = null;

    // all scenes and scene_pools being tracked
    public static Dictionary<ObscuredString, UnlockedScene> unlocked_scenes = null;
    public static Dictionary<ObscuredString, OwnedScene> owned_scenes = null;

    public static ObscuredBool scene_definitions_are_downloaded = false;
    public static ObscuredBool scene_pool_definitions_are_downloaded = false;
    public static ObscuredBool unlocked_scenes_are_downloaded = false;
    public static ObscuredBool owned_scenes_are_downloaded = false;

    public static ObscuredBool loading_is_complete = false;

    /// <summary>
    /// Builds a new dictionary on every access, upcasting each value to ContentItem while keeping
    /// the same keys, so adding or removing entries in the returned copy does not change
    /// scene_definitions.
    /// </summary>
    public static Dictionary<ObscuredString, ContentItem> scene_definitions_as_content_items { get { return scene_definitions.ToDictionary(k => k.Key, v => (ContentItem)v.Value); } }

    public static List<ObscuredString> usable_scene_names { get { return getUsableSceneNames(); } }

    public static readonly ObscuredString[] DEFAULT_UNLOCKED_SCENE_NAMES = { "Brazil", "London", "Countryside Day" };
    public static readonly ObscuredString[] DEFAULT_OWNED_SCENE_NAMES = { "Brazil", "London", "Countryside Day" };

    static public void unlockScene(ObscuredString name)
    {
        // add to unlocked scenes
        UnlockedScene unlocked_scene = new UnlockedScene(name, DateTime.UtcNow);
        // Overwrites any earlier entry for the same name, resetting its unlock time, and does not
        // touch owned_scenes.
        unlocked_scenes[name] = unlocked_scene;
    }

    static public void buyScene(ObscuredString name)
    {
        // A name missing from scene_definitions throws KeyNotFoundException here, before tokens
        // are removed or ownership is recorded.
        Account.removeDeulTokens(scene_definitions[name].deul_token_cost);

        acquireScene(name);
    }

    static public void acquireScene(ObscuredString name)
    {
        // add to owned scenes
        OwnedScene owned_scene = new OwnedScene(name, DateTime.UtcNow);
        owned_scenes[name] = owned_scene;
    }

    public static List<SceneDefinition> getLockedSceneDefinitions()
    {
        return scene_definitions.Where(key_value_pair => !unlocked_scenes.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
    }

    public static List<SceneDefinition> getUnownedSceneDefinitions()
    {
        return scene_definitions.Where(key_value_pair => !owned_scenes.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
    }

    public static List<SceneDefinition> getUnlockedAndPurchasableScenesDefinitions()
    {
        // Because unlockScene does not grant ownership, every scene unlocked through it shows up
        // here until it is bought or acquired; for example, unlocked Brazil and London with only
        // Brazil owned yields just London.
        return scene_definitions.Where(key_value_pair => unlocked_scenes.ContainsKey(key_value_pair.Key) && !owned_scenes.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
    }

    public static List<ObscuredString> getUsableSceneNames()
    {
        // Owned names come first, then demo scene names, with no duplicate removal: owned Brazil
        // and London plus demo London gives Brazil, London, London.
        List<ObscuredString> response = new List<ObscuredString>(owned_scenes.Keys);
        response.AddRange(new List<ObscuredString>(DemoItemInventory.demo_scenes.Keys));
        return response;
    }

    [Serializable]
    public class ScenePoolDefinition
    {
        public ObscuredString name;

        public ObscuredInt weight;

        /// <summary>
        /// Private but marked SerializeField so Unity serialization still reads and writes these
        /// name lists.
        /// </summary>
        [SerializeField]
        List<ObscuredString> scenes;

        [SerializeField]
        List<ObscuredString> game_modes;

        /// <summary>
        /// Rebuilt from the name list on each access, so edits to the returned list are not kept.
        /// </summary>
        public List<SceneDefinition> scene_definitions { get { return getSceneDefinitions(); } }

        /// <summary>
        /// Converted from the stored game mode names by PlayerDatabaseUtils on every access.
        /// </summary>
        public List<GameMode.GameModeType> game_mode_types { get { return PlayerDatabaseUtils.convertGameModeNameToTypes(game_modes); } }

        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }

        protected List<SceneDefinition> getSceneDefinitions()
        {
            List<SceneDefinition> return_scene_definitions = new List<SceneDefinition>();
                
            // Preserves list order and repeats; a name not in SceneInventory.scene_definitions
            // throws KeyNotFoundException, and a null scenes list throws when enumerated.
            foreach (ObscuredString scene_name in scenes)
            {
                return_scene_definitions.Add(SceneInventory.scene_definitions[scene_name]);
            }

            return return_scene_definitions;
        }
    }

    [Serializable]
    public class SceneDefinition : ContentItem
    {
        public ObscuredInt weight;

        [SerializeField]
        List<ObscuredString> spawnable_breakables;
        public List<BreakableInventory.BreakableDefinition> breakable_definitions { get { return getBreakableDefinitions(); } }

        public override Type inventory_type
        {
            get
            {
                return typeof(SceneInventory);
            }
        }

        public override InventoryEnumType inventory_enum_type
        {
            get
            {
                return InventoryEnumType.Scene;
            }
        }

        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }

        public override void unlock()
        {
            base.unlock();

            // After the base unlock, records the inherited name only in unlocked_scenes, leaving
            // ownership to a later buy or acquire.
            unlockScene(name);
        }

        protected List<BreakableInventory.BreakableDefinition> getBreakableDefinitions()
        {
            List<BreakableInventory.BreakableDefinition> return_breakable_definitions = new List<BreakableInventory.BreakableDefinition>();

            foreach (ObscuredString breakable_name in spawnable_breakables)
            {
                // Resolves each breakable name against BreakableInventory's catalogue in list
                // order; an unknown name throws KeyNotFoundException.
                return_breakable_definitions.Add(BreakableInventory.breakable_definitions[breakable_name]);
            }

            return return_breakable_definitions;
        }
    }

    [Serializable]
    public class UnlockedScene
    {
        public ObscuredString name;
        public ALTARIODateTime unlock_datetime;

        /// <summary>
        /// Leaves name and unlock_datetime at their defaults.
        /// </summary>
        public UnlockedScene()
        {
        }

        public UnlockedScene(ObscuredString scene_name, ALTARIODateTime scene_unlock_datetime)
        {
            name = scene_name;
            unlock_datetime = scene_unlock_datetime;
        }

        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }
    }
    [Serializable]
    public class OwnedScene
    {
        public ObscuredString name;
        public ALTARIODateTime acquisition_datetime;

        public OwnedScene()
        {
        }

        public OwnedScene(ObscuredString scene_name, ALTARIODateTime scene_acquisition_datetime)
        {
            name = scene_name;
            acquisition_datetime = scene_acquisition_datetime;
        }

        /// <summary>
        /// Recomputed through PlayerDatabaseUtils.cleanString on every access rather than stored.
        /// </summary>
        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }
    }
}
