/*
 * Hub for the login panel. It switches between the registration and login tabs, where guest shows
 * neither, and opens the forgot-username, forgot-password and change-username panels. It closes
 * the whole login UI through the parent NewMainMenuUI. Awake shows the login tab by default. login
 * lets other code, such as registration, sign in by first showing the login tab and then handing
 * off to its LoginTabUI.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoginUI : MonoBehaviour
{
    public GameObject registration_tab;
    public GameObject login_tab;
    public GameObject forgot_username_ui;
    public GameObject forgot_password_ui;
    public GameObject change_username_ui;

    private void Awake()
    {
        SuperLogger.Log("LoginUI Awake");
        // Runs in Awake, so the login tab is already the visible one before any Start.
        displayDefaultTab();
    }

    

    private void Start()
    {
        SuperLogger.Log("LoginUI Start");
    }

    public void registrationTab_Button()
    {
        displayRegistrationTab();        
    }

    public void loginTab_Button()
    {
        displayLoginTab();
    }

    public void guestTab_Button()
    {
        displayGuestTab();
    }

    protected void displayDefaultTab()
    {
        displayLoginTab();
    }

    public void displayRegistrationTab()
    {
        // Registration and login tabs are kept mutually exclusive; the guest choice hides both.
        registration_tab.gameObject.SetActive(true);
        login_tab.gameObject.SetActive(false);
    }

    public void displayLoginTab()
    {
        registration_tab.gameObject.SetActive(false);
        login_tab.gameObject.SetActive(true);
    }

    public void displayGuestTab()
    {
        registration_tab.gameObject.SetActive(false);
        login_tab.gameObject.SetActive(false);
    }

    public void enableForgotUsernameUI_Button()
    {
        forgot_username_ui.SetActive(true);
    }

    public void enableForgotPasswordUI_Button()
    {
        forgot_password_ui.SetActive(true);
    }

    public void changeUsername_Button()
    {
        change_username_ui.SetActive(true);
    }

    public void playAsGuest_Button()
    {
        disableUI();
    }

    public void login(ObscuredString username, ObscuredString password)
    {
        // The tab is activated first because its callback starts coroutines, which Unity allows
        // only on an active GameObject.
        displayLoginTab();
        login_tab.GetComponent<LoginTabUI>().login(username, password);
    }

    public void disableUI()
    {
        // Closing is handed to the parent NewMainMenuUI, so this panel must sit under one.
        GetComponentInParent<NewMainMenuUI>().deactivateLogOutUI();
    }
}
