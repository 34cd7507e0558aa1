/*
 * Drives the account screens from their button handlers and checks the outcome in Account, the
 * prefs and the server's records. Every wait is a GameWorld.runUntil that runs frames until a
 * condition holds, because the requests answer across frames. Tests share static state: Account,
 * WeaponInventory, ObscuredPrefs, the UIManager windows and the collection's server. The
 * constructor builds the screen hierarchy, adds the scripts last and runs two frames. Dispose logs
 * an account out, hides the message window and destroys the hierarchy, so each test starts and
 * ends as the guest.
 */
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The account jobs as a player does them: from each screen's handler through PlayerDatabase and the
// *API classes to the server stand-in and back. Each test gets the main menu's account screens (the
// HUD, the login screen "LogoutUI" with its tabs and windows) as the scene holds them, and leaves the
// guest logged in again.
[Collection("Game")]
public class AccountTests : IDisposable
{
    /// <summary>
    /// The collection's shared fixture: it gives the data path and the server, whose mail list and
    /// down switch the tests read and set.
    /// </summary>
    readonly GameWorld world;
    readonly GameObject menu;
    readonly NewMainMenuUI main_menu;
    readonly AccountInfoOverlayUI overlay;
    readonly LoginUI login_ui;
    readonly RegistrationTabUI registration;
    readonly LoginTabUI login_tab;
    readonly ChangeUsernameUI change_username;
    readonly ForgotPasswordUI forgot_password;
    readonly ForgotUsernameUI forgot_username;

    /// <summary>
    /// xUnit passes in the GameWorld shared by the "Game" collection, so server and prefs state
    /// carries over between tests.
    /// </summary>
    public AccountTests(GameWorld world)
    {
        this.world = world;
        // Root of everything built here; destroying it in Dispose removes all the screens at once.
        menu = new GameObject("NewMainMenuUI");
        add(menu, "SupportEmail", typeof(Text));
        add(menu, "MainMenuCanvas");
        foreach (string name in new[] { "MessageOfTheDayButton", "ShopButton", "LootCrateButton", "PlayButton", "CustomizeButton", "OptionsButton", "DemoItemsButton", "QuitButton", "StatsButton" })
            add(menu, name, typeof(Button));
        add(menu, "MessageOfTheDayNumber", typeof(Text));
        add(menu, "LootCrateNewItemsAmountNumber", typeof(Text));

        GameObject hud = add(menu, "AccountInfoOverlay");
        add(hud, "Flag", typeof(Image));
        add(hud, "PlayerNickName", typeof(Text));
        add(hud, "DeulTokensText", typeof(Text));
        add(hud, "PlayerLevelValue", typeof(Text));
        // The inner add returns the button, so the label becomes the button's child, which is
        // where hudText looks for it.
        add(add(hud, "LogoutButton", typeof(Button)), "LogInLogOutButtonText", typeof(Text));
        // The HUD script is added only after its children exist.
        overlay = hud.AddComponent<AccountInfoOverlayUI>();

        // The login screen is hidden until the HUD's Log In button opens it.
        GameObject screen = add(menu, "LogoutUI");
        screen.SetActive(false);
        GameObject registration_tab = add(screen, "RegistrationTab");
        registration = registration_tab.AddComponent<RegistrationTabUI>();
        registration.first_name_text = input(registration_tab, "FirstName");
        registration.last_name_text = input(registration_tab, "LastName");
        registration.username_text = input(registration_tab, "Username");
        registration.email_text = input(registration_tab, "Email");
        registration.password_text = input(registration_tab, "Password");
        GameObject login_tab_object = add(screen, "LoginTab");
        login_tab = login_tab_object.AddComponent<LoginTabUI>();
        login_tab.username_text = input(login_tab_object, "Username");
        login_tab.password_text = input(login_tab_object, "Password");
        GameObject window = add(screen, "ChangeUsernameUI");
        change_username = window.AddComponent<ChangeUsernameUI>();
        change_username.old_username_text = input(window, "OldUsername");
        change_username.new_username_text = input(window, "NewUsername");
        change_username.password_text = input(window, "Password");
        // Each window starts inactive; the tests open them only through LoginUI's buttons.
        window.SetActive(false);
        window = add(screen, "ForgotPasswordUI");
        forgot_password = window.AddComponent<ForgotPasswordUI>();
        forgot_password.username_or_email_text = input(window, "UsernameOrEmail");
        window.SetActive(false);
        window = add(screen, "ForgotUsernameUI");
        forgot_username = window.AddComponent<ForgotUsernameUI>();
        forgot_username.email_text = input(window, "Email");
        window.SetActive(false);
        // LoginUI gets its tab and window references right after being added, on the still
        // inactive screen.
        login_ui = screen.AddComponent<LoginUI>();
        login_ui.registration_tab = registration_tab;
        login_ui.login_tab = login_tab_object;
        login_ui.change_username_ui = change_username.gameObject;
        login_ui.forgot_password_ui = forgot_password.gameObject;
        login_ui.forgot_username_ui = forgot_username.gameObject;

        // Added last, once the whole hierarchy under the menu exists.
        main_menu = menu.AddComponent<NewMainMenuUI>();
        // Two frames let the added scripts run their first updates; the assertion then requires
        // every test to begin as the guest.
        Engine.RunFrames(2);
        Assert.True(Account.is_guest);
    }

