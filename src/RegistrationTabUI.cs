/*
 * Collects registration details, turns on the request indicator and asks PlayerDatabase to create
 * the account. On failure the callback hides the indicator and shows the joined errors. On success
 * it sets the sibling LoginTabUI's just_created_account flag and logs in through LoginUI with the
 * username and password returned in the creation data. That first login then saves account data
 * instead of fetching it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegistrationTabUI : MonoBehaviour
{

    [SerializeField] private GameObject raycast_block;

    protected MainMenuUIManager main_menu_ui_manager;
    protected NonStaticUIManager ui_manager;
    public Text first_name_text;
    public Text last_name_text;
    public Text username_text;
    public Text email_text;
    public Text password_text;
    public Text error_text;

    private void Start()
    {
        SuperLogger.Log("RegistrationTabUI Awake");
    }
    
    public void submit_Button()
    {
        InputField first_name = first_name_text.transform.parent.GetComponent<InputField>();
        InputField last_name = last_name_text.transform.parent.GetComponent<InputField>();
        InputField username = username_text.transform.parent.GetComponent<InputField>();
        InputField email = email_text.transform.parent.GetComponent<InputField>();
        InputField password = password_text.transform.parent.GetComponent<InputField>();
        // Only the error branch of the callback turns this indicator off.
        PlayerDatabaseUtils.enableRequestUI("CreateAccount");
        PlayerDatabase.createAccount(first_name.text, last_name.text, username.text, email.text, password.text, createAccountCallback);
        // Cleared once the request holds the values; the later login uses the password returned in
        // create_account_data.
        password.text = string.Empty;
        password_text.text = string.Empty;
    }


    public void createAccountCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, CodeStage.AntiCheat.ObscuredTypes.ObscuredString[] actions, CreateAccountAPI.CreateAccountData create_account_data)
    {
        if (errors.Length != 0)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            PlayerDatabaseUtils.disableRequestUI("CreateAccount");
            UIManager.enableMessageWindow(error_message_string);
        }
        else
        {
            // The flag must be set before login is called, because loginCallback reads it to pick
            // the save path.
            GetComponentInParent<LoginUI>().login_tab.GetComponent<LoginTabUI>().just_created_account = true;
            GetComponentInParent<LoginUI>().login(create_account_data.username, create_account_data.password); 
        }

        // The server's action strings are logged on both branches.
        foreach (CodeStage.AntiCheat.ObscuredTypes.ObscuredString action in actions)
        {
            Debug.Log(action);
        }
    }    
}
