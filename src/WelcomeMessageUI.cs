using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class WelcomeMessageUI : MonoBehaviour
{

    protected MainMenuUIManager main_menu_ui_manager;

    public Text message_title;
    public Text message_text;



    // Use this for initialization
    void Start()
    {
        SuperLogger.Log("WelcomeMessageUI Start");

        main_menu_ui_manager = GetComponentInParent<MainMenuUIManager>();

    }

    /// <summary>
    /// Opens the login screen and switches it straight to the registration tab.
    /// </summary>
    public void bottom_Button()
    { // if this is a "fake message", then make the "continue" button into a register button so they can make an account
        // set the main menu ui manager to register mode

        main_menu_ui_manager.enableUIElement(main_menu_ui_manager.login_ui);

        main_menu_ui_manager.login_ui.GetComponent<LoginUI>().displayRegistrationTab();
    }

    public void close_Button()
    { // if this is a "real message", then make the button into a close button, which sets main menu panel to visible again

        // Goes through enableUIElement so the background changes the same way as for other login
        // screen views.
        main_menu_ui_manager.enableUIElement(main_menu_ui_manager.login_ui); // set the login ui this way so it will change the background, then set login ui as not visible again "close button X"
    }

    /// <summary>
    /// Only replaces the text; no screen is shown or hidden here.
    /// </summary>
    public void changeWelcomeMessage(ObscuredString new_message_title, ObscuredString new_message_text)// for when we get the latest message from backendless
    {
        message_title.text = new_message_title;
        message_text.text = new_message_text;
    }

}