    public void Dispose()
    {
        // Only a test that left an account logged in needs a logout; the wait covers both the
        // return to the guest and the login screen reopening, as the logout test observes.
        if (!Account.is_guest)
        {
            overlay.logoutAreYouSureYes();
            GameWorld.runUntil(() => Account.is_guest && loginScreenIsOpen());
        }
        // The message window is a UIManager static shared by all tests; left open, the next test's
        // wait on its activeSelf would pass at once.
        messageWindow().SetActive(false);
        UnityEngine.Object.Destroy(menu);
        // One frame lets the deferred Destroy take effect before the next test builds its own
        // menu.
        Engine.Frame();
    }

    // Create an account: the new account is logged in and the guest's progress becomes its own.
    [Fact]
    public void NewAccountLogsInWithTheGuestsProgress()
    {
        // A nonzero amount makes the transfer of the guest's tokens to the new account visible.
        Account.addDeulTokensWithoutModifier(37);
        int guest_tokens = Account.deul_tokens;
        saveGuestProgress();
        string username = newName();

        openLoginScreen();
        login_ui.registrationTab_Button();
        register(username, username + "@example.com");
        // Both conditions are needed: the account is logged in and the screen has closed.
        GameWorld.runUntil(() => !Account.is_guest && !loginScreenIsOpen());

        Assert.Equal(username, (string)Account.username);
        Assert.False(login_tab.just_created_account);
        Assert.Equal((string)Account.user_token, PrefManager.getObjectFromPrefs("user_token", "general_data")["user_token"].Value);
        Assert.Equal(guest_tokens, (int)Account.deul_tokens);
        // The guest's local copy is emptied of tokens once they pass to the account.
        Assert.Equal(0, (int)localCopy("Guest").deul_tokens);
        // serverCopy drops the account's local copy first, so it runs after the local checks
        // above.
        Assert.Equal(guest_tokens, (int)serverCopy(username).deul_tokens);
    }

    [Fact]
    public void RegistrationShowsTheServersRefusal()
    {
        // Made directly through PlayerDatabase, so the username already exists on the server
        // before the screen tries it.
        string taken = createAccount();
        openLoginScreen();
        login_ui.registrationTab_Button();

        register(taken, newName() + "@example.com");
        // The server's refusal reaches the message window a few frames later; its text is compared
        // exactly.
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("Username is already in use by another account.", messageText());

        // Closed so the next wait sees the new message and not this one.
        messageWindow().SetActive(false);
        register(newName(), "");
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("Email is required.", messageText());
        // Neither refused registration logged anyone in.
        Assert.True(Account.is_guest);
    }

