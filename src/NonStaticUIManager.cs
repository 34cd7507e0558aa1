/*
 * Builds and switches the main menu's modal panels: an error message window, an are-you-sure
 * dialog and a full-screen raycast blocker. All three are made from prefabs in Awake and start
 * hidden. enableUIElement keeps one main panel open at a time and puts the blocker just behind it.
 * The confirmation and error overlays are raised over whatever is showing. The static is_ui_active
 * flag records whether a panel was last opened or closed, for other code to read. Each frame it
 * also updates the loot crate notification.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

#endregion

public class NonStaticUIManager : MonoBehaviour
{
    #region Constants
    private const string ARE_YOU_SURE_UI_YES_BUTTON_GAME_OBJECT_NAME = "YesButton";
    private const string ARE_YOU_SURE_UI_NO_BUTTON_GAME_OBJECT_NAME = "NoButton";
    private const string ARE_YOU_SURE_UI_CLOSE_BUTTON_GAME_OBJECT_NAME = "CloseButton";
    private const string ARE_YOU_SURE_UI_MESSAGE_TEXT_GAME_OBJECT_NAME = "MessageText";
    #endregion

    #region Non-static Variables

    protected LootCrateUI loot_box_ui;
    /// <summary>
    /// The panel last opened through enableUIElement. It is closed when another panel is opened
    /// that way, and is still referenced after it is hidden.
    /// </summary>
    protected GameObject currently_active_ui;
    #endregion

    #region Public Variables
    #region Non-Static

    [HideInInspector]
    public Button are_you_sure_yes_button;
    [HideInInspector]
    public Button are_you_sure_no_button;
    [HideInInspector]
    public Button are_you_sure_close_button;
    [HideInInspector]
    public Text are_you_sure_message_text;

    [HideInInspector]
    public GameObject error_message_ui;
    [HideInInspector]
    public GameObject are_you_sure_ui;
    [HideInInspector]
    public GameObject raycast_blocker_ui;

    public AccountInfoOverlayUI account_info_overlay_ui;
    public GameObject error_message_ui_prefab;
    public GameObject are_you_sure_ui_prefab;
    public GameObject raycast_blocker_ui_prefab;

    public GameObject loot_box_ui_object;
    public GameObject loot_crate_notification_ui_object;
    #endregion

    #region Static
    /// <summary>
    /// Static and shared by every instance. Set true by each enable method and false by any
    /// disableUIElement call.
    /// </summary>
    public static ObscuredBool is_ui_active;
    #endregion
    #endregion

    #region Function Descriptions

    private void Awake()
    {
        SuperLogger.Log("NonStaticUIManager Awake");
        // The error window is not parented to this object, so it stays outside the menu's
        // hierarchy.
        error_message_ui = instantiateUIElement(error_message_ui_prefab, false);
        are_you_sure_ui = instantiateUIElement(are_you_sure_ui_prefab, true);
        raycast_blocker_ui = instantiateUIElement(raycast_blocker_ui_prefab, true);
        // The dialog's parts are found by child name; a missing child leaves the matching field
        // null.
        are_you_sure_yes_button = getButton(are_you_sure_ui, ARE_YOU_SURE_UI_YES_BUTTON_GAME_OBJECT_NAME);
        are_you_sure_no_button = getButton(are_you_sure_ui, ARE_YOU_SURE_UI_NO_BUTTON_GAME_OBJECT_NAME);
        are_you_sure_close_button = getButton(are_you_sure_ui, ARE_YOU_SURE_UI_CLOSE_BUTTON_GAME_OBJECT_NAME);
        are_you_sure_message_text = getText(are_you_sure_ui, ARE_YOU_SURE_UI_MESSAGE_TEXT_GAME_OBJECT_NAME);      
    }

    void Start()
    {
        SuperLogger.Log("NonStaticUIManager Start");
        loot_box_ui = GetComponentInChildren<LootCrateUI>();
        is_ui_active = false;
    }

    void Update ()
    {
        // With no crates the notification image is drawn at alpha 104 of 255, about 40%. Otherwise
        // it is fully opaque.
        if ((int)Account.loot_crates < 1)
        {
            loot_crate_notification_ui_object.GetComponent<Image>().color = new Color32(255, 255, 255, 104);
        }
        else
        {
            loot_crate_notification_ui_object.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        loot_crate_notification_ui_object.GetComponentInChildren<Text>().text = Account.loot_crates.ToString();
    }

    /// <summary>
    /// Returns null when no descendant, or the object itself, has the given name. Also null when
    /// the found object has no Button.
    /// </summary>
    protected Button getButton(GameObject ui_element, ObscuredString game_object_name)
    {
        GameObject button_object = GameManager.findGameObjectInChildrenAndSelf(ui_element, game_object_name);
        if(button_object == null)
        {
            return null;
        }
        return button_object.GetComponent<Button>();
    }

    protected Text getText(GameObject ui_element, ObscuredString game_object_name)
    {
        GameObject text_object = GameManager.findGameObjectInChildrenAndSelf(ui_element, game_object_name);
        if (text_object == null)
        {
            return null;
        }
        return text_object.GetComponent<Text>();
    }

    /// <summary>
    /// Instances are hidden before being returned. Parented elements keep their local layout
    /// because SetParent is called with worldPositionStays false.
    /// </summary>
    public GameObject instantiateUIElement(GameObject ui_element_prefab, ObscuredBool is_part_of_main_menu)
    {
        GameObject ui_element = Instantiate(ui_element_prefab) as GameObject;
        if (is_part_of_main_menu)
        {
            ui_element.transform.SetParent(transform, false); //Instantiates ui panel as child of the target.  Use SetParent.
        }
        disableUIElement(ui_element);

        return ui_element;
    }

    public void enableUIElement(GameObject ui_element)
    {
        // Closing the previous panel also clears is_ui_active and hides the blocker, which the
        // lines below turn back on.
        if(currently_active_ui != null)
        {
            disableUIElement(currently_active_ui);
        }

        ui_element.SetActive(true);
        currently_active_ui = ui_element;
        is_ui_active = true;

        //Various Overlay UI elements will not be blocked without this code
        raycast_blocker_ui.transform.SetAsLastSibling();
        currently_active_ui.transform.SetAsLastSibling();
        raycast_blocker_ui.SetActive(true);
    }

    /// <summary>
    /// Does not change currently_active_ui, so the dialog is stacked over the open panel instead of
    /// replacing it.
    /// </summary>
    public void enableAreYouSureUIElement()
    {
        raycast_blocker_ui.transform.SetAsLastSibling();
        raycast_blocker_ui.SetActive(true);
        are_you_sure_ui.transform.SetAsLastSibling();
        are_you_sure_ui.SetActive(true);
        is_ui_active = true;
    }

    /// <summary>
    /// Also hides the shared blocker and clears is_ui_active, whichever panel is closed.
    /// </summary>
    public void disableUIElement(GameObject ui_element)
    {
        ui_element.SetActive(false);
        is_ui_active = false;

        //This is to avoid Missing References upon game start
        if (raycast_blocker_ui != null)
        {
            raycast_blocker_ui.SetActive(false);
        }
    }

    public void enableErrorMessageUIElement(ObscuredString error_message)
    {
        raycast_blocker_ui.transform.SetAsLastSibling();
        raycast_blocker_ui.SetActive(true);
        error_message_ui.transform.SetAsLastSibling();
        error_message_ui.SetActive(true);
        // The message is passed to the ErrorMessageUI found under the error window.
        error_message_ui.GetComponentInChildren<ErrorMessageUI>().enableErrorMessageUI(error_message);
        is_ui_active = true;
    }

    public GameObject returnCurrentActiveUIElement()
    {
        return currently_active_ui;
    }

    public void universalCloseButton()
    {
        // Closes the parent of the currently selected UI object, so the close button must be a
        // direct child of the panel it closes.
        GameObject target_panel_to_close = EventSystem.current.currentSelectedGameObject.gameObject.transform.parent.gameObject;

        disableUIElement(target_panel_to_close);
    }

    public void updateAccountRelatedUI()
    {
        // Requires a MainMenuUIManager on the same GameObject.
        GetComponent<MainMenuUIManager>().updateAccountRelatedUI(); //To trigger updates in UI
    }

    private void enableAugmentSelections()
    {
        AugmentSelectionUI[] augment_selection_uis = GetComponentsInChildren<AugmentSelectionUI>();
        for (int i = 0; i < augment_selection_uis.Length; i++)
        {
            augment_selection_uis[i].enabled = true;
        }
    }

    public void crates_Button()
    {
        // The loot box panel opens only when the account holds at least one crate.
        if ((int)Account.loot_crates < 1)
        {
            return;
        }
        loot_box_ui_object.SetActive(true);
    }
    #endregion
}
