using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Score overlay for the local match; the score fields stay hidden until the target score is set.
/// </summary>
public class LocalVersusGameModeOverlayUI : MonoBehaviour 
{
	/*****************************************************************
	 * Reference to GameMode Script
	 ****************************************************************/
	protected LocalVersusGameMode local_versus_game_mode_script;
	/*****************************************************************
	 * End of Reference to GameMode Script
	 ****************************************************************/

	/*
	 * Score text fields
	 */
	public Text left_player_score_text;
	public Text right_player_score_text;

	public Text target_score_text;
	public Text target_score_prefix_text;

	//Initialization
	void Awake()
	{
		/*
		 * DontDestroyOnLoad to make sure this doesn't get destroyed when new scene loads up. Scene transition technique
		 * used in this project requires this object be grandfathered into the next scene
		 */
		DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);

		//Score text fields start off as deactivated and they get active in setTargetScoreText function
		left_player_score_text.gameObject.SetActive(false);
		right_player_score_text.gameObject.SetActive(false);

		//txt field showing 'SCORE LIMIT' text
		target_score_prefix_text.gameObject.SetActive(false);
	}

	void Start()
	{
		local_versus_game_mode_script = GameManager.game_mode as LocalVersusGameMode;
	}

	//Function to change player one and two scores at the same time
	public void setBothScoresText(ObscuredInt left_score_amount, ObscuredInt right_score_amount)
	{
		setLeftPlayerScoreText(left_score_amount);
		setRightPlayerScoreText(right_score_amount);
	}

	//Function that changes player one's score text
	public void setLeftPlayerScoreText(ObscuredInt new_score_amount)
	{
		left_player_score_text.text = new_score_amount.ToString();
	}

	//Function that changes player two's score text
	public void setRightPlayerScoreText(ObscuredInt new_score_amount)
	{
		right_player_score_text.text = new_score_amount.ToString();
	}

	//Target Score
	public void setTargetScoreText(ObscuredInt new_target_score)
	{
		// Setting the target is the point where the match display begins, so this shows both
		// scores and the 'SCORE LIMIT' label.
		left_player_score_text.gameObject.SetActive(true);
		right_player_score_text.gameObject.SetActive(true);

		target_score_prefix_text.gameObject.SetActive(true);

		target_score_text.text = new_target_score.ToString();
	}

	//Quit Button
	public void quit_Button()
	{
		local_versus_game_mode_script.quitGameMode();
	}
}