    // Log in: the token and name are stored, the account's progress is loaded and the screen closes.
    [Fact]
    public void LoginLoadsTheAccountsProgressAndClosesTheScreen()
    {
        string username = createAccount();
        // Leaves the guest logged in with the screen closed, and the account's tokens saved.
        int saved_tokens = saveProgressAs(username, 250);

        openLoginScreen();
        type(login_tab.username_text, username);
        type(login_tab.password_text, "wrong-password");
        login_tab.login_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("Invalid username and/or password.", messageText());
        Assert.True(Account.is_guest);
        // A failed login keeps the guest's name as well as its state.
        Assert.Equal("Guest", (string)Account.username);

        type(login_tab.username_text, username);
        type(login_tab.password_text, "secret1");
        login_tab.login_Button();
        GameWorld.runUntil(() => !loginScreenIsOpen());

        Assert.False(Account.is_guest);
        Assert.Equal(username, (string)Account.username);
        Assert.Equal(username, PrefManager.getObjectFromPrefs("current_logged_in_username", "general_data")["current_logged_in_username"].Value);
        Assert.Equal((string)Account.user_token, PrefManager.getObjectFromPrefs("user_token", "general_data")["user_token"].Value);
        // The login loaded the progress saveProgressAs stored, not the guest's.
        Assert.Equal(saved_tokens, (int)Account.deul_tokens);
    }

