/*
 * A tutorial game mode built on GameMode. initializeGameMode sets the tutorial's constants, starts
 * the mode, and then hooks scene-load initialization and UI loading without choosing a random
 * level. spawnCharacters creates a player from the Pooli resource and an AI from the Jessica
 * resource at the left and right spawn points. It strips the other modes' controller components
 * from each and registers both characters in the shared player, AI and character lists. Most of
 * the other overrides only forward to the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialGameMode : GameMode 
{
    public GameObject breakable_prefab;

    public GameObject tutorial_ui_prefab;

    public ObscuredString [] tutorial_messages;
	
    protected override void setUpLevel()
    {
        base.setUpLevel();
    }
	
    protected override void cleanUpLevel(ObscuredBool should_quit_game_mode_after_cleanup)
    {
        base.cleanUpLevel(should_quit_game_mode_after_cleanup);
    }
	
    protected override void loadUI()
    {
        base.loadUI();
    }

    protected override void destroyUI()
    {
        base.destroyUI();
    }
	
    protected override void spawnCharacters()
    {
        // Fresh lists replace any lists from a previous spawn, so characters from an earlier level
        // are not carried over.
        player_scripts = new List<BaseCharacter>();
        ai_scripts = new List<BaseCharacter>();
	
        GameObject player = GameObject.Instantiate(Resources.Load("Pooli") as GameObject, GameObject.Find("LeftCharacterSpawnPoint").transform.position, Quaternion.identity) as GameObject;
        Player_TutorialGameMode player_script_tutorial_mode = player.GetComponent<Player_TutorialGameMode>();
        player_script_tutorial_mode.enabled = true;
        // The prefab carries controllers for several modes. Removing the others immediately leaves
        // only the tutorial controller on the player before the activation toggles below.
        GameObject.DestroyImmediate(player.GetComponent<Player_SurvivalGameMode>());
        GameObject.DestroyImmediate(player.GetComponent<AI_SurvivalGameMode>());
        GameObject.DestroyImmediate(player.GetComponent<Player_PuppetMastersGameMode>());
        GameObject.DestroyImmediate(player.GetComponent<AI_PuppetMastersGameMode>());
        GameObject.DestroyImmediate(player.GetComponent<Player_LocalVersusGameMode>());
        GameObject.DestroyImmediate(player.GetComponent<Player_JunkShootingGameMode>());

        GameObject ai = GameObject.Instantiate(Resources.Load("Jessica") as GameObject, GameObject.Find("RightCharacterSpawnPoint").transform.position, Quaternion.identity) as GameObject;
        // The AI starts inactive, and unlike the player's, its tutorial controller is not
        // explicitly enabled here.
        ai.active = false;
        AI_TutorialGameMode ai_script_tutorial_mode = ai.GetComponent<AI_TutorialGameMode>();
        GameObject.DestroyImmediate(ai.GetComponent<Player_SurvivalGameMode>());
        GameObject.DestroyImmediate(ai.GetComponent<AI_SurvivalGameMode>());
        GameObject.DestroyImmediate(ai.GetComponent<Player_PuppetMastersGameMode>());
        GameObject.DestroyImmediate(ai.GetComponent<AI_PuppetMastersGameMode>());
        GameObject.DestroyImmediate(ai.GetComponent<Player_LocalVersusGameMode>());
        GameObject.DestroyImmediate(ai.GetComponent<Player_JunkShootingGameMode>());

        player_scripts.Add(player_script_tutorial_mode);
        // Each list holds a single entry at index 0, so these flags mark exactly one
        // player-controlled character and one AI character.
        player_scripts[0].is_player = true;

        ai_scripts.Add(ai_script_tutorial_mode);
        ai_scripts[0].is_player = false;
	
        // Players are added first and the AI second, so the player sits at index 0 and the AI at
        // index 1.
        character_scripts = new List<BaseCharacter>();
        character_scripts.AddRange(player_scripts);
        character_scripts.AddRange(ai_scripts);

        // Toggling each object off and on runs the OnDisable and OnEnable callbacks of its
        // remaining components. After the toggle, the AI is left inactive.
        player.SetActive(false);
        player.SetActive(true);
        ai.SetActive(false);
        ai.SetActive(true);
        ai.SetActive(false);
    }

    protected override void enableGameOverUI()
    {
        base.enableGameOverUI();
    }

    /// <summary>
    /// This public wrapper lets callers outside the class hierarchy trigger the protected game-over
    /// UI.
    /// </summary>
    public void enableGameOverUI_HACK()
    {
        enableGameOverUI();
    }
	
    protected override void disableGameOverUI()
    {
        base.disableGameOverUI();
    }
	
    public override void gameModeUpdate(ObscuredFloat time_since_last_frame)
    {
        base.gameModeUpdate(time_since_last_frame);
    }
	
    public override void initializeGameMode()
    {
        // These values must be set before startGameMode and the set-up below run, since
        // both come after them.
        GAME_MODE_TYPE = GameModeType.Tutorial;
        OVERLAY_UI_PREFAB_NAME = "TutorialGameModeOverlayUI";
        GAME_OVER_UI_PREFAB_NAME = "TutorialGameModeGameOverUI";

        SHOULD_SAVE_AFTER_LEVEL = false;

        number_of_required_characters = 1;

        startGameMode();

        // The base's set-up without its random level: the play menu loads "TutorialSurvival".
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += initializeOnSceneLoad;
        loadUI();
        AchievementInventory.startListening("shot_ground", AchievementInventory.checkGroundShot);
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

        // The pause UI is disabled after the base quit has run.
        UIManager.disablePauseUI();
    }
	
    public override void retryGameMode(float delay = 0)
    {
        base.retryGameMode(delay);
    }
	
    public override void startGameMode()
    {
        base.startGameMode();
    }
}
