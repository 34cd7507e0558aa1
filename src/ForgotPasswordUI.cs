/*
 * Requests a password reset e-mail for the username or address typed into one field and reports
 * the outcome. The button handler delegates to sendForgotPasswordEmail, which passes the
 * InputField's text to PlayerDatabase with the callback and then hides the panel at once. The
 * callback runs later and shows either the joined server errors or a confirmation in Russian or
 * English. enableErrorMessage lets other code show a message through the same shared message
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ForgotPasswordUI : MonoBehaviour
{
    public Text username_or_email_text;

    private void Awake()
    {
        SuperLogger.Log("ForgotPasswordUI Awake");
    }

    public void sendForgotPasswordEmail_Button()
    {
        sendForgotPasswordEmail();
    }

    /// <summary>
    /// Requests a password reset e-mail for the entered username or e-mail address.
    /// </summary>
    public void sendForgotPasswordEmail()
    {
        InputField username_or_email = username_or_email_text.transform.parent.GetComponent<InputField>();

        // The panel is hidden straight after the request is issued, so the reply message appears
        // with this panel already closed.
        PlayerDatabase.sendForgotPasswordEmail(username_or_email.text, sendForgotPasswordEmailCallback);

        ((GameObject)this.gameObject).SetActive(false);
    }

    public void sendForgotPasswordEmailCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        // A non-empty error array shows the joined error text and returns early; only an empty one
        // reaches the confirmation.
        if (errors.Length != 0)
        {
            ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(error_message_string);
            return;
        }
        else
        {
            ObscuredString action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);
            // The language check needs an exact match on "Russian"; any other value falls through
            // to English.
            if (Localizer.current_language_name == "Russian")
            {
                UIManager.enableMessageWindow("На вашу электронную почту было выслано письмо со ссылкой на сброс пароля.");
            }
            else
            {
                UIManager.enableMessageWindow("We have sent you an e-mail for resetting your password.");
            }
        }
    }

    public void returnToLoginUI_Button()
    {
        ((GameObject)this.gameObject).SetActive(false);
    }

    public void enableErrorMessage(ObscuredString error_message_string)
    {
        UIManager.enableMessageWindow(error_message_string);
    }
}
