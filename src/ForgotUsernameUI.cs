/*
 * Requests an e-mail reminder of the username for an entered address and shows the result. Unlike
 * the password variant, sendForgottenUsernameViaEmail leaves the panel open; only its button
 * handler hides the panel after sending, so direct callers keep it visible. The callback shows the
 * joined errors when any are returned, otherwise a confirmation in Russian or English depending on
 * Localizer.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ForgotUsernameUI : MonoBehaviour
{
    public Text email_text;

    private void Awake()
    {
        SuperLogger.Log("ForgotUsernameUI Awake");
    }

    public void sendForgottenUsernameViaEmail()
    {
        // The address comes from the InputField that owns the referenced Text, not from the Text
        // itself.
        InputField email = email_text.transform.parent.GetComponent<InputField>();

        PlayerDatabase.sendForgotUsernameEmail(email.text, sendForgotUsernameEmailCallback);
    }

    public void sendForgotUsernameEmailCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        // Errors are joined into one message and shown, and the method returns without the
        // confirmation.
        if (errors.Length != 0)
        {
            ObscuredString error_message_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);           
            UIManager.enableMessageWindow(error_message_string);
            return;
        }
        else
        {
            ObscuredString action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);
            if(Localizer.current_language_name == "Russian")
            {
                UIManager.enableMessageWindow("Ваш псевдоним был выслан на вашу электронную почту.");
            }
            else
            {
                UIManager.enableMessageWindow("We have sent you an e-mail regarding your username.");
            }

        }
    }

    public void sendForgottenUsernameViaEmail_Button()
    {
        // The request goes out first; the reply is shown later through the callback after the
        // panel is already hidden.
        sendForgottenUsernameViaEmail();
        ((GameObject)this.gameObject).SetActive(false);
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
