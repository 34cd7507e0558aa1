using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Game over screen for the local two-player match: winner or draw text in the current language,
/// plus restart and quit.
/// </summary>
public class LocalVersusGameModeGameOverUI : MonoBehaviour
{
	const string PLAYER_WHO_WON_TEXT_OBJECT = "PlayerWhoWonText";
	const string CONGRATULATIONS_TEXT_OBJECT = "CongratulationsText";

	/*
	 * Serialized Variables
	 */
	[SerializeField]
	protected GameObject confetti_particles_prefab;

	/*
	 * Reference to the Game Mode
	 */
	protected LocalVersusGameMode local_versus_game_mode_script;

	/*
	 * Temporary Game Objects used for searching
	 */
	public GameObject player_who_won_text_object;
	public GameObject congratulations_text_object;

	//Initialization
	void Awake()
	{
		/*
		 * DontDestroyOnLoad to make sure this doesn't get destroyed when new scene loads up. Scene transition technique
		 * used in this project requires this object be grandfathered into the next scene
		 */
		DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);

		//Find both text fields through this object's hierarchy
		player_who_won_text_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_WHO_WON_TEXT_OBJECT, true);
		// Found by name, so the child objects must keep these names for the lookups to succeed.
		congratulations_text_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, CONGRATULATIONS_TEXT_OBJECT, true);
	}

	void Start()
	{
		local_versus_game_mode_script = GameManager.game_mode as LocalVersusGameMode;
	}

	//When an actual winner exists
	public void setWinnerText(ObscuredString new_winner_text)
	{
		// Confetti appears only for a real winner, not a draw.
		GameObject.Instantiate(confetti_particles_prefab, new Vector3(0, 6), Quaternion.identity);

		// Only "US English" and "Russian" are handled; for any other language the texts keep their
		// prefab values.
		if(Localizer.current_language_name == "US English")
		{
			player_who_won_text_object.GetComponent<Text>().text = new_winner_text + " Won!";
		}

		else if(Localizer.current_language_name == "Russian")
		{
			player_who_won_text_object.GetComponent<Text>().text = new_winner_text + " победил!";
		}
	}

	//When there is no winner (both droplets go off screen at the same time)
	public void setDrawTextFields()
	{
		if(Localizer.current_language_name == "US English")
		{
			player_who_won_text_object.GetComponent<Text>().text = "Nobody Wins.";
			congratulations_text_object.GetComponent<Text>().text = "Draw";
		}

		else if(Localizer.current_language_name == "Russian")
		{
			player_who_won_text_object.GetComponent<Text>().text = "Никто не победил.";
			congratulations_text_object.GetComponent<Text>().text = "Ничья";
		}
	}

	//Restart Button
	public void restart_Button()
	{
		local_versus_game_mode_script.restartGameMode();
	}

	//Quit Button
	public void quit_Button()
	{
		local_versus_game_mode_script.quitGameMode();
	}
}
