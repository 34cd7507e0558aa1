using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

#if UNITY_5
using UnityEngine.SceneManagement;
#endif


public class GameSelectUI : MonoBehaviour {

	protected NonStaticUIManager ui_manager;
	protected MainMenuUIManager main_menu_ui_manager;

	void Start () {
		SuperLogger.Log("GameSelectUI Start");
		ui_manager = GetComponentInParent<NonStaticUIManager>();
		main_menu_ui_manager = GetComponentInParent<MainMenuUIManager>();
	}

	public void playSurvival_Button () {
		startSurvival();
	}
	
	void startSurvival () {

		GameManager.changeGameModeType	(NewGameMode.GameModeType.Survival);

		ObscuredPrefs.SetBool("played_survival_tutorial",true);
	}
	
	public void playTutorial_Button () {
		ObscuredPrefs.SetBool("played_survival_tutorial",true);

		GameManager.changeGameModeType	(GameMode.GameModeType.Tutorial);

		ALTARIOSceneManager.LoadScene("TutorialSurvival");
	}
	
	public void playStory_Button () {
	}
	
	public void playLocalVersus_Button () {
		ui_manager.are_you_sure_ui.AddComponent<GoToLocalVersusUI>();
		ui_manager.enableAreYouSureUIElement();
	}
	
	public void playMiniGames_Button () {
		ui_manager.enableUIElement(main_menu_ui_manager.mini_games_ui);
	}
	
	public void characterSelection_Button () {
		ui_manager.enableUIElement(main_menu_ui_manager.character_selection_ui);
	}
	
	public void augmentSelection_Button () { //stub
		if(Localizer.current_language_name == "Russian"){
			UIManager.enableMessageWindow("В разработке.");
		} else {
			UIManager.enableMessageWindow("Sorry, under construction.");
		}
	}

	public void weaponSelection_Button () {
		ui_manager.enableUIElement(main_menu_ui_manager.weapon_selection_ui);
	}
	
	public void skills_Button () {
		ui_manager.enableUIElement(main_menu_ui_manager.skills_ui);
	}

	public void back_Button () {
		main_menu_ui_manager.enableMenu(main_menu_ui_manager.main_menu_ui);
	}
}
