/*
 * Tracks the game's minigames in three static dictionaries keyed by name: the full catalogue of
 * definitions, the unlocked names and the owned names, with each tracked entry stamped with the
 * UTC time it was added. Unlocking a minigame, either directly or through
 * MinigameDefinition.unlock, also makes it owned, while buying charges the definition's token cost
 * and then only adds ownership. The query methods compare the catalogue against the two tracking
 * dictionaries, so all three must be assigned before any method here is called, since they start
 * out null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public static class MinigameInventory
{
    // authoritative source of minigames and their properties
    public static Dictionary<ObscuredString, MinigameDefinition> minigame_definitions = null;

    // all minigames being tracked
    public static Dictionary<ObscuredString, UnlockedMinigame> unlocked_minigames = null;
    public static Dictionary<ObscuredString, OwnedMinigame> owned_minigames = null;

    public static ObscuredBool minigame_definitions_are_downloaded = false;
    public static ObscuredBool unlocked_minigames_are_downloaded = false;
    public static ObscuredBool owned_minigames_are_downloaded = false;

    public static ObscuredBool loading_is_complete = false;

    public static readonly ObscuredString[] DEFAULT_UNLOCKED_MINIGAME_NAMES = { "Junk Shooting", "Puppet Masters", "Local Versus" };
    public static readonly ObscuredString[] DEFAULT_OWNED_MINIGAME_NAMES = { "Junk Shooting", "Puppet Masters", "Local Versus" };

    /// <summary>
    /// Writes through the indexer, so unlocking a name already present replaces its entry and
    /// resets its timestamp rather than throwing; the name does not have to exist in
    /// minigame_definitions.
    /// </summary>
    static public void unlockMinigame(ObscuredString name)
    {
        // add to unlocked minigames
        UnlockedMinigame unlocked_minigame = new UnlockedMinigame(name, DateTime.UtcNow);
        unlocked_minigames[name] = unlocked_minigame;

        // also acquire it
        OwnedMinigame owned_minigame = new OwnedMinigame(name, DateTime.UtcNow);
        owned_minigames[name] = owned_minigame;
    }

    static public void buyMinigame(ObscuredString name)
    {
        // Looks up the cost first, so a name missing from minigame_definitions throws
        // KeyNotFoundException before any tokens are removed or ownership is recorded.
        Account.removeDeulTokens(minigame_definitions[name].deul_token_cost);

        acquireMinigame(name);
    }

    static public void acquireMinigame(ObscuredString name)
    {
        // add to owned minigames
        OwnedMinigame owned_minigame = new OwnedMinigame(name, DateTime.UtcNow);
        // Overwrites any earlier ownership entry for the same name, resetting its acquisition
        // time, and leaves unlocked_minigames untouched.
        owned_minigames[name] = owned_minigame;
    }

    public static List<MinigameDefinition> getLockedMinigameDefinitions()
    {
        // Keeps catalogue entries whose key has no unlocked entry, in the dictionary's enumeration
        // order; a name that is unlocked but absent from the catalogue is simply not reported.
        return minigame_definitions.Where(key_value_pair => !unlocked_minigames.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
    }

    public static List<MinigameDefinition> getUnownedMinigameDefinitions()
    {
        return minigame_definitions.Where(key_value_pair => !owned_minigames.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
    }

    public static List<MinigameDefinition> getUnlockedAndPurchasableMinigamesDefinitions()
    {
        // Example: with catalogue A, B, C, unlocked A and B, and owned A, the result is just B.
        // Names added through unlockMinigame never appear here, because that method records
        // ownership at the same time.
        return minigame_definitions.Where(key_value_pair => unlocked_minigames.ContainsKey(key_value_pair.Key) && !owned_minigames.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
    }

    [Serializable]
    public class MinigameDefinition : ContentItem
    {
        public MinigameDefinition()
            : base()
        {
        }

        public override Type inventory_type
        {
            get
            {
                return typeof(MinigameInventory);
            }
        }

        public override InventoryEnumType inventory_enum_type
        {
            get
            {
                return InventoryEnumType.Minigame;
            }
        }

        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }

        public override void unlock()
        {
            // Runs the base ContentItem unlock first, then records the inherited name as both
            // unlocked and owned.
            base.unlock();

            unlockMinigame(name);
        }
    }

    [Serializable]
    public class UnlockedMinigame
    {
        public ObscuredString name;
        public ALTARIODateTime unlock_datetime;

        /// <summary>
        /// Leaves name and unlock_datetime at their defaults.
        /// </summary>
        public UnlockedMinigame()
        {
        }

        public UnlockedMinigame(ObscuredString minigame_name, ALTARIODateTime minigame_unlock_datetime)
        {
            name = minigame_name;
            unlock_datetime = minigame_unlock_datetime;
        }

        /// <summary>
        /// Recomputed through PlayerDatabaseUtils.cleanString on every access rather than stored.
        /// </summary>
        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }
    }

    [Serializable]
    public class OwnedMinigame
    {
        public ObscuredString name;
        public ALTARIODateTime acquisition_datetime;

        public OwnedMinigame()
        {
        }

        public OwnedMinigame(ObscuredString minigame_name, ALTARIODateTime minigame_acquisition_datetime)
        {
            name = minigame_name;
            acquisition_datetime = minigame_acquisition_datetime;
        }

        public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }
    }
}
