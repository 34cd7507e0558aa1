/*
 * Shows a sequence of content cards one at a time. displayItems takes a list of newly unlocked
 * items and a list of acquired augments, and each continue press shows the next card. Unlocked
 * items come before augments, and once both lists run out the screen closes itself. Each card sets
 * a message and icon height by item type, loads a preview sprite from Resources and blanks the
 * name and description texts. Closing also clears ContentUnlocker.is_opening_crate and sets
 * PlayerDatabaseUtils.should_show_save_ui.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemUnlockUI : MonoBehaviour
{
    public Text item_name;
    public Text item_description;
    public Image item_preview_image;
    public GameObject content_icon_image_object;
    public GameObject unlock_message_text_object;

    /// <summary>
    /// The queues being shown; displayItems points these at the caller's lists rather than copying
    /// them.
    /// </summary>
    private List<ContentItem> unlocked_items = new List<ContentItem>();
    private List<ContentItem> acquired_items = new List<ContentItem>();

    /// <summary>
    /// Next position to show in unlocked_items and acquired_items; each counts up to its list's
    /// Count.
    /// </summary>
    private ObscuredInt current_unlock_index = 0;
    private ObscuredInt current_augment_index = 0;

    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Card for a newly unlocked item: the type-specific message and icon height come first, then
    /// the sprite, with name and description left blank.
    /// </summary>
    public void setUIElementsForUnlocking(ContentItem the_content_item)
    {
        rescaleImageObjectAndSetUnlockMessage(the_content_item);

        ObscuredString name_text = string.Empty;
        ObscuredString description_text = string.Empty;
        item_name.text = name_text;
        item_description.text = description_text;
        // Augment slots and token rewards use fixed sprites. Any other type loads the sprite named
        // by the item's preview_image_file_name, and Resources.Load returns null if no asset has
        // that name.
        if (the_content_item.inventory_enum_type == ContentItem.InventoryEnumType.AugmentSlot)
        {
            item_preview_image.sprite = Resources.Load <Sprite>("ContentUnlockedIcon");
        }
        else if (the_content_item.inventory_enum_type == ContentItem.InventoryEnumType.DEULTokens)
        {
            item_preview_image.sprite = Resources.Load<Sprite>("DeulTokenImage");
        }
        else
        {
            item_preview_image.sprite = Resources.Load<Sprite>(the_content_item.preview_image_file_name);
        }
    }

    /// <summary>
    /// Card for an acquired augment: a fixed message (Russian when that is the current language), a
    /// 600-unit icon height and the item's own preview sprite.
    /// </summary>
    public void setUIElementsForAcquring(ContentItem the_content_item)
    {
        RectTransform content_icon_image_rect_transform = content_icon_image_object.GetComponent<RectTransform>();
        Text unlock_message_text = unlock_message_text_object.GetComponent<Text>();
        unlock_message_text.text = "New augment acquired! (visit augments menu)";

        if (Localizer.current_language_name == "Russian")
        {
            unlock_message_text.text = "Получена примочка! (доступна в меню примочек)";
        }

        ObscuredString name_text = string.Empty;
        ObscuredString description_text = string.Empty;
        content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
        item_name.text = name_text;
        item_description.text = description_text;
        item_preview_image.sprite = Resources.Load<Sprite>(the_content_item.preview_image_file_name);
    }

    /// <summary>
    /// Resets both indexes and shows the first card at once. Example: with two unlocks and one
    /// augment, unlock 0 shows here, unlock 1 and the augment show on the next two continue
    /// presses, and the third press closes the screen.
    /// </summary>
    public void displayItems (List<ContentItem> the_unlocked_items, List<ContentItem> the_acquired_augments)
    {
        current_unlock_index = 0;
        current_augment_index = 0;
        unlocked_items = new List<ContentItem>();
        acquired_items = new List<ContentItem>();
        unlocked_items = the_unlocked_items;
        acquired_items = the_acquired_augments;
        continueCyclyingUnlocksAndAugments();
    }

    /// <summary>
    /// Ends the session: hides the screen, marks that no crate is being opened, lets the save UI
    /// show again and empties both queues.
    /// </summary>
    public void closeTheUnlockScreen()
    {
        this.gameObject.SetActive(false);
        ContentUnlocker.is_opening_crate = false;
        PlayerDatabaseUtils.should_show_save_ui = true;
        unlocked_items = new List<ContentItem>();
        acquired_items = new List<ContentItem>();
    }

    /// <summary>
    /// Picks the next card. Unlocked items come first while any remain, with a null list treated as
    /// empty; then augments follow. Once both are used up, the indexes reset and the screen closes.
    /// </summary>
    private void continueCyclyingUnlocksAndAugments()
    {
        if (unlocked_items != null && current_unlock_index < unlocked_items.Count)
        {
            setUIElementsForUnlocking(unlocked_items[current_unlock_index]);
            current_unlock_index += 1;
        }
        else if (current_augment_index < acquired_items.Count)
        {
            setUIElementsForAcquring(acquired_items[current_augment_index]);
            current_augment_index += 1;
        }
        else
        {
            current_unlock_index = 0;
            current_augment_index = 0;
            unlocked_items = new List<ContentItem>();
            acquired_items = new List<ContentItem>();
            closeTheUnlockScreen();
        }
    }

    /// <summary>
    /// Sets the message and icon height by type, keeping the icon's width. Heights are 600 for most
    /// types, 400 for breakables, 300 for weapons and tokens, and 150 for bullet trails. Messages
    /// are in English, replaced by Russian when that is the current language; augment slots and
    /// tokens get no message.
    /// </summary>
    private void rescaleImageObjectAndSetUnlockMessage(ContentItem the_item)
    {
        RectTransform content_icon_image_rect_transform = content_icon_image_object.GetComponent<RectTransform>();
        Text unlock_message_text = unlock_message_text_object.GetComponent<Text>();
        switch (the_item.inventory_enum_type)
        {
            case ContentItem.InventoryEnumType.Augment:
                unlock_message_text.text = "New augment available in the shop!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новая примочка появилась в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.Breakable:
                unlock_message_text.text = "New breakable may show up in game!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новый разрушаемый объект появился в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 400);
                break;
            case ContentItem.InventoryEnumType.BulletTrail:
                unlock_message_text.text = "New bullet trail available in shop!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новый след пуль появился в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 150);
                break;
            case ContentItem.InventoryEnumType.Character:
                unlock_message_text.text = "New character available in shop!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новый персонаж появился в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.FashionItem:
                unlock_message_text.text = "New fashion item available in shop!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новое украшение появилось в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.Gift:
                unlock_message_text.text = "New gift may show up in game!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новый подарок появился в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.Minigame:
                unlock_message_text.text = "New minigame available to play!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Открылась новая мини-игра!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.Scene:
                unlock_message_text.text = "New level available in shop!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новый уровень появился в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.Weapon:
                unlock_message_text.text = "New weapon available in shop!";
                if (Localizer.current_language_name == "Russian")
                {
                    unlock_message_text.text = "Новое оружие появилось в магазине!";
                }
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 300);
                break;
            case ContentItem.InventoryEnumType.AugmentSlot:
                unlock_message_text.text = string.Empty;
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 600);
                break;
            case ContentItem.InventoryEnumType.DEULTokens:
                unlock_message_text.text = string.Empty;
                content_icon_image_rect_transform.sizeDelta = new Vector2(content_icon_image_rect_transform.sizeDelta.x, 300);
                break;
            // An unlisted type keeps the previous message and height and only logs; the new
            // ContentItem replaces only the local parameter.
            default:
                the_item = new ContentItem();
                Debug.Log("Unlock not found");
                break;
        }
    }

    /// <summary>
    /// Continue button hook; each press shows the next card or, after the last one, closes the
    /// screen.
    /// </summary>
    public void continue_Button()
    {
        continueCyclyingUnlocksAndAugments();
    }
}
