/*
 * Confirmation dialog for logging out, built on AreYouSureUI. Start fills in the message and
 * button labels before the base setup runs. For a guest, yes only closes the dialog and opens the
 * login panel on its login tab. For a signed-in user, yes calls PlayerDatabase.logout, and the
 * callback resets Account to guest values and opens the login panel. That reset happens whether or
 * not errors came back, so the client ends up logged out either way.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LogOutUI : AreYouSureUI, AreYouSureInterface
{
    protected MainMenuUIManager main_menu_ui_manager;

    public const string MESSAGE = "Are you sure you want to log out?";
    public const string YES_BUTTON_STRING = "Yes";
    public const string NO_BUTTON_STRING = "No";

    private void Awake()
    {
        // Searched in the parents during Awake, so this dialog must sit under a MainMenuUIManager.
        main_menu_ui_manager = (MainMenuUIManager)GetComponentInParent(typeof(MainMenuUIManager));
    }

    public override void Start()
    {
        // The fields are assigned before base.Start() is called, so it runs with these values;
        // only the message has a Russian version, and the button labels stay English.
        message = MESSAGE;
        if (Localizer.current_language_name == "Russian")
        {
            message = "Выйти из учетной записи?";
        }
        yes_button_string = YES_BUTTON_STRING;
        no_button_string = NO_BUTTON_STRING;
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
        // A guest has no server session, so no logout request is sent.
        if (Account.is_guest)
        {
            disableUI();
            main_menu_ui_manager.enableUIElement(main_menu_ui_manager.login_ui);
            main_menu_ui_manager.login_ui.GetComponent<LoginUI>().displayLoginTab();
        }
        else
        {
            PlayerDatabase.logout(logoutCallback);
        }
    }

    public void logoutCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        // Errors do not stop the local reset below.
        if (errors.Length != 0)
        {
            ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
        }

        // The guest flag, name and token are reset before updateAccountRelatedUI, so the refreshed
        // displays read the guest values.
        Account.is_guest = true;
        Account.username = "Guest";
        Account.user_token = string.Empty;
        ui_manager.updateAccountRelatedUI();        
        disableUI();
        main_menu_ui_manager.enableUIElement(main_menu_ui_manager.login_ui);
        main_menu_ui_manager.login_ui.GetComponent<LoginUI>().displayLoginTab();

        // The server's action strings are only written to the log.
        foreach (ObscuredString action in actions)
        {
            Debug.Log(action);
        }
    }

    public override void no_Button()
    {
        disableUI();
    }

    public override void close_Button()
    {
        disableUI();
    }

    public void disableUI()
    {
        // Listeners are removed before the dialog object is disabled through ui_manager.
        removeAreYouSureListeners();
        ui_manager.disableUIElement(this.gameObject);
    }
}
