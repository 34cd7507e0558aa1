/*
 * Marks a clickable main-menu object. When triggerAction is called, for example by MainMenuScene
 * after a tap that starts and ends on this object, it opens the panel that object_type names
 * through NonStaticUIManager. Both managers are found in Start, so triggerAction needs Start to
 * have run. Exit and GoToSurvival instead add a behaviour to the shared are-you-sure window and
 * then show it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenuObject : MonoBehaviour
{
  public enum ObjectType
  {
    /// <summary>
    /// The values go up in steps of ten with 90 left out. A serialized object_type keeps these
    /// numbers, so renumbering would change what existing scene objects select.
    /// </summary>
    None = 00,
    Achievements = 10,
    Augments = 20,
    CharacterCreation = 30,
    CharacterSelection = 40,
    Credits = 50,
    Exit = 60,
    GoToSurvival = 70,
    Leaderboards = 80,
    MessageOfTheDay = 100,
    MiniGames = 110,
    Options = 120,
    Shop = 130,
    Skills = 140,
    Statistics = 150,
    Unlocks = 160,
    WeaponSelection = 170
  }
  protected NonStaticUIManager ui_manager;
  protected MainMenuUIManager main_menu_ui_manager;
  [SerializeField] protected ObjectType object_type;

  private void Start()
  {
    ui_manager = FindObjectOfType<NonStaticUIManager>();
    main_menu_ui_manager = FindObjectOfType<MainMenuUIManager>();
  }

  public void triggerAction()
  {
    switch (object_type)
    {
      // None only logs, which is meant for objects whose type was never set.
      case ObjectType.None:
        Debug.Log("Object Has MainMenuObject attached but is set to None");
        break;
      case ObjectType.Achievements:
        ui_manager.enableUIElement(main_menu_ui_manager.achievements_ui);
        break;
      case ObjectType.Augments:
        ui_manager.enableUIElement(main_menu_ui_manager.augments_ui);
        break;
      case ObjectType.CharacterCreation:
        ui_manager.enableUIElement(main_menu_ui_manager.character_creation_ui);
        break;
      case ObjectType.CharacterSelection:
        ui_manager.enableUIElement(main_menu_ui_manager.character_selection_ui);
        break;
      case ObjectType.Credits:
        ui_manager.enableUIElement(main_menu_ui_manager.credits_ui);
        break;
      case ObjectType.Exit:
        // Adds ExitUI to the are-you-sure object just before it is shown; each trigger adds
        // another component.
        ui_manager.are_you_sure_ui.AddComponent<ExitUI>();
		ui_manager.enableAreYouSureUIElement();
        break;
      case ObjectType.GoToSurvival:
        // Same pattern as Exit, but the window gets GoToSurvivalUI instead.
        ui_manager.are_you_sure_ui.AddComponent<GoToSurvivalUI>();
        ui_manager.enableAreYouSureUIElement();
        break;
      case ObjectType.Leaderboards:
        ui_manager.enableUIElement(main_menu_ui_manager.leaderboards_ui);
        break;
      case ObjectType.MiniGames:
        ui_manager.enableUIElement(main_menu_ui_manager.mini_games_ui);
        break;
      case ObjectType.MessageOfTheDay:
        ui_manager.enableUIElement(main_menu_ui_manager.message_of_the_day_ui);
        break;
      case ObjectType.Options:
        ui_manager.enableUIElement(main_menu_ui_manager.options_ui);
        break;
      case ObjectType.Shop:
        ui_manager.enableUIElement(main_menu_ui_manager.shop_ui);
        break;
      case ObjectType.Skills:
        ui_manager.enableUIElement(main_menu_ui_manager.skills_ui);
        break;
      case ObjectType.Statistics:
        ui_manager.enableUIElement(main_menu_ui_manager.statistics_ui);
        break;
      case ObjectType.Unlocks:
        ui_manager.enableUIElement(main_menu_ui_manager.unlocks_ui);
        break;
      case ObjectType.WeaponSelection:
        ui_manager.enableUIElement(main_menu_ui_manager.weapon_selection_ui);
        break;
      // Reached only when a serialized number matches no member, such as 90.
      default:
        Debug.LogError("Invalid object_type of \"" + object_type + "\" (MainMenuObject:triggerAction)");
        break;
    }
  }
}
