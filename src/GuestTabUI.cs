/*
 * Guest tab whose submit asks the main menu manager to show the message of the day panel; the
 * manager is found by a scene-wide search in Start, which must run before submit_Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuestTabUI : MonoBehaviour
{
    protected MainMenuUIManager main_menu_ui_manager;
    public Text guest_nickname;

    private void Start()
    {
        SuperLogger.Log("GuestTabUI Start");
        main_menu_ui_manager = (MainMenuUIManager) GameObject.FindObjectOfType(typeof(MainMenuUIManager));
    }

    public void submit_Button()
    {
        main_menu_ui_manager.enableUIElement(main_menu_ui_manager.message_of_the_day_ui);
    }
}
