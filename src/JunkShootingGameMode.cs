/*
 * Runs the junk shooting mode: it spawns one player and the junk launcher, starts them together
 * and ends the run when the player dies. spawnCharacters builds the player from the current
 * character prefab, strips the controllers of other modes and places the launcher at
 * JunkSpawnPoint. setUpLevel then keeps the launcher inactive until startGameMode enables the
 * player and the launcher. score_multiplier (1 to 4) and objects_broken are public shared state
 * that JunkLauncher raises and the ground resets. Both return to their starting values on cleanup
 * and restart.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class JunkShootingGameMode : GameMode {

	protected GameObject junk_launcher_object;
	protected GameObject junk_launcher_prefab;

	public Player_JunkShootingGameMode player_script;

	public List<GameObject> active_player_bullets = new List<GameObject>();

	public ObscuredInt objects_broken = 0;
	public ObscuredInt score_multiplier = 1;


	protected override void setUpLevel () {
		base.setUpLevel();

		GameManager.registerAction(GameManager.ActionType.Fire, 1, 1);

		// junk_launcher_object must already exist here, since disableJunkLauncher dereferences it.
		disableJunkLauncher();
		disableGameOverUI();
	}

	public override void gameModeUpdate (ObscuredFloat time_since_last_frame) {
		base.gameModeUpdate(time_since_last_frame);

		// Check if the player has died
		if (player_scripts.Count > 0 && player_scripts[0].is_dead) {
			playerLose();
		}
	}

	protected override void cleanUpLevel(ObscuredBool should_quit_game_mode_after_cleanup) {
		// The overlay canvas is destroyed before the base cleanup and rebuilt from its prefab
		// afterwards, unless the mode is being quit.
		GameObject.Destroy(overlay_canvas);
		base.cleanUpLevel(should_quit_game_mode_after_cleanup);

		if (!should_quit_game_mode_after_cleanup) {
			overlay_canvas = GameObject.Instantiate(overlay_canvas_prefab);
		}
	}

	protected override void loadUI() {
		base.loadUI();
	}
	protected override void destroyUI() {
		base.destroyUI();
	}

	protected override void spawnCharacters() {
		// Player
		GameObject player_object = GameObject.Instantiate(CharacterInventory.current_owned_character_prefab);
		player_scripts = new List<BaseCharacter>();
		ai_scripts = new List<BaseCharacter>();

		player_scripts.Add(player_object.GetComponent<Player_JunkShootingGameMode>());
		player_scripts[0].is_player = true;

		// Remove the other controlls stuff
		GameObject.DestroyImmediate(player_object.GetComponent<Player_SurvivalGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_SurvivalGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<Player_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_PuppetMastersGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<Player_LocalVersusGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<Player_TutorialGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_TutorialGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<New_Player_ShootingType>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_ShootingType>());

		player_object.transform.position = GameObject.Find("LeftCharacterSpawnPoint").transform.position;

		// Spawn in JunkLauncher
		junk_launcher_prefab = Resources.Load("JunkLauncherPrefab") as GameObject;
		junk_launcher_object = GameObject.Instantiate(junk_launcher_prefab);
		junk_launcher_object.transform.position = GameObject.Find("JunkSpawnPoint").transform.position;

		// Setting the active characters
		character_scripts = new List<BaseCharacter>(player_scripts);
		// Turn on the scripts so I can grab the components
		player_object.GetComponent<Player_JunkShootingGameMode>().enabled = true;

		// Setting GameMode for player
		player_object.GetComponent<Player_JunkShootingGameMode>().junk_shooting_game_mode_script = this;

		// Turning the object off and on runs its disable and enable callbacks again, now that the
		// extra controllers are removed and the game mode reference is set.
		player_object.SetActive(false);
		player_object.SetActive(true);
	}

	protected override void enableGameOverUI() {
		base.enableGameOverUI();
	}
	protected override void disableGameOverUI() {
		base.disableGameOverUI();
	}

	public override void playerLose() {
		// Guarded so that a loss or win after the game is over does not reach the base again.
		if (game_is_over) { return; }

		base.playerLose();
	}
	public override void playerWin() {
		if (game_is_over) { return; }
		
		base.playerWin();
	}

	public override void initializeGameMode() {
		// These values are assigned before base.initializeGameMode runs.
		GAME_MODE_TYPE = GameModeType.JunkShooting;
		OVERLAY_UI_PREFAB_NAME = "JunkShootingGameModeOverlayUI";
		GAME_OVER_UI_PREFAB_NAME = "JunkShootingGameModeGameOverUI";
		SHOULD_SAVE_AFTER_LEVEL = true;

		number_of_required_characters = 1;

		base.initializeGameMode();
	}
	
	public override void cleanUpGameMode () {
		objects_broken = 0;
		score_multiplier = 1;

		base.cleanUpGameMode();
	}

	public override void restartGameMode () {
		base.restartGameMode();

		// The counters are reset after the base restart and before the next level is loaded.
		objects_broken = 0;
		score_multiplier = 1;
		loadNextLevel();
	}

	public override void quitGameMode () {
		base.quitGameMode();

		UIManager.disablePauseUI();
	}

	public override void retryGameMode (float delay = 0.0f) {
		base.retryGameMode(delay);
	}

	public override void startGameMode () {
		base.startGameMode();
		enablePlayer();
		enableJunkLauncher();
	}

	// Junk Launcher specific
	protected void enableJunkLauncher() {
		junk_launcher_object.SetActive(true);
	}
	
	protected void disableJunkLauncher() {
		junk_launcher_object.SetActive(false);
	}

	// Player specific
	protected void enablePlayer() {
		player_scripts[0].gameObject.SetActive(true);
	}
	
	protected void disablePlayer() {
		player_scripts[0].gameObject.SetActive(false);
	}

		/// <summary>
		/// Event handlers
		/// </summary>

	public override void playerCollectedDeulToken(ObscuredInt deul_token_value, StatisticRecorder.EarningMethod earning_method, DateTime current_time_utc) {
		base.playerCollectedDeulToken(deul_token_value, earning_method, current_time_utc);
		// The value is multiplied by the game-mode modifier and truncated: 5 tokens at a modifier
		// of 1.5 give 7.
		StatisticRecorder.EarningStat deul_token_stat = new StatisticRecorder.EarningStat(current_time_utc,
			(int)((int)deul_token_value * (float)game_mode_deul_token_modifier),
			Account.deul_token_modifier,
			earning_method);

		// Not booked for the round: DeulTokenManager.deulTokenCollected already credits the account
		// at pickup and JunkLauncher counts the run total, so booking it would credit it twice.
	}

	public override void playerBrokeBreakable(ObscuredInt breakable_value, DateTime current_time_utc) {
	}

	public void increaseMultiplier() {
		// Capped at 4: successive calls go 1, 2, 3, 4 and then leave it at 4.
		if (score_multiplier < 4) {
			score_multiplier += 1;
		}
	}

	public void increaseObjectsBroken() {
		objects_broken += 1;
	}

	public void resetMultiplier() {
		score_multiplier = 1;
	}

	public ObscuredInt getMultiplier() {
		return score_multiplier;
	}
}
