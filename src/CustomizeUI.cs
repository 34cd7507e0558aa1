/*
 * Drives a customization screen where the player previews and then saves a character, weapon,
 * fashion item and bullet trail, with a skills panel alongside. Awake finds child objects by name
 * and wires the buttons. Enabling the object builds a preview character from the account's current
 * inventory and shows a summary layout; disabling it destroys the preview. A category button
 * rebuilds one icon grid through setUI, and clicking an icon calls onIconSelectionButton, which
 * stores the choice in currently_selected_content_item, rewrites the eight description text fields
 * and rebuilds the preview. Reset puts the preview back to the account's items, and save-and-close
 * writes a changed selection to the inventory, starts an account save and returns to the summary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A MonoBehaviour on the customize screen root. Most references are found by name in Awake, but
/// the two public GameObjects are assigned from outside and used directly by openUI, closeUI and
/// instantiateCharacter.
/// </summary>
public class CustomizeUI : MonoBehaviour
{
    private const float SCALE_CONTROL = 1.0f;

    /// <summary>
    /// Names of the eight child objects whose Text components hold the description lines. Every
    /// layout below puts a label in an odd-numbered field and its value in the next even one, e.g.
    /// field 1 "Name:" and field 2 the item's translated name.
    /// </summary>
    private const string DESCRIPTION_TEXT_FIELD_1 = "DescriptionTextField1";
    private const string DESCRIPTION_TEXT_FIELD_2 = "DescriptionTextField2";
    private const string DESCRIPTION_TEXT_FIELD_3 = "DescriptionTextField3";
    private const string DESCRIPTION_TEXT_FIELD_4 = "DescriptionTextField4";
    private const string DESCRIPTION_TEXT_FIELD_5 = "DescriptionTextField5";
    private const string DESCRIPTION_TEXT_FIELD_6 = "DescriptionTextField6";
    private const string DESCRIPTION_TEXT_FIELD_7 = "DescriptionTextField7";
    private const string DESCRIPTION_TEXT_FIELD_8 = "DescriptionTextField8";

    // Object Names of Panels.
    private const string CUSTOMIZE_PANEL_OBJECT_NAME = "ButtonsLayout";
    /// <summary>
    /// Panel object names, resolved once in Awake through
    /// GameManager.findGameObjectInChildrenAndSelf, so renaming one of these children in the scene
    /// also means changing the matching string here.
    /// </summary>
    private const string BULLET_TRAIL_SELECT_PANEL_OBJECT_NAME = "BulletTrailIconSelectPanel";
    private const string CHARACTER_SELECT_PANEL_OBJECT_NAME = "CharacterIconSelectPanel";
    private const string FASHION_ITEM_SELECT_PANEL_OBJECT_NAME = "FashionItemIconSelectPanel";
    private const string SKILLS_PANEL_OBJECT_NAME = "SkillsPanel";
    private const string WEAPON_SELECT_PANEL_OBJECT_NAME = "WeaponIconSelectPanel";

    // Object Names of Panel Icon Parents.
    private const string BULLET_TRAIL_ICON_PARENT_OBJECT = "BulletTrailSelectionDisplay";
    /// <summary>
    /// Containers that setUI parents new icon objects under; the skills panel has no entry here
    /// because it shows no icons.
    /// </summary>
    private const string CHARACTER_ICON_PARENT_OBJECT = "CharacterSelectionDisplay";
    private const string FASHION_ITEM_ICON_PARENT_OBJECT = "FashionItemSelectionDisplay";
    private const string WEAPON_ICON_PARENT_OBJECT = "WeaponSelectionDisplay";

    // Object Names of Buttons.
    private const string BULLET_TRAIL_BUTTON_OBJECT_NAME = "BulletTrailButton";
    /// <summary>
    /// Awake takes the first Button found on each named object or beneath it.
    /// </summary>
    private const string CHARACTER_BUTTON_OBJECT_NAME = "CharacterButton";
    private const string FASHION_ITEM_BUTTON_OBJECT_NAME = "FashionItemButton";
    private const string SKILLS_BUTTON_OBJECT_NAME = "SkillsButton";
    private const string WEAPON_BUTTON_OBJECT_NAME = "WeaponButton";

    /// <summary>
    /// Reset and save-and-close are hidden while the summary layout is shown and reappear once a
    /// category panel is open.
    /// </summary>
    private const string CLOSE_BUTTON = "CloseButton";
    private const string RESET_BUTTON = "ResetButton";
    private const string SAVE_AND_CLOSE_BUTTON = "SaveAndCloseButton";

    // Prefabs.
    protected GameObject icon_select_object_prefab;

    // Character
    protected GameObject character_object;

    // Panels.
    protected GameObject customize_select_panel_object;
    /// <summary>
    /// hideAllButtonPanels turns all six of these off before setUI or setUIToDefaultLayout turns
    /// one back on.
    /// </summary>
    protected GameObject bullet_trail_panel_object;
    protected GameObject character_select_panel_object;
    protected GameObject fashion_item_panel_object;
    protected GameObject skills_panel_object;
    protected GameObject weapon_select_panel_object;

    // Icon Parents.
    protected GameObject bullet_trail_icon_parent_object;
    protected GameObject character_icon_parent_object;
    protected GameObject fashion_item_icon_parent_object;
    protected GameObject weapon_icon_parent_object;

    // Text Fields.
    protected Text description_text_field_1;
    /// <summary>
    /// Written all at once by setDescriptionFields, or one at a time by number through
    /// changeTextValue.
    /// </summary>
    protected Text description_text_field_2;
    protected Text description_text_field_3;
    protected Text description_text_field_4;
    protected Text description_text_field_5;
    protected Text description_text_field_6;
    protected Text description_text_field_7;
    protected Text description_text_field_8;

    // Buttons
	protected Button bullet_trail_button;
	/// <summary>
	/// Kept so Awake can attach click listeners and so reset and save-and-close can be shown or
	/// hidden by layout.
	/// </summary>
	protected Button character_button;
	protected Button fashion_item_button;
	protected Button skills_button;
	protected Button weapon_button;
    protected Button close_button;
    protected Button reset_button;
    protected Button save_and_close_button;

    // Content Item
    protected ContentItem currently_selected_content_item;
    
    // Misc.
    protected ObscuredString current_save_request_name;

	//==============================================================
	// UI Variables
	//==============================================================
	public GameObject customize_ui_prefab_displayer_object;

	//==============================================================
	// Character Holder
	//==============================================================
	public GameObject character_holder;

    //==============================================================
    // MONOBEHAVIOR CALLBACK METHODS
    //==============================================================
    void Awake()
    {
        // Every icon in the selection grids is a clone of this Resources prefab and must carry an
        // IconSelectionObjectUI component, because setUI calls setContentItem on it right after
        // instantiating.
        icon_select_object_prefab = Resources.Load<GameObject>("IconSelectionUI");

        // Text Fields.
        description_text_field_1 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_1).GetComponentInChildren<Text>();
        description_text_field_2 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_2).GetComponentInChildren<Text>();
        description_text_field_3 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_3).GetComponentInChildren<Text>();
        description_text_field_4 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_4).GetComponentInChildren<Text>();
        description_text_field_5 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_5).GetComponentInChildren<Text>();

        description_text_field_6 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_6).GetComponentInChildren<Text>();
        description_text_field_7 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_7).GetComponentInChildren<Text>();
        description_text_field_8 = GameManager.findGameObjectInChildrenAndSelf(gameObject, DESCRIPTION_TEXT_FIELD_8).GetComponentInChildren<Text>();

		// Buttons.
		bullet_trail_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, BULLET_TRAIL_BUTTON_OBJECT_NAME).GetComponentInChildren<Button>();
		character_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, CHARACTER_BUTTON_OBJECT_NAME).GetComponentInChildren<Button>();
		fashion_item_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, FASHION_ITEM_BUTTON_OBJECT_NAME).GetComponentInChildren<Button>();
		skills_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, SKILLS_BUTTON_OBJECT_NAME).GetComponentInChildren<Button>();
		weapon_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, WEAPON_BUTTON_OBJECT_NAME).GetComponentInChildren<Button>();
        close_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, CLOSE_BUTTON).GetComponentInChildren<Button>();
        reset_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, RESET_BUTTON).GetComponentInChildren<Button>();
        save_and_close_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, SAVE_AND_CLOSE_BUTTON).GetComponentInChildren<Button>();

		// This is the key to setting the UI for each button pressed.  Refer to setUI method.
		bullet_trail_button.onClick.AddListener(() => { panel_Button(ContentItem.InventoryEnumType.BulletTrail); });
		character_button.onClick.AddListener(() => { panel_Button(ContentItem.InventoryEnumType.Character); });
		fashion_item_button.onClick.AddListener(() => { panel_Button(ContentItem.InventoryEnumType.FashionItem); });
		skills_button.onClick.AddListener(() => { panel_Button(ContentItem.InventoryEnumType.Skill); });
		weapon_button.onClick.AddListener(() => { panel_Button(ContentItem.InventoryEnumType.Weapon); });
        close_button.onClick.AddListener(() => { close_Button(); });
        reset_button.onClick.AddListener(() => { reset_Button(); });
        save_and_close_button.onClick.AddListener(() => { saveAndClose_Button(); });

        // Panels.
		customize_select_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, CUSTOMIZE_PANEL_OBJECT_NAME);
		bullet_trail_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, BULLET_TRAIL_SELECT_PANEL_OBJECT_NAME);
		character_select_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, CHARACTER_SELECT_PANEL_OBJECT_NAME);
		fashion_item_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, FASHION_ITEM_SELECT_PANEL_OBJECT_NAME);
		skills_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, SKILLS_PANEL_OBJECT_NAME);
		weapon_select_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, WEAPON_SELECT_PANEL_OBJECT_NAME);

        // Icon Parents.
		bullet_trail_icon_parent_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, BULLET_TRAIL_ICON_PARENT_OBJECT);
		character_icon_parent_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, CHARACTER_ICON_PARENT_OBJECT);
		fashion_item_icon_parent_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, FASHION_ITEM_ICON_PARENT_OBJECT);
		weapon_icon_parent_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, WEAPON_ICON_PARENT_OBJECT);

        // Set the UI to the initial display.
        setUIToDefaultLayout();
    }

	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Unity calls this after Awake on first activation and again on every reactivation, so the
    /// preview and summary are rebuilt from the current inventory each time the screen opens. On
    /// the first opening the summary is laid out twice, once by Awake and once here.
    /// </summary>
    void OnEnable()
    {
        openUI();
    }

    /// <summary>
    /// Runs whenever this object or an ancestor is deactivated, including through close_Button, so
    /// the preview is torn down on every way out of the screen.
    /// </summary>
    void OnDisable()
    {
        closeUI();
    }

    //==============================================================
    // HELPER METHODS
    //==============================================================
    private void openUI()
    {
        // Clearing the selection first keeps a choice left from an earlier visit from being reset
        // or saved on this one.
        currently_selected_content_item = null;
        customize_ui_prefab_displayer_object.SetActive(true);

        setCharacterDisplayToAccount();

        setUIToDefaultLayout();
    }

    /// <summary>
    /// Mirrors openUI in reverse: hides the displayer, then destroys the preview instance.
    /// </summary>
    private void closeUI()
    {
        customize_ui_prefab_displayer_object.SetActive(false);
        destroyCharacterDisplay();
    }

	// Hide all button panels, child or not.
	private void hideAllButtonPanels()
	{
        // Icons are collected while their panel is still active, because GetComponentsInChildren
        // without includeInactive skips inactive objects. Destroy is deferred to the end of the
        // frame, so the old icons still exist while setUI adds new ones in that same frame.
        IconSelectionObjectUI[] children_icon_select_object_uis = GetComponentsInChildren<IconSelectionObjectUI>();

        foreach (IconSelectionObjectUI child_icon_select_object_ui in children_icon_select_object_uis)
        {
            Destroy(child_icon_select_object_ui.gameObject);
        }

        // The summary button layout is included, so opening any category panel also hides the
        // summary.
        customize_select_panel_object.SetActive(false);
		bullet_trail_panel_object.SetActive(false);
		character_select_panel_object.SetActive(false);
		fashion_item_panel_object.SetActive(false);
		skills_panel_object.SetActive(false);
		weapon_select_panel_object.SetActive(false);
	}

    //==============================================================
    // UI METHODS
    //==============================================================
    private void activateResetAndSaveAndCloseButtons()
    {
        // Called at the end of setUI once a category is on screen.
        reset_button.gameObject.SetActive(true);
        save_and_close_button.gameObject.SetActive(true);
    }

    /// <summary>
    /// The summary layout uses this, since it has no selection to reset or save.
    /// </summary>
    private void deactivateResetAndSaveAndCloseButtons()
    {
        reset_button.gameObject.SetActive(false);
        save_and_close_button.gameObject.SetActive(false);
    }

    public void setDescriptionFields(ObscuredString field1 = null,
                                     ObscuredString field2 = null,
                                     ObscuredString field3 = null,
                                     ObscuredString field4 = null,
                                     ObscuredString field5 = null,
                                     ObscuredString field6 = null,
                                     ObscuredString field7 = null,
                                     ObscuredString field8 = null)
    {
        description_text_field_1.text = field1;
        description_text_field_2.text = field2;
        description_text_field_3.text = field3;
        description_text_field_4.text = field4;
        description_text_field_5.text = field5;
        description_text_field_6.text = field6;
        description_text_field_7.text = field7;
        description_text_field_8.text = field8;
    }

    /// <summary>
    /// Fills the summary: odd fields get fixed labels, even fields the four item names. Only an
    /// exact match of Localizer.current_language_name with "Russian" picks the Russian labels;
    /// every other language value gets the English ones.
    /// </summary>
    private void setDescriptionFieldsForDefaultLayout(
        ObscuredString character_name,
        ObscuredString weapon_name,
        ObscuredString fashion_item_name,
        ObscuredString bullet_trail_name
    )
    {
        if (Localizer.current_language_name == "Russian")
	    {
            setDescriptionFields(
                field1: "символ:",
                field2: character_name,
                field3: "Оружие:",
                field4: weapon_name,
                field5: "Модный предмет:",
                field6: fashion_item_name,
                field7: "Пуля:",
                field8: bullet_trail_name
            );
	    }
	    else
	    {
            setDescriptionFields(
                field1: "Character:",
                field2: character_name,
                field3: "Weapon:",
                field4: weapon_name,
                field5: "Fashion Item:",
                field6: fashion_item_name,
                field7: "Bullet Trail:",
                field8: bullet_trail_name
            );
	    }
    }

    /// <summary>
    /// Four-line layout of name and description; fields 5 to 8 are overwritten by
    /// setDescriptionFields' defaults. Same language rule as the summary.
    /// </summary>
    private void setDescriptionFieldsForBulletTrail(
        ObscuredString bullet_trail_name,
        ObscuredString bullet_trail_description
    )
    {
        if (Localizer.current_language_name == "Russian")
	    {
            setDescriptionFields(
                field1: "имя:",
                field2: bullet_trail_name,
                field3: "Описание:",
                field4: bullet_trail_description
            );
	    }
	    else
	    {
            setDescriptionFields(
                field1: "Name:",
                field2: bullet_trail_name,
                field3: "Description:",
                field4: bullet_trail_description
            );
	    }
    }

    /// <summary>
    /// Same four-line shape as the bullet trail layout, with a biography label in field 3 instead
    /// of a description label.
    /// </summary>
    private void setDescriptionFieldsForCharacter(
        ObscuredString character_name,
        ObscuredString character_description
    )
    {
        if (Localizer.current_language_name == "Russian")
	    {
            setDescriptionFields(
                field1: "имя:",
                field2: character_name,
                field3: "биография:",
                field4: character_description
            );
	    }
	    else
	    {
            setDescriptionFields(
                field1: "Name:",
                field2: character_name,
                field3: "Bio:",
                field4: character_description
            );
	    }
    }

    /// <summary>
    /// Same four-line shape as the bullet trail layout.
    /// </summary>
    private void setDescriptionFieldsForFashionItem(
        ObscuredString fashion_item_name,
        ObscuredString fashion_item_description
    )
    {
        if (Localizer.current_language_name == "Russian")
	    {
            setDescriptionFields(
                field1: "имя:",
                field2: fashion_item_name,
                field3: "Описание:",
                field4: fashion_item_description
            );
	    }
	    else
	    {
            setDescriptionFields(
                field1: "Name:",
                field2: fashion_item_name,
                field3: "Description:",
                field4: fashion_item_description
            );
	    }
    }

    /// <summary>
    /// The one per-item layout that fills all eight fields: weapon name, description, ammo type and
    /// ammo description.
    /// </summary>
    private void setDescriptionFieldsForWeapon(
        ObscuredString weapon_name,
        ObscuredString weapon_description,
        ObscuredString ammo_name,
        ObscuredString ammo_description
    )
    {
        if (Localizer.current_language_name == "Russian")
	    {
            setDescriptionFields(
                field1: "имя:",
                field2: weapon_name,
                field3: "Описание:",
                field4: weapon_description,
                field5: "Тип боеприпаса:",
                field6: ammo_name,
                field7: "Описание боеприпасов:",
                field8: ammo_description
            );
	    }
	    else
	    {
            setDescriptionFields(
                field1: "Name:",
                field2: weapon_name,
                field3: "Description:",
                field4: weapon_description,
                field5: "Ammo Type:",
                field6: ammo_name,
                field7: "Ammo Description:",
                field8: ammo_description
            );
	    }
    }

    /// <summary>
    /// Works in two stages. The switch only picks the panel, icon parent, ordered list of item
    /// names and name-to-ContentItem dictionary for the category, and writes that category's
    /// description fields. The shared tail then clears old icons, shows the panel, adds an optional
    /// None icon and one icon per listed name, all calling onIconSelectionButton when clicked.
    /// </summary>
    private void setUI(ContentItem.InventoryEnumType inventory_enum_type)
    {
        // The first two variables set the display for the "None" option for valid selectables.
        // The remaining variables set the correct values per inventory_enum_type.
        ObscuredBool has_none_icon           = false;  
        ObscuredBool no_content_items        = false;
        GameObject   intended_panel          = null;
		GameObject   intended_icon_parent    = null;
		List<ObscuredString>   content_items = null;
        Dictionary<ObscuredString, ContentItem> intended_content_item_dictionary = null;

        switch (inventory_enum_type)
        {
            // Offers a None icon. The description shows the owned trail, or blanks when none is
            // owned; an owned trail's name must be a key in bullet_trail_definitions, or the
            // indexer throws KeyNotFoundException.
            case ContentItem.InventoryEnumType.BulletTrail:
                has_none_icon = true;
                intended_panel = bullet_trail_panel_object;
                content_items = BulletTrailInventory.usable_bullet_trail_names;
                intended_icon_parent = bullet_trail_icon_parent_object;
                intended_content_item_dictionary = BulletTrailInventory.bullet_trail_definitions_as_content_items;
				if (BulletTrailInventory.current_owned_bullet_trail == null)
				{
				    setDescriptionFieldsForBulletTrail(bullet_trail_name: string.Empty, bullet_trail_description: string.Empty);  
				}
				else
				{
                    setDescriptionFieldsForBulletTrail(bullet_trail_name: BulletTrailInventory.bullet_trail_definitions[BulletTrailInventory.current_owned_bullet_trail.name].translated_name, bullet_trail_description: BulletTrailInventory.bullet_trail_definitions[BulletTrailInventory.current_owned_bullet_trail.name].translated_description);
				}
                break;
            // No None icon here, so a character is always picked. The owned character is read
            // without a null check, so one must be set and be present in character_definitions.
            case ContentItem.InventoryEnumType.Character:
                intended_panel = character_select_panel_object;
                content_items = CharacterInventory.usable_character_names;
                intended_icon_parent = character_icon_parent_object;
                intended_content_item_dictionary = CharacterInventory.character_definitions_as_content_items;
                setDescriptionFieldsForCharacter(character_name: CharacterInventory.character_definitions[CharacterInventory.current_owned_character.name].translated_name, character_description: CharacterInventory.character_definitions[CharacterInventory.current_owned_character.name].translated_description);
                break;
            // The icon list is the usable names minus "Mafia Hat", plus the current character's
            // default fashion item when that default is a real item not already listed. Example:
            // usable names [A, B, Mafia Hat] with a default of C give icons None, A, B, C; a
            // default of "None" or of B gives None, A, B.
            case ContentItem.InventoryEnumType.FashionItem:
                has_none_icon = true;
                intended_panel = fashion_item_panel_object;
                content_items = FashionItemInventory.usable_fashion_item_names;
                content_items.Remove("Mafia Hat");
				ObscuredString default_fashion_item_name = FashionItemInventory.DEFAULT_CHARACTER_FASHION_ITEMS[CharacterInventory.current_owned_character.name];
				if (default_fashion_item_name != "None" && (! content_items.Contains(default_fashion_item_name)))
				{
				    content_items.Add(default_fashion_item_name);
				}
				intended_icon_parent = fashion_item_icon_parent_object;
                intended_content_item_dictionary = FashionItemInventory.fashion_item_definitions_as_content_items;
                // Unlike the other categories, this case also preselects the owned fashion item,
                // or null, so reset and save-and-close act on the fashion category before any icon
                // is clicked.
                if (FashionItemInventory.current_owned_fashion_item == null)
                {
                    setDescriptionFieldsForFashionItem(fashion_item_name: string.Empty, fashion_item_description: string.Empty);
                    currently_selected_content_item = null;
                }
                else
                {
                    setDescriptionFieldsForFashionItem(fashion_item_name: FashionItemInventory.fashion_item_definitions[FashionItemInventory.current_owned_fashion_item.name].translated_name, fashion_item_description: FashionItemInventory.fashion_item_definitions[FashionItemInventory.current_owned_fashion_item.name].translated_description);
                    currently_selected_content_item = FashionItemInventory.fashion_item_definitions[FashionItemInventory.current_owned_fashion_item.name];
                }
                break;
            // No icons and no icon parent: no_content_items skips the icon loop and has_none_icon
            // stays false, so the null locals left by this case are never read. The description
            // fields keep whatever they showed before.
            case ContentItem.InventoryEnumType.Skill:
                no_content_items = true;
                intended_panel = skills_panel_object;
                break;
            // Ammo name and description go through Localizer.getLocalizedString keyed by the
            // weapon's name, with the definition's own values passed as the third argument. As
            // with characters, an owned weapon is assumed.
            case ContentItem.InventoryEnumType.Weapon:
                intended_panel = weapon_select_panel_object;
                content_items = WeaponInventory.usable_weapon_names;
                intended_icon_parent = weapon_icon_parent_object;
                intended_content_item_dictionary = WeaponInventory.weapon_definitions_as_content_items;
                setDescriptionFieldsForWeapon(weapon_name: WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name].translated_name, weapon_description: WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name].translated_description, ammo_name: Localizer.getLocalizedString("WeaponAmmoNameText", WeaponInventory.current_owned_weapon.name, WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name].ammo_name), ammo_description: Localizer.getLocalizedString("WeaponAmmoDescriptionText", WeaponInventory.current_owned_weapon.name, WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name].ammo_description));
                break;
            // Any other enum value leaves intended_panel null, and the tail calls SetActive on it,
            // so a new category needs its own case above.
            default:
                break;
        }

        // Hide all panels, activate the intended panel, create the icons and set their user data.
        hideAllButtonPanels();
        intended_panel.SetActive(true);
        // The None icon is parented before the loop runs, so it is always the first child in the
        // grid.
        if (has_none_icon)
        {
            GameObject icon_select_object = (GameObject)Instantiate(icon_select_object_prefab);
            icon_select_object.transform.SetParent(intended_icon_parent.transform, false);
            // A plain ContentItem has no clean_name. onIconSelectionButton passes the literal "None" to
            // changeFashionItem instead, matching setCharacterDisplayToAccount.
            ContentItem none_content_item = new ContentItem(the_name: "None", the_description: string.Empty, the_inventory_enum_type: inventory_enum_type);
            icon_select_object.GetComponent<IconSelectionObjectUI>().setContentItem(the_content_item: none_content_item,
                                                                                    the_function_call: new IconSelectionObjectUI.ButtonCallbackDelegate(onIconSelectionButton));
        }
        if (! no_content_items)
        {
            // Each listed name must be a key in the category's dictionary. The icon receives that
            // dictionary entry itself, so a click hands onIconSelectionButton the same definition
            // object the inventory code holds.
            foreach (ObscuredString content_item_name in content_items)
            {
				GameObject icon_select_object = (GameObject)Instantiate(icon_select_object_prefab);
				icon_select_object.transform.SetParent(intended_icon_parent.transform, false);
				icon_select_object.GetComponent<IconSelectionObjectUI>().setContentItem(the_content_item: intended_content_item_dictionary[content_item_name],
				                                                                        the_function_call: new IconSelectionObjectUI.ButtonCallbackDelegate(onIconSelectionButton));
            }
        }

        // Activate the reset and save and close buttons.
        activateResetAndSaveAndCloseButtons();
    } // end of setUI

	/// <summary>
	/// Builds the summary from the account's current inventory. Character and weapon names fall
	/// back to "None" when nothing is owned, but are then indexed in character_definitions and
	/// weapon_definitions, so that fallback needs a "None" key there. The fashion item is shown by
	/// its stored name, the bullet trail by its translated_name.
	/// </summary>
	private void setUIToDefaultLayout()
	{
        currently_selected_content_item = null;  // Reset currently_selected_content_item for every UI initialization.

        // Account for possible required default values.
        ObscuredString bullet_trail_name = "None";
        ObscuredString fashion_item_name = "None";

        // Always available.
        ObscuredString character_name = (CharacterInventory.current_owned_character != null) ? CharacterInventory.current_owned_character.name : "None";
        ObscuredString weapon_name    = (WeaponInventory.current_owned_weapon != null)       ? WeaponInventory.current_owned_weapon.name       : "None";

        if (FashionItemInventory.current_owned_fashion_item != null)
        {
            fashion_item_name = FashionItemInventory.current_owned_fashion_item.name;
        }

        if (BulletTrailInventory.current_owned_bullet_trail != null)
        {
            // ContainsKey covers a stored trail name with no definition, which then shows "None"
            // instead of throwing.
            bullet_trail_name = BulletTrailInventory.bullet_trail_definitions.ContainsKey(BulletTrailInventory.current_owned_bullet_trail.name) ? BulletTrailInventory.bullet_trail_definitions[BulletTrailInventory.current_owned_bullet_trail.name].translated_name : "None";
        }

        setDescriptionFieldsForDefaultLayout(
            character_name: CharacterInventory.character_definitions[character_name].translated_name,
            weapon_name:    WeaponInventory.weapon_definitions[weapon_name].translated_name,
            fashion_item_name: fashion_item_name,
            bullet_trail_name: bullet_trail_name
        );

	    // Clears any category icons and panels, then brings back only the summary buttons.
	    hideAllButtonPanels();
		customize_select_panel_object.SetActive(true);

        deactivateResetAndSaveAndCloseButtons();
	}

    /// <summary>
    /// Turns the skills panel on and shows reset and save-and-close, without hiding the other
    /// panels or clearing icons the way setUI does.
    /// </summary>
    private void setUIToSkillsUI()
    {
        skills_panel_object.gameObject.SetActive(true);

        activateResetAndSaveAndCloseButtons();
    }

    /// <summary>
    /// Replaces the preview: the old instance is scheduled for destruction, a new clone is placed
    /// at the holder's position with no rotation, and the game-mode scripts are removed with
    /// DestroyImmediate in the same frame, so their Start and Update never run on the preview;
    /// their Awake and OnEnable already ran inside Instantiate.
    /// </summary>
    private void instantiateCharacter(GameObject character_prefab)
    {
        if (character_object != null)
        {
            Destroy(character_object);
        }

        character_object = Instantiate(character_prefab,
                                       character_holder.transform.position,
                                       Quaternion.identity);

        // Destroy any game-mode scripts.
        DestroyImmediate(character_object.GetComponent<AI_SurvivalGameMode>());
        DestroyImmediate(character_object.GetComponent<Player_PuppetMastersGameMode>());
        DestroyImmediate(character_object.GetComponent<AI_PuppetMastersGameMode>());
        DestroyImmediate(character_object.GetComponent<Player_LocalVersusGameMode>());
        DestroyImmediate(character_object.GetComponent<Player_JunkShootingGameMode>());
        DestroyImmediate(character_object.GetComponent<Player_TutorialGameMode>());
        DestroyImmediate(character_object.GetComponent<AI_TutorialGameMode>());
        DestroyImmediate(character_object.GetComponent<Player_SurvivalGameMode>());

        // The added shooting component, with input_is_disabled set, is what every later call
        // reaches through GetComponent<New_Player_ShootingType> to attach the weapon and fashion
        // item.
        character_object.AddComponent<New_Player_ShootingType>();
        character_object.GetComponent<New_Player_ShootingType>().input_is_disabled = true;
		// SetParent keeps the world position Instantiate gave, so the preview stays at the
		// holder's position and moves with the holder afterwards.
		character_object.transform.SetParent(character_holder.transform);
    }

    /// <summary>
    /// Used on open and on reset. Rebuilds the preview from the account's character and weapon
    /// prefabs, then applies the owned fashion item by clean_name or the literal "None"; scaling
    /// runs last, on the fully dressed instance.
    /// </summary>
    private void setCharacterDisplayToAccount()
    {
        instantiateCharacter(CharacterInventory.current_owned_character_prefab);
        character_object.GetComponent<New_Player_ShootingType>().instantiateHandheldItem(WeaponInventory.current_owned_weapon_prefab, true);
        if (FashionItemInventory.current_owned_fashion_item != null)
        {
            character_object.GetComponent<New_Player_ShootingType>().changeFashionItem(FashionItemInventory.current_owned_fashion_item.clean_name);
        }
        else
        {
            character_object.GetComponent<New_Player_ShootingType>().changeFashionItem("None");
        }

        adjust_Character_Scale();
    }

    /// <summary>
    /// Nulling the field stops the next instantiateCharacter from calling Destroy again on this
    /// removed instance when the screen reopens.
    /// </summary>
    private void destroyCharacterDisplay()
    {
        Destroy(character_object);
        character_object = null;
    }

    // All buttons interacting with IconSelectionUI have callback = this method.
    // This method handles proper character, weapon, fashion item description client-side updating.
    private void onIconSelectionButton(ContentItem the_content_item)
    {
        // The selection is stored before the switch, and the Weapon case reads it back from the
        // field. Nothing here changes the inventory: each case rewrites the description and,
        // except for bullet trails, rebuilds the preview with the clicked item swapped in while
        // the other slots keep the account's items, e.g. a character click keeps the owned weapon
        // and fashion item.
        currently_selected_content_item = the_content_item;
        switch (the_content_item.inventory_enum_type)
        {
            // Trails only update the description; the preview character is left as it is.
            case ContentItem.InventoryEnumType.BulletTrail:
                setDescriptionFieldsForBulletTrail(bullet_trail_name: the_content_item.translated_name, bullet_trail_description: the_content_item.translated_description);
                break;
            case ContentItem.InventoryEnumType.Character:
                setDescriptionFieldsForCharacter(character_name: the_content_item.translated_name, character_description: the_content_item.translated_description);
                // Character prefabs are loaded from Resources by the item's name, while the weapon
                // case below loads by clean_name.
                instantiateCharacter(Resources.Load<GameObject>(the_content_item.name));
                character_object.GetComponent<New_Player_ShootingType>().instantiateHandheldItem(WeaponInventory.current_owned_weapon_prefab, true);
                if (FashionItemInventory.current_owned_fashion_item != null)
                {
                    character_object.GetComponent<New_Player_ShootingType>().changeFashionItem(FashionItemInventory.current_owned_fashion_item.clean_name);
                }
                else
                {
                    character_object.GetComponent<New_Player_ShootingType>().changeFashionItem("None");
                }
                adjust_Character_Scale();
                break;
            case ContentItem.InventoryEnumType.FashionItem:
                // The name "None" marks the None icon built in setUI. Any other item is cast to
                // FashionItemDefinition, so every fashion icon except None must carry that type.
                ObscuredString the_fashion_item_clean_name = "None";
                if (the_content_item.name == "None")
                {
                    setDescriptionFieldsForFashionItem(fashion_item_name: string.Empty, fashion_item_description: string.Empty);
                }
                else
                {
                    the_fashion_item_clean_name = ((FashionItemInventory.FashionItemDefinition)the_content_item).clean_name;
                    setDescriptionFieldsForFashionItem(fashion_item_name: ((FashionItemInventory.FashionItemDefinition)the_content_item).translated_name, fashion_item_description: ((FashionItemInventory.FashionItemDefinition)the_content_item).translated_description);
                }
                instantiateCharacter(CharacterInventory.current_owned_character_prefab);
                character_object.GetComponent<New_Player_ShootingType>().instantiateHandheldItem(WeaponInventory.current_owned_weapon_prefab, true);
                character_object.GetComponent<New_Player_ShootingType>().changeFashionItem(the_fashion_item_clean_name);
                adjust_Character_Scale();
                break;
            case ContentItem.InventoryEnumType.Weapon:
                setDescriptionFieldsForWeapon(weapon_name: the_content_item.translated_name, weapon_description: the_content_item.translated_description, ammo_name: Localizer.getLocalizedString("WeaponAmmoNameText", ((WeaponInventory.WeaponDefinition)the_content_item).name, ((WeaponInventory.WeaponDefinition)the_content_item).ammo_name), ammo_description: Localizer.getLocalizedString("WeaponAmmoDescriptionText", ((WeaponInventory.WeaponDefinition)the_content_item).name, ((WeaponInventory.WeaponDefinition)the_content_item).ammo_description));
                // The field was set to the_content_item at the top, so this cast reads the same
                // clicked weapon definition.
                ObscuredString the_weapon_clean_name = ((WeaponInventory.WeaponDefinition)currently_selected_content_item).clean_name;
                instantiateCharacter(CharacterInventory.current_owned_character_prefab);
                character_object.GetComponent<New_Player_ShootingType>().instantiateHandheldItem(Resources.Load(the_weapon_clean_name) as GameObject, true);
                if (FashionItemInventory.current_owned_fashion_item != null)
                {
                    character_object.GetComponent<New_Player_ShootingType>().changeFashionItem(FashionItemInventory.current_owned_fashion_item.clean_name);
                }
                else
                {
                    character_object.GetComponent<New_Player_ShootingType>().changeFashionItem("None");
                }
                adjust_Character_Scale();
                break;
            default:
                // Reached for skills or any unlisted type; icons are never built for skills, so a
                // click can't normally land here.
                throw new Exception("Invalid Inventory Enum Type: " + currently_selected_content_item.inventory_enum_type + "(CustomizeUI: onIconSelectionButton()");
        }
    }

	// Get the content item which matches the passed enumeration, weapon_definitions as content items, and character_definitions as content items.
    private ContentItem getContentItemForIconObject(ObscuredString current_owned_item_name, Dictionary<ObscuredString, ContentItem> item_definitions)
    {
	    // Scans the active icon objects and returns the definition for current_owned_item_name if
	    // any icon holds that same object. Each pass also stores the definition in
	    // currently_selected_content_item, so with at least one icon the field ends up on the
	    // owned item whether or not a match is found; with no icons the field is left as it was
	    // and null is returned.
	    IconSelectionObjectUI[] icon_select_object_uis = GetComponentsInChildren<IconSelectionObjectUI>();

        foreach (IconSelectionObjectUI icon_select_object_ui in icon_select_object_uis)
        {
            currently_selected_content_item = item_definitions[current_owned_item_name];
            if (icon_select_object_ui.content_item == currently_selected_content_item) return currently_selected_content_item;
        }

        return null;
    }

    //==============================================================
    // BUTTON METHODS AND CALLBACKS
    //==============================================================
	// Left-Side Panel Selection Button.
    private void panel_Button(ContentItem.InventoryEnumType inventory_enum_type)
    {
		// All five category buttons come through here, so each one rebuilds its whole panel from
		// scratch with setUI.
		setUI(inventory_enum_type);
    }
	
    /// <summary>
    /// Past the skills check the switch reads currently_selected_content_item, so a selection must
    /// already exist; setUI sets one for fashion items, and onIconSelectionButton does for any
    /// clicked icon. The skills shortcut only applies when a NewSkillsUI is found among active
    /// children.
    /// </summary>
    private void reset_Button()
    {
        // If the user simply hits reset while in the skills panel, then do that panel's reset.
        if(currently_selected_content_item == null && GetComponentInChildren<NewSkillsUI>())
        {
            GetComponentInChildren<NewSkillsUI>().resetUI();
            return;
        }

        ContentItem the_content_item; // Defined down below here and used in the switch statement.
        GameObject the_weapon_prefab = WeaponInventory.current_owned_weapon_prefab; // Set to current_owned because we might need to set a different value in the Weapon case.

        // The preview is rebuilt from the account before the switch, so the cases only restore the
        // description and the selection to the owned item.
        setCharacterDisplayToAccount();

        // The following code is more or less duplicate to the setCharacterDisplayToAccount function.
        // DO NOT attempt to simplify, as there are subtle but critical differences.
        switch (currently_selected_content_item.inventory_enum_type) // Because we don't know what type we are re-instantiating
        {
            case ContentItem.InventoryEnumType.BulletTrail:
                if (BulletTrailInventory.current_owned_bullet_trail == null) // We could switch this to "None", if BulletTrail has a "None" option.
                {
                    setDescriptionFieldsForBulletTrail(bullet_trail_name: string.Empty, bullet_trail_description: string.Empty);
                    // A fresh None ContentItem represents "no trail owned", in the same form as
                    // the None icon setUI builds.
                    currently_selected_content_item = new ContentItem(the_name: "None", the_description: string.Empty, the_inventory_enum_type: ContentItem.InventoryEnumType.BulletTrail);
                }
                else
                {
                    the_content_item = getContentItemForIconObject(current_owned_item_name: BulletTrailInventory.current_owned_bullet_trail.name, item_definitions: BulletTrailInventory.bullet_trail_definitions_as_content_items);
                    setDescriptionFieldsForFashionItem(fashion_item_name: currently_selected_content_item.translated_name, fashion_item_description: currently_selected_content_item.translated_description);
                }
                break;
            case ContentItem.InventoryEnumType.Character:
                // The chained assignment points both the local and the field at the owned
                // character's entry.
                the_content_item = currently_selected_content_item = CharacterInventory.character_definitions_as_content_items[CharacterInventory.current_owned_character.name];
                setDescriptionFieldsForCharacter(character_name: the_content_item.translated_name, character_description: the_content_item.translated_description);
                break;
            case ContentItem.InventoryEnumType.FashionItem:
                if (FashionItemInventory.current_owned_fashion_item == null)
                {
                    setDescriptionFieldsForFashionItem(fashion_item_name: string.Empty, fashion_item_description: string.Empty);
                    // A new None item is built here rather than taken from the dictionaries,
                    // matching how setUI creates the None icon.
                    currently_selected_content_item = new ContentItem(the_name: "None", the_description: string.Empty, the_inventory_enum_type: ContentItem.InventoryEnumType.FashionItem);
                    instantiateCharacter(CharacterInventory.current_owned_character_prefab);
                    character_object.GetComponent<New_Player_ShootingType>().instantiateHandheldItem(WeaponInventory.current_owned_weapon_prefab, true);
                    character_object.GetComponent<New_Player_ShootingType>().changeFashionItem("None");
                    adjust_Character_Scale();
                }
                else
                {
                    // The owned fashion item's dictionary entry becomes the selection again, so a
                    // later save sees no change.
                    the_content_item = currently_selected_content_item = FashionItemInventory.fashion_item_definitions_as_content_items[FashionItemInventory.current_owned_fashion_item.name];
                    setDescriptionFieldsForFashionItem(fashion_item_name: the_content_item.translated_name, fashion_item_description: the_content_item.translated_description);
                }
                break;
            case ContentItem.InventoryEnumType.Weapon:
                // Like the character case, the selection goes back to the owned weapon's entry;
                // ammo text is localized as in setUI.
                the_content_item = currently_selected_content_item = WeaponInventory.weapon_definitions_as_content_items[WeaponInventory.current_owned_weapon.name];
                setDescriptionFieldsForWeapon(weapon_name: the_content_item.translated_name, weapon_description: the_content_item.translated_description, ammo_name: Localizer.getLocalizedString("WeaponAmmoNameText", ((WeaponInventory.WeaponDefinition)the_content_item).name, ((WeaponInventory.WeaponDefinition)the_content_item).ammo_name), ammo_description: Localizer.getLocalizedString("WeaponAmmoDescriptionText", ((WeaponInventory.WeaponDefinition)the_content_item).name, ((WeaponInventory.WeaponDefinition)the_content_item).ammo_description));
                ObscuredString the_weapon_clean_name = ((WeaponInventory.WeaponDefinition)the_content_item).clean_name;
                the_weapon_prefab = Resources.Load(the_weapon_clean_name) as GameObject;
                break;
            default:
                // Skills never produce a selection with this type, so this throws only for an
                // unlisted type.
                throw new Exception("Invalid Inventory Enum Type: " + currently_selected_content_item.inventory_enum_type + "(CustomizeUI: reset_Button()");
        }
    }

    /// <summary>
    /// Without a selection it just returns to the summary. Otherwise it compares the selection with
    /// the account's owned item for its category; a difference updates the inventory and starts a
    /// save, with current_save_request_name naming the request UI shown while that save runs. The
    /// summary is rebuilt at once, without waiting for the save callback.
    /// </summary>
    private void saveAndClose_Button()
    {
        if (currently_selected_content_item == null)
        {
            deactivateResetAndSaveAndCloseButtons();

            hideAllButtonPanels();
            setUIToDefaultLayout();
            return;
        }

        // Set this to save only if there is something to save.
        current_save_request_name = string.Empty;

        switch (currently_selected_content_item.inventory_enum_type)
        {
            case ContentItem.InventoryEnumType.Character:
                // When the selected entry differs from the owned character's entry in
                // character_definitions, the inventory switches to the selected name and a save is
                // requested; otherwise nothing is saved.
                if (currently_selected_content_item != CharacterInventory.character_definitions[CharacterInventory.current_owned_character.name])
                {
                    current_save_request_name = "CharacterSelectionUI";
                    CharacterInventory.setCurrentCharacter(currently_selected_content_item.name);
                }
                break;
            case ContentItem.InventoryEnumType.Weapon:
                // Same comparison as the character case, against weapon_definitions.
                if (currently_selected_content_item != WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name])
                {
                    current_save_request_name = "WeaponSelectionUI";
                    WeaponInventory.setCurrentWeapon(currently_selected_content_item.name);
                }
                break;
            case ContentItem.InventoryEnumType.FashionItem:
                // With no fashion item owned, choosing any icon requests a save, but only a real
                // item is written to the inventory. With one owned, any different selection is
                // written, including the None item, which is passed as its name "None".
                if (FashionItemInventory.current_owned_fashion_item == null)
                {
                    if (currently_selected_content_item.name == "None")
                    {
                        current_save_request_name = "FashionItemSelectionUI";
                    }
                    else
                    {
                        current_save_request_name = "FashionItemSelectionUI";
                        FashionItemInventory.setCurrentFashionItem(currently_selected_content_item.name);
                    }
                }
                else if (currently_selected_content_item != FashionItemInventory.fashion_item_definitions[FashionItemInventory.current_owned_fashion_item.name])
                {
                    current_save_request_name = "FashionItemSelectionUI";
                    FashionItemInventory.setCurrentFashionItem(currently_selected_content_item.name);
                }
                break;
            case ContentItem.InventoryEnumType.BulletTrail:
                // With no trail owned, choosing None leaves current_save_request_name empty, so no
                // save starts.
                if (BulletTrailInventory.current_owned_bullet_trail == null)
                {
                    if (currently_selected_content_item.name == "None")
                    {
                    }
                    else
                    {
                        current_save_request_name = "BulletTrailSelectionUI";
                        BulletTrailInventory.setCurrentBulletTrail(currently_selected_content_item.name);
                    }
                }
                else if (currently_selected_content_item != BulletTrailInventory.bullet_trail_definitions[BulletTrailInventory.current_owned_bullet_trail.name])
                {
                    current_save_request_name = "BulletTrailSelectionUI";
                    BulletTrailInventory.setCurrentBulletTrail(currently_selected_content_item.name);
                }
                break;
            // Skills and any other type leave the name empty, so nothing is saved.
            default:
                break;
        }
        // The name stays in the field because saveAllAccountDataCallback reads it to turn the same
        // request UI off; a second save started before the first callback returns would overwrite
        // it.
        if (current_save_request_name != string.Empty)
        {
            // Setting the current_save_request_name here, since the callback will get hit at a bad time
            // and revert to the UI that was padded into saveAccount.
            PlayerDatabaseUtils.enableRequestUI(current_save_request_name);
            PlayerDatabase.saveAllAccountData(saveAllAccountDataCallback);
        }
        
        currently_selected_content_item = null; // Reset to initial value.
        hideAllButtonPanels();
        setUIToDefaultLayout();
    }
    // Interactions between the menus, the account, details, and how they handle (especially errors) is totally bananas.
    // This is acceptable but please be mindful about making structural changes to database interaction code.
    // For all errors, the error responses are what they are.
    // For details popping up in certain instances, the user's choices per UI may give ultimately unexpected results.
    public void saveAllAccountDataCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        // Runs when saveAllAccountData finishes. Errors are joined into one message window; either
        // way, the request UI named by current_save_request_name is disabled afterwards. errors
        // must be a non-null array, though it may be empty.
        ObscuredString error_message = string.Empty;
        ObscuredString action_message = string.Empty;
        if (errors.Length != 0)
        {
            error_message = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(error_message);
        }
        else
        {
            action_message = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }

        PlayerDatabaseUtils.disableRequestUI(current_save_request_name);
    }

    /// <summary>
    /// Sets one description line by its 1-based number, matching fields 1 to 8; 0, 9 or any other
    /// number throws.
    /// </summary>
    public void changeTextValue(ObscuredInt text_field_number, ObscuredString new_value)
    {
        switch ((int)text_field_number)
        {
            case 1:
                description_text_field_1.text = new_value;
                break;
		    case 2:
                description_text_field_2.text = new_value;
                break;
		    case 3:
                description_text_field_3.text = new_value;
                break;
		    case 4:
                description_text_field_4.text = new_value;
                break;
		    case 5:
                description_text_field_5.text = new_value;
                break;
		    case 6:
                description_text_field_6.text = new_value;
                break;
		    case 7:
                description_text_field_7.text = new_value;
                break;
		    case 8:
                description_text_field_8.text = new_value;
                break;
            default:
                throw new Exception("Bad text_field_number (CustomizeUI:changeTextValue)");
        }
    }

    /// <summary>
    /// Asks the NewMainMenuUI above this object to show the main menu, then deactivates this
    /// object, which runs OnDisable and closeUI to hide the displayer and destroy the preview.
    /// </summary>
    private void close_Button()
    {
        GetComponentInParent<NewMainMenuUI>().showMainMenuCanvas();
        gameObject.SetActive(false);
    }

    //==============================================================
    // CHARACTER HANDLING
    //==============================================================
    private void adjust_Character_Scale()
    {
        // Measures the world-space distance between the preview's bottom_left and bottom_right
        // markers, moves the character to bottom_left's position, then multiplies its current
        // localScale by a factor from that width. Because it multiplies instead of setting, each
        // call site runs it once, right after instantiateCharacter makes a fresh instance.
        New_Player_ShootingType character_player_shooting_type = character_object.GetComponent<New_Player_ShootingType>();
        ObscuredFloat distance = Vector3.Distance(character_player_shooting_type.bottom_left.transform.position, character_player_shooting_type.bottom_right.transform.position);
        character_object.transform.position = character_player_shooting_type.bottom_left.position;
        // Below a width of 1.3 the factor is |2.75 − d|, otherwise |3.2 − d|. For example, d = 1.0
        // gives 1.75, d = 1.5 gives 1.7, and d = 4.0 gives 0.8, where Abs keeps the factor
        // positive once d passes 3.2.
        if ((float)distance < 1.3f)
        {
            character_object.transform.localScale *= Math.Abs(2.75f - (float)distance);
        }
        else
        {
            character_object.transform.localScale *= Math.Abs(3.2f - (float)distance );
        }
    }
}
