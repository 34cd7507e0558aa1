using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation dialog for the play menu's Local Versus button; "Yes" starts Local Versus.
/// </summary>
public class GoToLocalVersusUI : AreYouSureUI, AreYouSureInterface
{
	//Strings
	public const string MESSAGE = "Are you sure you want to play Local Versus?";
	public const string YES_BUTTON_STRING = "Yup.";

	public override void Start()
	{
		message = MESSAGE;
		yes_button_string = YES_BUTTON_STRING;

		base.Start();
	}

	//Yes Function
	public override void yes_Button()
	{
		removeAreYouSureListeners();

		ui_manager.disableUIElement(gameObject);

		// Local Versus runs on the GameMode path (QuitLocalVersusUI leaves it the same way), whose
		// initializeGameMode loads a random Local Versus scene.
		GameManager.changeGameModeType(GameMode.GameModeType.LocalVersus);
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
