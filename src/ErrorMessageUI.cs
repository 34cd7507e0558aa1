/*
 * Shows an error message in a panel whose close button, by default, hides the panel's parent
 * through NonStaticUIManager. Awake turns canvas sorting override off, and Start finds the
 * manager, adds the default close listener and turns the override back on. Each OnGUI call
 * re-picks the panel's horizontal fit from the current text length. enableErrorMessageUI only sets
 * the text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ErrorMessageUI : MonoBehaviour 
{
    [SerializeField]
    private ContentSizeFitter panel_size_fitter;

    protected NonStaticUIManager ui_manager;//only the UI knows about the UIManager

    public Text error_message_text;

    public Button close_button;

    private ObscuredBool got_new_message;
    [SerializeField]
    private ObscuredFloat text_characters_length_limit = 60.0f;//How long the text needs to be before we make the horizontalFit a wrap thing

    private void Awake()
    {
        // Both Canvas components must exist for the sorting override to be switched; otherwise
        // neither is touched, here or in Start.
        if(close_button.GetComponent<Canvas>() && error_message_text.GetComponent<Canvas>())
        {
            close_button.GetComponent<Canvas>().overrideSorting = false;
            error_message_text.GetComponent<Canvas>().overrideSorting = false;//Override sorting
        }
    }

    private void Start()
    {
        ui_manager = FindObjectOfType<NonStaticUIManager>();//get and Cache the UIManager here
        initializeListeners();

        if (close_button.GetComponent<Canvas>() && error_message_text.GetComponent<Canvas>())
        {
            close_button.GetComponent<Canvas>().overrideSorting = true;
            error_message_text.GetComponent<Canvas>().overrideSorting = true;//Override sorting
        }
    }

    private void OnGUI()
    {
        // With the limit at 60, a 40-character message keeps preferred width. A 90-character
        // message sets the text width to 1800 (200 × 9) and lets it wrap in an unconstrained
        // panel.
        if (error_message_text.text.Length < text_characters_length_limit)
        {
            panel_size_fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            error_message_text.GetComponent<RectTransform>().sizeDelta = new Vector2(200.0f * 9.0f, error_message_text.GetComponent<RectTransform>().sizeDelta.y);
            panel_size_fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        }
    }

    /// <summary>
    /// Runs from Start; calling it again adds a second close listener.
    /// </summary>
    public void initializeListeners()
    {
        addListenerToCloseButton(close_Button);
    }

    /// <summary>
    /// This also removes the default close_Button listener, so a caller must add its own to keep
    /// the button working.
    /// </summary>
    public void removeAllListeners()
    {
        close_button.onClick.RemoveAllListeners();
    }

    public void addListenerToCloseButton(CloseButtonCallbackDelegate call_back)
    {
        close_button.onClick.AddListener(delegate { call_back(); });
    }

    public void enableErrorMessageUI(ObscuredString error_message)
    {
        error_message_text.text = error_message;
    }

    //This closes error_message_ui
    //Called by default unless another function is called to override it
    public void close_Button()
    {
        // Disables the parent rather than this object, so the whole error panel container is
        // hidden.
        ui_manager.disableUIElement(transform.parent.gameObject);
    }

    public delegate void CloseButtonCallbackDelegate();
}