    // Log out: confirmed on the are-you-sure window, the account is the guest again with the
    // guest's progress, the HUD shows it, and so does the next start.
    [Fact]
    public void LogoutReturnsToTheGuestsProgress()
    {
        // Read before the login so it can be compared with what the logout restores.
        int guest_tokens = Account.deul_tokens;
        saveGuestProgress();
        string username = createAccount();
        loginThroughTheScreen(username);
        Account.addDeulTokensWithoutModifier(500);
        // One frame lets the HUD show the logged-in state.
        Engine.Frame();
        Assert.Equal("Log Out", hudText("LogInLogOutButtonText"));

        // The same HUD button that opens the login screen for the guest asks for confirmation once
        // logged in.
        overlay.transform.Find("LogoutButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(areYouSureWindow().activeSelf);
        areYouSureWindow().transform.Find("Panel/YesButton").GetComponent<Button>().onClick.Invoke();
        GameWorld.runUntil(() => loginScreenIsOpen());
        // One more frame lets the HUD redraw after the logout.
        Engine.Frame();

        Assert.True(Account.is_guest);
        Assert.Equal(guest_tokens, (int)Account.deul_tokens);
        Assert.Equal("Guest", hudText("PlayerNickName"));
        Assert.Equal(guest_tokens.ToString(), hudText("DeulTokensText"));
        Assert.Equal("Log In", hudText("LogInLogOutButtonText"));
        // The logout stored the account's own progress, including the 500 tokens, in the local
        // copies.
        Assert.Equal(guest_tokens + 500, (int)localCopy(username).deul_tokens);
        // Started again on the data the logout saved, with no connection to the server: still the guest.
        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: Guest (guest)\nUser token: none", SceneObjects.startHost(world.data_path, "http://127.0.0.1:1/"));
    }

    // Change username: the new name logs in, the old one no longer does.
    [Fact]
    public void ChangedUsernameLogsInAndTheOldOneNoLonger()
    {
        string old_username = createAccount();
        string new_username = newName();
        openLoginScreen();
        // Opens the change-username window on the already open login screen.
        login_ui.changeUsername_Button();
        type(change_username.old_username_text, old_username);
        type(change_username.new_username_text, new_username);
        type(change_username.password_text, "secret1");
        change_username.submit_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("Success! You have changed your username from " + old_username + " to " + new_username, messageText());
        messageWindow().SetActive(false);

        // The login tab is still on the open screen, so the old name can be tried right away.
        type(login_tab.username_text, old_username);
        type(login_tab.password_text, "secret1");
        login_tab.login_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("Invalid username and/or password.", messageText());
        loginThroughTheScreen(new_username);
        Assert.Equal(new_username, (string)Account.username);
    }

    // Forgotten password / username: the server sends the mail; an unknown name or address shows
    // the server's message.
    [Fact]
    public void ForgottenPasswordAndUsernameMailsAreSent()
    {
        string username = createAccount();
        string email = username + "@example.com";
        // Mails from earlier tests stay on the shared server, so only those after this count are
        // checked.
        int mails = world.server.mails.Count;
        openLoginScreen();

        login_ui.enableForgotPasswordUI_Button();
        type(forgot_password.username_or_email_text, username);
        forgot_password.sendForgotPasswordEmail_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("We have sent you an e-mail for resetting your password.", messageText());
        messageWindow().SetActive(false);

        login_ui.enableForgotUsernameUI_Button();
        type(forgot_username.email_text, email);
        forgot_username.sendForgottenUsernameViaEmail_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("We have sent you an e-mail regarding your username.", messageText());
        messageWindow().SetActive(false);

        // Order matters: the password mail first, then the username mail; both go to the account's
        // address, even the one asked for by username.
        Assert.Equal(new[] { "forgot_password", "forgot_username" }, world.server.mails.Skip(mails).Select(m => m.kind));
        Assert.All(world.server.mails.Skip(mails), m => Assert.Equal(email, m.to));

        login_ui.enableForgotPasswordUI_Button();
        type(forgot_password.username_or_email_text, "nobody-" + username);
        forgot_password.sendForgotPasswordEmail_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("No account with username or email of nobody-" + username + ".", messageText());
        messageWindow().SetActive(false);

        login_ui.enableForgotUsernameUI_Button();
        type(forgot_username.email_text, "nobody-" + email);
        forgot_username.sendForgottenUsernameViaEmail_Button();
        GameWorld.runUntil(() => messageWindow().activeSelf);
        Assert.Equal("No account with that email.", messageText());
        // The two requests for an unknown name and address sent no mail.
        Assert.Equal(mails + 2, world.server.mails.Count);
    }

    // A user's progress saved to the server comes back through Account.LoadAllAccountData
    // on a device with no copy of its own, inventories included.
    [Fact]
    public void ServerSavedProgressComesBackOnAFreshLoad()
    {
        string username = createAccount();
        loginThroughTheScreen(username);
        // Any weapon not yet owned, so its return after the load shows the inventory was restored.
        string weapon = notOwnedWeapon();
        Account.addDeulTokensWithoutModifier(40);
        WeaponInventory.acquireWeapon(weapon);
        int saved_tokens = Account.deul_tokens;
        save();

        // Changes made after the save, which the load must undo.
        Account.addDeulTokensWithoutModifier(9);
        WeaponInventory.owned_weapons.Remove(weapon);
        // With no local copy, the load has to take the progress from the server.
        dropLocalCopy(username);
        load();

        Assert.Equal(saved_tokens, (int)Account.deul_tokens);
        Assert.True(WeaponInventory.owned_weapons.ContainsKey(weapon));
        Assert.True(WeaponInventory.owned_weapons.ContainsKey("Sandy Eagle"));
        // The load also wrote a local copy for the account.
        Assert.Equal(username, (string)localCopy(username).username);
    }

    // A guest's progress goes through ObscuredPrefs.
    [Fact]
    public void GuestProgressComesBackFromThePrefs()
    {
        // Kept so the finally block can put the guest's tokens back.
        int guest_tokens = Account.deul_tokens;
        string weapon = notOwnedWeapon();
        try
        {
            Account.addDeulTokensWithoutModifier(15);
            WeaponInventory.acquireWeapon(weapon);
            save();

            Account.addDeulTokensWithoutModifier(9);
            WeaponInventory.owned_weapons.Remove(weapon);
            load();

            Assert.Equal(guest_tokens + 15, (int)Account.deul_tokens);
            Assert.True(WeaponInventory.owned_weapons.ContainsKey(weapon));
            // The session still running, saved with the progress, is not recorded again
            // as a finished one by the load.
            Assert.DoesNotContain(StatisticRecorder.play_session_stats, s => s.start_datetime.unix_timestamp == StatisticRecorder.play_session_stat.start_datetime.unix_timestamp);
        }
        finally
        {
            // Adds the difference, which may be negative: with 100 at the start and 115 now, it
            // adds -15; the save then leaves the guest's stored progress as other tests expect.
            Account.addDeulTokensWithoutModifier(guest_tokens - Account.deul_tokens);
            WeaponInventory.owned_weapons.Remove(weapon);
            save();
        }
    }

    // With the server down, the login is retried up to MAX_REQUEST_RETRIES times, then the
    // player is told the server is down.
    [Fact]
    public void LoginRetriesUntilItGivesUpWhenTheServerIsDown()
    {
        openLoginScreen();
        type(login_tab.username_text, "Anyone");
        type(login_tab.password_text, "secret1");
        // Set before the try, so the finally puts the server back up even if the wait fails.
        world.server.is_down = true;
        try
        {
            login_tab.login_Button();
            GameWorld.runUntil(() => messageWindow().activeSelf);
        }
        finally
        {
            world.server.is_down = false;
        }

        // The retry counter has reached the limit exactly when the message appears.
        Assert.Equal(PlayerDatabaseUtils.MAX_REQUEST_RETRIES, (int)LoginAPI.retry_count);
        // The message shown is the user message of the first SERVER_IS_DOWN error.
        Assert.Equal((string)PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN[0].user_error_message, messageText());
        Assert.True(Account.is_guest);
    }

    // ---------------------------------------------------------------- helpers

    static GameObject add(GameObject parent, string name, params Type[] components)
    {
        GameObject game_object = new GameObject(name);
        // false keeps the child's local transform values instead of its world ones.
        game_object.transform.SetParent(parent.transform, false);
        foreach (Type type in components) game_object.AddComponent(type);
        return game_object;
    }

    // An input field as the scene holds it: the screen keeps the Text, whose parent is the InputField.
    static Text input(GameObject parent, string name)
    {
        // Builds an InputField with a Text child named "Text" and returns the Text, as the screens
        // use it.
        return add(add(parent, name, typeof(InputField)), "Text", typeof(Text)).GetComponent<Text>();
    }

    static void type(Text text, string value)
    {
        // Both the field and its Text are set so they stay in step, whichever of the two a handler
        // reads.
        text.transform.parent.GetComponent<InputField>().text = value;
        text.text = value;
    }

    static string newName()
    {
        // Eight hex digits of a GUID ("N" gives 32 without hyphens) make names unlikely to collide
        // with accounts left on the shared server.
        return "Tester" + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    static object uiManagerField(string name)
    {
        // Reads a private static field by reflection; if the field is renamed, GetField returns
        // null and this call throws.
        return typeof(UIManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    static GameObject messageWindow() { return ((Component)uiManagerField("message_window_ui")).gameObject; }
    static GameObject areYouSureWindow() { return ((Component)uiManagerField("are_you_sure_window_ui")).gameObject; }
    /// <summary>
    /// true includes inactive children, so the text is found even before the window is shown.
    /// </summary>
    static string messageText() { return messageWindow().GetComponentInChildren<Text>(true).text; }

    string hudText(string name) { return GameManager.findGameObjectInChildrenAndSelf(overlay.gameObject, name, true).GetComponent<Text>().text; }
    /// <summary>
    /// activeSelf is the screen's own flag, independent of its parents.
    /// </summary>
    bool loginScreenIsOpen() { return login_ui.gameObject.activeSelf; }

    // The guest's Log In button on the HUD opens the login screen.
    void openLoginScreen()
    {
        overlay.transform.Find("LogoutButton").GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Assert.True(loginScreenIsOpen());
    }

    void register(string username, string email)
    {
        type(registration.first_name_text, "Ann");
        type(registration.last_name_text, "Lee");
        type(registration.username_text, username);
        type(registration.email_text, email);
        type(registration.password_text, "secret1");
        registration.submit_Button();
    }

    internal void loginThroughTheScreen(string username)
    {
        openLoginScreen();
        type(login_tab.username_text, username);
        type(login_tab.password_text, "secret1");
        login_tab.login_Button();
        GameWorld.runUntil(() => !Account.is_guest && !loginScreenIsOpen());
    }

    /// <summary>
    /// Creates the account without the screens; the wait ends when the callback sets the error
    /// array, and an empty array means success.
    /// </summary>
    internal static string createAccount()
    {
        string username = newName();
        PlayerDatabaseUtils.ObscuredResponseError[] errors = null;
        PlayerDatabase.createAccount("Ann", "Lee", username, username + "@example.com", "secret1", (e, a, d) => errors = e);
        GameWorld.runUntil(() => errors != null);
        Assert.Empty(errors);
        return username;
    }

    // Logs in, wins tokens, saves them as the account's and logs out again; returns the tokens saved.
    int saveProgressAs(string username, int won_tokens)
    {
        loginThroughTheScreen(username);
        Account.addDeulTokensWithoutModifier(won_tokens);
        int saved_tokens = Account.deul_tokens;
        save();
        overlay.logoutAreYouSureYes();
        GameWorld.runUntil(() => Account.is_guest && loginScreenIsOpen());
        login_ui.disableUI();
        return saved_tokens;
    }

    static void saveGuestProgress()
    {
        Assert.True(Account.is_guest);
        save();
    }

    /// <summary>
    /// Saves whichever account is current, guest or logged in, and fails the test on any returned
    /// error.
    /// </summary>
    internal static void save()
    {
        PlayerDatabaseUtils.ObscuredResponseError[] errors = null;
        PlayerDatabase.saveAllAccountData((e, a) => errors = e);
        GameWorld.runUntil(() => errors != null);
        Assert.Empty(errors);
    }

    /// <summary>
    /// The overlay only hosts the coroutine; the wait ends when Account reports the load complete.
    /// </summary>
    internal void load()
    {
        overlay.StartCoroutine(Account.loadAllAccountData.callAsync());
        GameWorld.runUntil(() => Account.loading_is_complete);
    }

    static string notOwnedWeapon()
    {
        return WeaponInventory.weapon_definitions.Keys.First(name => !WeaponInventory.owned_weapons.ContainsKey(name));
    }

    /// <summary>
    /// All local account copies are one JSON string kept under "account_data" in ObscuredPrefs.
    /// </summary>
    static SaveAllAccountDataAPI.AccountData localCopies()
    {
        return JsonUtility.FromJson<SaveAllAccountDataAPI.AccountData>(ObscuredPrefs.GetString("account_data", null));
    }

    static SaveAllAccountDataAPI.AllAccountData localCopy(string username)
    {
        // Single throws on zero or several matches, so each account must have exactly one local
        // copy; null entries are skipped.
        return localCopies().accounts.Single(account => account != null && account.username == username);
    }

    // A device that never held this account's progress.
    internal static void dropLocalCopy(string username)
    {
        SaveAllAccountDataAPI.AccountData copies = localCopies();
        copies.accounts.RemoveAll(account => account != null && account.username == username);
        // Written back as JSON under the same key, so the next load finds no copy for this
        // username.
        ObscuredPrefs.SetString("account_data", JsonUtility.ToJson(copies));
    }

    // The account's progress as the server keeps it (fetched as a device without a copy of its own).
    static SaveAllAccountDataAPI.AllAccountData serverCopy(string username)
    {
        // This erases the account's local copy as a side effect, so callers check local copies
        // before calling it.
        dropLocalCopy(username);
        SaveAllAccountDataAPI.AllAccountData data = null;
        bool answered = false;
        FetchAllAccountDataAPI.fetchAllAccountData((e, a, d) => { data = d; answered = true; });
        GameWorld.runUntil(() => answered);
        return data;
    }
}
