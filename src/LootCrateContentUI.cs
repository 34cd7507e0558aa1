/*
 * Steps through one loot crate's contents, one item per continue press. Each time the object is
 * enabled, it finds its image and texts by child name, fetches a crate from
 * ContentUnlocker.lootCrateFromMainMenu, shows item 0 and hides the parent LootCrateUI's close
 * button. After the last item, it brings the close button back, tells the parent the crate is
 * finished and deactivates itself. OnDisable then drops the crate, so the next enable fetches a
 * new one.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LootCrateContentUI : MonoBehaviour
{
    // Current variables.
    protected ObscuredInt current_item_index;

    // Content textures.
    public Image content_item_image;
    public Text content_item_name_text;
    public Text content_item_description_text;
    public Text content_item_acquisition_text;

    public LootCrate loot_crate;


    /* MonoBehaviour Functions */
    private void OnEnable()
    {
        content_item_image = GameManager.findGameObjectInChildrenAndSelf(gameObject, "UnlockedContentIcon").GetComponent<Image>();
        content_item_name_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, "ItemNameText").GetComponent<Text>();
        content_item_description_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, "ItemDescriptionText").GetComponent<Text>();
        content_item_acquisition_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, "ItemUnlockedText").GetComponent<Text>();
        current_item_index = 0;

        // The crate must be fetched before showItem, which indexes into it. An empty crate (nothing
        // left to unlock) shows no item, and continue then closes it.
        tempCrateSetFunction();
        showItem();
        GetComponentInParent<LootCrateUI>().disableCloseButton();
    }

    private void OnDisable()
    {
        loot_crate = null;
    }

    private void tempCrateSetFunction()
    {
        loot_crate = ContentUnlocker.lootCrateFromMainMenu();
    }

    private void showItem()
    {
        //Display new item status
        if (loot_crate.content_item_uis.Count == 0)
            return;
        ContentItem.InventoryEnumType current_type = loot_crate.content_item_uis[current_item_index].type;
        // Tokens, breakables and gifts are reported as acquired outright; every other type is
        // reported as now purchasable in the shop.
        if (current_type == ContentItem.InventoryEnumType.DEULTokens || current_type == ContentItem.InventoryEnumType.Breakable || current_type == ContentItem.InventoryEnumType.Gift)
        {
            content_item_acquisition_text.text = Localizer.current_language_name == "Russian" ? "Открыт новый предмет!" : "New Item Acquired!";
        }
        else
        {
            content_item_acquisition_text.text = Localizer.current_language_name == "Russian" ? "Теперь можно купить в магазине!" : "Now Purchasable In The Shop!";
        }

        content_item_image.sprite = loot_crate.content_item_uis[current_item_index].sprite;
        content_item_name_text.text = loot_crate.content_item_uis[current_item_index].name;
        content_item_description_text.text = loot_crate.content_item_uis[current_item_index].description;
    }



    /* Public Functions */
    public void continue_Button()
    {
        // Count - 1 is the last index. With three items, presses at index 0 and 1 advance and the
        // press at 2 closes. An empty crate gives -1, so the first press closes.
        if (current_item_index >= loot_crate.content_item_uis.Count - 1)
        {
            GetComponentInParent<LootCrateUI>().enableCloseButton();
            closeUI();
        }
        else
        {
            current_item_index += 1;
            showItem();
        }
    }

    /// <summary>
    /// The parent is told first; then this object deactivates, which fires OnDisable and clears
    /// loot_crate.
    /// </summary>
    public void closeUI()
    {
        GetComponentInParent<LootCrateUI>().finishedOpeningCrate();
        this.gameObject.SetActive(false);
    }
}
