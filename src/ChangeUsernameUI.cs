/*
 * Sends a username change request built from the old username, new username and password fields,
 * then reports the server's reply in the shared message window. The submit path hides the panel
 * and clears the password right after the request is sent, before any reply arrives. The callback
 * reads the two username fields again to build its success text, so they must still hold the
 * submitted values when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChangeUsernameUI : MonoBehaviour
{
    public Text old_username_text;
    public Text new_username_text;
    public Text password_text;

    private void Awake()
    {
        SuperLogger.Log("ChangeUsernameUI Awake");
    }

    public void submit_Button()
    {
        changeUsername();
    }

    public void close_Button()
    {
        this.gameObject.SetActive(false);
    }

    public void changeUsername()
    {
        // The referenced Text is the InputField's child, so the InputField is reached through the
        // parent; its text property holds the full entered value, while the child Text shows only
        // what is displayed.
        InputField old_username = old_username_text.transform.parent.GetComponent<InputField>();
        InputField new_username = new_username_text.transform.parent.GetComponent<InputField>();
        InputField password = password_text.transform.parent.GetComponent<InputField>();

        PlayerDatabase.changeUsername(old_username.text, new_username.text, password.text, changeUsernameCallback);

        this.gameObject.SetActive(false);
        // Both the InputField and its display Text are cleared, so the password is gone when the
        // panel is opened again.
        password.text = string.Empty;
        password_text.text = string.Empty;
    }

    public void changeUsernameCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        InputField old_username = old_username_text.transform.parent.GetComponent<InputField>();
        InputField new_username = new_username_text.transform.parent.GetComponent<InputField>();

        // Any returned error is joined into one message and shown; only an empty error array leads
        // to the success text.
        if (errors.Length != 0)
        {
            ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(error_message_string);
        }
        else
        {
            ObscuredString action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);
            // Only an exact match on "Russian" selects the Russian text; every other language gets
            // English.
            if (Localizer.current_language_name == "Russian")
            {
                UIManager.enableMessageWindow("Вы изменили свой псевдоним с " + old_username.text + " на " + new_username.text);
            }
            else
            {
                UIManager.enableMessageWindow("Success! You have changed your username from " + old_username.text + " to " + new_username.text);
            }
        }
    }

    public void returnToLoginUI_Button()
    {
        this.gameObject.SetActive(false);
    }
}
