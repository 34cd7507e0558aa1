/*
 * Runs a Unity shop panel. Each time the object is enabled it starts a new shop statistic,
 * rebuilds the item tiles from the inventory classes and opens the content tab. On disable it
 * stamps the end time and adds the statistic to the play session. Tiles are built from one prefab,
 * kept in one list per tab, and shown or hidden by toggling their active state. A purchase calls a
 * buy method found by reflection, records a purchase statistic and saves account data; the save
 * callback removes the tile and releases the request UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class ShopUI : MonoBehaviour
{
    /// <summary>
    /// Each value matches one case in openTab's switch; any other value cast to Tab makes openTab
    /// throw.
    /// </summary>
    public enum Tab
    {
        Content = 0,
        Augment = 10,
        IAP = 20
    }

    /// <summary>
    /// These must match child object names in the scene, because initializeUI finds every control
    /// by these names through GameManager.findGameObjectInChildrenAndSelf.
    /// </summary>
    const string CONTENT_TAB_BUTTON_OBJECT_NAME = "ContentTabButton";
    const string AUGMENT_TAB_BUTTON_OBJECT_NAME = "AugmentsTabButton";
    const string IAP_TAB_BUTTON_OBJECT_NAME = "IAPTabButton";
    const string PURCHASE_BUTTON_OBJECT_NAME = "PurchaseButton";
    const string CLOSE_BUTTON_OBJECT_NAME = "ShopCloseButton";

    const string DEUL_TOKEN_COST_TEXT_OBJECT_NAME = "DeulTokenCostText";
    const string ITEM_NAME_TEXT_OBJECT_NAME = "ItemNameText";
    const string ITEM_DESCRIPTION_TEXT_OBJECT_NAME = "ItemDescriptionText";
    const string ITEM_IMAGE_OBJECT_NAME = "ItemImage";

    [HideInInspector]
    public GameObject selected_shop_item;
    public GameObject shop_items_panel_object;
    public GameObject shop_item_ui_prefab;
    public ObscuredFloat selected_scale = 1.2f; //size of item when selected

    [SerializeField] protected Text account_deul_tokens;

    protected GameObject content_tab_button_game_object;
    protected GameObject augment_tab_button_game_object;
    protected GameObject iap_tab_button_game_object;

    /// <summary>
    /// Both are read in initializeUI from the tab images as authored, so the scene must show the
    /// content tab in its selected look and the augment tab in its unselected look.
    /// </summary>
    protected Color tab_selected_color;
    protected Color tab_unselected_color;

    // Purchase and Close Buttons
    protected Button purchase_button;
    protected Button close_button;

    //Item Info 
    protected Color original_deul_token_cost_text_color;
    protected Text deul_token_cost_text;
    protected Text item_name_text;
    protected Text item_description_text;

    /// <summary>
    /// One list per tab, holding the tiles that loadShopItems built; destroyShopItems replaces all
    /// three with new lists.
    /// </summary>
    protected List<GameObject> content_shop_items;
    protected List<GameObject> augment_shop_items;
    protected List<GameObject> iap_shop_items;

    protected Image item_image_image;
    /// <summary>
    /// Update compares this with Account.deul_tokens every frame to color the cost text; nothing in
    /// this class assigns it.
    /// </summary>
    public decimal selected_shop_item_price;
    /// <summary>
    /// Set by purchase_Button and read again in purchaseSaveCallback to decide whether the bought
    /// tile is removed.
    /// </summary>
    protected ContentItem current_item_being_purchased;

    /// <summary>
    /// Created in openUI and set to null in closeUI, so purchase_Button can only add to it while
    /// the shop is enabled.
    /// </summary>
    protected StatisticRecorder.ShopStat shop_stat;

    protected void Awake()
    {
        SuperLogger.Log("ShopUI Awake");

        initializeUI();

        // This must follow initializeUI, which is where deul_token_cost_text is assigned.
        original_deul_token_cost_text_color = deul_token_cost_text.color;

        // Unity runs Awake before the first OnEnable, so these lists exist when openUI reaches
        // destroyShopItems.
        content_shop_items = new List<GameObject>();
        augment_shop_items = new List<GameObject>();
        iap_shop_items = new List<GameObject>();

        SuperLogger.Log("End ShopUI Awake");
    }

    protected void OnEnable()
    {
        openUI();
    }

    protected void OnDisable()
    {
        closeUI();
    }


    /// <summary>
    /// Redrawn every frame so balance changes show at once.
    /// </summary>
    protected void Update()
    {
        account_deul_tokens.text = Account.deul_tokens.ToString();
        // Example: with a price of 150 and 100 tokens the cost turns red. With a price of 100 and
        // 100 tokens it keeps its original color, because only a strictly greater price counts.
        if (selected_shop_item_price > Account.deul_tokens)
        {
            deul_token_cost_text.color = Color.red;
        }
        else
        {
            deul_token_cost_text.color = original_deul_token_cost_text_color;
        }
    }

    public void setImage(Sprite new_sprite)
    {
        item_image_image.sprite = new_sprite;
    }

    /// <summary>
    /// Sets the name, description and cost texts in that order.
    /// </summary>
    public void setTextFields(ObscuredString new_item_name, ObscuredString new_item_description, ObscuredString deul_token_cost_as_text)
    {
        setItemName(new_item_name);
        setItemDescription(new_item_description);
        setDeulTokenCost(deul_token_cost_as_text);
    }

    public void setItemName(ObscuredString new_item_name)
    {
        item_name_text.text = new_item_name;
    }

    public void setItemDescription(ObscuredString new_item_description)
    {
        item_description_text.text = new_item_description;
    }

    public void setDeulTokenCost(ObscuredString deul_token_cost_as_text)
    {
        deul_token_cost_text.text = deul_token_cost_as_text;
    }
    
    /// <summary>
    /// Does nothing when no tile is selected, which lets openTab call it every time a tab opens.
    /// </summary>
    public void deselectShopItem()
    {
        if (selected_shop_item == null)
            return;

        item_image_image.gameObject.SetActive(false);

        // The tile's scale is reverted before the reference is cleared, since the reference is
        // needed to reach the tile.
        selected_shop_item.GetComponent<ShopItemUI>().revertToOriginalScale();
        selected_shop_item = null;

        
        // Only in Russian are the texts replaced with a prompt and blanked; in other languages the
        // last item's texts stay on screen.
        if (Localizer.current_language_name == "Russian")
        {
            setTextFields("Выберите товар", string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Only shows the item image; the selected tile itself is stored in selected_shop_item.
    /// </summary>
    public void selectShopItem()
    {
        item_image_image.gameObject.SetActive(true);
    }

    private void loadShopItems()
    {
        List<ContentItem> content_items_to_purchase;

        //Before loading your shop items, you have to destroy the current ones first, prevents duplicates.
        destroyShopItems();

        content_items_to_purchase = new List<ContentItem>();
        // Purchasable definitions from each inventory are cast to ContentItem and joined in this
        // fixed order, which becomes the tiles' sibling order under the panel.
        content_items_to_purchase.AddRange(BulletTrailInventory.getUnlockedAndPurchasableBulletTrailsDefinitions().Cast<ContentItem>().ToList());
        content_items_to_purchase.AddRange(CharacterInventory.getUnlockedAndPurchasableCharactersDefinitions().Cast<ContentItem>().ToList());
        content_items_to_purchase.AddRange(FashionItemInventory.getUnlockedAndPurchasableFashionItemsDefinitions().Cast<ContentItem>().ToList());
        content_items_to_purchase.AddRange(MinigameInventory.getUnlockedAndPurchasableMinigamesDefinitions().Cast<ContentItem>().ToList());
        content_items_to_purchase.AddRange(SceneInventory.getUnlockedAndPurchasableScenesDefinitions().Cast<ContentItem>().ToList());
        content_items_to_purchase.AddRange(WeaponInventory.getUnlockedAndPurchasableWeaponsDefinitions().Cast<ContentItem>().ToList());

        //Get all the non-augment shop items.
        foreach (ContentItem content_item_to_purchase in content_items_to_purchase)
        {
            GameObject new_shop_item = Instantiate(shop_item_ui_prefab);
            // Passing false keeps the prefab's local layout values instead of keeping its world
            // position.
            new_shop_item.transform.SetParent(shop_items_panel_object.transform, false);

            new_shop_item.GetComponent<ShopItemUI>().fillUIWithShopItem(content_item_to_purchase);
            content_shop_items.Add(new_shop_item);

            // Tiles start hidden; openTab's fill methods show the set for the chosen tab.
            new_shop_item.SetActive(false);
        }

        //Get all the augment shop items.
        content_items_to_purchase = new List<ContentItem>();
        // Augments go into their own list so the augment tab can show them apart from other
        // content.
        content_items_to_purchase.AddRange(AugmentInventory.getUnlockedAndPurchasableAugmentDefinitions().Cast<ContentItem>().ToList());

        foreach (ContentItem augment_item in content_items_to_purchase)
        {
            GameObject new_shop_item = Instantiate(shop_item_ui_prefab);
            new_shop_item.transform.SetParent(shop_items_panel_object.transform, false);

            new_shop_item.GetComponent<ShopItemUI>().fillUIWithShopItem(augment_item);
            augment_shop_items.Add(new_shop_item);

            new_shop_item.SetActive(false);
        }

        //Get all the IAP shop items.
        List<IAPItem> iap_items = new List<IAPItem>();

        foreach (IAPItem iap_item in iap_items)
        {
            GameObject new_shop_item = Instantiate(shop_item_ui_prefab);
            new_shop_item.transform.SetParent(shop_items_panel_object.transform, false);

            new_shop_item.GetComponent<ShopItemUI>().fillUIWithIAPItem(iap_item);
            iap_shop_items.Add(new_shop_item);

            new_shop_item.SetActive(false);
        }
            
    }

    /// <summary>
    /// The statistic is created first, then the tiles, then the content tab opens so it has tiles
    /// to show.
    /// </summary>
    private void openUI()
    {
        shop_stat = new StatisticRecorder.ShopStat();

        loadShopItems();
        contentTab_Button();
    }

    /// <summary>
    /// Needs the shop_stat created in openUI; after this it is null until the next enable.
    /// </summary>
    private void closeUI()
    {
        shop_stat.end_datetime = DateTime.UtcNow;
        StatisticRecorder.play_session_stat.shop_stats.Add(shop_stat);
        shop_stat = null;
    }

    private void initializeUI()
    {
        content_tab_button_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, CONTENT_TAB_BUTTON_OBJECT_NAME);
        augment_tab_button_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, AUGMENT_TAB_BUTTON_OBJECT_NAME);
        // The augment tab's label text is cleared at start.
        augment_tab_button_game_object.GetComponentInChildren<Text>().text = string.Empty;
        iap_tab_button_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, IAP_TAB_BUTTON_OBJECT_NAME);
        // The selected color comes from the content tab and the unselected color from the augment
        // tab.
        tab_selected_color = content_tab_button_game_object.GetComponent<Image>().color;
        tab_unselected_color = augment_tab_button_game_object.GetComponent<Image>().color;

        purchase_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, PURCHASE_BUTTON_OBJECT_NAME).GetComponent<Button>();
        close_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, CLOSE_BUTTON_OBJECT_NAME).GetComponent<Button>();

        deul_token_cost_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, DEUL_TOKEN_COST_TEXT_OBJECT_NAME).GetComponent<Text>();
        item_name_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, ITEM_NAME_TEXT_OBJECT_NAME).GetComponent<Text>();
        item_description_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, ITEM_DESCRIPTION_TEXT_OBJECT_NAME).GetComponent<Text>();
        item_image_image = GameManager.findGameObjectInChildrenAndSelf(gameObject, ITEM_IMAGE_OBJECT_NAME).GetComponent<Image>();

        // Listeners are added only after all buttons have been found above.
        setListeners();
    }

    /// <summary>
    /// The purchase button is not bound here; openTab binds it again for each tab.
    /// </summary>
    private void setListeners()
    {
        content_tab_button_game_object.GetComponent<Button>().onClick.AddListener(() => { contentTab_Button(); });
        close_button.onClick.AddListener(() => { close_Button(); });
        iap_tab_button_game_object.GetComponent<Button>().onClick.AddListener(() => { iAPTab_Button(); });
    }

   
    /// <summary>
    /// Hides every tile first, then shows this tab's list, so only one tab's tiles are visible.
    /// </summary>
    protected void fillWithContentShopItems()
    {
        clearShopItems();

        foreach (var item in content_shop_items)
        {
            item.SetActive(true);
        }
    }

    protected void fillWithAugmentShopItems()
    {
        clearShopItems();

        foreach (var item in augment_shop_items)
        {
            item.SetActive(true);
        }
    }

    protected void fillWithIAPShopItems()
    {
        clearShopItems();

        foreach (var item in iap_shop_items)
        {
            item.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the tiles of all three lists; nothing is destroyed.
    /// </summary>
    protected void clearShopItems()
    {
        foreach (var item in content_shop_items)
        {
            item.SetActive(false);
        }

        foreach (var item in augment_shop_items)
        {
            item.SetActive(false);
        }

        foreach (var item in iap_shop_items)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so new lists are made at once to drop
    /// the old references.
    /// </summary>
    protected void destroyShopItems()
    {
        foreach (var item in content_shop_items)
        {
            Destroy(item);
        }

        foreach (var item in augment_shop_items)
        {
            Destroy(item);
        }

        foreach (var item in iap_shop_items)
        {
            Destroy(item);
        }

        content_shop_items = new List<GameObject>();
        augment_shop_items = new List<GameObject>();
        iap_shop_items = new List<GameObject>();
    }

    /// <summary>
    /// The parameter hides the field of the same name. The tile is removed from the first list that
    /// holds it, and is destroyed even when no list holds it; a warning is logged in that case.
    /// </summary>
    protected void findShopItemAndDestroyIt(GameObject selected_shop_item)
    {
        if (content_shop_items.Contains(selected_shop_item))
        {
            content_shop_items.Remove(selected_shop_item);
        }
        else if (augment_shop_items.Contains(selected_shop_item))
        {
            augment_shop_items.Remove(selected_shop_item);
        }
        else if (iap_shop_items.Contains(selected_shop_item))
        {
            iap_shop_items.Remove(selected_shop_item);
        }
        else
        {
            Debug.LogWarning("You are trying to remove a shop item that isn't in the lists.");
        }

        Destroy(selected_shop_item);
    }

    /// <summary>
    /// Sets the color of all tabs to the unselected color.
    /// </summary>
    protected void deselectAllTabs()
    {
        content_tab_button_game_object.GetComponent<Image>().color = tab_unselected_color;
        augment_tab_button_game_object.GetComponent<Image>().color = tab_unselected_color;
        iap_tab_button_game_object.GetComponent<Image>().color = tab_unselected_color;
    }

    /// <summary>
    /// Clears the selection and all tab colors first, then shows the chosen tab's tiles and colors
    /// its button.
    /// </summary>
    protected void openTab(Tab tab)
    {
        deselectShopItem();
        deselectAllTabs();

        switch (tab)
        {
            case Tab.Content:
                fillWithContentShopItems();
                // Clearing runtime listeners before adding one means each click runs a single
                // handler, even after the tab has been switched many times.
                purchase_button.onClick.RemoveAllListeners();
                purchase_button.onClick.AddListener(() => { purchase_Button(); });
                content_tab_button_game_object.GetComponent<Image>().color = tab_selected_color;

                break;

            case Tab.Augment:
                fillWithAugmentShopItems();
                purchase_button.onClick.RemoveAllListeners();
                purchase_button.onClick.AddListener(() => { purchase_Button(); });
                augment_tab_button_game_object.GetComponent<Image>().color = tab_selected_color;

                break;

            case Tab.IAP:
                fillWithIAPShopItems();
                purchase_button.onClick.RemoveAllListeners();
                // The IAP tab binds the purchase button to a separate handler.
                purchase_button.onClick.AddListener(() => { purchase_IAP_Button(); });
                iap_tab_button_game_object.GetComponent<Image>().color = tab_selected_color;

                break;

            default:
                throw new Exception("Invalid Tab of " + tab.ToString());
        }
    }

    #region Button Listeners

    public void contentTab_Button()
    {
        openTab(Tab.Content);
    }
    public void augmentTab_Button()
    {
        openTab(Tab.Augment);
    }

    /// <summary>
    /// Shows a message for US English and Russian only; it does not call openTab.
    /// </summary>
    public void iAPTab_Button()
    {
        if (Localizer.current_language_name == "US English")
        {
            UIManager.enableMessageWindow("Under construction.");
        }
        else if (Localizer.current_language_name == "Russian") {
            UIManager.enableMessageWindow("Раздел в разработке.");
        }
    }

    public void purchase_Button()
    {
        if (selected_shop_item == null)
            return;
        
        // The cost is read from the selected tile's ShopItemUI, not from selected_shop_item_price.
        ObscuredInt individual_item_cost = selected_shop_item.GetComponent<ShopItemUI>().deul_token_cost;

        // Example: with 50 tokens and an item costing 80, a message is shown and the method
        // returns before the request UI appears.
        if (Account.deul_tokens < individual_item_cost)
        {
            if (Localizer.current_language_name == "US English")
            {
                UIManager.enableMessageWindow("Not enough tokens.");
            }
            else if (Localizer.current_language_name == "Russian")
            {
                UIManager.enableMessageWindow("Недостаточно жетонов.");
            }
            return;
        }

        // Released in purchaseSaveCallback with the same key.
        PlayerDatabaseUtils.enableRequestUI("Purchase");

        current_item_being_purchased = selected_shop_item.GetComponent<ShopItemUI>().content_item;

        string string_inventory_type = current_item_being_purchased.inventory_type.ToString();

        // Example: an inventory_type of WeaponInventory resolves Type.GetType("WeaponInventory")
        // and looks up a method named buyWeapon. That method is then invoked with the item name as
        // its only argument.
        MethodInfo buy_method = Type.GetType(string_inventory_type).GetMethod("buy" + string_inventory_type.Replace("Inventory", string.Empty));
        buy_method.Invoke(this, new object[] { current_item_being_purchased.name });

        // Records one unit bought with tokens, using the cost cast to int.
        StatisticRecorder.PurchaseStat purchase_stat = new StatisticRecorder.PurchaseStat(
                                                                current_item_being_purchased.name, // item name
                                                                StatisticRecorder.CurrencyType.DeulToken, // currency type
                                                                (int)individual_item_cost, // price
                                                                1 // amount
                                                            );

        shop_stat.purchase_stats.Add(purchase_stat);

        // purchaseSaveCallback continues the purchase flow when the save reports back.
        PlayerDatabase.saveAllAccountData(purchaseSaveCallback);
    }

    public void purchase_IAP_Button()
    {

    }

    /// <summary>
    /// Errors are joined and shown in a message window.
    /// </summary>
    public void purchaseSaveCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        if (errors.Length > 0)
        {
            ObscuredString final_error = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(final_error);
        }
        else
        {
            ObscuredString final_action = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }

        // Augments stay in the shop after purchase; any other kind of item has its tile removed.
        if (current_item_being_purchased.inventory_enum_type != ContentItem.InventoryEnumType.Augment)
        {
            // The reference is copied because deselectShopItem sets selected_shop_item to null.
            GameObject selected_shop_item_copy = selected_shop_item;

            deselectShopItem();
            
            findShopItemAndDestroyIt(selected_shop_item_copy);
        }

        PlayerDatabaseUtils.disableRequestUI("Purchase");
    }

    /// <summary>
    /// Deactivating the object triggers OnDisable, which closes the shop statistic through closeUI.
    /// </summary>
    public void close_Button()
    {
        GetComponentInParent<NewMainMenuUI>().showMainMenuCanvas();
        gameObject.SetActive(false);
    }
    #endregion //Button Listeners
}
