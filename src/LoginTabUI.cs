/*
 * Signs a player in and finishes client setup. login_Button reads the username and password
 * fields, clears the password and calls PlayerDatabase.login. loginCallback stores the token and
 * username in Account and then branches on just_created_account. For an account the registration
 * tab just made, all account data is saved and guest values are reset. Otherwise the account's
 * data is fetched and the code waits on Account.loading_is_complete. Both paths start
 * HandleFinalSetup, which builds ContentUnlocker, and then close the login panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoginTabUI : MonoBehaviour
{

    [SerializeField] private GameObject raycast_block;

    protected MainMenuUIManager main_menu_ui_manager;
    protected NonStaticUIManager ui_manager;
    public Text username_text;
    public Text password_text;

    /// <summary>
    /// The registration tab sets this before its login call; loginCallback reads and clears it, so
    /// only the first login after creation takes the save path.
    /// </summary>
    public ObscuredBool just_created_account;

    /// <summary>
    /// A single static instance is shared by every LoginTabUI, and its is_done flag is what
    /// fetchAccountDataAsync waits on.
    /// </summary>
    public static HandleFinalSetup handleFinalSetup = new HandleFinalSetup();

    private void Start()
    {
        SuperLogger.Log("RegistrationTabUI Start");
        // A fresh tab never starts on the new-account path.
        just_created_account = false;
        main_menu_ui_manager = (MainMenuUIManager)GameObject.FindObjectOfType(typeof(MainMenuUIManager));
        ui_manager = GetComponentInParent<NonStaticUIManager>();
    }

    private void openForgotPasswordUI()
    {
    }

    public void forgotPassword_Button()
    {
        openForgotPasswordUI();
    }

    public void login_Button()
    {
        InputField password = password_text.transform.parent.GetComponent<InputField>();
        InputField username = username_text.transform.parent.GetComponent<InputField>();
        login(username.text, password.text);
        // The values were already passed to login, so the password can be cleared at once.
        password.text = string.Empty;
        password_text.text = string.Empty;
    }

    public void login(ObscuredString username, ObscuredString password)
    {
        PlayerDatabase.login(username, password, loginCallback);
    }

    public void loginCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, LoginAPI.LoginData login_data)
    {
        // On error the message is shown and Account is not changed.
        if (errors.Length != 0)
        {
            ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(error_message_string);
        }
        else
        {
            Account.user_token = login_data.user_token;
            Account.username = login_data.username;
            Account.is_guest = false;

            if (just_created_account)
            {
                // Cleared before the save request is sent, so a later login fetches data instead
                // of saving again.
                just_created_account = false;
                PlayerDatabase.saveAllAccountData(saveAccountDataForNewAccountCallback);
            }
            else
            {
                StartCoroutine(fetchAccountDataAsync());
            }
        }

        // The server's action strings are logged on both branches.
        foreach (ObscuredString action in actions)
        {
            Debug.Log(action);
        }
    }

    public void saveAccountDataForNewAccountCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        if (errors.Length != 0)
        {
            // On error the message is shown, and the login screen stays open.
            ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(error_message_string);
        }
        else
        {
            ObscuredString action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);

            //MUST RESET TUTORIAL AND GUEST VALUES BC LOGGING IN NEW ACCOUNT.
            SaveAllAccountDataAPI.resetGuestAccount();

            // Setup is started here but not waited on, and the login panel is closed straight
            // after.
            StartCoroutine(handleFinalSetup.callAsync());

            GetComponentInParent<LoginUI>().disableUI();
        }

        // The request indicator is turned off whether the save succeeded or failed.
        PlayerDatabaseUtils.disableRequestUI("SaveAccountDataForNewAccount");
    }

    public IEnumerator fetchAccountDataAsync()
    {
        PlayerDatabaseUtils.enableRequestUI("FetchAllAccountData");
        // Loading runs as its own coroutine; WaitUntil checks the flag each frame until it becomes
        // true.
        StartCoroutine(Account.loadAllAccountData.callAsync());
        yield return new WaitUntil(() => Account.loading_is_complete == true);
        // Setup starts only after the account data has loaded, and the panel stays open until
        // setup reports done.
        StartCoroutine(handleFinalSetup.callAsync());
        yield return new WaitUntil(() => handleFinalSetup.is_done == true);

        GetComponentInParent<LoginUI>().disableUI();
        PlayerDatabaseUtils.disableRequestUI("Login APIs");
    }


    public class HandleFinalSetup : ALTARIOAsyncOperation
    {
        public override IEnumerator callAsync(params object[] arguments)
        {
            // Progress goes from 0 to 1 across a one-frame yield after the unlocker is built, and
            // is_done is set last.
            progress = 0.0f;

            ContentUnlocker.buildContentUnlocker();
            yield return 0;

            progress = 1.0f;
            is_done = true;
        }
    }
}
