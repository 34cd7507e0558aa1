/*
 * Base controller for a game mode that a subclass drives through a level lifecycle.
 * initializeGameMode hooks initializeOnSceneLoad to Unity's sceneLoaded event, builds the UI and
 * loads a random scene for GAME_MODE_TYPE. Every later scene load runs setUpLevel, which resets
 * the round counters, checks spawn points, calls the subclass's spawnCharacters and may show an
 * interstitial ad. Leaving a level goes through cleanUpLevel, which credits tokens and saves
 * account data with a callback. That callback fires the static onCleanUpLevelFinished delegate,
 * which quitGameMode points at quitGameMode2 to return to the main menu. The character lists,
 * pause flags and ad flags are static, so all instances share them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyModal;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Implements IInterstitialAdListener so that Appodeal's interstitial events reach this instance
/// once setUpLevel registers it as the callback target.
/// </summary>
public class GameMode : IInterstitialAdListener {
	/// <summary>
	/// Every member has an explicit integer value, so reordering members leaves their numbers
	/// unchanged; a new member needs its own explicit value.
	/// </summary>
	public enum GameModeType {
		None 				= 0,
		JunkShooting		= 950,
		PuppetMasters 		= 1550,
		Survival			= 1850,
		Tutorial			= 2850,
		LocalVersus			= 11150,
		BluetoothVersus		= 20150,
		WifiVersus 			= 32250,
		OnlineVersus		= 41450
	}

	public delegate void CleanUpLevelCallback();

	/// <summary>
	/// Makes augment stack objects get created only on the first scene load of this instance,
	/// although initializeOnSceneLoad runs on every load.
	/// </summary>
	protected ObscuredBool				have_augments_been_instantiated = false;

	/// <summary>
	/// When true, cleanUpLevel saves account data after every level; when false, it saves only when
	/// the mode is being quit.
	/// </summary>
	protected ObscuredBool 				SHOULD_SAVE_AFTER_LEVEL = true;

	public GameModeType					GAME_MODE_TYPE;

	/// <summary>
	/// These lists are shared by all instances; the subclass's spawnCharacters must fill
	/// character_scripts, or setUpLevel logs an error. The number_of_* properties read their counts
	/// from these lists.
	/// </summary>
	public static List<BaseCharacter>	character_scripts = new List<BaseCharacter>();
	public static List<BaseCharacter>	player_scripts = new List<BaseCharacter>();
	public static List<BaseCharacter>	ai_scripts = new List<BaseCharacter>();
	
	/// <summary>
	/// setUpLevel replaces this with a new list on every level, so projectiles from the previous
	/// scene are dropped.
	/// </summary>
	public static List<GameObject>		active_projectiles = new List<GameObject>();

	protected ObscuredString			OVERLAY_UI_PREFAB_NAME;
	protected ObscuredString 			GAME_OVER_UI_PREFAB_NAME;

	protected GameObject				overlay_canvas_prefab;
	protected GameObject				game_over_canvas_prefab;
	public GameObject 					overlay_canvas;
	protected GameObject 				game_over_canvas;

	/// <summary>
	/// Checked in setUpLevel: 0 throws, above 0 requires LeftCharacterSpawnPoint, and above 1 also
	/// requires RightCharacterSpawnPoint. For example, 2 needs both spawn points in the scene.
	/// </summary>
	public static ObscuredInt			number_of_required_characters = 0;

	public ObscuredBool 				game_is_over = false;
	public ObscuredBool 				game_is_started = false;

	public ObscuredBool 				loading_next_level = false;

	public ObscuredBool 				scene_has_loaded = false;

	protected ObscuredFloat				round_start_time;
	protected ObscuredFloat				round_end_time;

	protected ObscuredFloat				game_mode_experience_modifier = 1.0f;
	protected ObscuredFloat				game_mode_deul_token_modifier = 1.0f;

	protected List<StatisticRecorder.EarningStat> 					experience_earnings_this_round;

	
	protected List<StatisticRecorder.EarningStat> 					deul_token_earnings_this_round;
	
	//The ones in the run or round are what the player earns during the gameplay of the level/minigame
	//The modifiers are the ones that show up at the end of the level/minigame during the GameOverUI
	//	(typically they're the amount without bonuses (difficulty) and the amount of bonuses (difficulty, events, and boosters))
	public ObscuredInt				total_experience_earned_this_round;
	public ObscuredInt				total_deul_tokens_earned_this_round;
	public ObscuredInt				total_experience_earned_this_run;
	public ObscuredInt				total_deul_tokens_earned_this_run;
	public ObscuredInt				modifier_experience_earned_this_run;
	public ObscuredInt				modifier_experience_earned_this_round;
	
	public ObscuredInt				deul_innocents_spared_this_run;
	public ObscuredInt				deul_opponents_defeated_this_run;
	public ObscuredInt				deul_experience_earned_this_run;
	
	public ObscuredInt				deul_objects_broken_this_run;

	/// <summary>
	/// Reset to 5 at the start of every level by setUpLevel.
	/// </summary>
	public ObscuredInt				ragdoll_shots_remaining;

	public static ObscuredBool				is_game_paused;

	/// <summary>
	/// Gates Escape-to-quit and the unpause after an ad; it is cleared when an interstitial is
	/// shown and set again when the ad closes.
	/// </summary>
	public static ObscuredBool				device_back_button_allowed;
	/// <summary>
	/// Makes gameModeUpdate call UnPause only once per ad: onInterstitialShown clears it and
	/// gameModeUpdate sets it again after unpausing.
	/// </summary>
	public static ObscuredBool				unpaused_the_game_after_ad;
	public static ObscuredBool				ad_is_on_screen;

	GameObject 							fade_and_input_blocker;

	public static ObscuredInt number_of_characters {
		get {
			return character_scripts.Count;
		}
	}

	public static ObscuredInt number_of_players {
		get {
			return player_scripts.Count;
		}
	}

	public static ObscuredInt number_of_ais {
		get {
			return ai_scripts.Count;
		}
	}

	/// <summary>
	/// Starts as doNothing so it can always be called without a null check. setUpLevel resets it
	/// every level, and quitGameMode swaps in quitGameMode2.
	/// </summary>
	public static CleanUpLevelCallback		onCleanUpLevelFinished = doNothing;
	public static void doNothing() {
		
	}

	/// <summary>
	/// Runs each frame. After an ad closes, both the back button flag and ad_is_on_screen allow the
	/// second block to run; it sets the flag first, so UnPause runs on that one frame only.
	/// </summary>
	public virtual void gameModeUpdate (ObscuredFloat time_since_last_frame) {
		if(device_back_button_allowed && Input.GetKeyDown(KeyCode.Escape)) {
			quitGameMode();
		}

		if(device_back_button_allowed && !ad_is_on_screen && !unpaused_the_game_after_ad) {
			unpaused_the_game_after_ad = true;
			TimeManager.instance.UnPause();
		}
	}

	/// <summary>
	/// Handler for SceneManager.sceneLoaded that runs on every load; both parameters are ignored.
	/// If setUpLevel throws, game_is_over is left as it was.
	/// </summary>
	protected void initializeOnSceneLoad(Scene a, LoadSceneMode b) {
		scene_has_loaded = true;

		if(!have_augments_been_instantiated) {
			have_augments_been_instantiated = true;
			AugmentInventory.instantiateAugmentStackObjectsByGameModeType(GameManager.current_game_mode_type);
		}

		setUpLevel();
		game_is_over = false;
	}

	protected virtual void setUpLevel() {
		if (fade_and_input_blocker != null) {
			UnityEngine.Object.Destroy(fade_and_input_blocker);
		} else {
			fade_and_input_blocker = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("FadeAndInputBlocker", typeof(GameObject)));
		}

		// Registers this instance for interstitial callbacks again on every level.
		Appodeal.setInterstitialCallbacks (this);

		experience_earnings_this_round = new List<StatisticRecorder.EarningStat>();
		deul_token_earnings_this_round = new List<StatisticRecorder.EarningStat>();

		total_experience_earned_this_round = 0;
		total_deul_tokens_earned_this_round = 0;

		ragdoll_shots_remaining = 5;

		onCleanUpLevelFinished = doNothing;

		if((int) number_of_required_characters == 0) {
			throw new System.Exception("number_of_required_characters is 0 (GameMode:setUpLevel)");
		}

		if(number_of_required_characters > 0 && GameObject.Find("LeftCharacterSpawnPoint") == null) {
			throw new System.Exception("Missing LeftCharacterSpawnPoint (GameMode:setUpLevel)");
		}
		
		if(number_of_required_characters > 1 && GameObject.Find("RightCharacterSpawnPoint") == null) {
			throw new System.Exception("Missing RightCharacterSpawnPoint (GameMode:setUpLevel)");
		}

		//Clear the list that store the projectiles, since they're
		//	just leftover junk when moving between scenes
		active_projectiles = new List<GameObject>();

		is_game_paused = false;

		loading_next_level = false;

		// setCharacterSides must come after spawnCharacters, because it reads the screen positions
		// of the characters now in character_scripts.
		spawnCharacters();
		setCharacterSides();

		TimeManager.instance.already_was_used_in_game_mode_round = false;

		if(character_scripts.Count == 0) {
			Debug.LogError("Either findCharacters_REAL<BaseClass, PlayerClass, AIClass>() wasn't called, or something else fucked up the character_scripts array. (GameMode:setUpLevel)");
		}

		GameManager.fired_first_action_object_id = -99;
		Camera.main.gameObject.AddComponent<PixelColorPicker>();

		//Add friction to each of the grounds so the
		//	characters don't slide back when they fall
		var temp_arr = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>();

		// Only BoxCollider2D objects whose name contains "Ground" get the physics material; it is
		// loaded once for each match.
		foreach(var temp_ground in temp_arr) {
			if(temp_ground.name.Contains("Ground"))
				temp_ground.sharedMaterial = Resources.Load("Ground") as PhysicsMaterial2D;
		}

		//Enable the pause UI at the beginning of the round
		enableOverlayUI();

		AugmentInventory.activateAugmentStacksByGameModeType(GameManager.current_game_mode_type);
		// Non-VIP accounts count levels down between ads. With a counter of 2, the next two levels
		// lower it to 1 and then 0, and the third level shows an ad. The counter goes back to its
		// original value whether or not the ad showed, but the back button is disabled only when
		// show reports success.
		if(Account.account_type != "VIP") {
			if(Account.levels_till_next_interstitial > 0) {
				Account.levels_till_next_interstitial -= 1;
			} else {

				if(Appodeal.show(Appodeal.INTERSTITIAL)) {
					device_back_button_allowed = false;
				}

				Account.levels_till_next_interstitial = Account.levels_till_next_interstitial_original_value;
			}
		}
	}

	public void onInterstitialLoaded (bool is_precache) {
		Debug.Log ("Interstitial loaded");
	}

	public void onInterstitialFailedToLoad () {
		Debug.Log ("Interstitial failed");
	}

	/// <summary>
	/// Pauses time while the ad is visible and clears unpaused_the_game_after_ad, so gameModeUpdate
	/// unpauses once the ad closes.
	/// </summary>
	public void onInterstitialShown () {
		TimeManager.instance.Pause();
		ad_is_on_screen = true;
		unpaused_the_game_after_ad = false;

		Debug.Log ("Interstitial opened");
	}

	/// <summary>
	/// Closing does not unpause by itself; it re-enables the flags that gameModeUpdate checks, and
	/// the unpause happens there on the next frame.
	/// </summary>
	public void onInterstitialClosed () {
		ad_is_on_screen = false;
		device_back_button_allowed = true;

		Debug.Log ("Interstitial closed");
	}

	public void onInterstitialClicked () {
		Debug.Log ("Interstitial clicked");
	}

	//This function could be used for things like saving the
	//player's deul tokens to the account/statistics
	protected virtual void cleanUpLevel(ObscuredBool should_quit_game_mode_after_cleanup) {
		// Tokens are credited before the save below, so the saved account data includes them.
		addDeulTokensToAccount();

		AugmentInventory.deactivateAugmentStacksByGameModeType(GameManager.current_game_mode_type);

		//Not sure if we need to do save every game mode, but we should at least do it
		//	at the end of a "run" when the player quits or if they're at the GameOverUI
		//Note: I passed in the SHOULD_SAVE_AFTER_LEVEL to it just to insure it doesn't save
		//	during a tutorial even if the character quits
		if(SHOULD_SAVE_AFTER_LEVEL || should_quit_game_mode_after_cleanup) {
			// The save's callback is the only path to onCleanUpLevelFinished. On a quit the flag
			// forces the save, so quitGameMode2 runs; a level change with saving off never fires
			// the delegate.
			PlayerDatabase.saveAllAccountData(cleanUpLevel2);
		}
	}

	/// <summary>
	/// Fires onCleanUpLevelFinished whether or not errors were returned, so a quit still reaches
	/// the main menu when saving fails. errors must not be null, because its Length is read.
	/// </summary>
	protected void cleanUpLevel2(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions) {
		if(errors.Length != 0) {
			ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);
		} else {
			ObscuredString concatenated_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);
		}

		onCleanUpLevelFinished();
	}

	/// <summary>
	/// Both canvases are created and then hidden; initializeGameMode calls this before the first
	/// scene loads, so a subclass must set the prefab names before that. A null name skips that
	/// canvas.
	/// </summary>
	protected virtual void loadUI() {
		if(GAME_OVER_UI_PREFAB_NAME != null) {
			game_over_canvas_prefab = Resources.Load(GAME_OVER_UI_PREFAB_NAME) as GameObject;
			game_over_canvas = UnityEngine.Object.Instantiate(game_over_canvas_prefab);
			
			disableGameOverUI();
		}

		if(OVERLAY_UI_PREFAB_NAME != null) {

			overlay_canvas_prefab = Resources.Load(OVERLAY_UI_PREFAB_NAME) as GameObject;
			overlay_canvas = UnityEngine.Object.Instantiate(overlay_canvas_prefab);
			
			disableOverlayUI();
		}
	}

	protected virtual void destroyUI() {
		if(overlay_canvas != null) {
			UnityEngine.Object.Destroy(overlay_canvas);
		}

		if(game_over_canvas != null) {
			UnityEngine.Object.Destroy(game_over_canvas);
		}
	}

	/// <summary>
	/// Besides this mode's overlay canvas, this also toggles the shared pause UI through UIManager.
	/// </summary>
	protected virtual void enableOverlayUI() {
		if(overlay_canvas != null) {
			overlay_canvas.SetActive(true);
		}

		UIManager.enablePauseUI();
	}

	protected virtual void disableOverlayUI() {
		if(overlay_canvas != null) {
			overlay_canvas.SetActive(false);
		}

		UIManager.disablePauseUI();
	}

	protected virtual void enableGameOverUI() {
		if(game_over_canvas != null) {
			game_over_canvas.SetActive(true);
		}
	}

	protected virtual void disableGameOverUI() {
		if(game_over_canvas != null) {
			game_over_canvas.SetActive(false);
		}
	}

	//This needs to be defined in the mode-specific GameMode subscript
	protected virtual void spawnCharacters() {
		Debug.LogError ("Sub classed GameMode is using base spawnCharacters. Please override it and don't use the base. (GameMode:spawnCharacters)");
	}

	/// <summary>
	/// The game_is_over guard makes win and lose take effect at most once per round; only losing
	/// shows the game over UI.
	/// </summary>
	public virtual void playerLose() {
		if(game_is_over)
			return;
			
		game_is_over = true;
		
		enableGameOverUI();
	}

	public virtual void playerWin() {
		if(game_is_over)
			return;

		game_is_over = true;
	}

	public virtual void initializeGameMode() {
		// The handler is subscribed before the scene load starts, so the load triggers setUpLevel.
		SceneManager.sceneLoaded += initializeOnSceneLoad;
		
		loadUI();

		AchievementInventory.startListening("shot_ground", AchievementInventory.checkGroundShot);
		
		ALTARIOSceneManager.loadRandomScene(GAME_MODE_TYPE, false);
	}

	/// <summary>
	/// Undoes initializeGameMode: it unsubscribes the scene handler, removes the achievement
	/// listener and destroys both canvases.
	/// </summary>
	public virtual void cleanUpGameMode() {
		unsubscribeToInitializeOnSceneLoad();

		AchievementInventory.stopListening("shot_ground", AchievementInventory.checkGroundShot);

		destroyUI();
	}

	/// <summary>
	/// Resets the run totals and the started and over flags but loads nothing; retryGameMode is the
	/// path that loads a level.
	/// </summary>
	public virtual void restartGameMode() {
		disableGameOverUI();

		game_is_started = false;
		game_is_over = false;
		
		total_experience_earned_this_run = 0;
		total_deul_tokens_earned_this_run = 0;
	}

	public virtual void quitGameMode() {
		// The callback must be set before cleanUpLevel(true), because the save callback invokes
		// whatever is stored here. Augment objects are destroyed before cleanup.
		onCleanUpLevelFinished = quitGameMode2;

		//cleanUpLevel and _2 will check if they should do anything
		AugmentInventory.destroyAugmentStackObjectsByGameModeType(GameManager.current_game_mode_type);

		cleanUpLevel(true);
	}

	public void quitGameMode2() {
		GameManager.changeGameModeType(GameModeType.None);

		ALTARIOSceneManager.LoadScene("NewMainMenu");
	}

	/// <summary>
	/// Hides the game over UI and clears game_is_over before loading, so the next round can end
	/// again.
	/// </summary>
	public virtual void retryGameMode(float delay = 0.0f) {
		disableGameOverUI();

		game_is_over = false;

		loadNextLevel(delay);
	}

	public virtual void startGameMode() {
		game_is_started = true;
		
		total_experience_earned_this_run = 0;
		total_deul_tokens_earned_this_run = 0;
	}

	public virtual void enableAugmentStacks() {
		
	}

	public virtual void disableAugmentStacks() {
		
	}

	public virtual ObscuredBool isGameStarted() {
		return game_is_started;
	}

	/// <summary>
	/// Screen.width / 2 is integer division. With a width of 1081 the midpoint is 540, so a
	/// character at exactly x 540 gets None, and anything on either side gets Left or Right.
	/// </summary>
	protected void setCharacterSides() {
		foreach(var temp_char_script in character_scripts) {
			ObscuredVector3 pos = Camera.main.WorldToScreenPoint(temp_char_script.transform.position);
			
			if(pos.x < Screen.width / 2) {
				temp_char_script.character_side = BaseCharacter.CharacterSide.Left;
			} else if(pos.x > Screen.width / 2) {
				temp_char_script.character_side = BaseCharacter.CharacterSide.Right;
			} else {
				temp_char_script.character_side = BaseCharacter.CharacterSide.None;
			}
		}
	}

	protected void unsubscribeToInitializeOnSceneLoad() {
		SceneManager.sceneLoaded -= initializeOnSceneLoad;

		scene_has_loaded = false;
	}

	/// <summary>
	/// loading_next_level blocks repeated calls until setUpLevel clears it in the next scene. With
	/// saving off, cleanUpLevel(false) still credits tokens and deactivates augments.
	/// </summary>
	public virtual void loadNextLevel(float delay = 0.0f) {
		if(loading_next_level)
			return;

		loading_next_level = true;

		cleanUpLevel(false);

		GameManager.instance.loadRandomSceneAfterDelay(GAME_MODE_TYPE, delay, false);
	}

	protected void addExperienceForTheRound(StatisticRecorder.EarningStat new_experience_earning) {
	}

	/// <summary>
	/// Each amount is the base times Account.deul_token_modifier, truncated to an int: a base of 7
	/// with a modifier of 1.5 adds 10. The earning itself keeps its base amount for
	/// addDeulTokensToAccount.
	/// </summary>
	protected virtual void addDeulTokensForTheRound(StatisticRecorder.EarningStat new_deul_token_earning) {
		total_deul_tokens_earned_this_round += (int) ((int) new_deul_token_earning.base_amount_earned * (float) Account.deul_token_modifier);
		total_deul_tokens_earned_this_run += (int) ((int) new_deul_token_earning.base_amount_earned * (float) Account.deul_token_modifier);

		deul_token_earnings_this_round.Add(new_deul_token_earning);
	}

	public virtual void addExperienceToAccount() {
		ObscuredInt total_experience = 0;

		foreach(var temp_exp_earning in experience_earnings_this_round) {
			total_experience += temp_exp_earning.base_amount_earned;
		}

		StatisticRecorder.addExperienceEarnings(experience_earnings_this_round);
	}

	/// <summary>
	/// Credits the account with the sum of the base_amount_earned values from this round's list.
	/// The list is recreated only in setUpLevel, so each call between levels credits the whole
	/// list.
	/// </summary>
	protected virtual void addDeulTokensToAccount() {
		ObscuredInt total_deul_tokens = 0;

		foreach(var temp_deul_earning in deul_token_earnings_this_round) {
			total_deul_tokens += temp_deul_earning.base_amount_earned;
		}

		Account.addDeulTokens(total_deul_tokens);

		StatisticRecorder.addDeulTokenEarnings(deul_token_earnings_this_round);
	}

	/// <summary>
	/// The base returns -1; modes that track a total override this.
	/// </summary>
	public virtual ObscuredInt getTotalDeulTokensEarned() {
		return -1;
	}

	/// <summary>
	/// This and the following empty virtual hooks are event callbacks that a subclass overrides as
	/// needed.
	/// </summary>
	public virtual void playerShotRagdoll() {
	}

	public virtual void playerCollectedDeulToken(ObscuredInt deul_token_value, StatisticRecorder.EarningMethod earning_method, System.DateTime current_time_utc) {
	}

	public virtual void playerBrokeBreakable(ObscuredInt breakable_value, System.DateTime current_time_utc) {
	}

	public virtual void playerKilledEnemy(BaseCharacter.Death the_enemy_death) {
	}

	public virtual void playerDisarmedEnemy(System.DateTime current_time_utc) {
	}

	public virtual void playerSparedEnemy() {
	}

	public virtual void playerShotFashionItem() {
	}

	public virtual void recordNewUnlock(StatisticRecorder.ContentItemStat new_unlock_stat) {
		
	}

	public virtual void recordNewAcquirement(StatisticRecorder.ContentItemStat new_acquirement_stat) {
		
	}

	public virtual void playerShotBreakable(StatisticRecorder.BreakableDamageStat the_damage_stat) {
	}
	
	/// <summary>
	/// The integer amount is converted to float, the type Account.addSpecialEnergy takes.
	/// </summary>
	protected void addEnergy(ObscuredInt energy_amount) {
		Account.addSpecialEnergy((float) energy_amount);
	}

	public virtual void recordNewSceneLoad(StatisticRecorder.SceneLoadTimeStat the_scene_load_time) {
	}
}
