/*
 * Static access point for shared UI windows. initializeUIManager, reached through setUp, loads
 * prefabs from Resources once and keeps the created window components in static fields, and every
 * other method forwards to one of them. Calls made before setup find those fields null. Message
 * and are-you-sure windows are reused: each enable clears old listeners, shows the window, sets
 * its text and wires the given callbacks. The fade methods with callbacks replace any earlier fade
 * callback.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class UIManager
{
	/// <summary>
	/// Guards initializeUIManager so the prefabs are loaded and instantiated only once per run of
	/// the static class.
	/// </summary>
	private static ObscuredBool has_set_up = false;
	private static GameObject floating_text_prefab;

	/*
	 * UIELements
	 */
	private static GameModeUIManager game_mode_ui_manager = null;
	private static MessageWindowUI message_window_ui = null;
	private static AreYouSureWindowUI are_you_sure_window_ui = null;
	private static ExperienceUI experience_ui = null;
	private static PauseUI pause_ui = null;
	private static FadingUI fading_ui = null;
	/*
	 *End of UIELements
	 */

	//UI Setup
	public static void setUp()
	{
		initializeUIManager();
	}

	public static GameObject instantiateFloatingText(ObscuredVector2 spawn_position, ObscuredString message)
	{
		// The obscured position is cast to Vector2 for Instantiate; the prefab must carry a
		// FloatingText component, which receives the message.
		GameObject floating_text_object = GameObject.Instantiate(floating_text_prefab, (Vector2)spawn_position, Quaternion.identity) as GameObject;
		floating_text_object.GetComponent<FloatingText>().setText(message);

		return floating_text_object;
	}

	public static void fadeOut()
	{
		fading_ui.fadeOut();
	}

	public static void fadeIn()
	{
		fading_ui.fadeIn();
	}

	public static void fadeOutThenCallBack(FadingUI.FinishedFadingDelegate wait_for_fade_delegate)
	{
		// Clearing the delegate first drops callbacks left from earlier fades, so only this
		// callback is attached when the fade starts.
		fading_ui.onFinishedFading = null;
		fading_ui.onFinishedFading += wait_for_fade_delegate;
		fading_ui.fadeOut();
	}

	public static void fadeInThenCallBack(FadingUI.FinishedFadingDelegate wait_for_fade_delegate)
	{
		fading_ui.onFinishedFading = null;
		fading_ui.onFinishedFading += wait_for_fade_delegate;
		fading_ui.fadeIn();
	}

	public static void instantFadeOut()
	{
		fading_ui.instantFadeOut();
	}

	public static void instantFadeIn()
	{
		fading_ui.instantFadeIn();
	}

	public static void enablePauseUI()
	{
		// These show and hide methods toggle the whole window object, so its components stop
		// updating and its children are hidden while it is inactive.
		pause_ui.gameObject.SetActive(true);
	}

	public static void disablePauseUI()
	{
		pause_ui.gameObject.SetActive(false);
	}

	public static void displayExperienceBar()
	{
		experience_ui.gameObject.SetActive(true);
	}

	public static void hideExperienceBar()
	{
		experience_ui.gameObject.SetActive(false);
	}

	public static void cancelExperienceBarRewardDisplay()
	{
		experience_ui.cancelDisplayRewards();
	}

	//Message Windows
	public static void enableMessageWindow(ObscuredString message_string)
	{
		// Listeners are removed before new ones are set so a reused window does not run callbacks
		// from an earlier call.
		message_window_ui.removeAllListeners();
		message_window_ui.gameObject.SetActive(true);
		message_window_ui.setTextField(message_string);
		message_window_ui.setButtonListeners();
	}

	//Use passed delegate when Y is clicked
	public static void enableMessageWindow(ObscuredString message_string, ButtonCallbackDelegate call_back)
	{
		message_window_ui.removeAllListeners();
		message_window_ui.gameObject.SetActive(true);
		message_window_ui.setTextField(message_string);
		message_window_ui.setButtonListeners(call_back);
	}

	//Are You Sure Windows
	//Call back for Yes Button
	public static void enableAreYouSureWindow(ButtonCallbackDelegate yes_button_call_back, string message_string = "Are you sure?")
	{
		// The three overloads share the same steps and differ only in how many callbacks
		// setButtonListeners receives.
		are_you_sure_window_ui.removeAllListeners();
		are_you_sure_window_ui.gameObject.SetActive(true);
		are_you_sure_window_ui.setTextField(message_string);
		are_you_sure_window_ui.setButtonListeners(yes_button_call_back);
	}

	//Use passed delegate when Y is clicked and N is clicked
	public static void enableAreYouSureWindow(ButtonCallbackDelegate yes_button_call_back, ButtonCallbackDelegate no_button_call_back, string message_string = "Are you sure?")
	{
		are_you_sure_window_ui.removeAllListeners();
		are_you_sure_window_ui.gameObject.SetActive(true);
		are_you_sure_window_ui.setTextField(message_string);
		are_you_sure_window_ui.setButtonListeners(yes_button_call_back, no_button_call_back);
	}

	//Use passed delegate when Y, N and X are Clicked

	public static void enableAreYouSureWindow(ButtonCallbackDelegate yes_button_call_back, ButtonCallbackDelegate no_button_call_back, ButtonCallbackDelegate close_button_call_back, string message_string = "Are you sure?")
	{
		are_you_sure_window_ui.removeAllListeners();
		are_you_sure_window_ui.gameObject.SetActive(true);
		are_you_sure_window_ui.setTextField(message_string);
		are_you_sure_window_ui.setButtonListeners(yes_button_call_back, no_button_call_back, close_button_call_back);
	}

	//Change Yes and No Button String from Yes or No
	public static void changeAreYouSureButtonsText(ObscuredString new_yes_button_text, ObscuredString new_no_button_text)
	{
		are_you_sure_window_ui.changeButtonsText(new_yes_button_text, new_no_button_text);
	}

	public static void setCurrentGameModeUIManager(GameModeUIManager the_game_mode_ui_manager)
	{
		game_mode_ui_manager = the_game_mode_ui_manager;
	}

	// Initialization
	public static void initializeUIManager()
	{
		if (!has_set_up)
		{
			floating_text_prefab = Resources.Load("FloatingTextPrefab") as GameObject;

			// The flag is set before the windows are created; the per-field null checks below
			// still skip any window that already exists.
			has_set_up = true;

			GameObject prefab_object;

			if (message_window_ui == null)
			{
				// Resources.Load looks up each prefab by name under a Resources folder; the
				// created instance is kept through its component.
				prefab_object = GameObject.Instantiate(Resources.Load<GameObject>("MessageWindowUI")) as GameObject;
				message_window_ui = prefab_object.GetComponent<MessageWindowUI>();
				// Windows start hidden until an enable method shows them; the fading UI is the one
				// window left active.
				message_window_ui.gameObject.SetActive(false);
			}

			if (are_you_sure_window_ui == null)
			{
				prefab_object = GameObject.Instantiate(Resources.Load<GameObject>("AreYouSureWindowUI")) as GameObject;
				are_you_sure_window_ui = prefab_object.GetComponent<AreYouSureWindowUI>();
				are_you_sure_window_ui.gameObject.SetActive(false);
			}

			if (pause_ui == null)
			{
				prefab_object = GameObject.Instantiate(Resources.Load<GameObject>("PauseUI")) as GameObject;
				pause_ui = prefab_object.GetComponent<PauseUI>();
				pause_ui.gameObject.SetActive(false);
			}

			if (fading_ui == null)
			{
				prefab_object = GameObject.Instantiate(Resources.Load<GameObject>("FadingUI")) as GameObject;
				fading_ui = prefab_object.GetComponent<FadingUI>();
			}

			if (experience_ui == null)
			{
				prefab_object = GameObject.Instantiate(Resources.Load<GameObject>("ExperienceBarUI")) as GameObject;
				experience_ui = prefab_object.GetComponent<ExperienceUI>();
				experience_ui.gameObject.SetActive(false);
			}
		}
	}

	//Delegates
	public delegate void ButtonCallbackDelegate();
}
