/*
 * Drives a persistent confirm window whose close, yes and no buttons are found by child name in
 * Awake. Callers set the message with setTextField, which also picks the panel's horizontal fit
 * from the text length. They optionally relabel the buttons, then attach callbacks with one of the
 * setButtonListeners overloads. Every button's first listener is defaultClose_Button, which
 * restores the default texts and hides the window. Listeners pile up across uses until
 * removeAllListeners is called.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AreYouSureWindowUI : MonoBehaviour
{
    [SerializeField]
    private ContentSizeFitter panel_size_fitter;

    //Object names
    protected const string CLOSE_BUTTON_OBJECT_NAME = "CloseButton";
    protected const string YES_BUTTON_OBJECT_NAME = "YesButton";
    protected const string NO_BUTTON_OBJECT_NAME = "NoButton";

    //Text fields
    protected Text message_text;
    /// <summary>
    /// Compared against the character count of the message; at or above it the panel stops fitting
    /// its width to the text.
    /// </summary>
    protected ObscuredFloat text_characters_length_limit = 50.0f;//How long the text needs to be before we make the horizontalFit a wrap thing

    protected Button close_button;
    protected Button yes_button;
    protected Button no_button;

    private void Awake()
    {
        SuperLogger.Log("AreYouSureWindowUI Awake");
        DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
        // Takes the first Text under this object, so the message Text must come before any button
        // caption Text in the hierarchy.
        message_text = GetComponentInChildren<Text>();
        message_text.text = "Are you sure?";

        GameObject found_object;
        found_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, CLOSE_BUTTON_OBJECT_NAME);
        SuperLogger.Log("After finding close button object for AreYouSureWindowUI");
        close_button = found_object.GetComponent<Button>();

        found_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, YES_BUTTON_OBJECT_NAME);
        SuperLogger.Log("After finding yes button object for AreYouSureWindowUI");
        yes_button = found_object.GetComponent<Button>();

        found_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, NO_BUTTON_OBJECT_NAME);
        SuperLogger.Log("After finding no button object for AreYouSureWindowUI");
        no_button = found_object.GetComponent<Button>();
    }

    public void setTextField(ObscuredString message_string)
    {
        message_text.text = message_string;

        // With the limit at 50, a 30-character message sizes the panel to the text's preferred
        // width. A 70-character message fixes the text width at 1600 (200 × 8) and leaves the
        // panel width unconstrained, so the text wraps.
        if(message_text.text.Length < text_characters_length_limit)
        {
            panel_size_fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            message_text.GetComponent<RectTransform>().sizeDelta = new Vector2(200.0f * 8.0f, message_text.GetComponent<RectTransform>().sizeDelta.y);
            panel_size_fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        }
    }

    public void changeButtonsText(ObscuredString new_yes_text, ObscuredString new_no_text)
    {
        yes_button.GetComponentInChildren<Text>().text = new_yes_text;
        no_button.GetComponentInChildren<Text>().text = new_no_text;
    }

    public void resetButtonTextValues()
    {
        yes_button.GetComponentInChildren<Text>().text = "Yes";
        no_button.GetComponentInChildren<Text>().text = "No";
    }

    /// <summary>
    /// Clears every listener, including the defaultClose_Button ones added by setButtonListeners.
    /// </summary>
    public void removeAllListeners()
    {
        close_button.onClick.RemoveAllListeners();
        yes_button.onClick.RemoveAllListeners();
        no_button.onClick.RemoveAllListeners();
    }

    public void setButtonListeners(UIManager.ButtonCallbackDelegate yes_call_back)
    {
        // The close listener is added before the callback, so one click first resets and hides the
        // window and then runs the callback. No overload passes a no or close callback that is not
        // given, and each overload adds to existing listeners rather than replacing them.
        yes_button.onClick.AddListener(delegate { defaultClose_Button(); });
        yes_button.onClick.AddListener(delegate { yes_call_back(); });

        no_button.onClick.AddListener(delegate { defaultClose_Button(); });

        close_button.onClick.AddListener(delegate { defaultClose_Button(); });
    }

    public void setButtonListeners(UIManager.ButtonCallbackDelegate yes_call_back, UIManager.ButtonCallbackDelegate no_call_back)
    {
        yes_button.onClick.AddListener(delegate { defaultClose_Button(); });
        yes_button.onClick.AddListener(delegate { yes_call_back(); });

        no_button.onClick.AddListener(delegate { defaultClose_Button(); });
        no_button.onClick.AddListener(delegate { no_call_back(); });

        close_button.onClick.AddListener(delegate { defaultClose_Button(); });
    }

    public void setButtonListeners(UIManager.ButtonCallbackDelegate yes_call_back, UIManager.ButtonCallbackDelegate no_call_back, UIManager.ButtonCallbackDelegate close_call_back)
    {
        yes_button.onClick.AddListener(delegate { defaultClose_Button(); });
        yes_button.onClick.AddListener(delegate { yes_call_back(); });

        no_button.onClick.AddListener(delegate { defaultClose_Button(); });
        no_button.onClick.AddListener(delegate { no_call_back(); });

        close_button.onClick.AddListener(delegate { defaultClose_Button(); });
        close_button.onClick.AddListener(delegate { close_call_back(); });
    }

    // Closes Are You Sure Window
    public void defaultClose_Button()
    {
        // Restoring the default captions and message here means the next use starts from "Yes",
        // "No" and "Are you sure?" unless the caller changes them again.
        resetButtonTextValues();
        message_text.text = "Are you sure?";

        gameObject.SetActive(false);
    }
}
