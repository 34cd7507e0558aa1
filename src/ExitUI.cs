using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation dialog for the main menu's Exit object; "Yes" closes the application.
/// </summary>
public class ExitUI : AreYouSureUI, AreYouSureInterface
{
	//Strings
	public const string MESSAGE = "Are you sure you want to exit the game?";
	public const string YES_BUTTON_STRING = "Yes.";

	public override void Start()
	{
		message = MESSAGE;
		yes_button_string = YES_BUTTON_STRING;

		base.Start();
	}

	//Yes Function
	public override void yes_Button()
	{
		// Application.Quit has no effect in the editor, so the log line is the only sign there.
		Application.Quit();
		Debug.Log("Quit App");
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
