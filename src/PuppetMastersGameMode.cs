/*
 * Runs the puppet masters mode on the GameMode base. initializeGameMode sets prefab names and
 * constants before base setup, and setUpLevel adds four edge colliders around the screen and moves
 * the theatre curtains. spawnCharacters builds one player and one randomly chosen AI from prefabs,
 * strips the other modes' scripts and places them at the left and right spawn points.
 * startGameMode hands those two characters to the overlay UI, so spawning must come first. Wins
 * and losses set retry text for two languages, and wins and puppet hits add deul tokens scaled by
 * the mode's modifier.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PuppetMastersGameMode : GameMode
{
	public ObscuredInt current_score;
	public ObscuredInt lives;
	/// <summary>
	/// player and ai hold the spawned instances that startGameMode hands to the overlay UI.
	/// </summary>
	public GameObject player;
	public GameObject ai;

	/// <summary>
	/// Holds the player script first, then the AI, so index 0 is the player; activateFight walks
	/// the list in that order.
	/// </summary>
	protected List<BaseCharacter> puppet_masters_character_scripts = new List<BaseCharacter>();

	//----------------------------------------------------------------------------------------------------------
	// Level Methods-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	public override void gameModeUpdate(ObscuredFloat time_since_last_frame)
	{
		base.gameModeUpdate(time_since_last_frame);
	}

	protected override void setUpLevel()
	{
		base.setUpLevel();

		GameObject top_boarder = new GameObject("BorderTop");
		GameObject right_boarder = new GameObject("BorderRight");
		GameObject bottom_boarder = new GameObject("BorderBottom");
		GameObject left_boarder = new GameObject("BorderLeft");

		// Each border sits at the world point under the middle of one screen edge, with z 0 passed
		// to ScreenToWorldPoint. Example on a 1920 by 1080 screen: top at screen point (960,
		// 1080), right at (1920, 540); integer division drops the half for odd sizes, so 1081
		// becomes 540.
		top_boarder.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, 0));
		right_boarder.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 0));
		bottom_boarder.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 0));
		left_boarder.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, 0));

		BoxCollider2D top_b_collider = top_boarder.AddComponent<BoxCollider2D>();
		BoxCollider2D right_b_collider = right_boarder.AddComponent<BoxCollider2D>();
		BoxCollider2D bottom_b_collider = bottom_boarder.AddComponent<BoxCollider2D>();
		BoxCollider2D left_b_collider = left_boarder.AddComponent<BoxCollider2D>();

		// Lengths are the raw Screen pixel counts and thickness is 0.1, so each collider lies
		// along its own edge.
		top_b_collider.size = new Vector2(Screen.width, .1F);
		right_b_collider.size = new Vector2(.1F, Screen.height);
		bottom_b_collider.size = new Vector2(Screen.width, .1F);
		left_b_collider.size = new Vector2(.1F, Screen.height);

		//temporary
		GameObject.Find("TheatreSceneScript").GetComponent<TheatreScene>().moveCurtains();
	}

	protected override void cleanUpLevel(ObscuredBool should_quit_game_mode_after_cleanup)
	{
		base.cleanUpLevel(should_quit_game_mode_after_cleanup);
	}

	//----------------------------------------------------------------------------------------------------------
	// UI Methods-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected override void loadUI()
	{
		// Pass-through overrides like this one keep the override point for the mode without adding
		// behaviour.
		base.loadUI();
	}

	protected override void destroyUI()
	{
		base.destroyUI();
	}

	//----------------------------------------------------------------------------------------------------------
	// Character Methods-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected override void spawnCharacters()
	{
 		// The player is an instance of the owned character prefab; dividing by 1.25 shrinks it, so
 		// a scale of 1 becomes 0.8.
 		player = (GameObject)GameObject.Instantiate(CharacterInventory.current_owned_character_prefab);
  		player.transform.localScale /= 1.25F;

		// Random.Range with ints excludes the maximum, so with three unlocked names the index is
		// 0, 1 or 2; the chosen name goes to Resources.Load, so a prefab with that name must sit
		// under a Resources folder.
		string ai_name = (string) CharacterInventory.getUnlockedCharactersNames()[Random.Range(0, CharacterInventory.getUnlockedCharactersNames().Count)];

		ai = (GameObject)GameObject.Instantiate(Resources.Load(ai_name) as GameObject);
		ai.transform.localScale /= 1.25F;

		// The script lists are filled before stripping; the kept components are not among those
		// destroyed, so these references stay valid.
		player_scripts = new List<BaseCharacter>();
		ai_scripts = new List<BaseCharacter>();

		player_scripts.Add(player.GetComponent<Player_PuppetMastersGameMode>() as BaseCharacter);
		player_scripts[0].is_player = true;
 
		ai_scripts.Add(ai.GetComponent<AI_PuppetMastersGameMode>() as BaseCharacter);
		ai_scripts[0].is_player = false;

		// The prefab carries controller scripts for several modes and roles; DestroyImmediate
		// removes the listed ones from the player at once, before the enable calls below, and
		// keeps Player_PuppetMastersGameMode.
		GameObject.DestroyImmediate(player.GetComponent<AI_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(player.GetComponent<Player_SurvivalGameMode>());
		GameObject.DestroyImmediate(player.GetComponent<AI_SurvivalGameMode>());
		GameObject.DestroyImmediate(player.GetComponent<Player_LocalVersusGameMode>());
		GameObject.DestroyImmediate(player.GetComponent<Player_JunkShootingGameMode>());
		GameObject.DestroyImmediate(player.GetComponent<Player_TutorialGameMode>());
		GameObject.DestroyImmediate(player.GetComponent<AI_TutorialGameMode>());

		GameObject.DestroyImmediate(player.GetComponent<New_Player_ShootingType>());
		GameObject.DestroyImmediate(player.GetComponent<AI_ShootingType>());

		player.transform.position = GameObject.Find("LeftCharacterSpawnPoint").transform.position;

		// The same stripping for the AI, which keeps AI_PuppetMastersGameMode.
		GameObject.DestroyImmediate(ai.GetComponent<Player_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(ai.GetComponent<Player_SurvivalGameMode>());
		GameObject.DestroyImmediate(ai.GetComponent<AI_SurvivalGameMode>());
		GameObject.DestroyImmediate(ai.GetComponent<Player_LocalVersusGameMode>());
		GameObject.DestroyImmediate(ai.GetComponent<Player_JunkShootingGameMode>());
		GameObject.DestroyImmediate(ai.GetComponent<Player_TutorialGameMode>());
		GameObject.DestroyImmediate(ai.GetComponent<AI_TutorialGameMode>());

		GameObject.DestroyImmediate(ai.GetComponent<New_Player_ShootingType>());
		GameObject.DestroyImmediate(ai.GetComponent<AI_ShootingType>());

		ai.transform.position = GameObject.Find("RightCharacterSpawnPoint").transform.position;


		//GameMode
		puppet_masters_character_scripts = new List<BaseCharacter>();
		puppet_masters_character_scripts.AddRange(player_scripts);
		puppet_masters_character_scripts.AddRange(ai_scripts);
		
		// character_scripts gets its own copy, so later changes to one list do not alter the
		// other.
		character_scripts = new List<BaseCharacter>(puppet_masters_character_scripts);

		//add components to this, we are the first player.
		player.GetComponent<Player_PuppetMastersGameMode>().enabled = true;
		
		//turn on the ai for player 2
		ai.GetComponent<AI_PuppetMastersGameMode>().enabled = true;

		//bug fix for prefabs being displayed at 0,0. This fixes it, because the animation used to start playing on activation normally.
		player.SetActive(false);
		player.SetActive(true);

		ai.SetActive(false);
		ai.SetActive(true); 	
	}

	//----------------------------------------------------------------------------------------------------------
	// End Methods----------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	protected override void enableGameOverUI()
	{
		// Hides the overlay after base shows the game-over UI.
		base.enableGameOverUI();
		disableOverlayUI();
	}

	protected override void disableGameOverUI()
	{
		base.disableGameOverUI();
	}

	public override void startGameMode()
	{
		// player and ai must already be spawned, since their scripts go to the overlay: the player
		// on the left and the AI on the right, matching their spawn points.
		base.startGameMode();
		overlay_canvas.GetComponent<PuppetMastersGameModeOverlayUI>().left_player_script = player.GetComponent<Player_PuppetMastersGameMode>();
		overlay_canvas.GetComponent<PuppetMastersGameModeOverlayUI>().right_player_script = ai.GetComponent<AI_PuppetMastersGameMode>();

		overlay_canvas.GetComponent<PuppetMastersGameModeOverlayUI>().deactivateStartMessageText();
	}

	public override void playerLose()
	{
		// Returns at once when the game is already over, so repeated losses do nothing.
		if(game_is_over == true)
		{
			return;
		}

		base.playerLose();

		// Only the two language names checked set the text; any other language keeps whatever text
		// the UI already holds.
		if(Localizer.current_language_name == "US English")
		{
			game_over_canvas.GetComponent<PuppetMastersGameModeGameOverUI>().setTryAgainText("Try Again?");
		}

		else if(Localizer.current_language_name == "Russian")
		{
			game_over_canvas.GetComponent<PuppetMastersGameModeGameOverUI>().setTryAgainText("Еще раз?");
		}
	}

	public override void playerWin()
	{
		if(game_is_over == true)
			return;

		// The token count is the mode modifier times 100, truncated: a modifier of 1.5 gives 150
		// and 0.333 gives 33. The account modifier is passed separately.
		StatisticRecorder.EarningStat deul_token_stat = new StatisticRecorder.EarningStat (System.DateTime.UtcNow, (ObscuredInt)(int)(game_mode_deul_token_modifier * 100.0F), Account.deul_token_modifier, StatisticRecorder.EarningMethod.PlayerWin);
		addDeulTokensForTheRound(deul_token_stat);

		// Tokens are recorded and the game-over UI is shown before base.playerWin runs.
		enableGameOverUI();
		base.playerWin();

		if(Localizer.current_language_name == "US English")
		{
			game_over_canvas.GetComponent<PuppetMastersGameModeGameOverUI>().setTryAgainText("Well Done! Again?");
		}

		else if(Localizer.current_language_name == "Russian")
		{
			game_over_canvas.GetComponent<PuppetMastersGameModeGameOverUI>().setTryAgainText("Победа! Еще разок?");
		}
	}

	public void activateFight()
	{
		for(int i = 0; i < puppet_masters_character_scripts.Count; i++)
		{
			// Each entry is cast with as, so every character in the list must be a
			// Character_PuppetMastersGameMode.
			Character_PuppetMastersGameMode c_script = puppet_masters_character_scripts[i] as Character_PuppetMastersGameMode;
			c_script.activateFight();
		}
	}
	
	//----------------------------------------------------------------------------------------------------------
	// GameMode Overrides-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	public override void initializeGameMode()
	{
		// These values are set before base.initializeGameMode runs, so they are in place for it;
		// this mode requires two characters.
		GAME_MODE_TYPE = GameModeType.PuppetMasters;
		OVERLAY_UI_PREFAB_NAME = "PuppetMastersGameModeOverlayUI";
		GAME_OVER_UI_PREFAB_NAME = "PuppetMastersGameModeGameOverUI";
		SHOULD_SAVE_AFTER_LEVEL = true;
		number_of_required_characters = 2;
		
		base.initializeGameMode();
	}

	public override void cleanUpGameMode()
	{
		base.cleanUpGameMode();
	}

	public override void restartGameMode()
	{
		base.restartGameMode();
	}

	public override void quitGameMode()
	{
		base.quitGameMode();
		// The pause UI is turned off after the base quit finishes.
		UIManager.disablePauseUI();
	}

	public override void retryGameMode(float delay = 0F)
	{
		base.retryGameMode(delay);
		// Shows the start message again, which startGameMode hides.
		overlay_canvas.GetComponent<PuppetMastersGameModeOverlayUI>().activateStartMessageText();
	}

	//----------------------------------------------------------------------------------------------------------
	// Import Methods-------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------
	public void playerHitEnemy(System.DateTime current_time_utc)
	{
		// Each hit earns 5 times the mode modifier, truncated: a modifier of 1.5 gives 7, not 7.5.
		StatisticRecorder.EarningStat deul_token_stat = new StatisticRecorder.EarningStat (current_time_utc, (ObscuredInt)(int)(5.0F * game_mode_deul_token_modifier), Account.deul_token_modifier, StatisticRecorder.EarningMethod.PuppetCollision);
		addDeulTokensForTheRound(deul_token_stat);
	}
}
