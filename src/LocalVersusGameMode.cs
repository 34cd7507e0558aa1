using System.Collections.Generic; // For List
using UnityEngine;
using UnityEngine.Rendering; // For VolumeManager
using UnityEngine.UI; // For Button
using PathologicalGames; // For PoolManager
using DarkTonic.MasterAudio; // For MasterAudio
using CodeStage.AntiCheat.ObscuredTypes; // For ObscuredFloat, ObscuredInt, and ObscuredBool instead of normal floats, ints, and bools.

/// <summary>
/// Two-player round mode: a round ends on the first point or a draw, and the game ends once either
/// score reaches score_target.
/// </summary>
public class LocalVersusGameMode : VersusGameMode
{
	// Protected variables /////////////////////////////////////////////////////
	// /////////////////////////////////////////////////////////////////////////
	
	// UI prefabs.
	protected ObscuredString SETUP_UI_PREFAB_NAME = "LocalVersusGameModeSetupUI";
	
	protected Player_LocalVersusGameMode left_player_script;
	protected Player_LocalVersusGameMode right_player_script;
	protected VersusModeStartIndicator versus_mode_start_indicator;
	
	// UI variables.
	protected GameObject setup_canvas_prefab;
	/// <summary>
	/// Created inactive in loadUI and shown at most once per run through enableOverlayUI.
	/// </summary>
	protected GameObject setup_canvas;
	
	// Public variables ////////////////////////////////////////////////////////
	// /////////////////////////////////////////////////////////////////////////
	
	public ObscuredInt score_target;
	/// <summary>
	/// Counts setUpLevel calls since the last initialize or restart, so the first round is 1, not
	/// 0.
	/// </summary>
	public ObscuredInt current_round;
	/// <summary>
	/// True from the first point or draw of a round until the next setUpLevel; while true, no
	/// further points or draws are counted.
	/// </summary>
	public ObscuredBool is_round_over;
	/// <summary>
	/// Set back to true only in initializeGameMode and restartGameMode, so the setup canvas is not
	/// shown again between rounds.
	/// </summary>
	public ObscuredBool should_show_setup_canvas;
	/// <summary>
	/// These flags are never cleared during a round: once a weapon reaches 0 ammo they stay true
	/// until setUpLevel.
	/// </summary>
	public ObscuredBool left_player_is_out_of_ammo;
	public ObscuredBool right_player_is_out_of_ammo;
	
	// Functions ///////////////////////////////////////////////////////////////
	// /////////////////////////////////////////////////////////////////////////
	
