/*
 * Base for confirm dialogs that reuse the yes/no/close window held by NonStaticUIManager. Start
 * finds that manager, borrows its buttons and message text, and at once calls enableAreYouSureUI.
 * That call raises the raycast blocker and this object to the top, wires the buttons to the
 * virtual yes_Button, no_Button and close_Button handlers, and writes the message and captions.
 * Subclasses supply the handler bodies. The shared buttons keep every listener added until
 * removeAreYouSureListeners clears them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AreYouSureUI : MonoBehaviour, AreYouSureInterface 
{
    public NonStaticUIManager ui_manager;

    //UI Buttons
    public Button yes_button;
    public Button no_button;
    public Button close_button;

    public Text message_text;

    public ObscuredString message;
    public ObscuredString yes_button_string;
    public ObscuredString no_button_string;

    public virtual void Start()
    {
        ui_manager = FindObjectOfType<NonStaticUIManager>();

        // These assignments replace any references set in the Inspector, so the manager's fields
        // decide which buttons and text are used.
        yes_button = ui_manager.are_you_sure_yes_button;
        no_button = ui_manager.are_you_sure_no_button;
        close_button = ui_manager.are_you_sure_close_button;
        message_text = ui_manager.are_you_sure_message_text;

        enableAreYouSureUI();
    }

    public virtual void initializeListeners()
    {
        yes_button.onClick.AddListener(delegate { yes_Button(); });
        no_button.onClick.AddListener(delegate { no_Button(); });
        close_button.onClick.AddListener(delegate { close_Button(); });
    }

    public virtual void removeAreYouSureListeners()
    {
        // Each button is null-checked, so this can run before Start has filled the fields.
        if(yes_button != null)
        {
            yes_button.onClick.RemoveAllListeners();
        }
        if(no_button != null)
        {
            no_button.onClick.RemoveAllListeners();
        }
        if(close_button != null)
        {
            close_button.onClick.RemoveAllListeners();
        }
    }

    public virtual void enableAreYouSureUI()
    {
        // The blocker is moved last before this object is, so the dialog ends up drawn above the
        // blocker.
        ui_manager.raycast_blocker_ui.transform.SetAsLastSibling();
        ui_manager.raycast_blocker_ui.SetActive(true);

        transform.SetAsLastSibling();

        // Each call adds one more listener per button, so a second enable without removing
        // listeners makes one click run the handler twice.
        initializeListeners();

        message_text.text = message;

        ui_manager.are_you_sure_ui.GetComponentInChildren<Text>().text = message;

        yes_button.gameObject.GetComponentInChildren<Text>().text = yes_button_string;
        no_button.gameObject.GetComponentInChildren<Text>().text = no_button_string;
    }

    //These methods are overridden by their subclasses
    public virtual void yes_Button()
    {
    }

    public virtual void no_Button()
    {
    }

    public virtual void close_Button()
    {
    }
}
