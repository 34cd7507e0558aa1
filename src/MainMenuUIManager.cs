/*
 * Runs the main menu scene. Awake registers this object with UIManager, and Start shows the
 * version, looks up child objects and the scene's NonStaticUIManager, sets up guest sign-in, and
 * opens the main menu panel. Full menu panels are switched one at a time through a remembered
 * active panel, while overlays go through NonStaticUIManager. Logout runs as a chain: confirmation
 * window, PlayerDatabase.logout, its callback, then a coroutine that reloads account data, runs
 * handleFinalSetup and reopens the login tab. Most methods rely on fields Start fills, so they
 * must not run before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenuUIManager : GameModeUIManager {

	#region class variables
	/// <summary>
	/// Panel shown by the last enableMenu call; the next enableMenu hides it before showing its own
	/// panel.
	/// </summary>
	protected GameObject currently_active_menu;
	protected NonStaticUIManager ui_manager;

	private const string WEAPON_SELECTION_UI_OBJECT_NAME = "WeaponSelectionUI";
	private const string OPTIONS_UI_OBJECT_NAME = "OptionsUI";
	protected const string HAS_SEEN_WELCOME_MESSAGE = "has_seen_welcome_message";

	protected const string LOGOUT_LOGIN_BUTTON_OBJECT_NAME = "LogInLogOutButtonText";

	protected GameObject logout_login_button_object;
	#endregion

	#region unity uis
	public GameObject main_menu_ui;

	public GameObject equipment_menu_ui;
	public GameObject miscellaneous_menu_ui;
	public GameObject settings_menu_ui;
	public GameObject account_info_overlay_ui;
	public GameObject progress_ui;
	public GameObject achievements_ui;
	public GameObject augments_ui;
	public GameObject balloon_tooltip_ui;
	public GameObject character_creation_ui;
	public GameObject character_selection_ui;
	public GameObject credits_ui;
	public GameObject leaderboards_ui;
	public GameObject login_ui;
	public GameObject message_of_the_day_ui;
	public GameObject mini_games_ui;
	public GameObject options_ui;
	public GameObject shop_ui;
	public GameObject skills_ui;
	public GameObject statistics_ui;
	public GameObject unlocks_ui;
	public GameObject weapon_selection_ui;
	public GameObject welcome_message_ui;
	public GameObject demo_items_ui;
	#endregion

	[SerializeField]
	private Text game_version;

	/// <summary>
	/// Awake runs before any Start, so other components can reach this manager through UIManager
	/// during their own Start.
	/// </summary>
	private void Awake(){

        SuperLogger.Log("MainMenuUIManager Awake");

		UIManager.setCurrentGameModeUIManager(this);
	}

	public override void Start(){
        SuperLogger.Log("MainMenuUIManager Start");

        game_version.text = DeviceData.DeulVersion.current_deul_version;

		base.Start();

		// These lookups by child name replace whatever was assigned to these fields in the
		// Inspector.
		weapon_selection_ui = GameManager.findGameObjectInChildrenAndSelf (gameObject, WEAPON_SELECTION_UI_OBJECT_NAME);
		options_ui = GameManager.findGameObjectInChildrenAndSelf (gameObject, OPTIONS_UI_OBJECT_NAME);
		ui_manager = FindObjectOfType<NonStaticUIManager> ();
		account_info_overlay_ui = GetComponentInChildren<AccountInfoOverlayUI> ().gameObject;

		logout_login_button_object = GameManager.findGameObjectInChildrenAndSelf (gameObject, LOGOUT_LOGIN_BUTTON_OBJECT_NAME);
		// Only guests get the label set here and the welcome or login flow; signed-in players keep
		// the scene's label until updateAccountRelatedUI runs.
		if(Account.is_guest){
			if(Localizer.current_language_name == "Russian"){
				logout_login_button_object.GetComponentInChildren<Text> ().text = "Авторизоваться";
			}
			else{
				logout_login_button_object.GetComponentInChildren<Text> ().text = "Log In";
			}
			loadUpWelcomeMessage ();
		}
			

		enableMenu (main_menu_ui);

        SuperLogger.Log("End MainMenuUIManager Start");
    }

	private void Update(){
	}

	public void enableUIElement(GameObject ui_element){
		ui_manager.enableUIElement (ui_element);
	}

	public void disableUIElement(GameObject ui_element){
		ui_manager.disableUIElement (ui_element);
	}

	/// <summary>
	/// Showing the panel that is already current hides it and shows it again, so it ends up active.
	/// </summary>
	public void enableMenu(GameObject menu_panel){
		if(currently_active_menu != null){
			disableMenu (currently_active_menu);
		}
		menu_panel.SetActive (true);


		currently_active_menu = menu_panel;
	}

	public void disableMenu(GameObject menu_panel){
		menu_panel.SetActive (false);
	}

	public void login(ObscuredString username, ObscuredString password){
		login_ui.GetComponent<LoginUI> ().login (username, password);
	}

	/// <summary>
	/// Refreshes the overlay text, then labels the button by guest status: Russian text when the
	/// language name is "Russian", English for any other language.
	/// </summary>
	public void updateAccountRelatedUI(){
		account_info_overlay_ui.GetComponent<AccountInfoOverlayUI> ().updateTextFields ();
		if(Account.is_guest){
			if(Localizer.current_language_name == "Russian"){
				logout_login_button_object.GetComponentInChildren<Text> ().text = "Авторизоваться";
			}
			else{
				logout_login_button_object.GetComponentInChildren<Text> ().text = "Log In";
			}
		}
		else{
			if(Localizer.current_language_name == "Russian"){
				logout_login_button_object.GetComponentInChildren<Text> ().text = "Выйти";
			}
			else{
				logout_login_button_object.GetComponentInChildren<Text> ().text = "Log Out";
			}
		}
	}

	/// <summary>
	/// On the first guest start on a device the welcome message opens and the flag is stored, so
	/// later guest starts open the login UI instead.
	/// </summary>
	protected void loadUpWelcomeMessage(){
		ObscuredBool has_seen_welcome_message = ObscuredPrefs.GetBool(HAS_SEEN_WELCOME_MESSAGE, false);

		if(!has_seen_welcome_message){
			ui_manager.enableUIElement(welcome_message_ui);
			ObscuredPrefs.SetBool (HAS_SEEN_WELCOME_MESSAGE, true);
		}
		else{
			ui_manager.enableUIElement (login_ui);
		}
	}

	public void flag_Button(){
		enableUIElement (options_ui);
	}

	#region raycast blocker
	/// <summary>
	/// Moving the blocker to the last sibling makes it draw above, and catch clicks for, the other
	/// children of its parent.
	/// </summary>
	public override void activateRaycastBlocker(){
		
		base.activateRaycastBlocker();
		ui_manager.raycast_blocker_ui.transform.SetAsLastSibling ();
		ui_manager.raycast_blocker_ui.SetActive (true);
	}

	public override void deactivateRaycastBlocker(){
		base.deactivateRaycastBlocker();
		ui_manager.raycast_blocker_ui.SetActive (false);
	}
	#endregion

	/// <summary>
	/// Guests go straight to the login tab. Signed-in players get a confirmation only when the
	/// language name is "US English" or "Russian"; any other name opens nothing.
	/// </summary>
	public void logout_Button(){
		if(Account.is_guest){
			enableUIElement (login_ui);
			login_ui.GetComponent<LoginUI> ().displayLoginTab ();
		} 
		else {
			if(Localizer.current_language_name == "US English"){
				UIManager.enableAreYouSureWindow (logoutAreYouSureYes, "Are you sure you want to logout?");
			}
			else if(Localizer.current_language_name == "Russian"){
				UIManager.enableAreYouSureWindow (logoutAreYouSureYes, "Выйти из учетной записи?");
			}
		}
	}

	public void logoutAreYouSureYes(){
		PlayerDatabase.logout (logoutCallback);
	}

	/// <summary>
	/// The local logout and reload go ahead even when errors is non-empty; actions are only written
	/// to the debug log.
	/// </summary>
	public void logoutCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions){
		if(errors.Length > 0){
			ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors (errors);
		}
		Account.logout ();
		StartCoroutine (finishLogout ());
		foreach(ObscuredString action in actions){
            Debug.Log(action);
		}
	}

	/// <summary>
	/// Each step waits for the one before it: account data must finish loading before
	/// handleFinalSetup runs, and the login tab and account UI refresh come last.
	/// </summary>
	public IEnumerator finishLogout(){
		PlayerDatabaseUtils.enableRequestUI ("FinishLogout");
		StartCoroutine (Account.loadAllAccountData.callAsync());
		yield return new WaitUntil(() => Account.loading_is_complete);

		//need to call this somewhere and this is the only place I can think of
		StartCoroutine (handleFinalSetup.callAsync());
		yield return new WaitUntil(() => handleFinalSetup.is_done);

		enableUIElement (login_ui);
		login_ui.GetComponent<LoginUI> ().displayLoginTab ();

		ui_manager.updateAccountRelatedUI ();
		PlayerDatabaseUtils.disableRequestUI ("LogoutAPIs");
	}

	/// <summary>
	/// One static instance, shared by every caller; its is_done is what finishLogout waits on.
	/// </summary>
	public static HandleFinalSetup handleFinalSetup = new HandleFinalSetup();
	public class HandleFinalSetup : ALTARIOAsyncOperation{

		/// <summary>
		/// Builds the content unlocker, yields one frame, then sets progress to 1 and is_done so
		/// that finishLogout's WaitUntil can continue.
		/// </summary>
		public override IEnumerator callAsync(params object[] arguments){
			progress = 0f;

			ContentUnlocker.buildContentUnlocker ();

			yield return 0;
			progress = 1f;
			is_done = true;
		}
	}
}
