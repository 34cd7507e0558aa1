/*
 * Builds and runs a browser of unlockable items. On each enable it destroys the old entries and
 * creates one entry from a prefab for every definition in nine inventories, marking each unlocked
 * or locked. It stores the entries by category in a dictionary and writes per-category counts into
 * the tab labels and an overall percentage into a text object. Tab buttons call selectNewTab,
 * which hides all entries, recolors the old and new tabs, shows only the chosen category and
 * resizes the grid cells. setTextFieldsByUnlockableUI fills the name and description panel for one
 * entry, showing question marks for locked ones. Awake must run first because every other method
 * uses the child objects, prefab and sprite it resolves.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the unlockables panel. Its named child objects must exist below it, and close_Button
/// needs a NewMainMenuUI on this object or one of its ancestors.
/// </summary>
public class UnlockablesUI : MonoBehaviour
{
    /// <summary>
    /// Child object names that Awake looks up once. Each must match the name of an object in this
    /// panel's hierarchy, or the lookup in Awake cannot find it and later calls on that field have
    /// nothing to work with.
    /// </summary>
    const string UNLOCKABLES_CONTENT_OBJECT_NAME = "UnlockablesContent";
    const string CHARACTERS_TAB_OBJECT_NAME = "CharactersCategoryButton";
    const string FASHION_ITEMS_TAB_OBJECT_NAME = "FashionItemsCategoryButton";
    const string WEAPONS_TAB_CONTENT_OBJECT_NAME = "WeaponsCategoryButton";
    const string BULLET_TRAILS_TAB_CONTENT_OBJECT_NAME = "BulletTrailsCategoryButton";
    const string GIFTS_TAB_CONTENT_OBJECT_NAME = "GiftsCategoryButton";
    const string BREAKABLES_TAB_CONTENT_OBJECT_NAME = "BreakablesCategoryButton";
    const string LEVELS_TAB_CONTENT_OBJECT_NAME = "LevelsCategoryButton";
    const string ACHIEVEMENTS_TAB_CONTENT_OBJECT_NAME = "AchievementsCategoryButton";
    const string PROGRESSION_ITEM_NAME_OBJECT_NAME = "UnlockableItemNameText";
    const string PROGRESSION_ITEM_DESCRIPTION_OBJECT_NAME = "UnlockableItemDescriptionText";
    /// <summary>
    /// The object whose Text gets the overall unlocked percentage at the end of
    /// instantiateUnlockableUIs.
    /// </summary>
    const string PERCENTAGE_OBTAINED_TEXT_OBJECT_NAME = "PercentageObtainedText";

    /// <summary>
    /// Category keys for unlockable_ui_dictionary. Each tab button passes one to selectNewTab,
    /// which uses it to pick the list of entries to show and, for bullet trails, to choose the wide
    /// cell size.
    /// </summary>
    const string CHARACTERS_UNLOCKABLE_TYPE_NAME = "Characters";
    const string FASHION_ITEMS_UNLOCKABLE_TYPE_NAME = "FashionItems";
    const string AUGMENTS_UNLOCKABLE_TYPE_NAME = "Augments";
    const string WEAPONS_UNLOCKABLE_TYPE_NAME = "Weapons";
    const string BULLET_TRAILS_UNLOCKABLE_TYPE_NAME = "BulletTrails";
    const string GIFTS_UNLOCKABLE_TYPE_NAME = "Gifts";
    const string BREAKABLES_UNLOCKABLE_TYPE_NAME = "Breakables";
    const string LEVELS_UNLOCKABLE_TYPE_NAME = "Levels";
    const string ACHIEVEMENTS_UNLOCKABLE_TYPE_NAME = "Achievements";


    /// <summary>
    /// Set in Start from the nearest NonStaticUIManager on this object or an ancestor. Unity runs
    /// Awake and the first OnEnable before Start, so it is still unset during the first build of
    /// entries.
    /// </summary>
    protected NonStaticUIManager ui_manager;

    /// <summary>
    /// Rebuilt from scratch on every OnEnable. It maps each category key to the entries created for
    /// it, in the order the inventory dictionary listed its definitions. Reading a key that was
    /// never added throws, so displayUnlockableUIsByType depends on instantiateUnlockableUIs having
    /// run.
    /// </summary>
    protected Dictionary<ObscuredString, List<GameObject>> unlockable_ui_dictionary;

    protected GameObject unlockable_ui_prefab; // UnlockableUI prefab GameObject
    protected GameObject unlockables_content_object; // The object holding the unlockables contents
    /// <summary>
    /// Null before the first selection and for a moment inside selectNewTab. The tab buttons
    /// compare against it so that a click on the tab already shown is ignored.
    /// </summary>
    protected GameObject selected_tab; // The currently selected tab (character, weapon, level, etc.)

    /// <summary>
    /// Text objects of the detail panel. setTextFields writes the item name and description into
    /// the first two.
    /// </summary>
    protected GameObject progression_item_name_object;
    protected GameObject progression_item_description_object;
    protected GameObject percentage_obtained_text_object;

    /// <summary>
    /// Tab colours set in Awake. A selected tab gets the selected pair on its Image and on its
    /// first child Text, and deselectCurrentTab sets the deselected pair back.
    /// </summary>
    protected Color selected_tab_image_color;
    protected Color selected_tab_font_color;
    protected Color deselected_tab_image_color;
    protected Color deselected_tab_font_color;

    /// <summary>
    /// One tab button per category except augments, which has no tab object here.
    /// instantiateUnlockableUIs rewrites each tab's child Text with its unlocked and total counts.
    /// </summary>
    protected GameObject characters_tab;
    protected GameObject fashion_items_tab;
    protected GameObject weapons_tab;
    protected GameObject bullet_trails_tab;
    protected GameObject gifts_tab;
    protected GameObject breakables_tab;
    protected GameObject levels_tab;
    protected GameObject achievements_tab;

    /// <summary>
    /// The first GridLayoutGroup found under this object. selectNewTab changes its cellSize for
    /// each category.
    /// </summary>
    protected GridLayoutGroup grid_layout_group;

    /// <summary>
    /// Shown in place of the snapshot on every locked entry, and on an unlocked bullet trail whose
    /// sprite load throws.
    /// </summary>
    protected Sprite locked_content_sprite;



    // Use this for initialization
    void Awake()
    {
        // Resolves every child object, colour, prefab and sprite the other methods use. Unity runs
        // Awake before the first OnEnable on the same object, so the rebuild in OnEnable can rely
        // on these fields.
        SuperLogger.Log("UnlockablesUI Awake");

        // instantiateUnlockableUIs parents every new entry under this object.
        unlockables_content_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, UNLOCKABLES_CONTENT_OBJECT_NAME, true);
        characters_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, CHARACTERS_TAB_OBJECT_NAME, true);
        fashion_items_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, FASHION_ITEMS_TAB_OBJECT_NAME, true);
        weapons_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, WEAPONS_TAB_CONTENT_OBJECT_NAME, true);
        bullet_trails_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, BULLET_TRAILS_TAB_CONTENT_OBJECT_NAME, true);
        gifts_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, GIFTS_TAB_CONTENT_OBJECT_NAME, true);
        breakables_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, BREAKABLES_TAB_CONTENT_OBJECT_NAME, true);
        levels_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, LEVELS_TAB_CONTENT_OBJECT_NAME, true);
        achievements_tab = GameManager.findGameObjectInChildrenAndSelf(gameObject, ACHIEVEMENTS_TAB_CONTENT_OBJECT_NAME, true);

        progression_item_name_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PROGRESSION_ITEM_NAME_OBJECT_NAME, true);
        progression_item_description_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PROGRESSION_ITEM_DESCRIPTION_OBJECT_NAME, true);
        percentage_obtained_text_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PERCENTAGE_OBTAINED_TEXT_OBJECT_NAME, true);

        grid_layout_group = GetComponentInChildren<GridLayoutGroup>();

        // Color32 channels run from 0 to 255 and convert implicitly to Color by dividing by 255,
        // so 249 becomes about 0.976.
        selected_tab_image_color = new Color32(0, 0, 0, 255);
        selected_tab_font_color = new Color32(249, 160, 32, 255);
        deselected_tab_image_color = new Color32(43, 28, 6, 255);
        deselected_tab_font_color = new Color32(182, 117, 23, 255);

        // The non-generic Load returns an Object. The as cast gives null if the asset at that path
        // is not a GameObject, and every Instantiate later uses this prefab.
        unlockable_ui_prefab = Resources.Load("UnlockableUI") as GameObject;


        // The generic Load returns null when no Sprite exists at that path.
        locked_content_sprite = Resources.Load<Sprite>("QuestionMark");

        Debug.Log(locked_content_sprite);

        SuperLogger.Log("End UnlockablesUI Awake");
    }

    // Use this for initialization
    void Start()
    {
        SuperLogger.Log("UnlockablesUI Start");

        // Searches this object first and then its ancestors.
        ui_manager = GetComponentInParent<NonStaticUIManager>();

        
    }

    void OnEnable()
    {
        // Runs each time the panel is activated, including after close_Button deactivates it, so
        // the counts, lock states and snapshots match the inventories at that moment. Old entries
        // are destroyed before new ones are built, so each opening starts from a new set.
        destroyUnlockableUIs();
        instantiateUnlockableUIs();
        // Calls selectNewTab directly instead of charactersTab_Button. This skips the early
        // return, so the characters tab is selected again even when selected_tab still points at
        // it from the last opening. Only these two language names select a tab and set a title.
        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(characters_tab, CHARACTERS_UNLOCKABLE_TYPE_NAME, "Select A Character");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(characters_tab, CHARACTERS_UNLOCKABLE_TYPE_NAME, "Выберите персонажа");
        }
    }

    /// <summary>
    /// Callers may pass plain strings because they convert implicitly to ObscuredString. The
    /// assignments convert back to string for the Text components.
    /// </summary>
    public void setTextFields(ObscuredString item_name_field, ObscuredString item_description_field)
    {
        progression_item_name_object.GetComponent<Text>().text = item_name_field;
        progression_item_description_object.GetComponent<Text>().text = item_description_field;
    }

    /// <summary>
    /// Chooses the localization keys from the entry's type, which instantiateUnlockableUIs sets to
    /// its category's inventory class. Each branch is a separate if, but type holds one class, so
    /// at most one branch matches. If none matches, both fields get empty strings. Every lookup
    /// passes the entry's name as its second argument and the entry's own name or description as
    /// its third.
    /// </summary>
    public void setTextFieldsByUnlockableUI(UnlockableUI unlockable_ui)
    {
        // If Unlocked
        if (unlockable_ui.is_unlocked)
        {
            string item_name_string = string.Empty;
            string item_description_string = string.Empty;

            if (unlockable_ui.type == typeof(CharacterInventory))
            {
                item_name_string = Localizer.getLocalizedString("CharacterNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("CharacterDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(FashionItemInventory))
            {
                item_name_string = Localizer.getLocalizedString("FashionItemNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("FashionItemDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(AugmentInventory))
            {
                item_name_string = Localizer.getLocalizedString("AugmentTypeNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("AugmentTypeDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(WeaponInventory))
            {
                item_name_string = Localizer.getLocalizedString("WeaponNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("WeaponDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(BulletTrailInventory))
            {
                item_name_string = Localizer.getLocalizedString("BulletTrailNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("BulletTrailDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(GiftInventory))
            {
                item_name_string = Localizer.getLocalizedString("GiftNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("GiftDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(BreakableInventory))
            {
                item_name_string = Localizer.getLocalizedString("BreakableNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("BreakableDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            // Level entries are typed SceneInventory, so their keys use the Scene prefix rather
            // than Level.
            if (unlockable_ui.type == typeof(SceneInventory))
            {
                item_name_string = Localizer.getLocalizedString("SceneNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("SceneDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            if (unlockable_ui.type == typeof(AchievementInventory))
            {
                item_name_string = Localizer.getLocalizedString("AchievementNameText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_name);
                item_description_string = Localizer.getLocalizedString("AchievementDescriptionText", unlockable_ui.unlockable_name, unlockable_ui.unlockable_description);
            }

            // Writes the localized pair only when the entry is unlocked.
            setTextFields(item_name_string, item_description_string);
        }
        // If Locked
        else 
        {
            // A locked entry hides both its name and description, whatever its category.
            setTextFields("???", "???");
        }
    }

    /// <summary>
    /// Only activates entries. It relies on selectNewTab having hidden every other entry first. A
    /// key missing from unlockable_ui_dictionary throws KeyNotFoundException.
    /// </summary>
    public void displayUnlockableUIsByType(ObscuredString unlockable_type_string)
    {
        foreach (GameObject unlockable_ui_gameobject in unlockable_ui_dictionary[unlockable_type_string])
        {
            unlockable_ui_gameobject.SetActive(true);
        }
    }

    public void sortUnlockableUIsByTypeAlphabetically()
    {
    }

    public void hideUnlockableUIs()
    {
        // GetComponentsInChildren without arguments skips inactive objects, so only entries that
        // are currently shown are found and hidden.
        UnlockableUI[] unlockable_uis = GetComponentsInChildren<UnlockableUI>();

        for (int i = 0; i < unlockable_uis.Length; i++)
        {
            unlockable_uis[i].gameObject.SetActive(false);
        }
    }

    public void destroyUnlockableUIs()
    {
        // Destroy takes effect after the current frame's update. The entries found here still
        // exist for the rest of OnEnable, so the hide step inside selectNewTab also finds and
        // deactivates them.
        UnlockableUI[] unlockable_uis = GetComponentsInChildren<UnlockableUI>();

        for (int i = 0; i < unlockable_uis.Length; i++)
        {
            Destroy(unlockable_uis[i].gameObject);
        }
    }

    /// <summary>
    /// Order matters here. All entries are hidden and the old tab is recolored before selected_tab
    /// is replaced, because deselectCurrentTab recolors whatever selected_tab holds at the time.
    /// The tab title goes into the name field, and the description stays empty until an entry fills
    /// it.
    /// </summary>
    void selectNewTab(GameObject new_tab, string unlockable_type_string, string tab_name)
    {
        hideUnlockableUIs();
        deselectCurrentTab();
        selected_tab = new_tab;

        selected_tab.GetComponent<Image>().color = selected_tab_image_color;
        // Only the first Text found under the tab is recolored, which is the same Text that holds
        // the count label.
        selected_tab.GetComponentInChildren<Text>().color = selected_tab_font_color;
        displayUnlockableUIsByType(unlockable_type_string);
        setTextFields(tab_name, string.Empty);

        // A plain string comparison against the key constant. Bullet trail entries use wide
        // 1000×200 cells, and every other category uses 160×160 squares.
        if (unlockable_type_string == BULLET_TRAILS_UNLOCKABLE_TYPE_NAME)
        {
            grid_layout_group.cellSize = new Vector2(1000.0f, 200.0f);
        }
        else
        {
            grid_layout_group.cellSize = new Vector2(160.0f, 160.0f);
        }
    }

    void deselectCurrentTab()
    {
        // The null check covers the first selection, when no tab is highlighted yet.
        if (selected_tab != null)
        {
            selected_tab.GetComponent<Image>().color = deselected_tab_image_color;
            selected_tab.GetComponentInChildren<Text>().color = deselected_tab_font_color;
            // Cleared so that selected_tab never refers to a tab drawn in deselected colours.
            selected_tab = null;
        }
    }

    public void charactersTab_Button()
    {
        // The early return stops a click on the shown tab from hiding and re-showing its entries
        // and clearing the detail text. The other tab buttons below follow the same pattern with
        // their own tab, key and titles.
        if (characters_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(characters_tab, CHARACTERS_UNLOCKABLE_TYPE_NAME, "Select A Character");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(characters_tab, CHARACTERS_UNLOCKABLE_TYPE_NAME, "Выберите персонажа");
        }
    }

    public void fashionItemsTab_Button()
    {
        if (fashion_items_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(fashion_items_tab, FASHION_ITEMS_UNLOCKABLE_TYPE_NAME, "Select A Fashion Item");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(fashion_items_tab, FASHION_ITEMS_UNLOCKABLE_TYPE_NAME, "Выберите украшение");
        }
    }

    public void augmentsTab_Button()
    {
    }

    public void weaponsTab_Button()
    {
        if (weapons_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(weapons_tab, WEAPONS_UNLOCKABLE_TYPE_NAME, "Select A Weapon");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(weapons_tab, WEAPONS_UNLOCKABLE_TYPE_NAME, "Выберите оружие");
        }
    }

    public void bulletTrailsTab_Button()
    {
        if (bullet_trails_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            // Choosing this tab also switches the grid to wide cells inside selectNewTab.
            selectNewTab(bullet_trails_tab, BULLET_TRAILS_UNLOCKABLE_TYPE_NAME, "Select A Bullet Trail");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(bullet_trails_tab, BULLET_TRAILS_UNLOCKABLE_TYPE_NAME, "Выберите след пуль");
        }
    }

    public void giftsTab_Button()
    {
        if (gifts_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(gifts_tab, GIFTS_UNLOCKABLE_TYPE_NAME, "Select A Gift");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(gifts_tab, GIFTS_UNLOCKABLE_TYPE_NAME, "Выберите подарок");
        }
    }

    public void breakablesTab_Button()
    {
        if (breakables_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(breakables_tab, BREAKABLES_UNLOCKABLE_TYPE_NAME, "Select A Breakable");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(breakables_tab, BREAKABLES_UNLOCKABLE_TYPE_NAME, "Выберите разрушаемый объект");
        }
    }

    public void levelsTab_Button()
    {
        if (levels_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(levels_tab, LEVELS_UNLOCKABLE_TYPE_NAME, "Select A Level");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(levels_tab, LEVELS_UNLOCKABLE_TYPE_NAME, "Выберите уровень");
        }
    }

    public void achievementsTab_Button()
    {
        if (achievements_tab == selected_tab)
            return;

        if (Localizer.current_language_name == "US English")
        {
            selectNewTab(achievements_tab, ACHIEVEMENTS_UNLOCKABLE_TYPE_NAME, "Select An Achievement");
        }
        else if (Localizer.current_language_name == "Russian")
        {
            selectNewTab(achievements_tab, ACHIEVEMENTS_UNLOCKABLE_TYPE_NAME, "Выберите достижение");
        }
    }

    public void close_Button()
    {
        // Throws if no NewMainMenuUI is found on this object or an ancestor, and then the panel
        // stays active.
        GetComponentInParent<NewMainMenuUI>().showMainMenuCanvas();
        // Deactivating the panel means the next activation runs OnEnable again and rebuilds every
        // entry.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills unlockable_ui_dictionary with one entry per definition in this order: characters,
    /// fashion items, augments, weapons, bullet trails, gifts, breakables, levels and achievements.
    /// An entry counts as unlocked when its category's unlocked or owned dictionary contains the
    /// definition's key. Unlocked entries get a snapshot sprite from Resources, and locked ones get
    /// the question-mark sprite. Each category's count goes into its tab label, and the overall
    /// totals go into the percentage text.
    /// </summary>
    void instantiateUnlockableUIs()
    {
        unlockable_ui_dictionary = new Dictionary<ObscuredString, List<GameObject>>();

        // Running totals across every category, including augments, which get no tab label.
        int total_stats = 0;
        int total_stats_unlocked = 0;

        // Reset at the start of each category block. They feed only that category's tab label.
        int type_total_stats;
        int type_total_stats_unlocked;

        // CHARACTERS

        List<GameObject> game_objects;

        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        game_objects = new List<GameObject>();
        foreach (KeyValuePair<ObscuredString, CharacterInventory.CharacterDefinition> character_definition in CharacterInventory.character_definitions)
        {
            // SetParent with worldPositionStays false keeps the prefab's local position, rotation
            // and scale under the new parent instead of changing them to keep its world placement.
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            // For example, a definition whose clean_name is Ninja loads the sprite at
            // Snapshots/CharacterNinja when the character is unlocked.
            if (CharacterInventory.unlocked_characters.ContainsKey(character_definition.Key))
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(CharacterInventory), character_definition.Value.name, character_definition.Value.description, Resources.Load<Sprite>("Snapshots/Character" + character_definition.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(CharacterInventory), character_definition.Value.name, character_definition.Value.description, locked_content_sprite, false);
            }

            // Locked and unlocked entries both go into the list, so the tab's list length equals
            // type_total_stats.
            game_objects.Add(unlockable_ui_gameobject);
        }
        // For example, 3 of 12 unlocked gives "Characters  (3/12)", with two spaces before the
        // bracket. Any other language name leaves the label as it was.
        if (Localizer.current_language_name == "US English")
        {
            characters_tab.GetComponentInChildren<Text>().text = "Characters" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            characters_tab.GetComponentInChildren<Text>().text = "Персонажи" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        // Indexer assignment adds or replaces the key, so the category's list is stored even when
        // it is empty.
        unlockable_ui_dictionary[CHARACTERS_UNLOCKABLE_TYPE_NAME] = game_objects;




        // FASHION_ITEMS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, FashionItemInventory.FashionItemDefinition> fashion_item_definitions in FashionItemInventory.fashion_item_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            // Mafia Hat also counts as unlocked, and adds to both counters, when the character
            // Giuseppe is unlocked, even if the hat is missing from unlocked_fashion_items.
            if (FashionItemInventory.unlocked_fashion_items.ContainsKey(fashion_item_definitions.Key) || (fashion_item_definitions.Key == "Mafia Hat" && CharacterInventory.unlocked_characters.ContainsKey("Giuseppe")))
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(FashionItemInventory), fashion_item_definitions.Value.name, fashion_item_definitions.Value.description, Resources.Load<Sprite>("Snapshots/FashionItem" + fashion_item_definitions.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(FashionItemInventory), fashion_item_definitions.Value.name, fashion_item_definitions.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            fashion_items_tab.GetComponentInChildren<Text>().text = "Fashion Items" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            fashion_items_tab.GetComponentInChildren<Text>().text = "Украшения" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[FASHION_ITEMS_UNLOCKABLE_TYPE_NAME] = game_objects;



        // AUGMENTS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, AugmentInventory.AugmentTypeDefinition> augment_type_definition in AugmentInventory.augment_type_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            if (AugmentInventory.unlocked_augment_types.ContainsKey(augment_type_definition.Key))
            {
                // Augment images load from clean_name followed by AugmentImage at the Resources
                // root, not from the Snapshots folder.
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(AugmentInventory), augment_type_definition.Value.name, augment_type_definition.Value.description, Resources.Load<Sprite>(augment_type_definition.Value.clean_name + "AugmentImage"), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(AugmentInventory), augment_type_definition.Value.name, augment_type_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        // Augment entries are stored and counted in the totals, but no tab label is written for
        // them.
        unlockable_ui_dictionary[AUGMENTS_UNLOCKABLE_TYPE_NAME] = game_objects;



        // WEAPONS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, WeaponInventory.WeaponDefinition> weapon_definition in WeaponInventory.weapon_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            if (WeaponInventory.unlocked_weapons.ContainsKey(weapon_definition.Key))
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(WeaponInventory), weapon_definition.Value.name, weapon_definition.Value.description, Resources.Load<Sprite>("Snapshots/Weapon" + weapon_definition.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(WeaponInventory), weapon_definition.Value.name, weapon_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            weapons_tab.GetComponentInChildren<Text>().text = "Weapons" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            weapons_tab.GetComponentInChildren<Text>().text = "Оружие" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[WEAPONS_UNLOCKABLE_TYPE_NAME] = game_objects;



        // BULLET TRAILS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, BulletTrailInventory.BulletTrailDefinition> bullet_trail_definition in BulletTrailInventory.bullet_trail_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            if (BulletTrailInventory.unlocked_bullet_trails.ContainsKey(bullet_trail_definition.Key))
            {
                Sprite bullet_trail_snapshot;
                // If loading throws, the entry still shows as unlocked but uses the question-mark
                // sprite, and both counters still go up.
                try
                {
                    bullet_trail_snapshot = Resources.Load<Sprite>("Snapshots/BulletTrail" + bullet_trail_definition.Value.clean_name);
                }
                catch (System.Exception)
                {
                    bullet_trail_snapshot = locked_content_sprite;
                }

                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(BulletTrailInventory), bullet_trail_definition.Value.name, bullet_trail_definition.Value.description, bullet_trail_snapshot, true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(BulletTrailInventory), bullet_trail_definition.Value.name, bullet_trail_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            bullet_trails_tab.GetComponentInChildren<Text>().text = "Bullet Trails" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            bullet_trails_tab.GetComponentInChildren<Text>().text = "Следы пуль" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[BULLET_TRAILS_UNLOCKABLE_TYPE_NAME] = game_objects;



        // GIFTS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, GiftInventory.GiftDefinition> gift_definition in GiftInventory.gift_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            // Gifts, breakables and achievements check owned dictionaries instead of unlocked
            // ones.
            if (GiftInventory.owned_gifts.ContainsKey(gift_definition.Key))
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(GiftInventory), gift_definition.Value.name, gift_definition.Value.description, Resources.Load<Sprite>("Snapshots/Gift" + gift_definition.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(GiftInventory), gift_definition.Value.name, gift_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            gifts_tab.GetComponentInChildren<Text>().text = "Gifts" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            gifts_tab.GetComponentInChildren<Text>().text = "Подарки" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[GIFTS_UNLOCKABLE_TYPE_NAME] = game_objects;



        // BREAKABLES

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, BreakableInventory.BreakableDefinition> breakable_definition in BreakableInventory.breakable_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            if (BreakableInventory.owned_breakables.ContainsKey(breakable_definition.Key))
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(BreakableInventory), breakable_definition.Value.name, breakable_definition.Value.description, Resources.Load<Sprite>("Snapshots/Breakable" + breakable_definition.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(BreakableInventory), breakable_definition.Value.name, breakable_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            breakables_tab.GetComponentInChildren<Text>().text = "Breakables" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            breakables_tab.GetComponentInChildren<Text>().text = "Разруш. объекты" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[BREAKABLES_UNLOCKABLE_TYPE_NAME] = game_objects;



        // LEVELS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        // Levels are read from SceneInventory and stored under the Levels key that
        // levelsTab_Button passes.
        foreach (KeyValuePair<ObscuredString, SceneInventory.SceneDefinition> scene_definition in SceneInventory.scene_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            if (SceneInventory.unlocked_scenes.ContainsKey(scene_definition.Key))
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(SceneInventory), scene_definition.Value.name, scene_definition.Value.description, Resources.Load<Sprite>("Snapshots/Scene" + scene_definition.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(SceneInventory), scene_definition.Value.name, scene_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            levels_tab.GetComponentInChildren<Text>().text = "Levels" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            levels_tab.GetComponentInChildren<Text>().text = "Уровни" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[LEVELS_UNLOCKABLE_TYPE_NAME] = game_objects;


        // ACHIEVEMENTS

        game_objects = new List<GameObject>();
        type_total_stats = 0;
        type_total_stats_unlocked = 0;
        foreach (KeyValuePair<ObscuredString, AchievementInventory.AchievementDefinition> achievement_definition in AchievementInventory.achievement_definitions)
        {
            GameObject unlockable_ui_gameobject = Instantiate(unlockable_ui_prefab);
            unlockable_ui_gameobject.transform.SetParent(unlockables_content_object.transform, false);
            total_stats++;
            type_total_stats++;

            if (AchievementInventory.owned_achievements.ContainsKey(achievement_definition.Key))
            {
                // Achievement sprites load from clean_name alone at the Resources root.
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(AchievementInventory), achievement_definition.Value.name, achievement_definition.Value.description, Resources.Load<Sprite>(achievement_definition.Value.clean_name), true);
                total_stats_unlocked++;
                type_total_stats_unlocked++;
            }
            else
            {
                unlockable_ui_gameobject.GetComponent<UnlockableUI>().fillWithUnlockableInfo(typeof(AchievementInventory), achievement_definition.Value.name, achievement_definition.Value.description, locked_content_sprite, false);
            }

            game_objects.Add(unlockable_ui_gameobject);
        }
        if (Localizer.current_language_name == "US English")
        {
            achievements_tab.GetComponentInChildren<Text>().text = "Achievements" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }
        else if (Localizer.current_language_name == "Russian")
        {
            achievements_tab.GetComponentInChildren<Text>().text = "Достижения" + "  (" + type_total_stats_unlocked + "/" + type_total_stats + ")";
        }

        unlockable_ui_dictionary[ACHIEVEMENTS_UNLOCKABLE_TYPE_NAME] = game_objects;

        // The share of unlocked entries across every category. The float casts avoid integer
        // division, which would give 0 for any partial count.
        float percentage_obtained = (float)total_stats_unlocked / (float)total_stats;
        // Casting to int drops the fraction. For example, 37 of 120 gives 0.3083, which becomes
        // 30.83 and is shown as "30", with no percent sign added.
        int percentage_obtained_int = (int)((float)percentage_obtained * 100.0f);
        percentage_obtained_text_object.GetComponent<Text>().text = percentage_obtained_int.ToString();
    }
}
