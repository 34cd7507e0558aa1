/*
 * Keeps the achievement catalogue and the player's owned achievements in two static dictionaries
 * keyed by achievement name, and awards achievements when game code reports a milestone. Helpers
 * such as checkNumberOfObjectsBroken, survivalCharacterKilled and playerUsedSpecial all pass a
 * name to acquireAchievement. That method checks the current game mode and the selected character,
 * records the award once, queues a notification, grants the token reward and saves the account. A
 * string-keyed registry built on UnityEvent lets other code subscribe to and fire named events,
 * and a second table holds one countdown timer per event name.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;


public static class AchievementInventory {
	/// <summary>
	/// Both dictionaries are keyed by the achievement name string, and acquireAchievement indexes
	/// them directly, so they must be assigned before any award is attempted.
	/// </summary>
	public static Dictionary<ObscuredString, AchievementDefinition> achievement_definitions;
	public static Dictionary<ObscuredString, OwnedAchievement> owned_achievements;

	/// <summary>
	/// These start false, and no method in this class changes them.
	/// </summary>
	public static ObscuredBool achievement_definitions_are_downloaded = false;
	public static ObscuredBool owned_achievements_are_downloaded = false;
	public static ObscuredBool loading_is_complete = false;

	[System.Serializable]
	public class AchievementDefinition {



		public ObscuredString code_name;
		public ObscuredString name;
		public ObscuredString description;
		public ObscuredBool is_secret;
		public ObscuredFloat goal_amount;
		public ObscuredInt sort_order;
		public ObscuredInt deul_token_reward;

		/// <summary>
		/// This holds raw mode names; game_mode_types converts them on every read, so edits to the
		/// list show up at once.
		/// </summary>
		[SerializeField] private List<ObscuredString> game_modes;

		/// <summary>
		/// acquireAchievement uses this list to decide whether an award counts in the mode now
		/// being played.
		/// </summary>
		public List<GameMode.GameModeType> game_mode_types {
			get {
				return PlayerDatabaseUtils.convertGameModeNameToTypes( game_modes );
			}
		}

		/// <summary>
		/// This is derived from code_name through PlayerDatabaseUtils.cleanString each time it is
		/// read, not stored.
		/// </summary>
		public ObscuredString clean_name {
			get {
				return PlayerDatabaseUtils.cleanString( code_name );
			}
		}

		public AchievementDefinition() {
		}

	}

    [System.Serializable]
    public class OwnedAchievement {
        public ObscuredString name;
        /// <summary>
        /// acquireAchievement stamps this with ALTARIODateTime.now() at the moment of the award.
        /// </summary>
        public ALTARIODateTime acquisition_datetime;


        public ObscuredString clean_name {
            get {
                return PlayerDatabaseUtils.cleanString( name );
            }
        }

        public OwnedAchievement() {
        }

        public OwnedAchievement( ObscuredString achievement_name, ALTARIODateTime the_acquisition_datetime ) {
            name = achievement_name;
            acquisition_datetime = the_acquisition_datetime;
        }
    }

    /// <summary>
    /// Awards a named achievement at most once. For example, a call with "Break 1 Object" succeeds
    /// only if that definition lists the current mode, a character is owned and selected, and the
    /// name is not yet owned. It then adds the entry, queues the UI popup, adds deul_token_reward
    /// and saves all account data.
    /// </summary>
    public static void acquireAchievement(ObscuredString achievement_name) {
        // The dictionary indexer throws for a name that has no definition, before any gate is
        // checked, so names built at runtime must match a definition key exactly.
        var achievement_definition = achievement_definitions[ achievement_name ];

        var is_game_mode = achievement_definition.game_mode_types.Contains( GameManager.current_game_mode_type );
        if (is_game_mode == false)
            return;

        var is_character_selected = CharacterInventory.current_owned_character != null;
        if (is_character_selected == false)
            return;

        // A repeat call for an owned name falls through silently, so milestone checks can fire
        // many times without paying the reward twice.
        var does_achievement_already_exist = owned_achievements.ContainsKey( achievement_name );
		if (does_achievement_already_exist == false) {
            var datetime_obtained = ALTARIODateTime.now();
            var owned_achievement = new OwnedAchievement( achievement_name, datetime_obtained );
            owned_achievements.Add( achievement_name, owned_achievement );
            AchievementUnlockUI.queueAchievement( achievement_definition ); // Show player acquired achievement notification right away.
            // This reads the same definition again by key, so the reward equals
            // achievement_definition.deul_token_reward.
            Account.addDeulTokensWithoutModifier( achievement_definitions[ achievement_name ].deul_token_reward );
            // The callback ignores the errors and actions it receives, so nothing here reacts to
            // how the save turned out.
            PlayerDatabase.saveAllAccountData( (errors, actions) => { } );
        }
	}

	/// <summary>
	/// Returns the definitions whose key is absent from owned_achievements, in dictionary
	/// enumeration order. ToList copies the result, so later awards do not change a list already
	/// returned.
	/// </summary>
	public static List<AchievementDefinition> getUnownedAchievements() {
		var unownedAchievements =
			from key_value_pair in achievement_definitions
			where owned_achievements.ContainsKey(key_value_pair.Key) == false
			select key_value_pair.Value;

		return unownedAchievements.ToList();
	}

	/// <summary>
	/// The first listener for a name creates its UnityEvent, and later listeners are added to that
	/// same event.
	/// </summary>
	public static void startListening( ObscuredString event_name, UnityAction listener )
	{
		UnityEvent this_event = null;
		if( event_listeners.TryGetValue( event_name, out this_event ) == true )
		{
			this_event.AddListener( listener );
		}
		else
		{
			this_event = new UnityEvent();
			this_event.AddListener( listener );
			event_listeners.Add( event_name, this_event );
		}
	}

	/// <summary>
	/// Does nothing for a name that was never registered. The event entry stays in the table even
	/// after its last listener is removed.
	/// </summary>
	public static void stopListening( ObscuredString event_name, UnityAction listener )
	{
		UnityEvent this_event = null;
		if( event_listeners.TryGetValue( event_name, out this_event ) == true )
			this_event.RemoveListener( listener );
	}

	/// <summary>
	/// Firing a name with no registered event is a no-op.
	/// </summary>
	public static void triggerEvent( ObscuredString event_name )
	{
		UnityEvent this_event = null;
		if( event_listeners.TryGetValue( event_name, out this_event ) == true )
			this_event.Invoke();
	}

	/// <summary>
	/// Awards on exact counts only. A count of 50 awards "Break 50 Objects" and 51 awards nothing,
	/// so this must run after each single increment or a milestone passes unseen.
	/// </summary>
	public static void checkNumberOfObjectsBroken()
	{
		var number_of_objects_broken = Account.total_objects_broken_count;

		switch ((int)number_of_objects_broken) {
			case 1 : acquireAchievement( Achievements.JUNK_SHOOTING_BROKE_1_BREAKABLES ) ;
				break;
			case 50 :acquireAchievement( Achievements.JUNK_SHOOTING_BROKE_50_BREAKABLES ) ;
				break;
			case 100 : acquireAchievement( Achievements.JUNK_SHOOTING_BROKE_100_BREAKABLES ) ;
				break;
			case 1000 : acquireAchievement( Achievements.JUNK_SHOOTING_BROKE_1000_BREAKABLES ) ;
				break;
			case 5000 : acquireAchievement( Achievements.JUNK_SHOOTING_BROKE_5000_BREAKABLES ) ;
				break;
			case 10000 : acquireAchievement( Achievements.JUNK_SHOOTING_BROKE_10000_BREAKABLES ) ;
				break;
		}
	}

    /// <summary>
    /// Starts or restarts a one-second timer under the name "duel_over".
    /// </summary>
    public static void registerDuelOverEvent() {
        registerEvent( "duel_over", 1.0f );
    }

    public static void checkGroundShot()
    {
        acquireAchievement( Achievements.GENERIC_PLAYER_SHOT_THE_GROUND );
	}

    /// <summary>
    /// A name of "Bob" builds "Survival Character Bob Killed", which equals
    /// SURVIVAL_CHARACTER_BOB_DIED. Other names need a matching definition or the lookup throws.
    /// </summary>
    public static void survivalCharacterKilled(ObscuredString character_killed_name) {
        var achievement_unlock = "Survival Character " + character_killed_name + " Killed";

        acquireAchievement( achievement_unlock );
	}

    /// <summary>
    /// A name of "Pooli" builds "Survival Player Activated Pooli Special Move", which equals
    /// SURVIVAL_PLAYER_ACTIVATED_POOLI_SPECIAL_MOVE.
    /// </summary>
    public static void playerUsedSpecial(ObscuredString character_name) {
        var achievement_unlock = "Survival Player Activated " + character_name + " Special Move";
        acquireAchievement( achievement_unlock );
    }

    // -- event timer helper

    private static Dictionary<ObscuredString, UnityEvent> event_listeners = new Dictionary<ObscuredString, UnityEvent>();
    /// <summary>
    /// Holds at most one timer per event name, because registerEvent reuses an existing entry
    /// instead of adding a new one.
    /// </summary>
    private static Dictionary<ObscuredString, EventTimer> registered_events = new Dictionary<ObscuredString, EventTimer>();

    /// <summary>
    /// Counts its timer down toward zero and then latches is_done. Update is the Unity per-frame
    /// callback, so it runs only while the component is active on a GameObject.
    /// </summary>
    private class EventTimer : MonoBehaviour {
        public ObscuredBool is_done;
		public ObscuredFloat timer;


        public EventTimer( ObscuredFloat _timer ) {
			timer = _timer;
		}

        public void Update() {
            if( is_done )
                return;

            // unscaledDeltaTime ignores Time.timeScale, so the countdown keeps running while
            // gameplay is slowed or paused.
            timer -= Time.unscaledDeltaTime;
            // Starting at 1.0 at 60 frames per second, this trips after about 60 frames. Any
            // overshoot below zero is left as it is.
            if( timer <= 0.0f )
                is_done = true;
        }
    }

    /// <summary>
    /// Re-registering a name clears is_done and resets the time on the existing timer, so a running
    /// countdown restarts instead of stacking a second one.
    /// </summary>
    private static void registerEvent( ObscuredString event_name, ObscuredFloat timer ) {
        EventTimer this_event = null;
        if( registered_events.TryGetValue( event_name, out this_event ) ) {
            this_event.is_done = false;
            this_event.timer = timer;
        }
		else {
			this_event = new EventTimer( timer );
			registered_events.Add( event_name, this_event );
		}
	}
}

/// <summary>
/// Each value must equal a key in achievement_definitions. The constant names do not always match
/// their text; for example, the *_DIED constants hold "Killed", and only the string value counts
/// for lookup.
/// </summary>
public class Achievements {
    public const string GENERIC_PLAYER_SHOT_THE_GROUND = "Generic Player Shot The Ground";

    public const string SURVIVAL_BROKE_BREAKABLE_BRAZIL_SOCCER_BALL = "Survival Broke Breakable Brazil Soccer Ball";
    public const string SURVIVAL_BROKE_BREAKABLE_BRAZIL_TOWER_VIEWER = "Survival Broke Breakable Brazil Tower Viewer";
    public const string SURVIVAL_BROKE_BREAKABLE_COUNTRYSIDE_STREET_BARRIER = "Survival Broke Breakable Countryside Street Barrier";
    public const string SURVIVAL_BROKE_BREAKABLE_COUNTRYSIDE_ROAD_CONE = "Survival Broke Breakable Countryside Road Cone";
    public const string SURVIVAL_BROKE_BREAKABLE_EGYPT_ANUBIS = "Survival Broke Breakable Egypt Anubis";
    public const string SURVIVAL_BROKE_BREAKABLE_EGYPT_VASE = "Survival Broke Breakable Egypt Vase";
    public const string SURVIVAL_BROKE_BREAKABLE_JUNKYARD_CRATE_METAL = "Survival Broke Breakable Junkyard Crate Metal";
    public const string SURVIVAL_BROKE_BREAKABLE_JUNKYARD_CRATE_WOOD = "Survival Broke Breakable Junkyard Crate Wood";
    public const string SURVIVAL_BROKE_BREAKABLE_JUNKYARD_TOILET = "Survival Broke Breakable Junkyard Toilet";
    public const string SURVIVAL_BROKE_BREAKABLE_JUNKYARD_TV = "Survival Broke Breakable Junkyard TV";
    public const string SURVIVAL_BROKE_BREAKABLE_RUSSIA_BEER_BOTTLE = "Survival Broke Breakable Russia Beer Bottle";
    public const string SURVIVAL_BROKE_BREAKABLE_RUSSIA_MATRYOSHKA_DOLL = "Survival Broke Breakable Russia Matryoshka Doll";
    public const string SURVIVAL_BROKE_BREAKABLE_RUSSIA_VODKA_BOTTLE = "Survival Broke Breakable Russia Vodka Bottle";

    public const string SURVIVAL_EGYPT_CRITTER_SCORPION_DIED = "Survival Egypt Critter Scorpion Died";

    public const string SURVIVAL_JUNKYARD_SHOT_THE_MAGNET_CHAIN = "Survival Junkyard Shot The Magnet Chain";
    public const string SURVIVAL_JUNKYARD_SHOT_THE_MAGNET = "Survival Junkyard Shot The Magnet";

    public const string SURVIVAL_ALLEY_SHOT_THE_MATRIX_SYMBOLS = "Survival Alley Shot The Matrix Symbols";

    public const string SURVIVAL_DUBAI_CHARACTER_OUTSIDE_OF_OFFICE = "Survival Dubai Character Outside Of Office";
    /// <summary>
    /// The value puts "Ferrari Hit Character", while the constant name puts CHARACTER_HIT_FERRARI.
    /// </summary>
    public const string SURVIVAL_DUBAI_CHARACTER_HIT_FERRARI = "Survival Dubai Ferrari Hit Character";

    public const string SURVIVAL_DO_NOT_MOVE_AND_SURVIVE = "Survival Do Not Move And Survive";
    public const string SURVIVAL_PLAYER_DIED = "Survival Player Died";
    public const string SURVIVAL_PLAYER_KILLED_HIMSELF = "Survival Player Killed Himself";
    public const string SURVIVAL_PLAYER_WEAPON_JAMMED = "Survival Player Weapon Jammed";
    public const string SURVIVAL_PLAYER_WEAPON_LOST = "Survival Player Weapon Lost";
    public const string SURVIVAL_SHOT_THE_AIR = "Survival Shot The Air";
    public const string SURVIVAL_PLAYER_ACTIVATED_POOLI_SPECIAL_MOVE = "Survival Player Activated Pooli Special Move";

    /// <summary>
    /// The value "Survival Enemy Killed" is what acquireAchievement looks up, not the DIED wording
    /// of the name.
    /// </summary>
    public const string SURVIVAL_ENEMY_DIED = "Survival Enemy Killed";
    public const string SURVIVAL_INNOCENT_DIED = "Survival Innocent Killed";
    public const string SURVIVAL_INNOCENT_SURVIVED = "Survival Innocent Survived";
    public const string SURVIVAL_ENEMY_KILLED_HIMSELF = "Survival Enemy Killed Himself";
    public const string SURVIVAL_ENEMY_WEAPON_JAMMED = "Survival Enemy Weapon Jammed";
    public const string SURVIVAL_ENEMY_WEAPON_LOST = "Survival Enemy Weapon Lost";
    public const string SURVIVAL_ENEMY_SHOT_THE_GROUND = "Survival Enemy Shot The Ground";
    public const string SURVIVAL_ENEMY_SHOT_THE_AIR = "Survival Enemy Shot The Air";

    public const string SURVIVAL_CHARACTER_BOB_DIED = "Survival Character Bob Killed";
    public const string SURVIVAL_CHARACTER_SMITH_DIED = "Survival Character Smith Killed";
    public const string SURVIVAL_CHARACTER_GILZA_DIED = "Survival Character Gilza Killed";
    public const string SURVIVAL_CHARACTER_GONDALF_DIED = "Survival Character Gondalf Killed";
    public const string SURVIVAL_CHARACTER_JESSICA_DIED = "Survival Character Jessica Killed";
    public const string SURVIVAL_CHARACTER_SERGEI_DIED = "Survival Character Sergei Killed";
    public const string SURVIVAL_CHARACTER_DRAKE_DIED = "Survival Character Drake Killed";
    public const string SURVIVAL_CHARACTER_CHUCK_DIED = "Survival Character Chuck Killed";
    public const string SURVIVAL_CHARACTER_JOHNNY_DIED = "Survival Character Johnny Killed";

    public const string VERSUS_BASEMENT_SHOT_THE_LIGHTBULB = "Versus Basement Shot The Lightbulb";
    public const string VERSUS_BASEMENT_SHOT_THE_WIRE_OF_THE_LIGHTBULB = "Versus Basement Shot The Wire Of The Lightbulb";

    /// <summary>
    /// These values are checked against Account.total_objects_broken_count by
    /// checkNumberOfObjectsBroken, and they carry no mode prefix like the other names.
    /// </summary>
    public const string JUNK_SHOOTING_BROKE_1_BREAKABLES = "Break 1 Object";
    public const string JUNK_SHOOTING_BROKE_50_BREAKABLES = "Break 50 Objects";
    public const string JUNK_SHOOTING_BROKE_100_BREAKABLES = "Break 100 Objects";
    public const string JUNK_SHOOTING_BROKE_1000_BREAKABLES = "Break 1000 Objects";
    public const string JUNK_SHOOTING_BROKE_5000_BREAKABLES = "Break 5000 Objects";
    public const string JUNK_SHOOTING_BROKE_10000_BREAKABLES = "Break 10000 Objects";

    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredString survivalCharacterKilledAchievementString() {
        ObscuredString s = "poop";

        return s;
    }

}
