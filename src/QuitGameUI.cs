/*
 * Quit confirmation dialog built on AreYouSureUI. It sets its message and yes label before the
 * base setup runs. The No and Close buttons both remove the dialog's listeners and hide it through
 * ui_manager, while Yes does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class QuitGameUI : AreYouSureUI, AreYouSureInterface
{
    public const string MESSAGE = "Are you sure you want to quit?";
    public const string YES_BUTTON_STRING = "Yes.";

    public override void Start()
    {
        // Both strings are set before base.Start so the base setup reads the quit texts.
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
    
    public override void yes_Button()
    {
        //Do Nothing
    }
    
    public override void no_Button()
    {
        // Listeners are removed before hiding, so handlers are not left attached for the next time
        // the dialog opens.
        removeAreYouSureListeners();
        ui_manager.disableUIElement(this.gameObject);
    }
    
    public override void close_Button()
    {
        removeAreYouSureListeners();

        ui_manager.disableUIElement(this.gameObject);
    }
}
