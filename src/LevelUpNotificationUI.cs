/*
 * Shows a tap-to-continue notice when a crate arrives, then hands off to the loot crate screen.
 * Awake registers this object with ContentUnlocker and hooks level-ups to crate activation.
 * showLevelUpNotification fills in the notice for the player's level and language. A tap on the
 * screen button opens the stored crate screen, if there is one, and hides the notice.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpNotificationUI : MonoBehaviour
{
    private const string        NOTIFICATION_CANVAS = "LevelUpNotificationCanvas";
    
    public GameObject       canvas_object = null;

    LootCrateUI loot_box_ui_script;
    
    public Button           screen_button = null;
    
    
    private void Awake()
    {
        // Surviving scene loads keeps the ContentUnlocker reference and the level-up subscription
        // pointing at a live object.
        DontDestroyOnLoad(gameObject);
        ContentUnlocker.level_up_notification_ui_script = this;
        // Each level-up brings its level's crate, which shows this notification.
        ExperienceManager.onPlayerLevelUp += () => ContentUnlocker.activateLevelBasedLootCrate(1);
        
        canvas_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, NOTIFICATION_CANVAS, true);
        // Hidden until showLevelUpNotification is called.
        canvas_object.SetActive(false);

        setButtonListeners();
    }
    
    public void showLevelUpNotification(LootCrateUI the_loot_box_ui)
    {
        // Kept for the tap handler, which opens it when present.
        loot_box_ui_script = the_loot_box_ui;
        canvas_object.SetActive(true);

        if((int)ExperienceManager.player_level < 50)
        {
            // Any language other than "US English" gets the Russian text.
            if(Localizer.current_language_name == "US English")
            {
                // Index 0 is the title and index 1 the body, in the order GetComponentsInChildren
                // returns the canvas's Text components, so at least two must exist.
                canvas_object.transform.GetComponentsInChildren<Text>()[0].text = "Congratulations!";
                canvas_object.transform.GetComponentsInChildren<Text>()[1].text = "You leveled up! Tap the screen to receive a loot crate (unlocked items appear in the shop). Don't forget to to set your new skill point in the loadout menu!";
            }
            else
            {
                canvas_object.transform.GetComponentsInChildren<Text>()[0].text = "Поздравляем!";
                canvas_object.transform.GetComponentsInChildren<Text>()[1].text = "Вы повысили свой уровень! Ткните в любом месте чтобы получить ящик с новыми предметами (приобретаются в магазине в меню). Также не забудьте потратить очко опыта в меню навыков!";
            }
        }
        else
        {
            // At the level cap of 50 the body mentions only the crate.
            if(Localizer.current_language_name == "US English")
            {
                canvas_object.transform.GetComponentsInChildren<Text>()[0].text = "Congratulations!";
                canvas_object.transform.GetComponentsInChildren<Text>()[1].text = "You've earned a loot crate! Tap the screen to open it (unlocked items appear in the shop).";
            }
            else
            {
                canvas_object.transform.GetComponentsInChildren<Text>()[0].text = "Поздравляем!";
                canvas_object.transform.GetComponentsInChildren<Text>()[1].text = "Ткните в любом месте чтобы получить ящик с новыми предметами (приобретаются в магазине в меню).";
            }
        }
    }
    
    public void removeAllListeners()
    {
        // Used with setButtonListeners so other code can swap the tap behaviour. Calling
        // setButtonListeners again without removing first adds a second close handler.
        screen_button.onClick.RemoveAllListeners();
    }
    
    public void setButtonListeners()
    {
        screen_button.onClick.AddListener(() => defaultClose_Button());
    }
    
    public void defaultClose_Button()
    {
        // The menu's crate screen shows the box; in a mode it is gone and the notice just closes.
        if (loot_box_ui_script) loot_box_ui_script.showLootBox();
        canvas_object.SetActive(false);
    }
}
