/*
 * Runs the loot crate screen. Enabling it writes the crate count and spawns a loot box from
 * loot_box_prefab under this object. Disabling it destroys any box and shows the main menu canvas
 * again. When LootCrateContentUI reports a finished crate, the box is destroyed and the count
 * refreshed; a new box spawns while Account.loot_crates is above zero, and otherwise the screen
 * deactivates itself. The close button stays hidden while crate contents are shown.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LootCrateUI : MonoBehaviour
{
    private const string CONTENT_ICON_OBJECT_NAME = "UnlockedContentIcon";
    private const string UNLOCK_MESSAGE_TEXT_OBJECT_NAME = "ItemUnlockedText";

    [SerializeField]
    private GameObject loot_box_renderer;
    [SerializeField]
    private GameObject loot_box_prefab;
    private GameObject instantiated_loot_box;
    private LootBoxOpener instantiated_loot_box_script;

    private LootCrateContentUI item_unlock_ui_script;
    private List<ContentItem> augment_items_acquired;
    private List<ContentItem> unlocked_items;

    // UI
    public Button close_button;
    public Text loot_crate_count_text;

    public LootCrate loot_crate;


    void Awake()
    {
        // Searches from the hierarchy root and includes inactive objects, since the content screen
        // may be inactive at this point.
        item_unlock_ui_script = transform.root.GetComponentInChildren<LootCrateContentUI>(true);
    }

    void OnEnable()
    {
        openUI();
    }

    void OnDisable()
    {
        closeUI();
    }

    private void openUI()
    {
        if (Localizer.current_language_name == "Russian")
        {
            // The count reads, for example, "Crates: 3" in English.
            loot_crate_count_text.text = "Ящиков: " + Account.loot_crates;
        }
        else
        {
            loot_crate_count_text.text = "Crates: " + Account.loot_crates;
        }
        instantiateLootBox();
        enableCloseButton();
    }

    private void closeUI()
    {
        if (instantiated_loot_box != null)
        {
            destroyLootBox();
        }
        GetComponentInParent<NewMainMenuUI>().showMainMenuCanvas();
    }

    void Update()
    {
        if (Input.GetKeyDown("k"))
        {
        }
    }

    public void instantiateLootBox()
    {
        // Spawned inactive, then activated by showLootBox; because the instance is now set,
        // showLootBox takes its activation branch instead of reopening the screen.
        instantiated_loot_box = Instantiate(loot_box_prefab, transform, false);
        instantiated_loot_box_script = instantiated_loot_box.GetComponent<LootBoxOpener>();
        instantiated_loot_box.SetActive(false);
        showLootBox();
    }

    public void showLevelUpNotification()
    {
    }

    public void showLootBox()
    {
        // A closed screen is opened instead: opening spawns the box and shows it.
        if (instantiated_loot_box == null)
        {
            GetComponentInParent<NewMainMenuUI>().hideMainMenuCanvas();
            gameObject.SetActive(true);
            return;
        }
        instantiated_loot_box.SetActive(true);
        setUpCanvasProperties(SceneManager.GetActiveScene().name == "MainMenu");
        augment_items_acquired = new List<ContentItem>();
        unlocked_items = new List<ContentItem>();
    }

    public void openCrate()
    {
        loot_crate_count_text.enabled = false;
    }

    public void finishedOpeningCrate()
    {
        destroyLootBox();
        loot_crate_count_text.enabled = true;

        if (Localizer.current_language_name == "Russian")
        {
            loot_crate_count_text.text = "Ящиков: " + Account.loot_crates;
        }
        else
        {
            loot_crate_count_text.text = "Crates: " + Account.loot_crates;
        }

        // The count is read after the crate was opened. Above zero, a fresh box replaces the old
        // one; otherwise deactivating fires OnDisable, which returns to the main menu canvas.
        if (Account.loot_crates > 0)
        {
            instantiateLootBox();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void destroyLootBox()
    {
        // The references are cleared so that breakChain_Button and closeUI see that no box exists.
        Destroy(instantiated_loot_box);
        instantiated_loot_box = null;
        instantiated_loot_box_script = null;
    }


    /// <summary>
    /// Needs a spawned box; instantiated_loot_box_script is null after destroyLootBox.
    /// </summary>
    public void openLootBoxImmidiately()
    {
        instantiated_loot_box_script.open();
    }

    public void setUpCanvasProperties(ObscuredBool is_main_menu)
    {
    }

    /// <summary>
    /// Stores the caller's list itself, not a copy.
    /// </summary>
    public void setAugmentItemsAcquired(List<ContentItem> the_augment_items)
    {
        augment_items_acquired = new List<ContentItem>();
        augment_items_acquired = the_augment_items;
    }

    /// <summary>
    /// Stores the caller's list itself, not a copy.
    /// </summary>
    public void setItemsUnlocked(List<ContentItem> the_unlocked_items)
    {
        unlocked_items = new List<ContentItem>();
        unlocked_items = the_unlocked_items;
    }


    /* BUTTON FUNCTIONS */
    public void breakChain_Button()
    {
        if (instantiated_loot_box_script == null)
        {
            return;
        }
        instantiated_loot_box_script.breakNextChain();
    }

    /// <summary>
    /// If contents are showing, that crate is ended first, which may spawn another box.
    /// Deactivation then fires OnDisable, which destroys any box and shows the main menu canvas.
    /// </summary>
    public void close_Button()
    {
        if (item_unlock_ui_script.gameObject.active)
        {
            item_unlock_ui_script.closeUI();
        }
        this.gameObject.SetActive(false);
    }

    public void enableCloseButton()
    {
        close_button.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called by LootCrateContentUI when it starts showing items; the close button comes back on
    /// its last continue press.
    /// </summary>
    public void disableCloseButton()
    {
        close_button.gameObject.SetActive(false);
    }
}
