using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game over buttons for the target-shooting mode; both act on the current GameManager game mode.
/// </summary>
public class JunkShootingGameModeGameOverUI : MonoBehaviour
{
	/*****************************************************************
	 * Reference to GameMode Script
	 ****************************************************************/
	protected JunkShootingGameMode junk_shooting_game_mode_script;
	/*****************************************************************
	 * End of Reference to GameMode Script
	 ****************************************************************/

	//Initialization
	void Awake()
	{
		/*
		 * DontDestroyOnLoad to make sure this doesn't get destroyed when new scene loads up. Scene transition technique
		 * used in this project requires this object be grandfathered into the next scene
		 */
		DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// The cast gives null if the active mode is a different type, and the buttons would then
		// throw.
		junk_shooting_game_mode_script = GameManager.game_mode as JunkShootingGameMode;
	}

	//Function assigned to the RETRY button's onClick function
	public void retry_Button()
	{
		junk_shooting_game_mode_script.restartGameMode();
	}

	public void quit_Button()
	{
		junk_shooting_game_mode_script.quitGameMode();
	}
}