	// Level
	protected override void setUpLevel()
	{
		// Do the regular level set up first.
		base.setUpLevel();
		
		// Reset the player is out of ammo states.
		left_player_is_out_of_ammo = false;
		right_player_is_out_of_ammo = false;
		
		// Reset the round over state.
		is_round_over = false;
		
		// Reset the game over state.
		game_is_over = false;
		
		// Pass the scores to the overlay UI using the better method that handles a ObscuredInt score instead of a simple int/string score.
		overlay_canvas.GetComponent<LocalVersusGameModeOverlayUI>().setBothScoresText(left_player_score, right_player_score);
		
		// Increment the current round.
		current_round++;
		
		// Clear the GameManager's actions.
		GameManager.clearActions();
	}
	
	
	protected override void cleanUpLevel(ObscuredBool should_quit_game_mode_after_cleanup)
	{
		// Now do the regular level clean up.
		base.cleanUpLevel(should_quit_game_mode_after_cleanup);
	}
	
	
	// UI
	protected override void loadUI()
	{
		// Load prefabs.
		setup_canvas_prefab = Resources.Load(SETUP_UI_PREFAB_NAME) as GameObject;
		
		// Instantiate prefabs.
		setup_canvas = GameObject.Instantiate(setup_canvas_prefab);
		
		// Setup the UI.
		setup_canvas.SetActive(false);
		
		// Now call the base to load the rest of the UI.
		base.loadUI();
	}
	
	
	protected override void destroyUI()
	{
		// Destroy the base UI first.
		base.destroyUI();
		
		// Destroy the setup canvases/UI elements.
		GameObject.Destroy(setup_canvas);
	}
	
	
	// Players
	protected override void spawnCharacters()
	{
		// Spawn two players by spawning the player's current owned character prefab.
		GameObject left_player_character = GameObject.Instantiate(CharacterInventory.current_owned_character_prefab);
		// Both players are spawned from the same owned character prefab, so each copy carries
		// every mode's components until the ones below are removed.
		GameObject right_player_character = GameObject.Instantiate(CharacterInventory.current_owned_character_prefab);
		
		// Setup the script lists to have the game mode type assigned to them.
		GameMode.player_scripts = new List<BaseCharacter>();
		// ai_scripts stays empty here, and character_scripts is later built from player_scripts,
		// so it holds exactly these two players.
		GameMode.ai_scripts = new List<BaseCharacter>();
		
		// Setup the list if player scripts by adding the left player.
		GameMode.player_scripts.Add(left_player_character.GetComponent<Player_LocalVersusGameMode>());
		// Index 0 is always the left player and index 1 the right one; the activation toggles at
		// the end follow this order.
		GameMode.player_scripts[0].is_player = true; // Make sure the first script is assigned as a player.
		
		
		// Setup the list if player scripts by adding the right player.
		GameMode.player_scripts.Add(right_player_character.GetComponent<Player_LocalVersusGameMode>());
		GameMode.player_scripts[1].is_player = true; // Make sure the second script is assigned as a player.
		
		// Remove all the other game mode versions from the character's game objects.
		GameObject.DestroyImmediate(left_player_character.GetComponent<Player_SurvivalGameMode>());
		// DestroyImmediate removes the other modes' components at once, so none of them is still
		// attached when the local versus script is enabled below.
		GameObject.DestroyImmediate(left_player_character.GetComponent<AI_SurvivalGameMode>());
		GameObject.DestroyImmediate(left_player_character.GetComponent<Player_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(left_player_character.GetComponent<AI_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(left_player_character.GetComponent<Player_JunkShootingGameMode>());
		GameObject.DestroyImmediate(left_player_character.GetComponent<Player_TutorialGameMode>());
		GameObject.DestroyImmediate(left_player_character.GetComponent<AI_TutorialGameMode>());
		
		// Move the game object into place.
		left_player_character.transform.position = GameObject.Find("LeftCharacterSpawnPoint").transform.position;
		
		// Remove all the other game mode versions from the character's game objects.
		GameObject.DestroyImmediate(right_player_character.GetComponent<Player_SurvivalGameMode>());
		GameObject.DestroyImmediate(right_player_character.GetComponent<AI_SurvivalGameMode>());
		GameObject.DestroyImmediate(right_player_character.GetComponent<Player_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(right_player_character.GetComponent<AI_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(right_player_character.GetComponent<Player_JunkShootingGameMode>());
		GameObject.DestroyImmediate(right_player_character.GetComponent<Player_TutorialGameMode>());
		GameObject.DestroyImmediate(right_player_character.GetComponent<AI_TutorialGameMode>());
		
		// Move the game object into place.
		right_player_character.transform.position = GameObject.Find("RightCharacterSpawnPoint").transform.position;
		
		// Now that we are done adding the player scripts to the local list we need to add those player scripts to the GameMode.character_scripts list.
		GameMode.character_scripts = new List<BaseCharacter>(GameMode.player_scripts);
		
		// Enable the player scripts.
		left_player_character.GetComponent<Player_LocalVersusGameMode>().enabled = true;
		right_player_character.GetComponent<Player_LocalVersusGameMode>().enabled = true;
		left_player_script = left_player_character.GetComponent<Player_LocalVersusGameMode>();
		right_player_script = right_player_character.GetComponent<Player_LocalVersusGameMode>();
		
		// Set the positions for the two characters.
		left_player_script.player_position = Player_LocalVersusGameMode.PlayerPosition.Left;
		// Positions must be assigned before the SetActive toggles below, which rerun OnDisable and
		// OnEnable on each character's components.
		right_player_script.player_position = Player_LocalVersusGameMode.PlayerPosition.Right;
		
		// Get the reference to the game object from the level that shows how to start the game.
		versus_mode_start_indicator = GameObject.FindObjectOfType<VersusModeStartIndicator>();
		
		// Flip the characters so that they are looking at each other.
		GameMode.player_scripts[0].gameObject.SetActive(false);
		GameMode.player_scripts[0].gameObject.SetActive(true);
		GameMode.player_scripts[1].gameObject.SetActive(false);
		GameMode.player_scripts[1].gameObject.SetActive(true);
	}
	
	
	// Misc
	protected override void enableGameOverUI()
	{
		// Show the base's game over canvas first.
		base.enableGameOverUI();
		
		// Now that the game over canvas is enabled, pass over the component and update the winner's text.
		if(Localizer.current_language_name == "US English")
		{
			// Each round adds at most one point, so a tie can reach here only if score_target is 0
			// or less, and a tie names the right player. Languages other than these two leave the
			// winner text unchanged.
			if(left_player_score > right_player_score)
			{
				game_over_canvas.GetComponent<LocalVersusGameModeGameOverUI>().setWinnerText("Left Player");
			}
			else
			{
				game_over_canvas.GetComponent<LocalVersusGameModeGameOverUI>().setWinnerText("Right Player");
			}
			
		}
		else if(Localizer.current_language_name == "Russian")
		{
			if(left_player_score > right_player_score)
			{
				game_over_canvas.GetComponent<LocalVersusGameModeGameOverUI>().setWinnerText("Игрок слева");
			}
			else
			{
				game_over_canvas.GetComponent<LocalVersusGameModeGameOverUI>().setWinnerText("Игрок справа");
			}
		}
		
	}
	
	
	protected override void disableGameOverUI()
	{
		// Call the base function first.
		base.disableGameOverUI();
	}
	
	
	// Public functions ////////////////////////////////////////////////////////
	// /////////////////////////////////////////////////////////////////////////
	
	public override void gameModeUpdate(ObscuredFloat time_since_last_frame)
	{
		// Call the parent first.
		base.gameModeUpdate(time_since_last_frame);
		
		// Check to see if the left player is out of ammo.
		if(left_player_script && left_player_script.handheld_item.GetComponent<Weapon>() && left_player_script.handheld_item.GetComponent<Weapon>().current_ammo_count < 1)
		{
			// The flag is set only when the held item has a Weapon with fewer than 1 round left.
			left_player_is_out_of_ammo = true;
		}
		
		// Check to see if the right  player is out of ammo.
		if(right_player_script && right_player_script.handheld_item.GetComponent<Weapon>() && right_player_script.handheld_item.GetComponent<Weapon>().current_ammo_count < 1)
		{
			right_player_is_out_of_ammo = true;
		}
		
		// Check to see if both players are out of ammo.
		if(left_player_is_out_of_ammo == true)
		{
			// This must come before the draw check: if someone is already dead, the point is
			// awarded and is_round_over is set, so gameIsADraw then returns early.
			checkForDeadCharacters(); // Check to see if one of their guns also jammed just in case.
			// The draw check here assumes right_player_script and its handheld_item_script Weapon
			// exist; the ammo check above is the only one that tests for them.
			if(right_player_is_out_of_ammo == true || right_player_script.handheld_item_script.GetComponent<Weapon>().has_weapon_jammed == true) // Check if both players are out of ammo) || right player gun jammed
			{
				// The game is a draw.
				gameIsADraw();
			}
		}
		
		// Both blocks can run in the same frame; gameIsADraw ignores the second call because
		// is_round_over is already true.
		if(right_player_is_out_of_ammo == true)
		{
			checkForDeadCharacters(); // Check to see if one of their guns also jammed just in case.
			if(left_player_is_out_of_ammo == true || left_player_script.handheld_item_script.GetComponent<Weapon>().has_weapon_jammed == true) // Check if both players are out of ammo) || left player gun jammed
			{
				// The game is a draw.
				gameIsADraw();
			}
		}
		
	}
	
	
	public override void playerLose()
	{
		// Make sure the game is not over.
		if(game_is_over == true)
		{
			// Return to prevent the player from being able to 'over die'.
			return;
		}
		
		// Now call the parent's function.
		base.playerLose();
		
	}
	
	
	public override void playerWin()
	{
		// Make sure this game mode is not over.
		if(game_is_over == true)
		{
			// Return to avoid showing the game won more than once.
			return;
		}
		
		// Now show the end game UI.
		base.playerWin();
		
		// Slow down the time scale.
		TimeManager.instance.ChangeTimeScale(.1f, 3f, 50.0f, 25.0f, this.ToString() + " character death slow motion event");
		
		// Show the game over UI. This overwrites the default game over UI from the parent class.
		enableGameOverUI();
	}
	
	
	// Round-based functions.
	public void gameIsADraw()
	{
		// Check if the round is over to prevent this function from being called multiple times from the update loop.
		if(is_round_over == true)
		{
			// Return to prevent the player from being able to 'over die'.
			return;
		}
		
		// Otherwise set the bool to true
		is_round_over = true;
		
		// End the round with a draw.
		endRound();
	}
	
	
	
	// Functions
	public override void initializeGameMode()
	{
		// Setup the enums for this game mode.
		GAME_MODE_TYPE = GameMode.GameModeType.LocalVersus;
		OVERLAY_UI_PREFAB_NAME = "LocalVersusGameModeOverlayUI";
		GAME_OVER_UI_PREFAB_NAME = "LocalVersusGameModeGameOverUI";
		SHOULD_SAVE_AFTER_LEVEL = false; // Set this to false since this game mode does not support saving.
		
		// Set the initial values.
		current_round = 0;
		// current_round starts at 0 because setUpLevel increments it before the first round.
		is_round_over = false;
		should_show_setup_canvas = true;
		
		// Call the parent's version of the function after we initialize variables above which affect the parent's function here.
		base.initializeGameMode();
	}
	
	
	public override void cleanUpGameMode()
	{
		// Call the parent's version of the function last.
		base.cleanUpGameMode();
	}
	
	
	/// <summary>
	/// The scores are reset in VersusGameMode.restartGameMode, and the round count goes back to 0,
	/// so the next setUpLevel starts again from round 1.
	/// </summary>
	public override void restartGameMode()
	{
		// Set the initial values.
		current_round = 0;
		is_round_over = false;
		should_show_setup_canvas = true;
		
		// Call the parent's version of the function last.
		base.restartGameMode();
		
		// Now load the first level in the new game mode.
		loadNextLevel(0f);
	}
	
	
	public override void quitGameMode()
	{
		// Call the parent's version of the function last.
		base.quitGameMode();
		
		// Allow the player to pause again.
		UIManager.disablePauseUI();
	}
	
	
	public override void retryGameMode(float delay = 0f)
	{
		// Call the parent's version of the function last.
		base.retryGameMode(delay);
	}
	
	
	/// <summary>
	/// score_target is only shown here, so it must already be set when startGameMode runs.
	/// </summary>
	public override void startGameMode()
	{
		// Call the parent's version of the function after we initialize variables above which affect the parent's function here.
		base.startGameMode();
		
		// Enable the version mode start indicator.
		enableVersusModeStartIndicator();
		
		// Setup the initial target score.
		overlay_canvas.GetComponent<LocalVersusGameModeOverlayUI>().setTargetScoreText(score_target);
	}
	
	
	// UI functions.
	protected override void enableOverlayUI()
	{
		// Enable the game over canvas like normal.
		base.enableOverlayUI();
		
		// Show the setup canvas.
		if(should_show_setup_canvas == true)
		{
			// But first immediately negate this function from being called again multiple times.
			should_show_setup_canvas = false;
			
			// Then show the setup UI.
			setup_canvas.SetActive(true);
		}
	}
	
	
	// This is a hack workaround for a problem where Error: invalid method name (enableOverlayUI) is returned when you use do.set_true() on the game over UI to show it.
	// This function is a public copy of the parent function.
	public void enableOverlayUI_HACK()
	{
		enableOverlayUI();
	}
	
	// Same;y to above...
	protected override void disableOverlayUI()
	{
		// Call the base function first.
		base.disableOverlayUI();
	}
	
	public void disableOverlayUI_HACK()
	{
		disableOverlayUI();
	}
	
	// Functions ///////////////////////////////////////////////////////////////
	// /////////////////////////////////////////////////////////////////////////
	
	public void pointLeftPlayer()
	{
		// Make sure the round has not ended.
		if(is_round_over == false)
		{
			// Give the left player a point.
			left_player_score++;
			
			// End the round.
			endRound();
		}
	}
	
	/// <summary>
	/// Both point methods score only while is_round_over is false, and endRound sets it, so a
	/// second death in the same round adds nothing.
	/// </summary>
	public void pointRightPlayer()
	{
		// Make sure the round has not ended.
		if(is_round_over == false)
		{
			// Give the right player a point.
			right_player_score++;
			
			// End the round.
			endRound();
		}
	}
	
	/// <summary>
	/// The left player is checked first: if both are dead at once, only the right player gets the
	/// point.
	/// </summary>
	public void checkForDeadCharacters()
	{
		// Check each character until one of them is dead.
		if(left_player_script.is_dead)
		{
			pointRightPlayer(); // Give the point to the opponent.
		}
		else if(right_player_script.is_dead)
		{
			pointLeftPlayer(); // Give the point to the opponent.
		}
	}
	
	// Round-based functions.
	void endRound()
	{
		// Update the overlay UI with the updated scores.
		overlay_canvas.GetComponent<LocalVersusGameModeOverlayUI>().setBothScoresText(left_player_score, right_player_score);
		
		// Set the round over to true.
		is_round_over = true;
		
		// If one of the scores is the score target then the game is won.
		if(right_player_score >= score_target || left_player_score >= score_target)
		{
			// With score_target 3 and the left player at 2, a left point gives 3 >= 3 and ends the
			// game. A draw leaves the scores unchanged, so on its own it never reaches the target.
			playerWin();
		}
		// Otherwise reload the same map with the updated scores.
		else
		{
			// Below the target, the same level is reloaded while the scores are kept, because
			// VersusGameMode only resets them on restart.
			nextRound();
		}
	}
	
	/// <summary>
	/// The delay passed to loadNextLevel lets the round result stay on screen before the level
	/// reloads.
	/// </summary>
	void nextRound()
	{
		// Load the same level again after a delay.
		loadNextLevel(3f);
		
		// Re-enable the starting indicator.
		versus_mode_start_indicator.game_is_started = true;
	}
	
	
	void enableVersusModeStartIndicator()
	{
		// Enable the version mode start indicator.
		versus_mode_start_indicator.game_is_started = true;
	}
	
}
