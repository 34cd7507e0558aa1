/*
 * Runs the main menu screen. In Awake it starts an async load of message-of-the-day data, writes a
 * contact and version line into a text, finds named child objects, caches the panel scripts and
 * buttons, and wires each button's click to a handler. Most handlers open a panel by activating
 * its GameObject. The loot crate and customize handlers also hide the main canvas, and
 * showMainMenuCanvas refreshes the badge counts before showing it again. grabButtons must run
 * before addListeners, because the listeners are added to the cached buttons.
 */
using UnityEngine;
using UnityEngine.UI;


public class NewMainMenuUI : MonoBehaviour
{
	/// <summary>
	/// Each of these names is a GameObject name searched for in this object's hierarchy, so
	/// renaming an object in the scene means changing the matching constant.
	/// </summary>
	const string MAIN_MENU_CANVAS_OBJECT_NAME = "MainMenuCanvas";
	
	const string MESSAGE_OF_THE_DATE_BUTTON_NAME = "MessageOfTheDayButton";
	const string SHOP_BUTTON_NAME = "ShopButton";
	const string LOOT_CRATE_BUTTON_NAME = "LootCrateButton";
	const string PLAY_BUTTON_NAME = "PlayButton";
	const string CUSTOMIZE_BUTTON_NAME = "CustomizeButton";
	const string RECORD_BUTTON_NAME = "RecordButton";
	const string OPTIONS_BUTTON_NAME = "OptionsButton";
	const string DEMO_ITEMS_BUTTON_NAME = "DemoItemsButton";
	const string QUIT_BUTTON_NAME = "QuitButton";
	
	/// <summary>
	/// This points at the object named "StatsButton", whose click opens the unlockables panel.
	/// </summary>
	const string UNLOCABLE_BUTTON_NAME = "StatsButton";

	const string LOGOUT_UI_OBJECT_NAME = "LogoutUI";

	/// <summary>
	/// These name the Text objects that show badge counts: new messages and loot crates owned.
	/// </summary>
	const string MESSAGE_OF_THE_DAY_NUMBER_NAME = "MessageOfTheDayNumber";
	const string LOOT_CRATE_NUMBER_NAME = "LootCrateNewItemsAmountNumber";
	
	const string GAME_INFO_TEXT_NAME = "SupportEmail";
	
	
	protected NewMessageOfTheDayUI message_of_the_day_ui;
	protected ShopUI shop_ui;
	protected LootCrateUI loot_crate_ui;
	protected GameSelectUI game_select_ui;
	protected CustomizeUI customize_ui;
	protected OptionsUI options_ui;
	protected DemoItemsUI demo_items_ui;
	protected UnlockablesUI unlockables_ui;

	[HideInInspector]
	public GameObject main_menu_canvas_object;
	protected GameObject logout_ui_object;
	
	protected Button news_button;
	protected Button shop_button;
	protected Button loot_crate_button;
	protected Button play_button;
	protected Button customize_button;
	protected Button record_button;
	protected Button options_button;
	protected Button demo_items_button;			//demo_mode
	protected Button quit_button;
	protected Button unlockable_button;
	
	protected Text message_of_the_day_number_text;
	protected Text loot_crate_number_text;

	
	
	void Awake() {
		// updateNumberTexts is passed as the callback, so the badge counts refresh once the
		// message data has finished loading.
		StartCoroutine(MessageOfTheDayInformation.loadMessageOfTheDayData.callAsync(updateNumberTexts));
		SuperLogger.Log("Start NewMainMenuUI Awake()");
		
		// Builds a three-line text: a styled handle, a contact line, and "v" followed by the
		// current version.
		GameManager.findGameObjectInChildrenAndSelf(this.gameObject,GAME_INFO_TEXT_NAME,true).GetComponent<Text>().text = "<color=#1da1f2>@DEULTheGame</color>\nSupport@studio.example\nv"+DeviceData.DeulVersion.current_deul_version;  
		
		
		
		grabUIScripts();
		
		grabButtons();
		
		
		addListeners();
		
		SuperLogger.Log("End NewMainMenuUI Awake()");

	}
	
	void grabUIScripts() {
		// The trailing true lets the search reach objects in this hierarchy that start inactive.
		logout_ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, LOGOUT_UI_OBJECT_NAME, true);
		
