/*
 * Keeps the main menu's account overlay in step with the static account state. Start finds the
 * flag image, the name, token and level texts and the log-in/log-out button among this object's
 * children by object name. Every frame, Update rewrites those texts and the flag from Account,
 * ExperienceManager and Localizer. The button either sends a guest straight to the main menu's
 * log-out screen or asks a registered player to confirm. A confirmed logout runs as a chain: the
 * database logout call, logoutCallback, the finishLogout coroutine that reloads account data, and
 * then the shared static HandleFinalSetup that rebuilds the content unlocker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DatabaseControl;
using CodeStage.AntiCheat.ObscuredTypes;

public class AccountInfoOverlayUI : MonoBehaviour
{
    /// <summary>
    /// Child object names searched by findGameObjectInChildrenAndSelf in Start; each lookup depends
    /// on its name matching the hierarchy.
    /// </summary>
    private const string FLAG_BUTTON_NAME = "Flag";
    private const string PLAYER_USERNAME_OBJECT_NAME = "PlayerNickName";
    private const string PLAYER_DEUL_TOKENS_OBJECT_NAME = "DeulTokensText";
    private const string PLAYER_LEVEL_OBJECT_NAME = "PlayerLevelValue";
    private const string LOGOUT_BUTTON_OBJECT_NAME = "LogoutButton";
    private const string LOGOUT_TEXT_OBJECT_NAME = "LogInLogOutButtonText";

    protected Image flag_image;
    protected Text deul_token_amount_text;
    protected Text player_level_text;
    protected Text player_username_text;
    protected Text logout_button_text;
    protected Button logout_button;

    /* MonoBehaviour Functions */
    public void Start()
    {
        SuperLogger.Log("AccountInfoOverlayUI Start");
        // The flag and token lookups use GetComponentInChildren, so their Image or Text may sit on
        // the named object or on any child of it; the other lookups need the component on the
        // named object itself.
        GameObject child_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, FLAG_BUTTON_NAME);
        flag_image = child_game_object.GetComponentInChildren<Image>();

        child_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_USERNAME_OBJECT_NAME);
        player_username_text = child_game_object.GetComponent<Text>();

        child_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_DEUL_TOKENS_OBJECT_NAME);
        deul_token_amount_text = child_game_object.GetComponentInChildren<Text>();

        child_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_LEVEL_OBJECT_NAME);
        player_level_text = child_game_object.GetComponent<Text>();

        // child_game_object still holds the logout button when its Button is read below, because
        // the text lookup in between does not reassign it.
        child_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, LOGOUT_BUTTON_OBJECT_NAME);

        logout_button_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, LOGOUT_TEXT_OBJECT_NAME).GetComponent<Text>();

        logout_button = child_game_object.GetComponent<Button>();
        // Clicks go to logout_Button, which reads Account.is_guest at click time, not at Start.
        logout_button.onClick.AddListener(() => logout_Button());

        SuperLogger.Log("End AccountInfoOverlayUI Start");
    }

    public void Update()
    {
        // Runs every frame, so the overlay follows changes to tokens, level, name, guest state and
        // language with no event wiring; the flag sprite goes through Resources.Load on every
        // call.
        updateTextFields();
        setFlagImag();
    }



    /* Public Functions */
    public void updateTextFields()
    {
        setTextFields(Account.deul_tokens, ExperienceManager.player_level, Account.username);
    }



    /* Private / Protected Functions */
    protected void setTextFields(ObscuredInt account_token_amount, ObscuredInt account_level, ObscuredString account_username)
    {
        setDeulTokenAmount(account_token_amount);
        setPlayerLevel(account_level);
        setPlayerUsername(account_username);

        // The label follows guest state: a guest is offered logging in and a registered player
        // logging out, in Russian when that is the current language and in English otherwise.
        if (Account.is_guest == true)
        {
            if (Localizer.current_language_name == "Russian")
            {
                logout_button_text.text = "Войти";
            }
            else
            {
                logout_button_text.text = "Log In";
            }
        }
        else
        {
            if (Localizer.current_language_name == "Russian")
            {
                logout_button_text.text = "Выйти";
            }
            else
            {
                logout_button_text.text = "Log Out";
            }
        }
    }

    protected void setDeulTokenAmount(ObscuredInt new_amount)
    {
        deul_token_amount_text.text = new_amount.ToString();
    }

    protected void setPlayerLevel(ObscuredInt new_level)
    {
        player_level_text.text = new_level.ToString();
    }

    protected void setPlayerUsername(ObscuredString new_username)
    {
        // Only the exact name "Guest" is translated; any other username is shown as stored.
        if (Localizer.current_language_name == "Russian" && new_username == "Guest")
        {
            player_username_text.text = "Гость";
        }
        else
        {
            player_username_text.text = new_username;
        }
    }

    protected void setFlagImag()
    {
        if (Localizer.current_language_name == "Russian")
        {
            flag_image.sprite = Resources.Load<Sprite>("RussianFlag");
        }
        else
        {
            flag_image.sprite = Resources.Load<Sprite>("USEnglishFlag");
        }
    }



    /* BUTTON FUNCTIONS */
    private void logout_Button()
    {
        // A guest has no session to end, so the main menu's log-out screen opens at once; a
        // registered player must confirm first.
        if (Account.is_guest == true)
        {
            GetComponentInParent<NewMainMenuUI>().activateLogOutUI();
        }
        else
        {
            // Only the "US English" and "Russian" language names open the confirmation; with any
            // other name the click does nothing.
            if (Localizer.current_language_name == "US English")
            {
                UIManager.enableAreYouSureWindow(logoutAreYouSureYes, "Are you sure you want to logout?");
            }
            else if (Localizer.current_language_name == "Russian")
            {
                UIManager.enableAreYouSureWindow(logoutAreYouSureYes, "Выйти из учетной записи?");
            }
        }

    }

    /// <summary>
    /// Confirmation handler; PlayerDatabase.logout reports back through logoutCallback.
    /// </summary>
    public void logoutAreYouSureYes()
    {
        PlayerDatabase.logout(logoutCallback);
    }

    /// <summary>
    /// Account.logout and finishLogout run whatever errors holds; the returned actions are only
    /// written to the Unity log.
    /// </summary>
    public void logoutCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        if (errors.Length > 0)
        {
            ObscuredString displayed_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);
        }

        Account.logout();
        StartCoroutine(finishLogout());

        foreach (ObscuredString action in actions)
        {
            Debug.Log(action);
        }
    }

    /// <summary>
    /// Keeps the request UI up while account data reloads and HandleFinalSetup runs. Each step is
    /// waited on with WaitUntil, so the next one starts only after the previous flag is set, and
    /// the log-out screen opens last.
    /// </summary>
    public IEnumerator finishLogout()
    {
        PlayerDatabaseUtils.enableRequestUI("FinishLogout");

        StartCoroutine(Account.loadAllAccountData.callAsync());
        yield return new WaitUntil(() => Account.loading_is_complete);

        // StartCoroutine runs callAsync up to its first yield before returning, so
        // buildContentUnlocker has already been called when the wait begins.
        StartCoroutine(handleFinalSetup.callAsync());
        yield return new WaitUntil(() => handleFinalSetup.is_done);

        GetComponentInParent<NewMainMenuUI>().activateLogOutUI();
        PlayerDatabaseUtils.disableRequestUI("LogoutAPIs");
    }

    /// <summary>
    /// Static, so a single instance and its is_done flag are shared by every overlay and caller.
    /// </summary>
    public static HandleFinalSetup handleFinalSetup = new HandleFinalSetup();

    /// <summary>
    /// Async step that yields for one frame: progress goes from 0 to 1 around a single
    /// ContentUnlocker.buildContentUnlocker call, and is_done is set at the end.
    /// </summary>
    public class HandleFinalSetup : ALTARIOAsyncOperation
    {
        public override IEnumerator callAsync(params object[] arguments)
        {
            progress = 0;

            ContentUnlocker.buildContentUnlocker();
            yield return 0;

            progress = 1.0f;
            is_done = true;
        }
    }


}
