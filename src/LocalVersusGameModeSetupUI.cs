using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Score limit picker shown before a local match starts.
/// </summary>
public class LocalVersusGameModeSetupUI : MonoBehaviour
{
	//Variables
	protected LocalVersusGameMode local_versus_game_mode_script;
	public Text score_limit_text;
	protected ObscuredInt score_limit;

	void Awake()
	{
		//DontDestroyOnLoad to make sure this doesn't get destroyed when new scene loads up. Scene transition technique
		//used in this project requires this object be grandfathered into the next scene
		DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);

		//Starting destination for score limit is always 1
		score_limit = 1;
	}

	void Start()
	{
		local_versus_game_mode_script = GameManager.game_mode as LocalVersusGameMode;
		setScoreLimitText();
	}

	//Change score limit text to current score limit amount
	void setScoreLimitText()
	{
		// Two-digit format, e.g. 7 shows as "07".
		score_limit_text.text = score_limit.ToString("00");
	}

	//Up Arrow Button
	public void upArrow_Button()
	{
		// The limit wraps within 1 to 99: up from 99 gives 1, and down from 1 gives 99.
		if (score_limit < 99)
		{
			score_limit += 1;
		}

		else
		{
			score_limit = 1;
		}

		setScoreLimitText();
	}

	//Down Arrow Button
	public void downArrow_Button()
	{
		if (score_limit > 1)
		{
			score_limit -= 1;
		}

		else
		{
			score_limit = 99;
		}

		setScoreLimitText();
	}

	//Confirm Button
	public void confirm_Button()
	{
		// The limit must be stored before startGameMode is called, so the match begins with the
		// chosen target.
		local_versus_game_mode_script.score_target = score_limit;
		local_versus_game_mode_script.startGameMode();
		gameObject.SetActive(false);
	}
}
