/*
 * Confirmation dialog for leaving Local Versus. It sets its message and yes text before the base
 * Start runs. On yes it clears the game mode type and loads the main menu scene, while no and
 * close remove listeners and hide it through ui_manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitLocalVersusUI : AreYouSureUI, AreYouSureInterface
{
	//Strings
	public const string MESSAGE = "Are you sure you want to quit Local Versus?";
	public const string YES_BUTTON_STRING = "Yup.";

	public override void Start()
	{
		message = MESSAGE;
		yes_button_string = YES_BUTTON_STRING;

		base.Start();
	}

	public override void initializeListeners()
	{
		base.initializeListeners();
	}

	public override void removeAreYouSureListeners()
	{
		base.removeAreYouSureListeners();
	}

	public override void enableAreYouSureUI()
	{
		base.enableAreYouSureUI();
	}

	//Yes Function
	public override void yes_Button()
	{
		GameManager.changeGameModeType(GameMode.GameModeType.None);

		ALTARIOSceneManager.LoadScene("NewMainMenu");
	}

	//No Function
	public override void no_Button()
	{
		removeAreYouSureListeners();

		ui_manager.disableUIElement(gameObject);
	}

	//Cross Button
	public override void close_Button()
	{
		removeAreYouSureListeners();

		ui_manager.disableUIElement(gameObject);
	}
}