		main_menu_canvas_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, MAIN_MENU_CANVAS_OBJECT_NAME, true);

		// Passing true includes inactive children, which matters because the panels start hidden
		// and are only activated by the click handlers.
		message_of_the_day_ui = GetComponentInChildren<NewMessageOfTheDayUI>(true);

		shop_ui = GetComponentInChildren<ShopUI>(true);
		loot_crate_ui = GetComponentInChildren<LootCrateUI>(true);
		// Stores the loot crate panel in a static field on ContentUnlocker so that other code can
		// reach it.
		ContentUnlocker.loot_box_ui_script = loot_crate_ui;
		game_select_ui = GetComponentInChildren<GameSelectUI>(true);
		customize_ui = GetComponentInChildren<CustomizeUI>(true);
		demo_items_ui = GetComponentInChildren<DemoItemsUI>(true);
		options_ui =GetComponentInChildren<OptionsUI>(true);
		unlockables_ui = GetComponentInChildren<UnlockablesUI>(true);
	}
	
	void grabButtons() {
		GameObject button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, MESSAGE_OF_THE_DATE_BUTTON_NAME, true);
		// Each named object is found first, then searched with its children for a Button, so the
		// Button may sit on a child.
		news_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, SHOP_BUTTON_NAME, true);
		shop_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, LOOT_CRATE_BUTTON_NAME, true);
		loot_crate_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, PLAY_BUTTON_NAME, true);
		play_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, CUSTOMIZE_BUTTON_NAME, true);
		customize_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, OPTIONS_BUTTON_NAME, true);
		options_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, DEMO_ITEMS_BUTTON_NAME, true);
		demo_items_button = button_object.GetComponentInChildren<Button>();
		button_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, QUIT_BUTTON_NAME, true);
		quit_button = button_object.GetComponentInChildren<Button>();
		// Unlike the buttons above, this one uses GetComponent, so the Button must be on the named
		// object itself.
		unlockable_button = GameManager.findGameObjectInChildrenAndSelf(this.gameObject,UNLOCABLE_BUTTON_NAME, true).GetComponent<Button>();
		
		message_of_the_day_number_text = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, MESSAGE_OF_THE_DAY_NUMBER_NAME, true).GetComponent<Text>();
		
		loot_crate_number_text = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, LOOT_CRATE_NUMBER_NAME, true).GetComponent<Text>();
	}
	
	void addListeners () {
		news_button.onClick.AddListener(
			() => {news_Button();});
		shop_button.onClick.AddListener(
			() => {shop_Button();});
		loot_crate_button.onClick.AddListener(
			() => {lootCrate_Button();});
		play_button.onClick.AddListener(
			() => {play_Button();});
		customize_button.onClick.AddListener(
			() => {customize_Button();});
		options_button.onClick.AddListener(
			() => {options_Button();});
		demo_items_button.onClick.AddListener(
			() => {demoItems_Button();});
		quit_button.onClick.AddListener(
			() => {quit_Button();});
		unlockable_button.onClick.AddListener(
			() => {unlockables_Button();});
		
	}
	
	/// <summary>
	/// Shows the count of new messages and the number of crates in Account as plain integers.
	/// </summary>
	void updateNumberTexts() {
		message_of_the_day_number_text.text  = NewMessageOfTheDayUI.getNumberOfNewMessages().ToString();
		loot_crate_number_text.text = Account.loot_crates.ToString();
	}
	
	public void hideMainMenuCanvas() {
		main_menu_canvas_object.SetActive(false);
	}
	
	/// <summary>
	/// Counts are refreshed first so that changes made while the menu was hidden show up when it
	/// reappears.
	/// </summary>
	public void showMainMenuCanvas() {
		updateNumberTexts();
		main_menu_canvas_object.SetActive(true);
	}
	
	public void activateLogOutUI() {
		logout_ui_object.SetActive(true);
	}
	
	public void deactivateLogOutUI() {
		logout_ui_object.SetActive(false);
	}
	
	void news_Button () {
		message_of_the_day_ui.gameObject.SetActive(true);
		Debug.Log("news_Button()");
	}
	
	void shop_Button () {
		shop_ui.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// If no crates are owned, it shows a message in Russian or English and returns with the menu
	/// still visible. For example, with loot_crates at 0 the crate panel never opens.
	/// </summary>
	void lootCrate_Button () {
		
		if(Account.loot_crates < 1){
			if(Localizer.current_language_name == "Russian"){
				UIManager.enableMessageWindow("У вас нет ящиков для открытия");
			} else {
				UIManager.enableMessageWindow("You have no crates to open.");
			}
			return;
		}

		main_menu_canvas_object.SetActive(false);
		loot_crate_ui.gameObject.SetActive(true);
	}
	
	void play_Button () {
		game_select_ui.gameObject.SetActive(true);
	}
	
	void customize_Button () {
		hideMainMenuCanvas();
		customize_ui.gameObject.SetActive(true);
	}
	
	void record_Button () {
		Debug.Log("record_Button()");
	}
	
	void options_Button () {
		options_ui.gameObject.SetActive(true);
	}
	
	void demoItems_Button () {
		demo_items_ui.gameObject.SetActive(true);
	}
	
	void unlockables_Button () {
		unlockables_ui.gameObject.SetActive(true);
	}

	void quit_Button () {
		// quitApp is passed as the confirm callback, so the app only quits when the player
		// confirms.
		UIManager.enableAreYouSureWindow(quitApp,"Are you sure you want to quit the game?");
	}
				
	void quitApp () {		
		Application.Quit();
		Debug.Log("Quit App");
	}
}
