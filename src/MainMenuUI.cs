/*
 * Routes each main-menu button press to a panel or menu through two managers found on parent
 * objects. Start caches those managers and, guarded by Account.updated_interstitial_rules, seeds
 * the interstitial countdown from the ad data's duels_per_ad value. Some buttons swap whole menus
 * through MainMenuUIManager.enableMenu, while the rest open single elements through
 * NonStaticUIManager.enableUIElement. Escape and the quit button both open a localized
 * confirmation window, and its yes-callback exits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenuUI : MonoBehaviour
{
   /// <summary>
   /// Both managers are only assigned in Start, so a button handler that runs before Start would
   /// find them null.
   /// </summary>
   protected NonStaticUIManager ui_manager;
   protected MainMenuUIManager main_menu_ui_manager;

   //-------------------------------------------------
   // Use this for initialization
   void Start() 
   {
      SuperLogger.Log("MainMenuUI Start");
      // GetComponentInParent searches this object and then its ancestors, so this menu must sit
      // under objects that carry both managers.
      ui_manager                 = GetComponentInParent<NonStaticUIManager>();
      main_menu_ui_manager       = GetComponentInParent<MainMenuUIManager>();
      
      // The flag stops this block from running when the menu starts again, so a countdown already
      // in progress is not reset to its starting value.
      if (Account.updated_interstitial_rules == false)
      {
         Account.updated_interstitial_rules     = true;
         // Keeps the starting value apart from the live counter set from it on the next line; for
         // example, a duels_per_ad of 3 sets both fields to 3.
         Account.levels_till_next_interstitial_original_value  = MessageOfTheDayInformation.ad_data.duels_per_ad;
         Account.levels_till_next_interstitial  = Account.levels_till_next_interstitial_original_value;
      }
   } // End of Start()

   //-------------------------------------------------
   // Update is called once per frame
   void Update () 
   {
      // In Unity the Android back button also reports as KeyCode.Escape, so it opens the same quit
      // confirmation.
      if (Input.GetKeyDown (KeyCode.Escape))
      {
         quit_Button();
      }
   } // End of Update()
   
   //--------------------------------------------
   // play_Button
   //--------------------------------------------
   public void play_Button()
   {
      // enableMenu swaps in a whole menu, unlike the enableUIElement calls that most other buttons
      // use.
      main_menu_ui_manager.enableMenu(main_menu_ui_manager.equipment_menu_ui);
   }
      
   //--------------------------------------------
   // miniGames_Button
   //--------------------------------------------
   public void miniGames_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.mini_games_ui);
   }

   //--------------------------------------------
   // customize_Button
   //--------------------------------------------
   public void customize_Button()
   {

   }
      
   //--------------------------------------------
   // shop_Button
   //--------------------------------------------
   public void shop_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.shop_ui);
   }

   //--------------------------------------------
   // progress_Button
   //--------------------------------------------
   public void progress_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.progress_ui);
   }
      
   //--------------------------------------------
   // achievements_Button
   //--------------------------------------------
   public void achievements_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.achievements_ui);
   }
      
   //--------------------------------------------
   // statistics_Button
   //--------------------------------------------
   public void statistics_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.statistics_ui);
   }

   //--------------------------------------------
   // settings_Button
   //--------------------------------------------
   public void settings_Button()
   {
      main_menu_ui_manager.enableMenu(main_menu_ui_manager.settings_menu_ui);
   }
      
   //--------------------------------------------
   // options_Button
   //--------------------------------------------
   public void options_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.options_ui);
   }

   //--------------------------------------------
   // credits_Button
   //--------------------------------------------
   public void credits_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.credits_ui);
   }
      
   //--------------------------------------------
   // misc_Button
   //--------------------------------------------
   public void misc_Button()
   {
      main_menu_ui_manager.enableMenu(main_menu_ui_manager.miscellaneous_menu_ui);
   }

   //--------------------------------------------
   // leaderboards_Button
   //--------------------------------------------
   public void leaderboards_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.leaderboards_ui);
   }

   //--------------------------------------------
   // demoItems_Button
   //--------------------------------------------
   public void demoItems_Button()
   {
      ui_manager.enableUIElement(main_menu_ui_manager.demo_items_ui);
   }
      
   //--------------------------------------------
   // quit_Button
   //--------------------------------------------
   public void quit_Button()
   {
      // Only these two language names are matched; with any other current language no window opens
      // and the press does nothing.
      if (Localizer.current_language_name == "US English")
      {
         // quitAreYouSureYes is passed as the callback, so the application exits only after the
         // player confirms.
         UIManager.enableAreYouSureWindow(quitAreYouSureYes, "Are you sure you want to quit playing?");
      }
      else if (Localizer.current_language_name == "Russian")
      {
         UIManager.enableAreYouSureWindow(quitAreYouSureYes, "Вы уверены что хотите выйти?");
      }
   }
      
   //--------------------------------------------
   // quitAreYouSureYes
   //--------------------------------------------
   public void quitAreYouSureYes()
   {
      Debug.Log("Application.Quit()");
      // Unity ignores Application.Quit while running in the editor, so the log line is the only
      // visible effect there.
      Application.Quit();
   }
} // End of MainMenuUI
