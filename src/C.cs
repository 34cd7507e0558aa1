/*
 * Holds the game's shared string constants (scene and pool names, tags, layers, dialogue line
 * names, preference keys, augment and cosmetic identifiers) plus a cosmetic item table and three
 * static helpers. getCosmeticItem passes COSMETIC_ITEMS to getItem, which scans an item table for
 * the entry whose NAME value matches and, when nothing matches, logs an error and returns an empty
 * dictionary. getRandomSceneName draws from SURVIVAL_MODE_SCENE_NAMES and can skip the scene that
 * is currently active. Every member is static and either const or readonly, so nothing has to be
 * set up before use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class C {

    public const bool IS_DEBUG_MODE = true;

    public const string DATA_FILES = "DataFiles/";

    /// <summary>
    /// This is a file name under DATA_FILES; joined with it, the relative path reads
    /// DataFiles/collision_matrix.json.
    /// </summary>
    public const string COLLISION_MATRIX_DATA_FILE = "collision_matrix.json";

    public const string LOCAL_SERVER = "local_server";

    #region POOL_NAMES

    /// <summary>
    /// Pool names have one entry per location. The day and night scenes of Truck and Countryside
    /// share the single Truck and Countryside pool names, so there are fewer pool names than scene
    /// names.
    /// </summary>
    public const string JUNKYARD_SCENE_POOL_NAME = "Junkyard";
    public const string DUBAI_SCENE_POOL_NAME = "Dubai";
    public const string ALLEY_SCENE_POOL_NAME = "Alley";
    public const string BRAZIL_SCENE_POOL_NAME = "Brazil";
    public const string CHINA_SCENE_POOL_NAME = "China";
    public const string TRUCK_SCENE_POOL_NAME = "Truck";
    public const string COUNTRYSIDE_SCENE_POOL_NAME = "Countryside";
    public const string EGYPT_SCENE_POOL_NAME = "Egypt";
    public const string RUSSIA_SCENE_POOL_NAME = "Russia";
    public const string LONDON_SCENE_POOL_NAME = "London";
    public const string BASEMENT_SCENE_POOL_NAME = "Basement";
    public const string WAREHOUSE_SCENE_POOL_NAME = "Warehouse";
    public const string THEATER_SCENE_POOL_NAME = "Theater";

    #endregion

    #region SCENE_NAMES

    /// <summary>
    /// Scene names must match the built scene names exactly, because getRandomSceneName compares
    /// them with the name of the active scene.
    /// </summary>
    public const string INTRO_SCENE_NAME = "Intro";

    public const string START_SCREEN_SCENE_NAME = "StartScreen";

    public const string MAIN_MENU_SCENE_NAME = "NewMainMenu";

    public const string CORE_SCRIPT_DUMMY_SCENE = "CoreScriptDummyScene";

    public const string JUNKYARD_SCENE_NAME = "Junkyard";

    public const string DUBAI_SCENE_NAME = "Dubai";

    public const string ALLEY_SCENE_NAME = "Alley";

    public const string BRAZIL_SCENE_NAME = "Brazil";

    public const string CHINA_SCENE_NAME = "China";

    public const string TRUCK_DAY_SCENE_NAME = "TruckDay";
    public const string TRUCK_NIGHT_SCENE_NAME = "TruckNight";

    public const string COUNTRYSIDE_DAY_SCENE_NAME = "CountrysideDay";

    public const string COUNTRYSIDE_NIGHT_SCENE_NAME = "CountrysideNight";

    public const string EGYPT_SCENE_NAME = "Egypt";

    public const string RUSSIA_SCENE_NAME = "Russia";

    public const string LONDON_SCENE_NAME = "London";

    public const string THEATER_SCENE_NAME = "Theater";

    public const string HAND_TO_HAND_WEAPON = "HandToHandWeapon";

    public const string BASEMENT_SCENE_NAME = "Basement";

    public const string WAREHOUSE_SCENE_NAME = "Warehouse";

    /// <summary>
    /// This array has nine entries, one per survival location. London, Theater, Basement and
    /// Warehouse have pool names above but are left out here.
    /// </summary>
    public static readonly string[] SURVIVAL_MODE_SCENE_POOL_NAMES = new string[]
    {
        JUNKYARD_SCENE_POOL_NAME,
        DUBAI_SCENE_POOL_NAME,
        ALLEY_SCENE_POOL_NAME,
        BRAZIL_SCENE_POOL_NAME,
        CHINA_SCENE_POOL_NAME,
        TRUCK_SCENE_POOL_NAME,
        COUNTRYSIDE_SCENE_POOL_NAME,
        EGYPT_SCENE_POOL_NAME,
        RUSSIA_SCENE_POOL_NAME
    };

    /// <summary>
    /// This array has eleven entries, because Truck and Countryside each appear twice, as day and
    /// night scenes. It is the only list getRandomSceneName draws from, so a scene missing here is
    /// never picked at random.
    /// </summary>
    public static readonly string[] SURVIVAL_MODE_SCENE_NAMES = new string[]
    {
        JUNKYARD_SCENE_NAME,
        DUBAI_SCENE_NAME,
        ALLEY_SCENE_NAME,
        BRAZIL_SCENE_NAME,
        CHINA_SCENE_NAME,
        TRUCK_DAY_SCENE_NAME,
        TRUCK_NIGHT_SCENE_NAME,
        COUNTRYSIDE_DAY_SCENE_NAME,
        COUNTRYSIDE_NIGHT_SCENE_NAME,
        EGYPT_SCENE_NAME,
        RUSSIA_SCENE_NAME
    };

    #endregion

    #region TAG_NAMES

    /// <summary>
    /// Tags and layers are separate Unity namespaces, so "Character" can serve both as a tag here
    /// and as a layer name below without a clash.
    /// </summary>
    public const string CHARACTER_TAG_NAME = "Character";

    public const string PROJECTILE_TAG_NAME = "Projectile";

    public const string PROJECTILE_WASTE_TAG_NAME = "Waste";

    public const string HANDHELD_ITEM_TAG_NAME = "HandheldItem";

    public const string GIFT_TAG_NAME = "Gift";

    public const string GIB_TAG_NAME = "Gib";

    public const string TOKEN_TAG_NAME = "Token";

    public const string PUPPET_MASTERS_BODY_PARTS_NAME =  "PuppetMastersBodyParts";

    #endregion
  

    #region LAYER_NAMES

    public const string CHARACTER_LAYER_NAME = "Character";

    public const string FASHION_ITEM_LAYER_NAME = "FashionItem";

    public const string BREAKABLE_LAYER_NAME = "Breakable";

    public const string HANDHELD_ITEM_LAYER_NAME = "HandheldItem";

    public const string PROJECTILE_LAYER_NAME = "Projectile";

    #endregion


    #region ANIMATION_NAMES

    //plays right when the game loads
    public const string GREETING_LINE_NAME = "GreetingLine";

    //plays when there is an incoming weapon
    public const string RAISING_ARM_LINE_NAME = "RaisingArmLine";

    //plays when a character throws a weapon
    public const string LAUNCHING_PROJECTILE_LINE_NAME = "LaunchingProjectileLine";

    public const string USING_SPECIAL_LINE_NAME = "UsingSpecialLine";

    public const string SHOWING_INNOCENT_ITEM_LINE_NAME = "ShowingInnocentItemLine";

    public const string MISFIRING_LINE_NAME = "MisfiringLine";

    public const string LOSING_WEAPON_LINE_NAME = "LosingWeaponLine";

    public const string HITTING_WEAPON_LINE_NAME = "HittingWeaponLine";

    public const string HITTING_PROJECTILE_LINE_NAME = "HittingProjectileLine";

    //a character murders an innocent person with a weapon
    public const string KILLING_INNOCENT_LINE_NAME = "KillingInnocentLine";

    public const string DYING_AS_INNOCENT_LINE_NAME = "DyingAsInnocentLine";

    public const string LOSING_LINE_NAME = "LosingLine";

    public const string WINNING_LINE_NAME = "WinningLine";

    /// <summary>
    /// readonly only fixes the array reference. Its elements can still be reassigned at runtime,
    /// which would change the names seen by every user of this array.
    /// </summary>
    public static readonly string[] RANDOM_CHARACTER_NAMES = new string[] 
    {
        "Lufkin",
        "Corsair",
        "Ibanez",
        "Cosco",
        "PreSonus",
        "Fidelity",
        "Farber",
        "Pepperidge",
        "Roper",
        "Dawn",
        "Osterizer",
        "Rival",
        "Jimador",
        "Bissell",
        "Romex",
        "SteinsGate",
        "Casio",
        "Logitech",
        "Falcon",
        "Anglesoft",
        "Viva",
        "FalloutBoy",
        "ChemicalRomance",
        "NickelBack"
    };

    #endregion

    #region MISC_NAMES

    public const string ERROR_MESSAGE_UI_RESOURCE_NAME = "ErrorMessageUI";

    public const string ARE_YOU_SURE_UI_RESOURCE_NAME = "AreYouSureUI";
    public const string EXIT_UI_SCRIPT_NAME = "ExitUI";
    public const string GO_TO_SURVIVAL_UI_SCRIPT_NAME = "GoToSurvivalUI";

    public const string SHOOTING_ANIMATION_NAME = "Shooting";

    public const string ARE_YOU_SURE_UI_MESSAGE_TEXT_GAME_OBJECT_NAME = "MessageText";

    public const string ARE_YOU_SURE_UI_YES_BUTTON_GAME_OBJECT_NAME = "YesButton";

    public const string ARE_YOU_SURE_UI_NO_BUTTON_GAME_OBJECT_NAME = "NoButton";

    public const string ARE_YOU_SURE_UI_CLOSE_BUTTON_GAME_OBJECT_NAME = "CloseButton";

    #endregion

    #region PLAYERPRFENS_KEYS

    /// <summary>
    /// NAME, BOUGHT_PREFS_NAME and DEUL_TOKENS also serve as the keys of every COSMETIC_ITEMS
    /// entry, so renaming one changes how getItem and its callers look entries up.
    /// </summary>
    public const string NAME = "name";

    public const string VIP = "VIP";

    public const string CHEATER = "Cheater";

    //this is the pref name when default will be selected
    public const string DEFAULT = "Default";

    //this is not the name of an ordinary item, so it is not added in any item sets
    public const string UI_TEXT = "ui_text";

    /// <summary>
    ///total deul tokens that the player has
    /// </summary>
    public const string DEUL_TOKENS = "deul_tokens";


    public const string ENABLED_PREFS_NAME = "enabled_prefs_name";
    public const string BOUGHT_PREFS_NAME = "bought_prefs_name";

    /// <summary>
    /// Keep each augment key a distinct string; two augments sharing a key could not be told apart
    /// by any code keyed on them.
    /// </summary>
    public const string AUGMENT_TINY_HANDHELD_ITEMS = "augment_tiny_handheld_items";
    public const string AUGMENT_DUEL_START_SIGNAL = "augment_duel_start_signal";
    public const string AUGMENT_ALWAYS_SLOW_MOTION = "augment_always_slow_motion";
    public const string AUGMENT_ALWAYS_FAST_MOTION = "augment_always_fast_motion";

    public const string AUGMENT_JELLY_GROUND = "augment_jelly_ground";
    public const string AUGMENT_ICE_GROUND = "augment_ice_ground";
    public const string AUGMENT_NO_FRICTION_GROUND = "augment_no_friction_ground";
    public const string AUGMENT_LEVITATING_CHARACTERS = "augment_levitating_characters";
    public const string AUGMENT_HIGH_GRAVITY = "augment_high_gravity";
    public const string AUGMENT_LOW_GRAVITY = "augment_low_gravity";
    public const string AUGMENT_NO_GRAVITY = "augment_no_gravity";

    public const string AUGMENT_BIG_HEADS = "augment_big_heads";
    public const string AUGMENT_EXPLOSIVE_PROJECTILES = "augment_explosive_projectiles";
    public const string AUGMENT_DOUBLE_SPECIAL_SKILL_CHARGE = "augment_double_special_skill_charge";
    public const string AUGMENT_INFINITE_SKILL_CHARGE = "augment_infinite_skill_charge";
    public const string AUGMENT_MORE_DEUL_TOKENS = "augment_more_deul_tokens";
    public const string AUGMENT_RAZOR_PROJECTILES = "augment_razor_projectiles";
    public const string AUGMENT_DEATH_CONVULSIONS = "augment_death_convulsions";
    public const string AUGMENT_DOUBLE_FIRERATE = "augment_double_firerate";

    public const string AUGMENT_RICOCHET_PROJECTILES = "augment_ricochet_projectiles";
    public const string AUGMENT_VACUUM_PROJECTILES = "augment_vacuum_projectiles";
    public const string AUGMENT_ANTIGRAVITY_PROJECTILES = "augment_antigravity_projectiles";
    public const string AUGMENT_HIGH_GRAVITY_PROJECTILES = "augment_high_gravity_projectiles";
    public const string AUGMENT_BOOMERANG_PROJECTILES = "augment_boomerang_projectiles";
    public const string AUGMENT_ZIG_ZAG_PROJECTILES = "augment_zig_zag_projectiles";
    public const string AUGMENT_SQUARE_TRAJECTORY_PROJECTILES = "augment_square_trajectory_projectiles";
    public const string AUGMENT_LOOP_TRAJECTORY_PROJECTILES = "augment_loop_trajectory_projectiles";
    public const string AUGMENT_UPWARD_TRAJECTORY_PROJECTILES = "augment_upward_trajectory_projectiles";
    public const string AUGMENT_DOWNWARD_TRAJECTORY_PROJECTILES = "augment_downward_trajectory_projectiles";
    public const string AUGMENT_CONTROLLABLE_PROJECTILES = "augment_controllable_projectiles";

    public const string AUGMENT_ENEMY_IS_COPYCAT = "augment_enemy_is_copycat";
    public const string AUGMENT_ENEMY_DOESNT_SHOOT ="augment_enemy_doesnt_shoot";


    //FASHION VARIABLES

    public const string EQUIPPED_COSMETIC_ITEM_NAME = "equipped_cosmetic_item_name";

    /// <summary>
    /// Each cosmetic name constant is reused as the NAME value of its COSMETIC_ITEMS entry, and it
    /// is what getCosmeticItem expects as its argument.
    /// </summary>
    public const string ELF_EARS = "elf_ears";

    public const string CAT_EARS = "cat_ears";

    public const string ALIEN_ANTENNAS = "alien_antennas";

    public const string SANTA_HAT = "santa_hat";

    public const string DIADEM = "diadem";

    public const string HORSE_MASK = "horse_mask";

    public const string WITCH_HAT = "witch_hat";

    public const string GOLD_FP_NECKLACE = "gold_fp_necklace";

    public const string TOTEM_MASK = "totem_mask";

    public const string DIVING_MASK = "diving_mask";

    public const string DEVIL_HORNS = "devil_horns";

    public const string TERMINATOR_MASK = "terminator_mask";

    public const string MEDUSA_HAT = "medusa_hat";

    /// <summary>
    /// Each entry maps NAME to the item id, BOUGHT_PREFS_NAME to its own bought_ key, and
    /// DEUL_TOKENS to its price as a decimal string (for example "1500" for cat ears), so callers
    /// must parse the price. The array is not sorted by price: the diving mask at 8000 comes after
    /// the totem mask at 30000. Keys and values are ObscuredString, so the plain string constants
    /// are converted implicitly on insert.
    /// </summary>
    public static readonly Dictionary<ObscuredString, ObscuredString>[] COSMETIC_ITEMS = new Dictionary<ObscuredString, ObscuredString>[]
    {

        //elf ears
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, ELF_EARS },
            { BOUGHT_PREFS_NAME, "bought_elf_ears" },
            { DEUL_TOKENS, "1000" }
        },

        //cat ears
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, CAT_EARS },
            { BOUGHT_PREFS_NAME, "bought_cat_ears" },
            { DEUL_TOKENS, "1500" }
        },

        //alien antennas
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, ALIEN_ANTENNAS },
            { BOUGHT_PREFS_NAME, "bought_alien_antennas" },
            { DEUL_TOKENS, "3000" }
        },

        //santa hat
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, SANTA_HAT },
            { BOUGHT_PREFS_NAME, "bought_santa_hat" },
            { DEUL_TOKENS, "3500" }
        },
        
        //diadem
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, DIADEM },
            { BOUGHT_PREFS_NAME, "bought_diadem" },
            { DEUL_TOKENS, "5000" }
        },

        //horse mask
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, HORSE_MASK },
            { BOUGHT_PREFS_NAME, "bought_horse_mask" },
            { DEUL_TOKENS, "10000" }
        },

        //witch hat
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, WITCH_HAT },
            { BOUGHT_PREFS_NAME, "bought_witch_hat" },
            { DEUL_TOKENS, "15000" }
        },

        //gold FP necklace
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, GOLD_FP_NECKLACE },
            { BOUGHT_PREFS_NAME, "bought_gold_fp_necklace" },
            { DEUL_TOKENS, "25000" }
        },

        //totem mask
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, TOTEM_MASK },
            { BOUGHT_PREFS_NAME, "bought_totem_mask" },
            { DEUL_TOKENS, "30000" }
        },

        //diving mask
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, DIVING_MASK },
            { BOUGHT_PREFS_NAME, "bought_diving_mask" },
            { DEUL_TOKENS, "8000" }
        },

        //devil horns
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, DEVIL_HORNS },
            { BOUGHT_PREFS_NAME, "bought_devil_horns" },
            { DEUL_TOKENS, "20000" }
        },

        //terminator mask
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, TERMINATOR_MASK },
            { BOUGHT_PREFS_NAME, "bought_terminator_mask" },
            { DEUL_TOKENS, "22000" }
        },

        //medusa hat
        new Dictionary<ObscuredString, ObscuredString>()
        {
            { NAME, MEDUSA_HAT },
            { BOUGHT_PREFS_NAME, "bought_medusa_hat" },
            { DEUL_TOKENS, "28000" }
        }

    };

    #endregion

    #region METHODS

    /// <summary>
    /// Scans item_set in order and returns the first entry whose NAME value equals item_name, so a
    /// later entry with the same name is never reached. Every entry must contain NAME, or the
    /// indexer throws KeyNotFoundException. The returned dictionary is the shared table entry
    /// itself, so any change made to it is seen by every later caller.
    /// </summary>
    public static Dictionary<ObscuredString, ObscuredString> getItem(string item_name, Dictionary<ObscuredString, ObscuredString>[] item_set)
    {
        foreach (Dictionary<ObscuredString, ObscuredString> item in item_set)
            if (item[NAME] == item_name)
                return item;
        // On no match, it logs and returns a fresh empty dictionary rather than null. Callers
        // avoid a null reference, but indexing the result with DEUL_TOKENS or any other key still
        // throws KeyNotFoundException.
        Debug.LogError("Item with name \"" + item_name +"\" was not found in the item set of \"" + item_set +"\"(Constants:getItem)");
        return new Dictionary<ObscuredString, ObscuredString>();
    }

    /// <summary>
    /// This is a shortcut for the cosmetic table. For example, getCosmeticItem(C.SANTA_HAT) returns
    /// the entry whose DEUL_TOKENS value is "3500".
    /// </summary>
    public static Dictionary<ObscuredString, ObscuredString> getCosmeticItem(string item_name)
    {
        return getItem(item_name, COSMETIC_ITEMS);
    }

    /// <summary>
    /// Returns a survival scene name chosen uniformly at random; by default, the active scene is
    /// left out of the draw.
    /// </summary>
    public static ObscuredString getRandomSceneName(bool include_current_scene = false)
    {
        List<ObscuredString> possible_scene_names = new List<ObscuredString>();
        // The active scene name is read once before the loop, so every candidate is compared with
        // the same value.
        ObscuredString ActiveSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // The loop counter is an ObscuredInt from the anti-cheat library, which converts
        // implicitly to int for the comparison and the indexing.
        for (ObscuredInt i = 0; i < SURVIVAL_MODE_SCENE_NAMES.Length; i++)
        {
            // Both branches add the same name; the split only decides whether the active scene
            // joins the candidates. With Dubai active and include_current_scene false, ten of the
            // eleven names remain; from a menu scene that is not in the list, all eleven remain.
            if (SURVIVAL_MODE_SCENE_NAMES[i] != ActiveSceneName)
                possible_scene_names.Add(SURVIVAL_MODE_SCENE_NAMES[i]);
            else if (include_current_scene)
                possible_scene_names.Add(SURVIVAL_MODE_SCENE_NAMES[i]);
        }
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count minus 1. Because the scene names are distinct, at most one is skipped and at least
        // ten remain, so the list is never empty.
        ObscuredString random_scene_name = possible_scene_names[UnityEngine.Random.Range(0, possible_scene_names.Count)];
        return random_scene_name;
    }

    #endregion
}
