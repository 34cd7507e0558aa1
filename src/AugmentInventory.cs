/*
 * Keeps the player's augment catalogue, unlocked augment types and owned augment stacks in static
 * state, and drives the game objects that put equipped augments into effect. Definitions and owned
 * stacks are keyed or looked up by augment name, and most methods index augment_definitions
 * directly, so those dictionaries must be filled before stacks are set, bought or ticked.
 * setOwnedAugmentStacks loads the two stack lists and starts time-based augments, and the
 * per-game-mode helpers create, activate, deactivate and destroy prefab instances held in
 * equipped_augment_object_references. roundEnd, runEnd and the time cleanup count down remaining
 * expiration amounts and drop used-up stacks from the lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class AugmentInventory 
{
    /// <summary>
    /// Type definitions keyed by type name; AugmentDefinition resolves its type here from the part
    /// of its own name before " (".
    /// </summary>
    public static Dictionary< ObscuredString, AugmentTypeDefinition > augment_type_definitions;
    public static Dictionary< ObscuredString, AugmentDefinition > augment_definitions;

    public static Dictionary< ObscuredString, UnlockedAugmentType > unlocked_augment_types;

    public static List< OwnedAugmentStack > equipped_owned_augment_stacks;
    public static List< OwnedAugmentStack > unequipped_owned_augment_stacks;
    /// <summary>
    /// One spawned prefab instance per augment name, not per stack, so two equipped stacks with the
    /// same name share a single entry and a later instantiate overwrites the earlier reference.
    /// </summary>
    public static Dictionary< ObscuredString, GameObject > equipped_augment_object_references = new Dictionary< ObscuredString, GameObject >();

    /// <summary>
    /// None of the methods here read or write these five flags.
    /// </summary>
    public static ObscuredBool augment_type_definitions_are_downloaded;
    public static ObscuredBool augment_definitions_are_downloaded;
    public static ObscuredBool unlocked_augment_types_are_downloaded;
    public static ObscuredBool owned_augment_stacks_are_downloaded;
    public static ObscuredBool loading_is_complete;

    public static readonly ObscuredString[] DEFAULT_UNLOCKED_AUGMENT_TYPE_NAMES 
        = new ObscuredString[] { "Razor Projectiles", "Duel Start Signal", "Double DEUL Tokens" };

    public static readonly ObscuredString[] DEFAULT_OWNED_AUGMENT_NAMES = new ObscuredString[] {};

    /// <summary>
    /// Types listed here are left out of getUnlockedAndPurchasableAugmentDefinitions even once
    /// unlocked.
    /// </summary>
    public static readonly ObscuredString[] NO_NO_AUGMENTS = new ObscuredString[] { "Double XP", "Double DEUL Tokens" };

    [System.Serializable]
    public class AugmentTypeDefinition
    {
        public ObscuredString name;
        public ObscuredString description;
        [SerializeField] private List< ObscuredString > game_modes;
        public List< ObscuredString > conflicting_augment_types;

        public List< GameMode.GameModeType > game_mode_types
        {
            get
            {
                // Converts the serialized mode names on each read, so a fresh list is built every
                // time the property is used.
                return PlayerDatabaseUtils.convertGameModeNameToTypes( game_modes );
            }
        }

        public ObscuredString clean_name
        {
            get
            {
                return PlayerDatabaseUtils.cleanString( name );
            }
        }   

        /// <summary>
        /// Records the unlock through the static inventory, so the type's entry in
        /// unlocked_augment_types is created or replaced with the current UTC time.
        /// </summary>
        public void unlock()
        {
            AugmentInventory.unlockAugmentType( name );
        }
    }

    [System.Serializable]
    public class AugmentDefinition : ContentItem
    {
        /// <summary>
        /// Names are what matter here: convertExpirationTypeNameToType parses the cleaned
        /// serialized string against these member names, not against the numbers.
        /// </summary>
        public enum ExpirationType
        {
            None = 0,
            Rounds = 100,
            Runs = 300,
            Time = 500
        }

        [SerializeField] private ObscuredString expiration_type;
        public ObscuredFloat expiration_amount_total;

        public AugmentTypeDefinition augment_type_definition
        {
            get
            {
                return getAugmentTypeDefinition();
            }
        }

        public ExpirationType expiration_type_enum
        {
            get
            {
                return convertExpirationTypeNameToType();
            }
        }

        public override System.Type inventory_type
        {
            get
            {
                return typeof( AugmentInventory );
            }
        }

        public override InventoryEnumType inventory_enum_type
        {
            get
            {
                return InventoryEnumType.Augment;
            }
        }

        public ObscuredString clean_name
        {
            get
            {
                return PlayerDatabaseUtils.cleanString( name );
            }
        }

        protected AugmentTypeDefinition getAugmentTypeDefinition()
        {
            // Takes everything before the first " (", so a name of the form "Alpha (Beta)" looks
            // up "Alpha", and a name with no " (" is used whole; a missing type throws
            // KeyNotFoundException from the dictionary.
            string augment_type_string = ( (string)name ).Split( new string[] { " (" }, System.StringSplitOptions.None )[ 0 ];
            return AugmentInventory.augment_type_definitions[ augment_type_string ];
        }

        protected ExpirationType convertExpirationTypeNameToType()
        {
            // Enum.Parse throws ArgumentException if the cleaned string matches no member name.
            return (ExpirationType)System.Enum.Parse( typeof( ExpirationType ), PlayerDatabaseUtils.cleanString( expiration_type ) );
        }
    }

    [System.Serializable]
    public class UnlockedAugmentType
    {
        public ObscuredString name;
        public ALTARIODateTime unlock_datetime;

        public UnlockedAugmentType()
        {

        }

        /// <summary>
        /// Used by unlockAugmentType, which passes DateTime.UtcNow and relies on it converting to
        /// ALTARIODateTime.
        /// </summary>
        public UnlockedAugmentType( ObscuredString the_name, ALTARIODateTime the_unlock_date_time )
        {
            name = the_name;
            unlock_datetime = the_unlock_date_time;
        }

        public ObscuredString clean_name
        { 
            get 
            {  
                return PlayerDatabaseUtils.cleanString( name );
            }
        }
    }

    [System.Serializable]
    public class OwnedAugmentStack
    {
        public ObscuredString stack_id;
        public ObscuredString name;
        public ObscuredInt stack_amount;
        public ObscuredFloat expiration_amount_remaining;
        public ALTARIODateTime activation_datetime;
        public ObscuredBool is_disabled;

        public OwnedAugmentStack()
        {

        }

        /// <summary>
        /// The definition lookup runs inside the constructor, so the name must already be in
        /// augment_definitions or construction throws; each stack gets a new GUID string as its id
        /// and starts with the definition's full expiration amount.
        /// </summary>
        public OwnedAugmentStack( ObscuredString the_name )
        {
            name = the_name;
            stack_amount = 1;
            expiration_amount_remaining = augment_definition.expiration_amount_total;
            stack_id = System.Guid.NewGuid().ToString();
        }

        public AugmentDefinition augment_definition
        {
            get
            {
                return AugmentInventory.augment_definitions[ name ];
            }
        }

        public ObscuredString clean_name
        {
            get
            {
                return PlayerDatabaseUtils.cleanString( name );
            }
        }

        public override string ToString()
        {
            return "<color=purple>" + name + ", Stack Amount = " + stack_amount 
                + ", Expiration Amount Remaining = " + expiration_amount_remaining + ",</color>";
        }
    }

    public static ObscuredInt number_of_augment_slots 
    { 
        get
        {
            return getNumberOfAugmentSlots(); 
        }
    }

    public static void unlockAugmentType( ObscuredString name )
    {
        // Writing through the indexer replaces any earlier entry, so unlocking an already unlocked
        // type resets its unlock time.
        UnlockedAugmentType uat = new UnlockedAugmentType( name, System.DateTime.UtcNow );
        unlocked_augment_types[ name ] = uat;
    }

    public static void buyAugment( ObscuredString name )
    {
        // Tokens are deducted before the stack is created, and no balance check happens here.
        Account.removeDeulTokens( augment_definitions[ name ].deul_token_cost );
        acquireAugmentStack( name, 1 );
    }

    public static void acquireAugmentStack( ObscuredString name, ObscuredInt stack_amount )
    {
        // The constructor sets stack_amount to 1, which is then replaced by the requested amount;
        // new stacks always start unequipped.
        OwnedAugmentStack oas = new OwnedAugmentStack( name );
        oas.stack_amount = stack_amount;
        unequipped_owned_augment_stacks.Add( oas );
    }

    public static void setOwnedAugmentStacks( OwnedAugmentStack[] the_unequipped_owned_augment_stacks, 
        OwnedAugmentStack[] the_equipped_owned_augment_stacks )
    {
        // Both lists are replaced wholesale by copies of the given arrays.
        unequipped_owned_augment_stacks = the_unequipped_owned_augment_stacks.ToList();
        equipped_owned_augment_stacks = the_equipped_owned_augment_stacks.ToList();

        for (ObscuredInt i = 0; i < equipped_owned_augment_stacks.Count; i++)
        {
            AugmentDefinition augment_definition = augment_definitions[ equipped_owned_augment_stacks[ i ].name ];

            // Only time-based augments are started here; round and run based ones wait for the
            // per-game-mode calls.
            if ( augment_definition.expiration_type_enum == AugmentDefinition.ExpirationType.Time )
            {
                // Spawns the prefab at most once per augment name and gives its
                // TimeBasedAugmentObject the full duration.
                if ( !equipped_augment_object_references.ContainsKey( 
                    equipped_owned_augment_stacks[ i ].name ) )
                {
                    GameObject augment_object = Resources.Load( PlayerDatabaseUtils.cleanString( augment_definition.name )
                        + "AugmentPrefab" ) as GameObject;

                    equipped_augment_object_references[ equipped_owned_augment_stacks[ i ].name ] 
                        = GameObject.Instantiate( augment_object );

                    equipped_augment_object_references[ equipped_owned_augment_stacks[ i ].name ].GetComponent< TimeBasedAugmentObject >().time_limit 
                        = augment_definition.expiration_amount_total;
                }
                
                // A stack whose activation time is still DateTime.MinValue has never been
                // activated, so it is stamped with the current UTC time and that time is copied to
                // the object; stacks already stamped keep their original start so elapsed time
                // carries over.
                if ( equipped_owned_augment_stacks[ i ].activation_datetime == System.DateTime.MinValue 
                    ) //First time Activation
                {
                    equipped_owned_augment_stacks[ i ].activation_datetime = System.DateTime.UtcNow;
                    equipped_augment_object_references[ equipped_owned_augment_stacks[ i ].name ].GetComponent< AugmentObject >().activation_datetime
                        = equipped_owned_augment_stacks[ i ].activation_datetime;
                }
                equipped_augment_object_references[ equipped_owned_augment_stacks[ i ].name ].GetComponent< AugmentObject >().activateAugment();
            }
        }
    }

    public static List< AugmentDefinition > getLockedAugmentDefinitions()
    {
        // An augment counts as locked when its type name has no entry in unlocked_augment_types.
        return augment_definitions.Where( key_value_pair => unlocked_augment_types.ContainsKey( key_value_pair.Value.augment_type_definition.name ) == false 
            ).Select( key_value_pair => key_value_pair.Value ).ToList();
    }

    public static List< AugmentDefinition > getUnlockedAndPurchasableAugmentDefinitions()
    {
        // Requires the type to be unlocked and not listed in NO_NO_AUGMENTS.
        return augment_definitions.Where( key_value_pair => unlocked_augment_types.ContainsKey( key_value_pair.Value.augment_type_definition.name ) 
            && NO_NO_AUGMENTS.Contains( key_value_pair.Value.augment_type_definition.name ) == false 
            ).Select( key_value_pair => key_value_pair.Value ).ToList();
    }

    public static List< AugmentDefinition > getAugmentsByWeight( ObscuredInt the_weight )
    {
        return augment_definitions.Where( key_value_pair => key_value_pair.Value.unlock_weight == the_weight )
            .Select( key_value_pair => key_value_pair.Value ).ToList();
    }

    /// <summary>
    /// Drops expired time-based stacks from both lists before anything else uses them.
    /// </summary>
    public static void startAugmentInventory()
    {
        cleanUpTimeBasedOwnedAugmentStacks();
    }

    public delegate void DoActionByGameModeTypeDelegate( OwnedAugmentStack owned_augment_stack );

    /// <summary>
    /// Runs the action once for every listed game mode of the stack's type that equals the
    /// requested one, so a type that lists the same mode twice gets the action twice.
    /// </summary>
    public static void doActionWithAugmentStacksByGameModeType( GameMode.GameModeType the_game_mode_type, DoActionByGameModeTypeDelegate action )
    {
        foreach ( OwnedAugmentStack owned_augment_stack in equipped_owned_augment_stacks )
        {
            AugmentDefinition augment_definition = augment_definitions[ owned_augment_stack.name ];

            foreach ( GameMode.GameModeType game_mode_type in augment_definition.augment_type_definition.game_mode_types )
            {
                if ( game_mode_type == the_game_mode_type )
                {
                    action( owned_augment_stack );
                }
            }
        }
    }

    public static void instantiateAugmentStackObjectsByGameModeType( GameMode.GameModeType the_game_mode_type )
    {
        doActionWithAugmentStacksByGameModeType( the_game_mode_type, instantiateAugmentStackObject );
    }

    public static void destroyAugmentStackObjectsByGameModeType( GameMode.GameModeType the_game_mode_type )
    {
        doActionWithAugmentStacksByGameModeType( the_game_mode_type, destroyAugmentStackObject );
    }

    public static void activateAugmentStacksByGameModeType( GameMode.GameModeType the_game_mode_type )
    {
        doActionWithAugmentStacksByGameModeType( the_game_mode_type, activateAugmentStack );
    }

    public static void deactivateAugmentStacksByGameModeType( GameMode.GameModeType the_game_mode_type )
    {
        doActionWithAugmentStacksByGameModeType( the_game_mode_type, deactivateAugmentStack );
    }

    public static void instantiateAugmentStackObject( OwnedAugmentStack augment_stack )
    {
        // The prefab path is the cleaned augment name followed by "AugmentPrefab".
        string prefab_name = PlayerDatabaseUtils.cleanString( augment_stack.name ) + "AugmentPrefab";
        GameObject the_prefab = Resources.Load( prefab_name ) as GameObject;

        // When Resources.Load finds nothing the cast yields null, Instantiate throws, and the
        // catch only logs the prefab path, leaving any earlier reference for that name untouched.
        try {
            equipped_augment_object_references[ augment_stack.name ] = GameObject.Instantiate( the_prefab ); 
        }
        catch {
            Debug.LogError( "Can't find augment prefab: " + prefab_name ); 
        }

    }

    public static void destroyAugmentStackObject( OwnedAugmentStack augment_stack )
    {
        // Indexing throws KeyNotFoundException if no object was ever created for this name.
        GameObject.Destroy( equipped_augment_object_references[ augment_stack.name ] );
    }

    public static void activateAugmentStack( OwnedAugmentStack augment_stack )
    {
        // Unity's bool conversion of the object is false once it has been destroyed, so destroyed
        // objects are skipped; a name with no entry still throws from the indexer.
        if ( equipped_augment_object_references[ augment_stack.name ] )
        {
            equipped_augment_object_references[ augment_stack.name ].GetComponent< AugmentObject >().activateAugment();
        }
    }

    public static void deactivateAugmentStack( OwnedAugmentStack augment_stack )
    {
        if ( equipped_augment_object_references[ augment_stack.name ] )
        {
            equipped_augment_object_references[ augment_stack.name ].GetComponent< AugmentObject >().deactivateAugment();
        }
    }

    public static void roundEnd()
    {
        Debug.Log("roundEnd()");

        // Every stack is copied into a new list and expired ones are taken out again, which keeps
        // the surviving stacks in their original order.
        List< OwnedAugmentStack > new_equipped_owned_augment_stacks = new List< OwnedAugmentStack >();

        for ( ObscuredInt i = 0; i < equipped_owned_augment_stacks.Count; i++ )
        {
            AugmentDefinition augment_definition = augment_definitions[ equipped_owned_augment_stacks[ i ].name ];

            new_equipped_owned_augment_stacks.Add( equipped_owned_augment_stacks[ i ] );

            if ( augment_definition.expiration_type_enum == AugmentDefinition.ExpirationType.Rounds )
            {
                // OwnedAugmentStack is a class, so this variable refers to the same stack and the
                // decrement changes the stored stack itself.
                OwnedAugmentStack temp_copy = equipped_owned_augment_stacks[ i ];
                temp_copy.expiration_amount_remaining -= 1f;

                // A round-based stack with 1 remaining drops to 0 here, has its object destroyed
                // through destroyAugment and is removed; with 2 remaining it drops to 1 and stays.
                if ( equipped_owned_augment_stacks[ i ].expiration_amount_remaining <= 0f )
                {
                    if ( equipped_augment_object_references[ equipped_owned_augment_stacks[ i ].name ] )
                    {
                        equipped_augment_object_references[ equipped_owned_augment_stacks[ i ].name ].GetComponent< AugmentObject >().destroyAugment();
                    }
                    // Only the list entry is removed; the name's entry in
                    // equipped_augment_object_references stays in the dictionary.
                    new_equipped_owned_augment_stacks.Remove( equipped_owned_augment_stacks[ i ] );
                }
            }
        }
        equipped_owned_augment_stacks = new_equipped_owned_augment_stacks;
    }

    public static void runEnd()
    {
        Debug.Log("runEnd()");

        List< OwnedAugmentStack > new_equipped_owned_augment_stacks = new List< OwnedAugmentStack >();
        foreach ( OwnedAugmentStack owned_augment_stack in equipped_owned_augment_stacks )
        {
            AugmentDefinition augment_definition = augment_definitions[ owned_augment_stack.name ];

            new_equipped_owned_augment_stacks.Add( owned_augment_stack );

            if ( augment_definition.expiration_type_enum == AugmentDefinition.ExpirationType.Runs )
            {
                owned_augment_stack.expiration_amount_remaining -= 1f;

                // Uses below 1 rather than at or below 0, so 1.5 remaining becomes 0.5 and the
                // stack is removed, after its object is told to start its last run.
                if ( owned_augment_stack.expiration_amount_remaining < 1f )
                {
                    if ( equipped_augment_object_references[ owned_augment_stack.name ] )
                    {
                        equipped_augment_object_references[ owned_augment_stack.name ].GetComponent< AugmentObject >().startLastRun();
                    }

                    new_equipped_owned_augment_stacks.Remove( owned_augment_stack );
                }
            }
        }
        equipped_owned_augment_stacks = new_equipped_owned_augment_stacks;
    }

    public static void cleanUpTimeBasedOwnedAugmentStacks() 
    {
        // Passed by ref so the helper can swap each static list for its filtered copy.
        cleanUpTimeBasedOwnedAugmentStacks2( ref equipped_owned_augment_stacks );
        cleanUpTimeBasedOwnedAugmentStacks2( ref unequipped_owned_augment_stacks );
    }

    public static void cleanUpTimeBasedOwnedAugmentStacks2( ref List< OwnedAugmentStack > owned_augment_stacks ) 
    {
        Debug.Log( "cleanUpTimeBasedOwnedAugmentStacks2" );

        // Removals go to a copy because the loop enumerates the original list, and changing a list
        // during foreach throws InvalidOperationException.
        List< OwnedAugmentStack > new_owned_augment_stacks = new List< OwnedAugmentStack >( owned_augment_stacks );
        
        foreach ( OwnedAugmentStack owned_augment_stack in owned_augment_stacks )
        {
            AugmentDefinition augment_definition = augment_definitions[ owned_augment_stack.name ];

            // Time-based stacks that were never activated are kept however old they are.
            if ( augment_definition.expiration_type_enum == AugmentDefinition.ExpirationType.Time 
                && owned_augment_stack.activation_datetime != System.DateTime.MinValue )
            {
                ObscuredFloat seconds_passed = (float)PlayerDatabaseUtils.getSecondsBetweenDateTimes( System.DateTime.UtcNow
                    , owned_augment_stack.activation_datetime );

                // With a total of 3600 and an activation 3600 or more seconds ago, the stack is
                // removed and its object, if any, is deactivated and destroyed.
                if ( seconds_passed >= augment_definition.expiration_amount_total )
                {
                    new_owned_augment_stacks.Remove( owned_augment_stack );

                    if ( equipped_augment_object_references.ContainsKey( owned_augment_stack.name ) )
                    {
                        if ( equipped_augment_object_references[ owned_augment_stack.name ] ) 
                        {
                            equipped_augment_object_references[ owned_augment_stack.name ].GetComponent< TimeBasedAugmentObject >().deactivateAugment();
                            GameObject.Destroy( equipped_augment_object_references[ owned_augment_stack.name ] );
                        }
                        // The dictionary entry is removed even when the object was already
                        // destroyed, so a later setOwnedAugmentStacks can spawn a fresh one for
                        // that name.
                        equipped_augment_object_references.Remove( owned_augment_stack.name );
                    }
                }
            }
        }
        owned_augment_stacks = new_owned_augment_stacks;
    }

    public static void printToConsoleAllAugmentStacks()
    {
        Debug.Log( "Equipped Augments Below" );

        foreach ( OwnedAugmentStack owned_augment_stack in equipped_owned_augment_stacks )
        {
            Debug.Log( owned_augment_stack );
        }

        Debug.Log( "Unequipped Augments Below" );

        foreach ( OwnedAugmentStack owned_augment_stack in unequipped_owned_augment_stacks )
        {
            Debug.Log( owned_augment_stack );
        }
    }

    static ObscuredInt getNumberOfAugmentSlots()
    {
        ObscuredInt number_of_augment_slots = 1;

        // Slot count rises with player level: level 8 gives 1 slot, 9 gives 2, 30 gives 4 and 45
        // or higher gives 6.
        if ( ExperienceManager.player_level >= 45 )
            number_of_augment_slots = 6;
        else if ( ExperienceManager.player_level >= 33 )
            number_of_augment_slots = 5;
        else if ( ExperienceManager.player_level >= 22 )
            number_of_augment_slots = 4;
        else if ( ExperienceManager.player_level >= 14 )
            number_of_augment_slots = 3;
        else if ( ExperienceManager.player_level >= 9 )
            number_of_augment_slots = 2;

        return number_of_augment_slots;
    }
}
