/*
 * Drives a game mode's lifecycle across scene loads: the object survives loads, waits for a UI
 * fade-out, subscribes to scene, token, experience and localization events, then loads its UI and
 * first level. Each Unity scene load starts the run once and starts a round whenever none is
 * active. Starting a round prepares the level by finding scene objects, spawning characters and
 * showing the overlay. Ending a round clears the round flags, turns off augments and saves
 * locally. Continuing, restarting or ending the mode decides how much state to reset before the
 * fade-out that loads the next level or quits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Abstract base whose virtual hooks (loadUI, spawnCharacters, letGoOfSceneObjects, the token and
/// experience handlers) are empty here and filled in by subclasses; the flag fields below decide
/// which start steps each scene load runs.
/// </summary>
public abstract class NewGameMode : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------------------
	// Member Classes-----------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	public class GameModeRun
	{
		/// <summary>
		/// Per-run record of start and end times, the player's stats in both character-info forms,
		/// and lists of token earnings, experience earnings and scene load times; the lists start
		/// empty, so entries can be added without null checks.
		/// </summary>
		public DateTime start_datetime;
		public DateTime end_datetime;

		public New_BaseCharacter.CharacterInfo new_player_stat;
		public BaseCharacter.CharacterInfo player_stat;

		public List<DeulToken.Earning> deul_token_earnings = new List<DeulToken.Earning>();
		public List<Experience.Earning> experience_earnings = new List<Experience.Earning>();
		public List<ALTARIOSceneManager.SceneLoad> scene_load_times = new List<ALTARIOSceneManager.SceneLoad>();
	}

	public class GameModeRound
	{
		/// <summary>
		/// Per-round record parallel to the run record, which also holds the scene name, acquired
		/// content items, AI stats in both forms and breakable breaks.
		/// </summary>
		public DateTime start_datetime;
		public DateTime end_datetime;
		public ObscuredString scene_name;

		public List<DeulToken.Earning> deul_token_earnings = new List<DeulToken.Earning>();
		public List<Experience.Earning> experience_earnings = new List<Experience.Earning>();
		public List<StatisticRecorder.ContentItemStat> acquired_content_item_stats = new List<StatisticRecorder.ContentItemStat>();
		public List<BaseCharacter.CharacterInfo> ai_stats = new List<BaseCharacter.CharacterInfo>();
		public List<New_BaseCharacter.CharacterInfo> new_ai_stats = new List<New_BaseCharacter.CharacterInfo>();
		public List<Breakable.BreakableBreak> breakable_breaks = new List<Breakable.BreakableBreak>();
	}

	//All info collected during a gift gaming round will be stored here.
	public class GiftGamingRound : GameModeRound
	{
		/// <summary>
		/// Starts false in the constructor for every new gift gaming round.
		/// </summary>
		public ObscuredBool did_player_break_crate;
		public GiftGamingRound()
		{
			did_player_break_crate = false;
		}
	}

	/// <summary>
	/// Members carry explicit numeric values; the casts to GameMode.GameModeType in this class
	/// convert by number, not by name, so these values must match that enum's.
	/// </summary>
	public enum GameModeType {None = 0,
							  JunkShooting = 950,
							  PuppetMasters = 1550,
							  Survival = 1850,
							  Tutorial = 2850,
							  LocalVersus = 11150,
							  BluetoothVersus = 20150,
							  WifiVersus = 32250,
							  OnlineVersus = 41450};
	
	//----------------------------------------------------------------------------------------------------------
	// Member Variables------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected GameObject overlay_ui_object;
	/// <summary>
	/// Hidden by restartGameMode and continueGameMode before the fade-out, and destroyed in
	/// destroyUI.
	/// </summary>
	protected GameObject run_over_ui_object;
	/// <summary>
	/// loadNextLevel hides it every time it runs, and destroyUI destroys it only when it is
	/// present.
	/// </summary>
	protected GameObject round_over_ui_object; //Only when gametype involves rounds.

	//these are really just flags that the scene has loaded.
	protected ObscuredBool run_has_started;
	/// <summary>
	/// onSceneLoad reads run_has_started and round_has_started to decide whether a load begins a
	/// new run, a new round or neither; the start methods set them true and the end methods clear
	/// them.
	/// </summary>
	protected ObscuredBool round_has_started;
	protected ObscuredBool run_is_over;
	protected ObscuredBool round_is_over;
	/// <summary>
	/// Once endGameMode sets this, roundEnd skips its local save and the save callback quits the
	/// mode.
	/// </summary>
	protected ObscuredBool game_mode_is_over;
	/// <summary>
	/// Reset only in continueGameMode; nothing in this class sets these two true.
	/// </summary>
	protected ObscuredBool ready_for_round_end;
	protected ObscuredBool ready_for_run_end;
	/// <summary>
	/// Cleared at every round end.
	/// </summary>
	protected ObscuredBool is_gift_gaming_round;

	/// <summary>
	/// The subclass sets this in its Awake after base.Awake returns, so base.Awake itself still
	/// sees None; it is cast to GameMode.GameModeType for each AugmentInventory call.
	/// </summary>
	[HideInInspector]
	public GameModeType game_mode_type;
	/// <summary>
	/// Found in the scene by grabSceneObjects at each round start.
	/// </summary>
	protected CameraStateMachine camera_state_machine;



	//----------------------------------------------------------------------------------------------------------
	// MonoBehaviour Methods---------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected virtual void Awake()
	{
		//this is the first method that gets called in the game mode a
		DontDestroyOnLoad(gameObject);
		// DontDestroyOnLoad keeps this object and its event subscriptions alive across the scene
		// loads it starts; initialization waits until the UI fade-out finishes.
		UIManager.fadeOutThenCallBack(initializeGameMode);
	}

	/// <summary>
	/// Every handler subscribed here is removed in cleanUpGameMode, so a new subscription needs a
	/// matching removal there, or the event keeps a reference to this object after it is destroyed.
	/// The flags are reset before loadUI and loadNextLevel, so the first scene load runs both
	/// runStart and roundStart.
	/// </summary>
	protected virtual void initializeGameMode()
	{
		//say that the scene has loaded.
		SceneManager.sceneLoaded += onSceneLoad; //if+when we add subscenes
		ALTARIOSceneManager.onSceneFinishedLoading += onSceneFinishedLoading;
		DeulTokenManager.onDeulTokenCollected += onDeulTokenCollected;
		ExperienceManager.onExperienceEarned += onExperienceEarned;
		Localizer.onFinishedLocalizeAll += onFinishedLocalizeAll;

		run_has_started = false;
		round_has_started = false;
		run_is_over = false;
		round_is_over = false;
		game_mode_is_over = false;

		//For now, we load left to right order
		loadUI();
		// In this class loadNextLevel only hides the round-over UI and cancels the reward bar
		// display; onSceneLoad takes over once a scene has loaded.
		loadNextLevel();
	}

	/// <summary>
	/// Returns early until both a run and a round have started; overrides that call base still need
	/// their own checks, because a return here does not stop the caller.
	/// </summary>
	protected virtual void Update()
	{
		if(!run_has_started)
		{
			return;
		}

		if(!round_has_started)
		{
			return;
		}
	}

	//----------------------------------------------------------------------------------------------------------
	// UI Overrides---------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected virtual void loadUI()
	{

	}
	//----------------------------------------------------------------------------------------------------------
	// Level Methods-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected virtual void loadNextLevel()
	{
		// Dereferences round_over_ui_object, so it must exist before initializeGameMode makes the
		// first call.
		round_over_ui_object.SetActive(false);
		UIManager.cancelExperienceBarRewardDisplay();
	}
	//----------------------------------------------------------------------------------------------------------
	// Scene Methods--------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected void onSceneLoad(Scene a, LoadSceneMode b)
	{
		// Runs on every Unity scene load while subscribed. On the first load both checks are
		// false; after continueGameMode only round_has_started is false, so only roundStart runs;
		// after restartGameMode both are false again.
		enableOverlayUI();

		if(!run_has_started)
		{
			runStart();
		}

		if(!round_has_started)
		{
			roundStart();
		}
	}

	/// <summary>
	/// Empty hook for ALTARIOSceneManager's finished-loading event.
	/// </summary>
	protected virtual void onSceneFinishedLoading(ALTARIOSceneManager.SceneLoad scene_load)
	{

	}

	//----------------------------------------------------------------------------------------------------------
	// Start Methods--------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------


	protected virtual void runStart()
	{
		//when the first scene finishes loading, then we do this
		//to tell the game to start game stuff.
		run_has_started = true;
		run_is_over = false;
		// Creates augment stack objects once per run; runEnd destroys them, while rounds only
		// activate and deactivate them.
		AugmentInventory.instantiateAugmentStackObjectsByGameModeType((GameMode.GameModeType)game_mode_type);
	}

	protected virtual void roundStart()
	{
		//stupid and very hacky, but it works for now.
		prepareLevel();
		// Activation here pairs with the deactivation in roundEnd, and the round is marked started
		// only after the level is prepared.
		AugmentInventory.activateAugmentStacksByGameModeType((GameMode.GameModeType)game_mode_type);

		round_has_started = true;
		round_is_over = false;
	}

	protected virtual void prepareLevel()
	{
		//stupid and very hacky, but it works for now.
		grabSceneObjects();
 		spawnGameModeObjects();
		enableOverlayUI();
	}

	protected virtual void grabSceneObjects()
	{
		// Found again at every round start rather than kept across rounds.
		camera_state_machine = GameObject.FindObjectOfType<CameraStateMachine>();
	}

	protected virtual void spawnGameModeObjects()
	{
		spawnCharacters();
	}

	protected virtual void spawnCharacters()
	{

	}

	protected virtual void enableOverlayUI()
	{
		// Needs overlay_ui_object created before the first scene load.
		overlay_ui_object.SetActive(true);
		UIManager.enablePauseUI();
	}

	protected void onFinishedLocalizeAll()
	{
		// Fades the UI back in once localization finishes, then calls onFinishedFadingInUI.
		UIManager.fadeInThenCallBack(onFinishedFadingInUI);
	}

	protected virtual void onFinishedFadingInUI()
	{

	}
	//----------------------------------------------------------------------------------------------------------
	// End & Restart Methods------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected virtual void triggerContinue()
	{
		checkIfShouldShowInterstitial();
	}
	
	protected virtual void checkIfShouldShowInterstitial()
	{
		// Decides whether an interstitial plays before the next level. A VIP account type skips
		// it. A positive counter is decremented and the level loads. A negative counter is reset
		// to its original value and the level loads. A counter of zero shows the ad. Example with
		// a counter of 2: successive calls go 2 to 1, then 1 to 0, and the third call shows the
		// ad. prepareLevelLoad is passed as both displayInterstitial arguments, so either outcome
		// continues to the next level.
		if(Account.account_type == "VIP")
		{
			prepareLevelLoad();
		}

		else if(Account.levels_till_next_interstitial > 0)
		{
			Account.levels_till_next_interstitial--;
			prepareLevelLoad();
		}

		else if(Account.levels_till_next_interstitial < 0)
		{
			Account.levels_till_next_interstitial = Account.levels_till_next_interstitial_original_value;
			prepareLevelLoad();
		}
		
		else
		{	
			AdManager.displayInterstitial(prepareLevelLoad, prepareLevelLoad);

			if(Account.levels_till_next_interstitial < 0)
			{
				Account.levels_till_next_interstitial = Account.levels_till_next_interstitial_original_value;
				prepareLevelLoad();
			}
		}
	}

	protected virtual void cleanUpLevel()
	{

	}

	protected virtual void prepareLevelLoad()
	{
		//finalize all of the scene stuff. then call loadNextLevel(). Can this be done within a scene?? yes! 
		//OKAY. this is what is going on here m8s.
		//trigger "round-end" this will end the round but not the game.
		roundEnd();
		UIManager.fadeOutThenCallBack(loadNextLevel);	
		//this way, we can have the current level do some final stuff before the next level loads.	
	}

	/// <summary>
	/// Clears the round flags so the next scene load starts a new round, turns off this mode's
	/// augments, and saves locally unless the whole mode is ending; endGameMode sets
	/// game_mode_is_over first, so its own non-local save is the only one made then.
	/// </summary>
	protected virtual void roundEnd()
	{
		round_has_started = false;
		round_is_over = true;
		AugmentInventory.deactivateAugmentStacksByGameModeType((GameMode.GameModeType)game_mode_type);
		AugmentInventory.roundEnd();

		letGoOfSceneObjects();

		is_gift_gaming_round = false;

		if (!game_mode_is_over)
		{
			saveAllAccountData(true);
		}
	}

	protected virtual void saveAllAccountData(ObscuredBool should_save_locally)
	{
		// The result goes to processAllAccountDataCallback; round ends pass true for a local save
		// and endGameMode passes false.
		PlayerDatabase.saveAllAccountData(processAllAccountDataCallback, should_save_locally);
	}

	/// <summary>
	/// Handles every save completion. Only when game_mode_is_over is set does it close the request
	/// UI, using the label endGameMode opened it with, and quit; saves from ordinary round ends
	/// leave the mode running.
	/// </summary>
	protected void processAllAccountDataCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
	{
		if(errors.Length != 0)
		{
			ObscuredString error_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
		}
		else
		{
			ObscuredString action_string = PlayerDatabaseUtils.getConcatenatedActions(actions);
		}

		if(game_mode_is_over)
		{
			PlayerDatabaseUtils.disableRequestUI("GameMode.endGameMode()");
			quitGameMode();
		}
	}

	protected virtual void letGoOfSceneObjects()
	{

	}

	protected virtual void runEnd()
	{
		// Destroys the augment stack objects that runStart created; it does not touch the round
		// flags, so callers run roundEnd first.
		run_has_started = false;
		run_is_over = true;
		AugmentInventory.destroyAugmentStackObjectsByGameModeType((GameMode.GameModeType)game_mode_type);
		AugmentInventory.runEnd();
	}

	protected virtual void restartGameMode()
	{
		// Ends the round and the run, then clears all four flags, including run_is_over, which
		// runEnd set, so the next scene load runs both runStart and roundStart as on the first
		// load.
		roundEnd();
		runEnd();

		run_has_started = false;
		round_has_started = false;
		run_is_over = false;
		round_is_over = false;
		round_over_ui_object.SetActive(false);
		run_over_ui_object.SetActive(false);
		UIManager.fadeOutThenCallBack(loadNextLevel);	
	}

	protected virtual void continueGameMode()
	{
		// Ends only the round: the run flags stay set, so the next scene load skips runStart and
		// keeps this run's augment stack objects.
		ready_for_round_end = false;
		ready_for_run_end = false;

		roundEnd();

		round_over_ui_object.SetActive(false);
		run_over_ui_object.SetActive(false);
		UIManager.fadeOutThenCallBack(loadNextLevel);	
	}

	public virtual void endGameMode()
	{
        Debug.Log("endGameMode");
        // Order matters: game_mode_is_over is set before roundEnd so that roundEnd skips its local
        // save, and quitting waits for the callback of the non-local save below.
        game_mode_is_over = true;
		roundEnd();
		runEnd();
        // Paused after the augments are switched off, so the unpause in quitGameMode restores the
        // normal speed rather than an augment's.
        TimeManager.instance.Pause();

		// The label must match the one processAllAccountDataCallback passes to disableRequestUI.
		PlayerDatabaseUtils.enableRequestUI("GameMode.endGameMode()");
		saveAllAccountData(false);
	}

	public virtual void quitGameMode()
	{
        //because quitGameMode is called in the non-singletons, we need to trigger unpause
        TimeManager.instance.UnPause();
        Debug.Log(Time.timeScale);

        cleanUpGameMode();

        // Unity defers Destroy to the end of the frame, so this line still runs after
        // cleanUpGameMode.
        GameManager.changeGameModeType(GameModeType.None);
	}

	protected virtual void cleanUpGameMode()
	{
		// The handlers are removed before Destroy, so none of these events reach this object
		// afterward.
		destroyUI();

		//destroy events.
		SceneManager.sceneLoaded -= onSceneLoad;
		ALTARIOSceneManager.onSceneFinishedLoading -= onSceneFinishedLoading;
		DeulTokenManager.onDeulTokenCollected -= onDeulTokenCollected;
		ExperienceManager.onExperienceEarned -= onExperienceEarned;
		Localizer.onFinishedLocalizeAll -= onFinishedLocalizeAll;

		Destroy(gameObject);
		ALTARIOSceneManager.goToMainMenu();
	}

	protected virtual void destroyUI()
	{
		UIManager.disablePauseUI();
		Destroy(overlay_ui_object);

		// round_over_ui_object exists only for round-based types, so it alone is checked for null
		// here.
		if(round_over_ui_object != null)
		{
			Destroy(round_over_ui_object);
		}

		Destroy(run_over_ui_object);
	}


	//----------------------------------------------------------------------------------------------------------
	// Misc Methods-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------

	protected virtual void onDeulTokenCollected(DeulToken.Earning the_earning)
	{

	}

	/// <summary>
	/// Empty hooks, subscribed in initializeGameMode, that subclasses override to react to
	/// earnings.
	/// </summary>
	protected virtual void onExperienceEarned(Experience.Earning the_earning)
	{

	}
}
