/*
 * Runs the junk shooting HUD. Each frame it copies tokens earned, the multiplier and the broken
 * count from the game mode into text fields, then waits for a first touch on the start message.
 * After that touch it plays a countdown in which each number grows from medium to big and shrinks
 * to small. When the last second ends it hides the countdown and calls startGameMode, so the game
 * mode only starts after the countdown. The object survives scene loads and reads the game mode
 * from GameManager in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class JunkShootingGameModeOverlay : MonoBehaviour
{
	/*****************************************************************
	 * Reference to GameMode Script
	 ****************************************************************/
	protected JunkShootingGameMode junk_shooting_game_mode_script;
	/*****************************************************************
	 * End of Reference to GameMode Script
	 ****************************************************************/

	/*****************************************************************
	 * Countdown Text Variables
	 ****************************************************************/
	/*
	 * Zones where countdown text is either in their medium, big or small sizes
	 */
	protected ObscuredBool medium_to_big_flag;
	/// <summary>
	/// Time spent in the growing and shrinking phases of the current number; both go back to zero
	/// when the next number shows.
	/// </summary>
	protected ObscuredFloat big_sized_timer;
	protected ObscuredFloat small_sized_timer;
	/*
	 * Duration for how long will it take to go from medium to big and big to small
	 */
	public ObscuredFloat countdown_medium_to_big_duration = 0.2f;
	protected ObscuredFloat countdown_big_to_small_duration;

	/*
	 * Countdown text sizes
	 */
	public ObscuredFloat countdown_text_size_medium;
	public ObscuredFloat countdown_text_size_big;
	public ObscuredFloat countdown_text_size_small;

	/*
	 * Countdown decrement variables
	 */
	protected ObscuredInt countdown_current_second;
	public ObscuredInt countdown_duration_in_seconds = 3;

	/*
	 * UIElements
	 */
	public Text start_message_text;
	public Text countdown_text;
	public Text deul_tokens_earned_text;
	public Text broken_object_count_text;
	public Text score_multiplier_text;

	/*
	 * Booleans
	 */
	protected ObscuredBool start_message_active;
	protected ObscuredBool count_down_active;
	/*****************************************************************
	 * End of Countdown Text Variables
	 ****************************************************************/

	//Initialization
	void Awake()
	{
		DontDestroyOnLoadManager.DontDestroyOnLoad(transform.gameObject);
	}

	void Start()
	{
		junk_shooting_game_mode_script = GameManager.game_mode as JunkShootingGameMode;

		// Each number's two phases add up to one second; with the default 0.2 the text grows for
		// 0.2 s and shrinks for 0.8 s.
		countdown_big_to_small_duration = 1 - countdown_medium_to_big_duration;
		big_sized_timer = 0;
		small_sized_timer = 0;
		medium_to_big_flag = true;
		start_message_active = true;
		count_down_active = true;

		setScoreMultiplierText(0);
		setBrokenObjectCountText(0);

		countdown_current_second = countdown_duration_in_seconds;
		activateStartMessageText();
		setDeulTokensEarnedText(0);
	}

	//Very similar to GameModeOverlayUI
	void Update()
	{
		// Counters are refreshed every frame in all phases, not only after the countdown.
		setDeulTokensEarnedText(GameManager.game_mode.total_deul_tokens_earned_this_run);
		setScoreMultiplierText(junk_shooting_game_mode_script.score_multiplier);
		setBrokenObjectCountText(junk_shooting_game_mode_script.objects_broken);

		if (start_message_active)
		{
			// Only touch index 0 going down starts the countdown; the start message is hidden and
			// the first number shown is countdown_duration_in_seconds.
			if (MobileInput.getTouchDown(0))
			{
				start_message_active = false;
				deactivateStartMessageText();

				activateCountdownText();
				setCountdownText(countdown_current_second);
			}
		}

		else if (count_down_active)
		{
			ObscuredFloat new_countdown_text_size;

			if (medium_to_big_flag)
			{
				big_sized_timer += Time.deltaTime;
				// The lerp fraction can pass 1 on the last frame of a phase; Mathf.Lerp clamps it,
				// so the size stops at the target.
				new_countdown_text_size = Mathf.Lerp(countdown_text_size_medium, countdown_text_size_big, big_sized_timer / countdown_medium_to_big_duration);

				if (big_sized_timer >= countdown_medium_to_big_duration)
				{
					medium_to_big_flag = false;
				}
			}

			else
			{
				small_sized_timer += Time.deltaTime;

				new_countdown_text_size = Mathf.Lerp(countdown_text_size_big, countdown_text_size_small, small_sized_timer / countdown_big_to_small_duration);

				if (small_sized_timer >= countdown_big_to_small_duration)
				{
					// With the default of 3 seconds the text shows 3, 2, 1; when the count drops
					// to 0 the game mode starts instead of showing 0.
					countdown_current_second--;

					if (countdown_current_second > 0)
					{
						medium_to_big_flag = true;
						big_sized_timer = 0;
						small_sized_timer = 0;

						setCountdownText(countdown_current_second);
					}

					else
					{
						deactivateCountdownText();
						count_down_active = false;

						junk_shooting_game_mode_script.startGameMode();
					}
				}
			}

			// The size is truncated to int because Text.fontSize is an int.
			countdown_text.fontSize = (int)new_countdown_text_size;
		}
	}

	//Starting Message
	public void activateStartMessageText()
	{
		start_message_text.gameObject.SetActive(true);
	}

	public void deactivateStartMessageText()
	{
		start_message_text.gameObject.SetActive(false);
	}

	//Countdown UI
	public void activateCountdownText()
	{
		countdown_text.gameObject.SetActive(true);
	}

	public void deactivateCountdownText()
	{
		countdown_text.gameObject.SetActive(false);
	}

	public void setCountdownText(ObscuredInt current_second)
	{
		countdown_text.text = current_second.ToString();
	}

	public void setDeulTokensEarnedText(ObscuredInt new_token_amount)
	{
		deul_tokens_earned_text.text = new_token_amount.ToString();
	}

	public void setBrokenObjectCountText(ObscuredInt new_object_amount)
	{
		broken_object_count_text.text = new_object_amount.ToString();
	}

	//Score Multiplier text
	public void setScoreMultiplierText(ObscuredInt current_multiplier)
	{
		score_multiplier_text.text = "x" + current_multiplier;
	}
}
