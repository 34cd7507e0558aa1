using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation dialog for the main menu's Survival object; "Yes" starts the Survival mode.
/// </summary>
public class GoToSurvivalUI : AreYouSureUI, AreYouSureInterface
{
	//Strings
	public const string MESSAGE = "Are you sure you want to play Survival?";
	public const string YES_BUTTON_STRING = "Let's go!";

	public override void Start()
	{
		message = MESSAGE;
		yes_button_string = YES_BUTTON_STRING;

		base.Start();
	}

	//Yes Function
	public override void yes_Button()
	{
		// The dialog is closed first so a second tap during the fade cannot start a second mode.
		removeAreYouSureListeners();

		ui_manager.disableUIElement(gameObject);

		// The new game mode object loads its own level once the fade-out has finished.
		GameManager.changeGameModeType(NewGameMode.GameModeType.Survival);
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
