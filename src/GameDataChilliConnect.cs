/*
 * Connects the game to the ChilliConnect backend for account creation and login, player profile
 * details, a cloud copy of the values kept in PlayerPrefs, and three leaderboards ("HighScore",
 * "MaxWave", "Bottles"). Start builds the SDK and launches Initialise, which waits for the
 * internet check and for the Menu reference, then either logs in with stored credentials or
 * creates a new account. The SDK is callback based: most coroutines here check for internet, issue
 * one request and finish, and the real work happens later in success or error lambdas that write
 * PlayerPrefs, toggle GameData and update Menu text fields. PlayerPrefs is the shared state
 * between sessions and between the methods here (CCId, CCSecret, UserName, Email, DataID and the
 * saved game values). A successful login flows through OnChilliConnectLoggedIn, then
 * GetActiveTest, then OnActiveTestReturned, which sets TestGroup and raises OnPlayerLoggedIn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ChilliConnect;
using SdkCore;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects a GameData component on the same GameObject, fetched in Start, and a Menu assigned to
/// m_menu from outside; Initialise cannot get past its wait loop until that Menu is set.
/// </summary>
public class GameDataChilliConnect : MonoBehaviour
{
    /// <summary>
    /// Single SDK instance created in Start; the three cached service references below are read
    /// from it, and every request in this class goes through it.
    /// </summary>
    private ChilliConnect.ChilliConnectSdk m_chilliConnect;
    /// <summary>
    /// Assigned only in OnChilliConnectLoggedIn and read by OnActiveTestReturned when it raises
    /// OnPlayerLoggedIn; it stays null until the first successful login.
    /// </summary>
    private string m_chilliConnectId;

    /// <summary>
    /// Fallback name used when the server reports no test group; SetPlayerData also reuses it as
    /// the default for "Account", "CurrentAugment", "CurrentItem" and "CurrentTrail".
    /// </summary>
    private const string DEFAULT_TEST_GROUP = "Default";

    /// <summary>
    /// Backing field for Get; because the constructor overwrites it, the most recently constructed
    /// instance is the one returned.
    /// </summary>
    private static GameDataChilliConnect s_singletonInstance = null;

    /// <summary>
    /// Registers the singleton in the constructor rather than in Awake, so Get returns this
    /// instance as soon as the object exists.
    /// </summary>
    public GameDataChilliConnect()
    {
        s_singletonInstance = this;
    }

    /// <summary>
    /// Holds the server-reported test group name after login, or "Default" when the player is in no
    /// test; it is null before OnActiveTestReturned runs.
    /// </summary>
    public string TestGroup { get; set; }

    /// <summary>
    /// Must be assigned externally; Initialise polls until it is non-null, and nearly every
    /// callback in this class dereferences its text fields.
    /// </summary>
    public Menu m_menu;

    /// <summary>
    /// Returns the instance stored by the constructor, or null if none has been constructed yet.
    /// </summary>
    public static GameDataChilliConnect Get()
    {
        return s_singletonInstance;
    }

    /// <summary>
    /// Starts with an empty handler so raising it never needs a null check, even with no
    /// subscribers; it is raised with the ChilliConnect id once the active test has been fetched
    /// after a login.
    /// </summary>
    public event Action<string> OnPlayerLoggedIn = (a) => { };

    //ChilliConnect.Cloud References
    private ChilliConnect.CloudData m_cloudData;
    /// <summary>
    /// These references are assigned in Start right after Initialise is started; because Initialise
    /// suspends at its first WaitUntil, they are set before it reaches any request that uses them.
    /// </summary>
    private ChilliConnect.PlayerAccounts m_playerAccounts;
    private ChilliConnect.Leaderboards m_leaderboards;

    /// <summary>
    /// The sibling GameData component; its enabled flag is switched on from several paths: the end
    /// of Initialise, account creation failure, guest and registration success, and the
    /// GetPlayerData callback.
    /// </summary>
    private GameData m_gameData;

    /// <summary>
    /// Runs once when the component starts; the order matters because Initialise and the cached
    /// service fields depend on m_chilliConnect existing first.
    /// </summary>
    void Start()
    {
        // Requires GameData on the same GameObject; if it is missing this is null and the later
        // enabled assignments would fail.
        m_gameData = GetComponent<GameData>();
        m_chilliConnect = new ChilliConnect.ChilliConnectSdk("YOUR_CHILLICONNECT_GAME_TOKEN", false);

        // StartCoroutine runs Initialise synchronously only up to its first yield, the WaitUntil,
        // so control returns here before any network call is made.
        StartCoroutine(Initialise(m_chilliConnect));

        m_cloudData = m_chilliConnect.CloudData;
        m_playerAccounts = m_chilliConnect.PlayerAccounts;
        m_leaderboards = m_chilliConnect.Leaderboards;
        // Keeps this object alive across scene loads, which matters because Initialise asks the
        // loading screen to load another level and the login callbacks arrive afterwards.
        DontDestroyOnLoad(transform.gameObject);
    }

    /// <summary>
    /// Startup sequence: wait for the internet check, trigger the level load, wait for the Menu,
    /// then pick a login path from what PlayerPrefs holds, and finally enable GameData whatever
    /// happened.
    /// </summary>
    IEnumerator Initialise(ChilliConnect.ChilliConnectSdk chilliConnect)
    {

        // DeviceHasInternetAccess is only meaningful once NewInternetChecker has finished, so
        // nothing below reads it before IsCheckDone becomes true.
        yield return new WaitUntil(() => NewInternetChecker.IsCheckDone);

        // Finds the object named "LoadingScreen" by name and sends it the "LoadLevel" message with
        // argument 3; GameObject.Find only returns an active object, so it has to be present and
        // active at this moment.
        GameObject.Find("LoadingScreen").SendMessage("LoadLevel", 3);

        // Polls once per frame until some other script assigns m_menu, because the login callbacks
        // started below read and write its text fields.
        while (m_menu == null)
        {
            // Yielding 0 suspends the coroutine for one frame, the same as yielding null.
            yield return 0;
        }

        m_chilliConnect = chilliConnect;

        // When offline, no login or account creation is attempted, but GameData is still enabled
        // below so the game runs on local PlayerPrefs alone.
        if (NewInternetChecker.DeviceHasInternetAccess)
        {
            //Login with known ChilliConnectId
            if (PlayerPrefs.HasKey("CCId") && PlayerPrefs.HasKey("CCSecret"))
            {
                // Both credential keys present means the device has logged in before; Login's
                // success callback leads to OnChilliConnectLoggedIn.
                Debug.Log("Current ChilliConnectID: " + PlayerPrefs.GetString("CCId"));
                StartCoroutine(Login(PlayerPrefs.GetString("CCId"), PlayerPrefs.GetString("CCSecret")));
            }
            //Create new account
            else if (PlayerPrefs.HasKey("UserName"))
            {
                // A stored UserName without credentials leads to creating a fresh account; when
                // neither key exists nothing is requested here and account setup is left to the
                // menu.
                StartCoroutine(CreateNewAccount());
            }
        }

        // Reached on every path, including offline, and before any asynchronous login result has
        // come back.
        m_gameData.enabled = true;
    }

    /// <summary>
    /// Sends an empty CreatePlayer request; success stores the new credentials and logs in through
    /// OnChilliConnectAccountCreated, while failure goes to AccountCreationFailed.
    /// </summary>
    public IEnumerator CreateNewAccount()
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        //Make CreatePlayer request
        var request = new ChilliConnect.CreatePlayerRequestDesc { };
        // The SDK callbacks are plain delegates, so each one starts a coroutine to rerun the
        // internet check and continue with the follow-up logic.
        m_chilliConnect.PlayerAccounts.CreatePlayer(
            request,
            (ChilliConnect.CreatePlayerRequest createRequest, ChilliConnect.CreatePlayerResponse createResponse) => { StartCoroutine(OnChilliConnectAccountCreated(createResponse)); },
            (ChilliConnect.CreatePlayerRequest createRequest, ChilliConnect.CreatePlayerError createError) => { StartCoroutine(AccountCreationFailed()); }
        );
    }

    //Login() success callback
    IEnumerator OnChilliConnectLoggedIn(string chilliConnectId, string chilliConnectSecret)
    {
        // Runs after a successful ChilliConnect login. It requests the active test (whose callback
        // raises OnPlayerLoggedIn), records the id, and then decides from the Menu fields and
        // PlayerPrefs which follow-up requests to start.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        // The response is handled in OnActiveTestReturned, which reads m_chilliConnectId; that
        // field is assigned on the statement right after this request is made.
        m_chilliConnect.LiveOps.GetActiveTest(
            response => StartCoroutine(OnActiveTestReturned(response)),
            error => Debug.LogError(error.ErrorDescription));



        // Kept in a field because OnActiveTestReturned needs the id and only receives the test
        // response.
        m_chilliConnectId = chilliConnectId;

        // Every Login call in this class stores CCId and CCSecret first, so on those paths this
        // condition holds; the checks inside are independent ifs, so several of them can fire in
        // one pass.
        if (PlayerPrefs.HasKey("CCId") && PlayerPrefs.HasKey("CCSecret"))
        {

            //Logged into the guest or into the same account
            if (m_menu.registration_player_name.text != null && m_menu.registration_player_name.text != String.Empty)
            {
                //Logged into empty account and registered
                StartCoroutine(SetPlayerDetails(m_menu.registration_player_name.text, m_menu.registration_player_nickname.text, m_menu.registration_player_email.text, m_menu.registration_player_password.text));
            }
            // A non-empty guest nickname renames the just-logged-in account with it; if the
            // registration name was also filled, both SetPlayerDetails and this SetGuestDetails
            // are sent.
            if (m_menu.guest_player_nickname.text != null && m_menu.guest_player_nickname.text != String.Empty)
            {
                //Logged into the guest account and created another one using nickname
                StartCoroutine(SetGuestDetails(m_menu.guest_player_nickname.text));
            }
            // A stored UserName with no stored Email marks a guest that never registered, so the
            // saved name is sent again to this account; for example UserName "abc" and no Email
            // sends SetGuestDetails("abc").
            if (PlayerPrefs.HasKey("UserName") && !PlayerPrefs.HasKey("Email"))
            {
                //Try to recover guest account from CCId and CCSecret
                StartCoroutine(SetGuestDetails(PlayerPrefs.GetString("UserName")));
            }
            // Tests the registration nickname field, whereas the first branch tests the
            // registration name field, so the two checks can disagree when only one of those
            // fields is filled.
            if (m_menu.registration_player_nickname.text == null || m_menu.registration_player_nickname.text == String.Empty)
            {
                // Only when both nickname fields are empty is this treated as a plain re-login,
                // and the server profile and cloud save are pulled down.
                if (m_menu.guest_player_nickname.text == null || m_menu.guest_player_nickname.text == String.Empty)
                {
                    //Login with same CCSecret and CCId

                    StartCoroutine(GetPlayerDetails());
                    // GetPlayerDetails and GetPlayerData run independently; there is no ordering
                    // between their callbacks.
                    StartCoroutine(GetPlayerData());
                }
            }
            // An empty corner nickname brings up the guest panel now; the asynchronous
            // GetPlayerDetails result may later show it again or close the player screen.
            if (m_menu.corner_player_nickname.text == string.Empty)
            {
                m_menu.ShowGuestPanel();
            }

        }
    }

    //CreateNewAccount() fail callback
    IEnumerator AccountCreationFailed()
    {
        // Failure handler for CreatePlayer. If the registration name field is filled, an error
        // message is shown and the screen stays open; otherwise GameData is enabled and the player
        // screen closes, so play continues without an account.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        if (m_menu.registration_player_name.text != null && m_menu.registration_player_name.text != String.Empty)
        {
            // The same wording is used by the connection-failure case in SetPlayerDetails.
            String temp = "Your device is not connected to the internet. You can create a guest account and register with that account when connection is restored.";
            m_menu.ShowErrorMessage(temp);
        }
        else
        {
            m_gameData.enabled = true;
            m_menu.ClosePlayerScreen();
        }
    }

    //Callback for CreatePlayer
    IEnumerator OnChilliConnectAccountCreated(ChilliConnect.CreatePlayerResponse response)
    {
        // Success handler for CreatePlayer; the credentials are persisted before logging in so
        // that OnChilliConnectLoggedIn's key check and the next Initialise both find them.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        // The secret is kept in plain PlayerPrefs alongside the id; both are required together by
        // every stored-credential check in this class.
        PlayerPrefs.SetString("CCId", response.ChilliConnectId);
        PlayerPrefs.SetString("CCSecret", response.ChilliConnectSecret);
        StartCoroutine(Login(response.ChilliConnectId, response.ChilliConnectSecret));
    }

    /// <summary>
    /// Maps the active test to a group name, for example a player in no test gets TestGroup
    /// "Default", and only then announces the login.
    /// </summary>
    IEnumerator OnActiveTestReturned(ChilliConnect.GetActiveTestResponse response)
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        var testGroup = response.TestGroup;
        if (testGroup != null)
        {
            TestGroup = testGroup.Name;
        }
        else
        {
            TestGroup = DEFAULT_TEST_GROUP;
        }

        // Subscribers receive the id recorded by OnChilliConnectLoggedIn; this is the single place
        // OnPlayerLoggedIn is raised.
        OnPlayerLoggedIn(m_chilliConnectId);
    }

    // === LOGIN UTILS

    IEnumerator Login(string chilliConnectId, string chilliConnectSecret)
    {
        // Logs in with a stored or freshly created id and secret; the error path only logs, so no
        // Menu message is shown and no retry is made.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        var request = new ChilliConnect.LogInUsingChilliConnectRequestDesc(chilliConnectId, chilliConnectSecret);
        // Success always routes to OnChilliConnectLoggedIn with the same id and secret that were
        // sent.
        m_chilliConnect.PlayerAccounts.LogInUsingChilliConnect(
            request,
            //Callback onSuccess
            (ChilliConnect.LogInUsingChilliConnectRequest loginRequest, ChilliConnect.LogInUsingChilliConnectResponse loginResponse) => StartCoroutine(OnChilliConnectLoggedIn(chilliConnectId, chilliConnectSecret)),
            //Callback onError
            (ChilliConnect.LogInUsingChilliConnectRequest loginRequest, ChilliConnect.LogInUsingChilliConnectError error) => Debug.LogError(error.ErrorDescription)
            );
    }

    /// <summary>
    /// Sets only the UserName on the logged-in player. Success saves it as "UserName", enables
    /// GameData and closes the player screen; failure clears the corner nickname and shows an
    /// error.
    /// </summary>
    public IEnumerator SetGuestDetails(string m_guestNickName)
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        //Make SetPlayerDetails request
        System.Action<ChilliConnect.SetPlayerDetailsRequest,
            ChilliConnect.SetPlayerDetailsResponse> setPlayerDetailsOnSuccess =
            (ChilliConnect.SetPlayerDetailsRequest request, ChilliConnect.SetPlayerDetailsResponse response) =>
            {
                // The lambda captures the parameter, so the name stored locally is exactly the one
                // that was sent.
                print("Player details set successfully!");
                PlayerPrefs.SetString("UserName", m_guestNickName);

                m_gameData.enabled = true;
                m_menu.ClosePlayerScreen();
            };

        System.Action<ChilliConnect.SetPlayerDetailsRequest,
        ChilliConnect.SetPlayerDetailsError> setPlayerDetailsOnError =
        (ChilliConnect.SetPlayerDetailsRequest request, ChilliConnect.SetPlayerDetailsError error) =>
        {
            print("An error occurred while setting player details: " + error.ErrorDescription);
            // The default text and the matched-description text are identical, so every error,
            // whatever its description, shows the name-taken message.
            String temp = "The supplied UserName has already been taken by another player.";
            if (error.ErrorDescription == "UserName Taken. The supplied UserName has already taken by another player within this game.")
            {
                temp = "The supplied UserName has already been taken by another player.";
            }
            // Leaving the corner nickname empty makes the corner check in OnChilliConnectLoggedIn
            // show the guest panel on the next login.
            m_menu.corner_player_nickname.text = string.Empty;
            m_menu.ShowErrorMessage(temp);
        };

        var request = new ChilliConnect.SetPlayerDetailsRequestDesc
        {
            UserName = m_guestNickName
        };
        // m_playerAccounts is the same service object as m_chilliConnect.PlayerAccounts, cached in
        // Start.
        m_playerAccounts.SetPlayerDetails(request, setPlayerDetailsOnSuccess, setPlayerDetailsOnError);
    }

    /// <summary>
    /// Registration of the logged-in account. OnChilliConnectLoggedIn passes the registration name
    /// field as DisplayName and the registration nickname field as UserName, so the argument order
    /// matters.
    /// </summary>
    public IEnumerator SetPlayerDetails(string DisplayName, string UserName, string Email, string Password)
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        //Make SetPlayerDetails request
        System.Action<ChilliConnect.SetPlayerDetailsRequest,
            ChilliConnect.SetPlayerDetailsResponse> setPlayerDetailsOnSuccess =
            (ChilliConnect.SetPlayerDetailsRequest request, ChilliConnect.SetPlayerDetailsResponse response) =>
            {
                print("Player details set successfully!");
                // Password is sent but never stored; the other three are saved locally, which
                // makes the Email check in OnChilliConnectLoggedIn treat the account as registered
                // from then on.
                PlayerPrefs.SetString("UserName", UserName);
                PlayerPrefs.SetString("DisplayName", DisplayName);
                PlayerPrefs.SetString("Email", Email);

                m_gameData.enabled = true;
                m_menu.ClosePlayerScreen();
            };

        System.Action<ChilliConnect.SetPlayerDetailsRequest,
        ChilliConnect.SetPlayerDetailsError> setPlayerDetailsOnError =
        (ChilliConnect.SetPlayerDetailsRequest request, ChilliConnect.SetPlayerDetailsError error) =>
        {
            print("An error occurred while setting player details: " + error.ErrorDescription);
            // The generic formatting message is the fallback; the checks below replace it only on
            // an exact description match, and because the three descriptions differ, at most one
            // of them applies.
            String temp = "One or more of the provided fields were not correctly formatted. \n \n Name & NickName: 3-50 alpha, numeric, underscore or dash characters \n Email: Unique email address \n Password: 6 - 50 characters";
            if (error.ErrorDescription == "UserName Taken. The supplied UserName has already taken by another player within this game.")
            {
                temp = "The supplied UserName has already been taken by another player.";
            }
            if (error.ErrorDescription == "Email Taken. The supplied Email address has already taken by another player within this game.")
            {
                temp = "The supplied Email address has already been taken by another player.";
            }
            // A connection failure here points the player to the guest account route instead of a
            // formatting problem.
            if (error.ErrorDescription == "A connection could not be established.")
            {
                temp = "Your device is not connected to the internet. You can create a guest account and register with that account when connection is restored.";
            }
            m_menu.ShowErrorMessage(temp);
        };

        var request = new ChilliConnect.SetPlayerDetailsRequestDesc
        {
            DisplayName = DisplayName,
            UserName = UserName,
            Email = Email,
            Password = Password,
        };
        // Both callbacks are passed together; exactly one of them is expected to handle the
        // outcome of this request.
        m_playerAccounts.SetPlayerDetails(request, setPlayerDetailsOnSuccess, setPlayerDetailsOnError);
    }

    /// <summary>
    /// Downloads the server profile into PlayerPrefs and chooses the screen: an empty or null
    /// UserName means an unnamed guest, so the guest panel is shown, otherwise the player screen
    /// closes. Unlike the other profile paths, it does not enable GameData.
    /// </summary>
    public IEnumerator GetPlayerDetails()
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetPlayerDetailsResponse> getDetailsOnSuccess =
        (ChilliConnect.GetPlayerDetailsResponse response) =>
        {
            print("Player details downloaded successfully!");
            // Overwrites the local values unconditionally, so an empty server field also empties
            // the local one.
            PlayerPrefs.SetString("UserName", response.UserName);
            PlayerPrefs.SetString("DisplayName", response.DisplayName);
            PlayerPrefs.SetString("Email", response.Email);
            // The empty or null test decides between naming the guest and continuing into the
            // game.
            if (response.UserName == string.Empty || response.UserName == null)
            {
                m_menu.ShowGuestPanel();
            }
            else
            {
                m_menu.ClosePlayerScreen();
            }
        };

        // Errors are only logged, so the current screen stays as it is.
        System.Action<ChilliConnect.GetPlayerDetailsError> getDetailsOnError =
        (ChilliConnect.GetPlayerDetailsError error) =>
        {
            print("An error occurred while downloadeding player details: " + error.ErrorDescription);
        };

        m_playerAccounts.GetPlayerDetails(
            getDetailsOnSuccess,
            getDetailsOnError
            );
    }

    /// <summary>
    /// Despite its name, logs in with an email and password. Success replaces the stored
    /// credentials with this account's, resets DataID, and pulls the profile and cloud save.
    /// </summary>
    public IEnumerator LogInUsingUserName(string Email, string Password)
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.LogInUsingEmailRequest,
            ChilliConnect.LogInUsingEmailResponse> logInOnSuccess =
            (ChilliConnect.LogInUsingEmailRequest request, ChilliConnect.LogInUsingEmailResponse response) =>
            {
                Debug.Log("Successfully logged in!");
                // Clearing the guest nickname stops the guest branch in OnChilliConnectLoggedIn
                // from renaming this account with a stale value.
                m_menu.guest_player_nickname.text = string.Empty;
                //Reset DataID
                PlayerPrefs.SetInt("DataID", -1);
                // Storing the new credentials means the next Initialise logs straight into this
                // account instead of the previous guest.
                PlayerPrefs.SetString("CCId", response.ChilliConnectId);
                PlayerPrefs.SetString("CCSecret", response.ChilliConnectSecret);
                // The profile and data requests run in parallel, and either callback may arrive
                // first.
                StartCoroutine(GetPlayerDetails());
                StartCoroutine(GetPlayerData());
            };

        System.Action<ChilliConnect.LogInUsingEmailRequest,
        ChilliConnect.LogInUsingEmailError> logInOnError =
        (ChilliConnect.LogInUsingEmailRequest request, ChilliConnect.LogInUsingEmailError error) =>
        {
            Debug.Log("An error occurred while logging in: " + error.ErrorDescription);
            // Every recognised description maps to the same not-found text except a connection
            // failure; the two formatting descriptions differ only in "One of more" and "One or
            // more".
            String temp = "Email and password combination was not found.";
            if (error.ErrorDescription == "Invalid Request. One of more of the provided fields were not correctly formatted. The data property of the response body will contain specific error messages for each field.")
            {
                temp = "Email and password combination was not found.";
            }
            if (error.ErrorDescription == "Invalid Request. One or more of the provided fields were not correctly formatted. The data property of the response body will contain specific error messages for each field.")
            {
                temp = "Email and password combination was not found.";
            }
            if (error.ErrorDescription == "Invalid Credentials. The supplied credentials were not recognised.")
            {
                temp = "Email and password combination was not found.";
            }
            // Only this exact description switches to the offline advice that suggests a guest
            // account.
            if (error.ErrorDescription == "A connection could not be established.")
            {
                temp = "Your device is not connected to the internet. You can create a guest account for now or try logging in when connection is restored.";
            }
            m_menu.ShowErrorMessage(temp);
        };

        // Email and password are passed through unchanged; no validation happens on the client.
        var request = new ChilliConnect.LogInUsingEmailRequestDesc(
            Email,
            Password
            );
        // Uses the cached service reference set in Start.
        m_playerAccounts.LogInUsingEmail(request, logInOnSuccess, logInOnError);
    }

    /// <summary>
    /// Uploads a snapshot of PlayerPrefs as one dictionary under the cloud key "PlayerData". Each
    /// entry falls back to a default when the local key is missing, so the uploaded dictionary
    /// always carries the same full set of keys, including AchievementProgress_0 through
    /// AchievementProgress_48.
    /// </summary>
    public IEnumerator SetPlayerData()
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        // The defaults mirror a fresh profile, for example Lives 5, LVL 1 and DataID 0; DataID is
        // uploaded as stored and is what GetPlayerData compares to decide whether a download wins.
        MultiTypeDictionary data = new MultiTypeDictionaryBuilder()
                .Add("PreviousMessageOfTheDay", PlayerPrefs.GetString("PreviousMessageOfTheDay"))
                .Add("MessageOfTheDayShown", PlayerPrefs.GetString("MessageOfTheDayShown", "False"))
                .Add("Registered", PlayerPrefs.GetString("Registered", "False"))
                .Add("Account", PlayerPrefs.GetString("Account", DEFAULT_TEST_GROUP))
                .Add("DataID", PlayerPrefs.GetInt("DataID", 0))
                .Add("Language", PlayerPrefs.GetString("Language", getDeviceLanguage()))
                .Add("Blood", PlayerPrefs.GetString("Blood", "Enabled"))
                .Add("Audio", PlayerPrefs.GetString("Audio", "Enabled"))
                .Add("Capture", PlayerPrefs.GetString("Capture", "Disabled"))
                .Add("Difficulty", PlayerPrefs.GetFloat("Difficulty", 1.0f))
                .Add("Score", PlayerPrefs.GetInt("Score", 0))
                .Add("HighScore", PlayerPrefs.GetInt("HighScore", 0))
                .Add("Wave", PlayerPrefs.GetInt("Wave", 0))
                .Add("MaxWave", PlayerPrefs.GetInt("MaxWave", 0))
                .Add("Kills", PlayerPrefs.GetInt("Kills", 0))
                .Add("Deaths", PlayerPrefs.GetInt("Deaths", 0))
                .Add("Innocents", PlayerPrefs.GetInt("Innocents", 0))
                .Add("Shots", PlayerPrefs.GetInt("Shots", 0))
                .Add("Bottles", PlayerPrefs.GetInt("Bottles", 0))
                .Add("Lives", PlayerPrefs.GetInt("Lives", 5))
                .Add("Fame", PlayerPrefs.GetInt("Fame", 0))
                .Add("LVL", PlayerPrefs.GetInt("LVL", 1))
                .Add("EXP", PlayerPrefs.GetFloat("EXP", 0.0f))
                .Add("CurrentAugment", PlayerPrefs.GetString("CurrentAugment", DEFAULT_TEST_GROUP))
                .Add("Multiplier", PlayerPrefs.GetInt("Multiplier", 1))
                .Add("Speed", PlayerPrefs.GetInt("Speed", 1))
                .Add("Luck", PlayerPrefs.GetInt("Luck", 1))
                .Add("RateOfFire", PlayerPrefs.GetFloat("RateOfFire", 1.0f))
                .Add("CurrentAmmo", PlayerPrefs.GetString("CurrentAmmo", "DefaultAmmo"))
                .Add("ExplosiveAmmo", PlayerPrefs.GetInt("ExplosiveAmmo", 0))
                .Add("AntigravAmmo", PlayerPrefs.GetInt("AntigravAmmo", 0))
                .Add("AbsorbingAmmo", PlayerPrefs.GetInt("AbsorbingAmmo", 0))
                .Add("InstantAmmo", PlayerPrefs.GetInt("InstantAmmo", 0))
                .Add("ControlAmmo", PlayerPrefs.GetInt("ControlAmmo", 0))
                .Add("CurrentItem", PlayerPrefs.GetString("CurrentItem", DEFAULT_TEST_GROUP))
                .Add("BoughtElfEars", PlayerPrefs.GetString("BoughtElfEars", "False"))
                .Add("BoughtEars", PlayerPrefs.GetString("BoughtEars", "False"))
                .Add("BoughtPruzin", PlayerPrefs.GetString("BoughtPruzin", "False"))
                .Add("BoughtSantaHat", PlayerPrefs.GetString("BoughtSantaHat", "False"))
                .Add("BoughtDiadema", PlayerPrefs.GetString("BoughtDiadema", "False"))
                .Add("BoughtHorseMask", PlayerPrefs.GetString("BoughtHorseMask", "False"))
                .Add("BoughtWitchHat", PlayerPrefs.GetString("BoughtWitchHat", "False"))
                .Add("BoughtGoldFp", PlayerPrefs.GetString("BoughtGoldFp", "False"))
                .Add("BoughtTotemMask", PlayerPrefs.GetString("BoughtTotemMask", "False"))
                .Add("BoughtAqua", PlayerPrefs.GetString("BoughtAqua", "False"))
                .Add("BoughtHorns", PlayerPrefs.GetString("BoughtHorns", "False"))
                .Add("BoughtRobot", PlayerPrefs.GetString("BoughtRobot", "False"))
                .Add("BoughtSnakes", PlayerPrefs.GetString("BoughtSnakes", "False"))
                .Add("CurrentTrail", PlayerPrefs.GetString("CurrentTrail", DEFAULT_TEST_GROUP))
                .Add("BoughtRainbowBullet", PlayerPrefs.GetString("BoughtRainbowBullet", "False"))
                .Add("BoughtHeartBullet", PlayerPrefs.GetString("BoughtHeartBullet", "False"))
                .Add("BoughtShadowBullet", PlayerPrefs.GetString("BoughtShadowBullet", "False"))
                .Add("TutorialShown", PlayerPrefs.GetString("TutorialShown", "False"))
                .Add("ragdoll_explanation", PlayerPrefs.GetInt("ragdoll_explanation", 0))
                .Add("versus_explanation", PlayerPrefs.GetInt("versus_explanation", 0))

                .Add("AchievementProgress_0", PlayerPrefs.GetInt("AchievementProgress_0", 0))
                .Add("AchievementProgress_1", PlayerPrefs.GetInt("AchievementProgress_1", 0))
                .Add("AchievementProgress_2", PlayerPrefs.GetInt("AchievementProgress_2", 0))
                .Add("AchievementProgress_3", PlayerPrefs.GetInt("AchievementProgress_3", 0))
                .Add("AchievementProgress_4", PlayerPrefs.GetInt("AchievementProgress_4", 0))
                .Add("AchievementProgress_5", PlayerPrefs.GetInt("AchievementProgress_5", 0))
                .Add("AchievementProgress_6", PlayerPrefs.GetInt("AchievementProgress_6", 0))
                .Add("AchievementProgress_7", PlayerPrefs.GetInt("AchievementProgress_7", 0))
                .Add("AchievementProgress_8", PlayerPrefs.GetInt("AchievementProgress_8", 0))
                .Add("AchievementProgress_9", PlayerPrefs.GetInt("AchievementProgress_9", 0))
                .Add("AchievementProgress_10", PlayerPrefs.GetInt("AchievementProgress_10", 0))
                .Add("AchievementProgress_11", PlayerPrefs.GetInt("AchievementProgress_11", 0))
                .Add("AchievementProgress_12", PlayerPrefs.GetInt("AchievementProgress_12", 0))
                .Add("AchievementProgress_13", PlayerPrefs.GetInt("AchievementProgress_13", 0))
                .Add("AchievementProgress_14", PlayerPrefs.GetInt("AchievementProgress_14", 0))
                .Add("AchievementProgress_15", PlayerPrefs.GetInt("AchievementProgress_15", 0))
                .Add("AchievementProgress_16", PlayerPrefs.GetInt("AchievementProgress_16", 0))
                .Add("AchievementProgress_17", PlayerPrefs.GetInt("AchievementProgress_17", 0))
                .Add("AchievementProgress_18", PlayerPrefs.GetInt("AchievementProgress_18", 0))
                .Add("AchievementProgress_19", PlayerPrefs.GetInt("AchievementProgress_19", 0))
                .Add("AchievementProgress_20", PlayerPrefs.GetInt("AchievementProgress_20", 0))
                .Add("AchievementProgress_21", PlayerPrefs.GetInt("AchievementProgress_21", 0))
                .Add("AchievementProgress_22", PlayerPrefs.GetInt("AchievementProgress_22", 0))
                .Add("AchievementProgress_23", PlayerPrefs.GetInt("AchievementProgress_23", 0))
                .Add("AchievementProgress_24", PlayerPrefs.GetInt("AchievementProgress_24", 0))
                .Add("AchievementProgress_25", PlayerPrefs.GetInt("AchievementProgress_25", 0))
                .Add("AchievementProgress_26", PlayerPrefs.GetInt("AchievementProgress_26", 0))
                .Add("AchievementProgress_27", PlayerPrefs.GetInt("AchievementProgress_27", 0))
                .Add("AchievementProgress_28", PlayerPrefs.GetInt("AchievementProgress_28", 0))
                .Add("AchievementProgress_29", PlayerPrefs.GetInt("AchievementProgress_29", 0))
                .Add("AchievementProgress_30", PlayerPrefs.GetInt("AchievementProgress_30", 0))
                .Add("AchievementProgress_31", PlayerPrefs.GetInt("AchievementProgress_31", 0))
                .Add("AchievementProgress_32", PlayerPrefs.GetInt("AchievementProgress_32", 0))
                .Add("AchievementProgress_33", PlayerPrefs.GetInt("AchievementProgress_33", 0))
                .Add("AchievementProgress_34", PlayerPrefs.GetInt("AchievementProgress_34", 0))
                .Add("AchievementProgress_35", PlayerPrefs.GetInt("AchievementProgress_35", 0))
                .Add("AchievementProgress_36", PlayerPrefs.GetInt("AchievementProgress_36", 0))
                .Add("AchievementProgress_37", PlayerPrefs.GetInt("AchievementProgress_37", 0))
                .Add("AchievementProgress_38", PlayerPrefs.GetInt("AchievementProgress_38", 0))
                .Add("AchievementProgress_39", PlayerPrefs.GetInt("AchievementProgress_39", 0))
                .Add("AchievementProgress_40", PlayerPrefs.GetInt("AchievementProgress_40", 0))
                .Add("AchievementProgress_41", PlayerPrefs.GetInt("AchievementProgress_41", 0))
                .Add("AchievementProgress_42", PlayerPrefs.GetInt("AchievementProgress_42", 0))
                .Add("AchievementProgress_43", PlayerPrefs.GetInt("AchievementProgress_43", 0))
                .Add("AchievementProgress_44", PlayerPrefs.GetInt("AchievementProgress_44", 0))
                .Add("AchievementProgress_45", PlayerPrefs.GetInt("AchievementProgress_45", 0))
                .Add("AchievementProgress_46", PlayerPrefs.GetInt("AchievementProgress_46", 0))
                .Add("AchievementProgress_47", PlayerPrefs.GetInt("AchievementProgress_47", 0))
                .Add("AchievementProgress_48", PlayerPrefs.GetInt("AchievementProgress_48", 0))

                .Build();

        // The success callback only prints, and nothing local changes once the upload is
        // confirmed.
        System.Action<ChilliConnect.SetPlayerDataRequest,
            ChilliConnect.SetPlayerDataResponse> onSuccess =
            (ChilliConnect.SetPlayerDataRequest request, ChilliConnect.SetPlayerDataResponse response) =>
            {
                print("Player data set successfully!");
            };

        System.Action<ChilliConnect.SetPlayerDataRequest, ChilliConnect.SetPlayerDataError> onError =
        (ChilliConnect.SetPlayerDataRequest request, ChilliConnect.SetPlayerDataError error) =>
        {
            print("An error occurred while setting player data: " + error.ErrorDescription);
        };

        // "PlayerData" is the same key read by GetPlayerData and removed by DeletePlayerData, so
        // all three must stay in step.
        var request = new ChilliConnect.SetPlayerDataRequestDesc
        (
            "PlayerData",
            data
        );

        // Errors are only printed, so a failed upload is not retried and no message is shown.
        m_cloudData.SetPlayerData(request, onSuccess, onError);
    }

    /// <summary>
    /// Picks the default "Language" value: Russian maps to "Russian", Portuguese to "Portuguese",
    /// and any other system language to "English".
    /// </summary>
    static string getDeviceLanguage()
    {
        if(Application.systemLanguage == SystemLanguage.Russian)
        {
            return "Russian";
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            return "Portuguese";
        }
        return("English");
    }

    /// <summary>
    /// Fetches the "PlayerData" cloud entry and, when it is at least as new as the local copy by
    /// DataID, writes it over PlayerPrefs and reloads GameData; GameData ends up enabled on every
    /// success path.
    /// </summary>
    public IEnumerator GetPlayerData()
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetPlayerDataRequest,
            ChilliConnect.GetPlayerDataResponse> onSuccess =
            (ChilliConnect.GetPlayerDataRequest request, ChilliConnect.GetPlayerDataResponse response) =>
            {
                // No stored entry, as for a brand-new account, keeps the local data and just lets
                // the game start.
                if (response.Values.Count == 0)
                {
                    Debug.Log("No data for the requested cloud player data key.");
                    m_gameData.enabled = true;
                    return;
                }
                // Only one key was requested, so the first value is taken as the whole save
                // dictionary.
                MultiTypeDictionary data = response.Values[0].Value.AsDictionary();

                // Conflict rule: the cloud copy wins when its DataID is greater than or equal to
                // the local one, with a missing local key read as 0. For example, local 3 and
                // cloud 5 overwrites, local 5 and cloud 3 keeps the device data, and equal values
                // overwrite.
                if (data.GetInt("DataID") >= PlayerPrefs.GetInt("DataID", 0))
                {

                    // The restore copies the gameplay keys, but "PreviousMessageOfTheDay",
                    // "MessageOfTheDayShown", "Registered" and "Account" are uploaded by
                    // SetPlayerData and not written back here.
                    PlayerPrefs.SetInt("DataID", data.GetInt("DataID"));
                    PlayerPrefs.SetString("Language", (String)data.GetString("Language"));
                    PlayerPrefs.SetString("Blood", (String)data.GetString("Blood"));
                    PlayerPrefs.SetString("Audio", (String)data.GetString("Audio"));
                    PlayerPrefs.SetString("Capture", (String)data.GetString("Capture"));
                    // Float, int and string values are read with the typed getter that matches how
                    // SetPlayerData added them.
                    PlayerPrefs.SetFloat("Difficulty", (float)data.GetFloat("Difficulty"));
                    PlayerPrefs.SetInt("Score", (int)data.GetInt("Score"));
                    PlayerPrefs.SetInt("HighScore", (int)data.GetInt("HighScore"));
                    PlayerPrefs.SetInt("Wave", (int)data.GetInt("Wave"));
                    PlayerPrefs.SetInt("MaxWave", (int)data.GetInt("MaxWave"));
                    PlayerPrefs.SetInt("Kills", (int)data.GetInt("Kills"));
                    PlayerPrefs.SetInt("Deaths", (int)data.GetInt("Deaths"));
                    PlayerPrefs.SetInt("Innocents", (int)data.GetInt("Innocents"));
                    PlayerPrefs.SetInt("Shots", (int)data.GetInt("Shots"));
                    PlayerPrefs.SetInt("Bottles", (int)data.GetInt("Bottles"));
                    PlayerPrefs.SetInt("Lives", (int)data.GetInt("Lives"));
                    PlayerPrefs.SetInt("Fame", (int)data.GetInt("Fame"));
                    PlayerPrefs.SetInt("LVL", (int)data.GetInt("LVL"));
                    PlayerPrefs.SetFloat("EXP", (float)data.GetFloat("EXP"));
                    PlayerPrefs.SetString("CurrentAugment", (String)data.GetString("CurrentAugment"));
                    PlayerPrefs.SetInt("Multiplier", (int)data.GetInt("Multiplier"));
                    PlayerPrefs.SetInt("Speed", (int)data.GetInt("Speed"));
                    PlayerPrefs.SetInt("Luck", (int)data.GetInt("Luck"));
                    PlayerPrefs.SetFloat("RateOfFire", (float)data.GetFloat("RateOfFire"));
                    PlayerPrefs.SetString("CurrentAmmo", (String)data.GetString("CurrentAmmo"));
                    PlayerPrefs.SetInt("ExplosiveAmmo", (int)data.GetInt("ExplosiveAmmo"));
                    PlayerPrefs.SetInt("AntigravAmmo", (int)data.GetInt("AntigravAmmo"));
                    PlayerPrefs.SetInt("AbsorbingAmmo", (int)data.GetInt("AbsorbingAmmo"));
                    PlayerPrefs.SetInt("InstantAmmo", (int)data.GetInt("InstantAmmo"));
                    PlayerPrefs.SetInt("ControlAmmo", (int)data.GetInt("ControlAmmo"));
                    PlayerPrefs.SetString("CurrentItem", (String)data.GetString("CurrentItem"));
                    PlayerPrefs.SetString("BoughtElfEars", (String)data.GetString("BoughtElfEars"));
                    PlayerPrefs.SetString("BoughtEars", (String)data.GetString("BoughtEars"));
                    PlayerPrefs.SetString("BoughtPruzin", (String)data.GetString("BoughtPruzin"));
                    PlayerPrefs.SetString("BoughtSantaHat", (String)data.GetString("BoughtSantaHat"));
                    PlayerPrefs.SetString("BoughtDiadema", (String)data.GetString("BoughtDiadema"));
                    PlayerPrefs.SetString("BoughtHorseMask", (String)data.GetString("BoughtHorseMask"));
                    PlayerPrefs.SetString("BoughtWitchHat", (String)data.GetString("BoughtWitchHat"));
                    PlayerPrefs.SetString("BoughtGoldFp", (String)data.GetString("BoughtGoldFp"));
                    PlayerPrefs.SetString("BoughtTotemMask", (String)data.GetString("BoughtTotemMask"));
                    PlayerPrefs.SetString("BoughtAqua", (String)data.GetString("BoughtAqua"));
                    PlayerPrefs.SetString("BoughtHorns", (String)data.GetString("BoughtHorns"));
                    PlayerPrefs.SetString("BoughtRobot", (String)data.GetString("BoughtRobot"));
                    PlayerPrefs.SetString("BoughtSnakes", (String)data.GetString("BoughtSnakes"));
                    PlayerPrefs.SetString("CurrentTrail", (String)data.GetString("CurrentTrail"));
                    PlayerPrefs.SetString("BoughtRainbowBullet", (String)data.GetString("BoughtRainbowBullet"));
                    PlayerPrefs.SetString("BoughtHeartBullet", (String)data.GetString("BoughtHeartBullet"));
                    PlayerPrefs.SetString("BoughtShadowBullet", (String)data.GetString("BoughtShadowBullet"));
                    PlayerPrefs.SetString("TutorialShown", (String)data.GetString("TutorialShown"));
                    PlayerPrefs.SetInt("ragdoll_explanation", (int)data.GetInt("ragdoll_explanation"));
                    PlayerPrefs.SetInt("versus_explanation", (int)data.GetInt("versus_explanation"));

                    // Achievement Temp
                    if (data.ContainsKey("AchievementProgress_48"))
                    {
                        // Achievement progress is restored only when the cloud dictionary contains
                        // the last index, 48; a dictionary without that key leaves every local
                        // achievement value untouched.
                        PlayerPrefs.SetInt("AchievementProgress_0", (int)data.GetInt("AchievementProgress_0"));
                        PlayerPrefs.SetInt("AchievementProgress_1", (int)data.GetInt("AchievementProgress_1"));
                        PlayerPrefs.SetInt("AchievementProgress_2", (int)data.GetInt("AchievementProgress_2"));
                        PlayerPrefs.SetInt("AchievementProgress_3", (int)data.GetInt("AchievementProgress_3"));
                        PlayerPrefs.SetInt("AchievementProgress_4", (int)data.GetInt("AchievementProgress_4"));
                        PlayerPrefs.SetInt("AchievementProgress_5", (int)data.GetInt("AchievementProgress_5"));
                        PlayerPrefs.SetInt("AchievementProgress_6", (int)data.GetInt("AchievementProgress_6"));
                        PlayerPrefs.SetInt("AchievementProgress_7", (int)data.GetInt("AchievementProgress_7"));
                        PlayerPrefs.SetInt("AchievementProgress_8", (int)data.GetInt("AchievementProgress_8"));
                        PlayerPrefs.SetInt("AchievementProgress_9", (int)data.GetInt("AchievementProgress_9"));
                        PlayerPrefs.SetInt("AchievementProgress_10", (int)data.GetInt("AchievementProgress_10"));
                        PlayerPrefs.SetInt("AchievementProgress_11", (int)data.GetInt("AchievementProgress_11"));
                        PlayerPrefs.SetInt("AchievementProgress_12", (int)data.GetInt("AchievementProgress_12"));
                        PlayerPrefs.SetInt("AchievementProgress_13", (int)data.GetInt("AchievementProgress_13"));
                        PlayerPrefs.SetInt("AchievementProgress_14", (int)data.GetInt("AchievementProgress_14"));
                        PlayerPrefs.SetInt("AchievementProgress_15", (int)data.GetInt("AchievementProgress_15"));
                        PlayerPrefs.SetInt("AchievementProgress_16", (int)data.GetInt("AchievementProgress_16"));
                        PlayerPrefs.SetInt("AchievementProgress_17", (int)data.GetInt("AchievementProgress_17"));
                        PlayerPrefs.SetInt("AchievementProgress_18", (int)data.GetInt("AchievementProgress_18"));
                        PlayerPrefs.SetInt("AchievementProgress_19", (int)data.GetInt("AchievementProgress_19"));
                        PlayerPrefs.SetInt("AchievementProgress_20", (int)data.GetInt("AchievementProgress_20"));
                        PlayerPrefs.SetInt("AchievementProgress_21", (int)data.GetInt("AchievementProgress_21"));
                        PlayerPrefs.SetInt("AchievementProgress_22", (int)data.GetInt("AchievementProgress_22"));
                        PlayerPrefs.SetInt("AchievementProgress_23", (int)data.GetInt("AchievementProgress_23"));
                        PlayerPrefs.SetInt("AchievementProgress_24", (int)data.GetInt("AchievementProgress_24"));
                        PlayerPrefs.SetInt("AchievementProgress_25", (int)data.GetInt("AchievementProgress_25"));
                        PlayerPrefs.SetInt("AchievementProgress_26", (int)data.GetInt("AchievementProgress_26"));
                        PlayerPrefs.SetInt("AchievementProgress_27", (int)data.GetInt("AchievementProgress_27"));
                        PlayerPrefs.SetInt("AchievementProgress_28", (int)data.GetInt("AchievementProgress_28"));
                        PlayerPrefs.SetInt("AchievementProgress_29", (int)data.GetInt("AchievementProgress_29"));
                        PlayerPrefs.SetInt("AchievementProgress_30", (int)data.GetInt("AchievementProgress_30"));
                        PlayerPrefs.SetInt("AchievementProgress_31", (int)data.GetInt("AchievementProgress_31"));
                        PlayerPrefs.SetInt("AchievementProgress_32", (int)data.GetInt("AchievementProgress_32"));
                        PlayerPrefs.SetInt("AchievementProgress_33", (int)data.GetInt("AchievementProgress_33"));
                        PlayerPrefs.SetInt("AchievementProgress_34", (int)data.GetInt("AchievementProgress_34"));
                        PlayerPrefs.SetInt("AchievementProgress_35", (int)data.GetInt("AchievementProgress_35"));
                        PlayerPrefs.SetInt("AchievementProgress_36", (int)data.GetInt("AchievementProgress_36"));
                        PlayerPrefs.SetInt("AchievementProgress_37", (int)data.GetInt("AchievementProgress_37"));
                        PlayerPrefs.SetInt("AchievementProgress_38", (int)data.GetInt("AchievementProgress_38"));
                        PlayerPrefs.SetInt("AchievementProgress_39", (int)data.GetInt("AchievementProgress_39"));
                        PlayerPrefs.SetInt("AchievementProgress_40", (int)data.GetInt("AchievementProgress_40"));
                        PlayerPrefs.SetInt("AchievementProgress_41", (int)data.GetInt("AchievementProgress_41"));
                        PlayerPrefs.SetInt("AchievementProgress_42", (int)data.GetInt("AchievementProgress_42"));
                        PlayerPrefs.SetInt("AchievementProgress_43", (int)data.GetInt("AchievementProgress_43"));
                        PlayerPrefs.SetInt("AchievementProgress_44", (int)data.GetInt("AchievementProgress_44"));
                        PlayerPrefs.SetInt("AchievementProgress_45", (int)data.GetInt("AchievementProgress_45"));
                        PlayerPrefs.SetInt("AchievementProgress_46", (int)data.GetInt("AchievementProgress_46"));
                        PlayerPrefs.SetInt("AchievementProgress_47", (int)data.GetInt("AchievementProgress_47"));
                        PlayerPrefs.SetInt("AchievementProgress_48", (int)data.GetInt("AchievementProgress_48"));
                    }

                    // Flushes the new values to storage before GameData.LoadDeviceData reads
                    // PlayerPrefs back.
                    PlayerPrefs.Save();

                    print("Player data downloaded successfully!");
                    m_gameData.enabled = true;
                    // Calls the static GameData.LoadDeviceData after the writes so that it can
                    // pick up the values just stored.
                    GameData.LoadDeviceData();
                }
                // Also reached when the cloud copy is older, so the game starts on local data in
                // that case.
                m_gameData.enabled = true;
            };

        System.Action<ChilliConnect.GetPlayerDataRequest,
        ChilliConnect.GetPlayerDataError> onError =
        (ChilliConnect.GetPlayerDataRequest request, ChilliConnect.GetPlayerDataError error) =>
        {
            // Errors are only logged and GameData is not enabled here; Initialise has already
            // enabled it on the startup path.
            Debug.Log("An error occurred while getting player data: " + error.ErrorDescription);
        };

        // Requests just the single "PlayerData" key, matching the key that SetPlayerData writes.
        var request = new List<string>()
        {
            "PlayerData"
        };

        m_cloudData.GetPlayerData(request, onSuccess, onError);
    }

    /// <summary>
    /// Removes the "PlayerData" cloud entry; PlayerPrefs on the device are not changed, and the
    /// callbacks only log.
    /// </summary>
    public IEnumerator DeletePlayerData()
    {
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.DeletePlayerDataRequest> onSuccess =
            (ChilliConnect.DeletePlayerDataRequest request) =>
            {
                Debug.Log("Player data deleted successfully!");
            };

        System.Action<ChilliConnect.DeletePlayerDataRequest, ChilliConnect.DeletePlayerDataError> onError =
        (ChilliConnect.DeletePlayerDataRequest request, ChilliConnect.DeletePlayerDataError error) =>
        {
            Debug.Log("An error occurred while setting player data: " + error.ErrorDescription);
        };

        var request = new ChilliConnect.DeletePlayerDataRequestDesc
        (
            "PlayerData"
        );

        // After a successful delete, the next GetPlayerData sees no values and keeps the local
        // data.
        m_cloudData.DeletePlayerData(request, onSuccess, onError);
    }

    // === LEADERBOARDS ==============
    // === ЗАПИСЬ
        
    public IEnumerator LeaderboardsHighScore()
    {
        // Submits GameData.high_score to the "HighScore" leaderboard, but only when it is above
        // zero; a zero or negative score sends nothing and neither callback runs.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.AddScoreRequest,
            ChilliConnect.AddScoreResponse> onSuccess =
            (ChilliConnect.AddScoreRequest request, ChilliConnect.AddScoreResponse response) =>
            {
                Debug.Log("New score was succesfully added: " + "");
            };

        System.Action<ChilliConnect.AddScoreRequest, ChilliConnect.AddScoreError> onError =
            (ChilliConnect.AddScoreRequest request, ChilliConnect.AddScoreError error) =>
            {
                Debug.Log("An error occurred while adding score: " + error.ErrorDescription);
            };

        // Guards against posting an empty result, for example before the first game has been
        // played.
        if (GameData.high_score > 0)
        {
            var request = new ChilliConnect.AddScoreRequestDesc
            (
                GameData.high_score,
                "HighScore"
            );

            m_leaderboards.AddScore(request, onSuccess, onError);
        }
    }

    public IEnumerator LeaderboardsMaxWave()
    {
        // Same pattern as LeaderboardsHighScore, using GameData.high_wave and the "MaxWave"
        // leaderboard.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.AddScoreRequest,
            ChilliConnect.AddScoreResponse> onSuccess =
            (ChilliConnect.AddScoreRequest request, ChilliConnect.AddScoreResponse response) =>
            {
                Debug.Log("New score was succesfully added: " + "");
            };

        System.Action<ChilliConnect.AddScoreRequest, ChilliConnect.AddScoreError> onError =
            (ChilliConnect.AddScoreRequest request, ChilliConnect.AddScoreError error) =>
            {
                Debug.Log("An error occurred while adding score: " + error.ErrorDescription);
            };


        // A wave count of zero is not submitted.
        if (GameData.high_wave > 0)
        {
            var request = new ChilliConnect.AddScoreRequestDesc
             (
                GameData.high_wave,
                "MaxWave"
             );

            m_leaderboards.AddScore(request, onSuccess, onError);
        }
    }

    public IEnumerator LeaderboardsBottles()
    {
        // Same pattern again, using GameData.max_bottles and the "Bottles" leaderboard.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.AddScoreRequest,
            ChilliConnect.AddScoreResponse> onSuccess =
            (ChilliConnect.AddScoreRequest request, ChilliConnect.AddScoreResponse response) =>
            {
                Debug.Log("New score was succesfully added: " + "");
            };

        System.Action<ChilliConnect.AddScoreRequest, ChilliConnect.AddScoreError> onError =
            (ChilliConnect.AddScoreRequest request, ChilliConnect.AddScoreError error) =>
            {
                Debug.Log("An error occurred while adding score: " + error.ErrorDescription);
            };


        // A bottle count of zero is not submitted.
        if (GameData.max_bottles > 0)
        {
            var request = new ChilliConnect.AddScoreRequestDesc
             (
                GameData.max_bottles,
                "Bottles"
             );

            m_leaderboards.AddScore(request, onSuccess, onError);
        }
    }

    // === ЧТЕНИЕ
    // === ЕСЛИ NAME NULL ИЛИ ПУСТОЙ – UserName=Player_Id


    // ====== HIGH SCORE

    public IEnumerator LoadLeaderboardsHighScore(int page)
    {
        // Fills the high-score names and scores text fields. Page 1 clears both fields, appends up
        // to 20 rows, then requests page 2, which appends up to 20 more and stops, so at most 40
        // rows are shown.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetScoresRequest,
            ChilliConnect.GetScoresResponse> onSuccess =
            (ChilliConnect.GetScoresRequest request, ChilliConnect.GetScoresResponse response) =>
            {
                // Clearing only on page 1 lets page 2 append below the first page instead of
                // replacing it.
                if (response.Page == 1)
                {
                    m_menu.leaderboards_Hi_Scores_Names.text = string.Empty;
                    m_menu.leaderboards_Hi_Scores_Scores.text = string.Empty;
                }
                // Caps each page at 20 rows even if the response holds more, and stops early when
                // it holds fewer.
                for (int i = 0; i < 20 && i < response.Scores.Count; i++)
                {
                    // A player with a null or empty UserName is listed as "Player_" followed by
                    // the first six characters of their ChilliConnectId.
                    if (response.Scores[i].UserName == string.Empty || response.Scores[i].UserName == null)
                    {
                        m_menu.leaderboards_Hi_Scores_Names.text += "Player_" + response.Scores[i].ChilliConnectId.Substring(0, 6) + "\n";
                    }
                    else
                    {
                        m_menu.leaderboards_Hi_Scores_Names.text += response.Scores[i].UserName + "\n";

                    }
                    // Names and scores live in two parallel text fields, so each iteration appends
                    // exactly one line to each to keep the rows aligned.
                    m_menu.leaderboards_Hi_Scores_Scores.text += response.Scores[i].Score + "\n";
                }
                // Only page 1 chains the next request, so the recursion ends after page 2.
                if (response.Page == 1)
                {
                    StartCoroutine(LoadLeaderboardsHighScore(2));
                }
            };

        System.Action<ChilliConnect.GetScoresRequest, ChilliConnect.GetScoresError> onError =
            (ChilliConnect.GetScoresRequest request, ChilliConnect.GetScoresError error) =>
            {
                Debug.Log("An error occurred while getting scores: " + error.ErrorDescription);
                // Only the names field shows the error; the scores field keeps whatever it held
                // before.
                m_menu.leaderboards_Hi_Scores_Names.text = "Can't load leaderboards";
            };

        var request = new ChilliConnect.GetScoresRequestDesc
        (
            "HighScore"
        );
        // The page number is set on the request after construction; callers pass 1 to start the
        // two-page sequence.
        request.Page = page;
        m_leaderboards.GetScores(request, onSuccess, onError);
    }

    public IEnumerator LoadPlayerLeaderboardsHighScore()
    {
        // Shows the player's own rank and score on the "HighScore" leaderboard; the displayed name
        // comes from local PlayerPrefs, not from the response.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetPlayerScoreRequest,
            ChilliConnect.GetPlayerScoreResponse> onSuccess =
            (ChilliConnect.GetPlayerScoreRequest request, ChilliConnect.GetPlayerScoreResponse response) =>
            {
                m_menu.leaderboards_Hi_Scores_Player_Pos.text = (response.GlobalRank).ToString();
                // Falls back to an empty name when no UserName has been stored locally.
                m_menu.leaderboards_Hi_Scores_Player_Name.text = PlayerPrefs.GetString("UserName", string.Empty);
                m_menu.leaderboards_Hi_Scores_Player_Score.text = (response.Score).ToString();
            };

        System.Action<ChilliConnect.GetPlayerScoreRequest, ChilliConnect.GetPlayerScoreError> onError =
            (ChilliConnect.GetPlayerScoreRequest request, ChilliConnect.GetPlayerScoreError error) =>
            {
                Debug.Log("An error occurred while getting score: " + error.ErrorDescription);
            };

        m_leaderboards.GetPlayerScore("HighScore", onSuccess, onError);
    }

    // ================ MAX WAVE

    public IEnumerator LoadLeaderboardsMaxWave(int page)
    {
        // Mirror of LoadLeaderboardsHighScore for the "MaxWave" leaderboard and the top-waves text
        // fields, with the same two-page, 20-row limit.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetScoresRequest,
            ChilliConnect.GetScoresResponse> onSuccess =
            (ChilliConnect.GetScoresRequest request, ChilliConnect.GetScoresResponse response) =>
            {
                // Page 1 resets the two top-waves fields before appending.
                if (response.Page == 1)
                {
                    m_menu.leaderboards_Top_Waves_Names.text = string.Empty;
                    m_menu.leaderboards_Top_Waves_Scores.text = string.Empty;
                }
                for (int i = 0; i < 20 && i < response.Scores.Count; i++)
                {
                    if (response.Scores[i].UserName == string.Empty || response.Scores[i].UserName == null)
                    {
                        // Unnamed players get the same "Player_" plus six-character id label.
                        m_menu.leaderboards_Top_Waves_Names.text += "Player_" + response.Scores[i].ChilliConnectId.Substring(0, 6) + "\n";
                    }
                    else
                    {
                        m_menu.leaderboards_Top_Waves_Names.text += response.Scores[i].UserName + "\n";

                    }
                    m_menu.leaderboards_Top_Waves_Scores.text += response.Scores[i].Score + "\n";
                }
                // Chains page 2 only from page 1.
                if (response.Page == 1)
                {
                    StartCoroutine(LoadLeaderboardsMaxWave(2));
                }
            };

        System.Action<ChilliConnect.GetScoresRequest, ChilliConnect.GetScoresError> onError =
            (ChilliConnect.GetScoresRequest request, ChilliConnect.GetScoresError error) =>
            {
                Debug.Log("An error occurred while getting scores: " + error.ErrorDescription);
                // Only the names field shows the error text.
                m_menu.leaderboards_Top_Waves_Names.text = "Can't load leaderboards";
            };

        var request = new ChilliConnect.GetScoresRequestDesc
        (
            "MaxWave"
        );
        request.Page = page;
        m_leaderboards.GetScores(request, onSuccess, onError);
    }

    public IEnumerator LoadPlayerLeaderboardsMaxWave()
    {
        // Mirror of LoadPlayerLeaderboardsHighScore for "MaxWave", filling the top-waves player
        // rank, name and score fields.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetPlayerScoreRequest,
            ChilliConnect.GetPlayerScoreResponse> onSuccess =
            (ChilliConnect.GetPlayerScoreRequest request, ChilliConnect.GetPlayerScoreResponse response) =>
            {
                m_menu.leaderboards_Top_Waves_Player_Pos.text = (response.GlobalRank).ToString();
                // Uses the locally stored UserName, not a name from the response.
                m_menu.leaderboards_Top_Waves_Player_Name.text = PlayerPrefs.GetString("UserName", string.Empty);
                m_menu.leaderboards_Top_Waves_Player_Score.text = (response.Score).ToString();
            };

        System.Action<ChilliConnect.GetPlayerScoreRequest, ChilliConnect.GetPlayerScoreError> onError =
            (ChilliConnect.GetPlayerScoreRequest request, ChilliConnect.GetPlayerScoreError error) =>
            {
                Debug.Log("An error occurred while getting score: " + error.ErrorDescription);
            };

        m_leaderboards.GetPlayerScore("MaxWave", onSuccess, onError);
    }

    // ================ BOTTLES

    public IEnumerator LoadLeaderboardsBottles(int page)
    {
        // Mirror of LoadLeaderboardsHighScore for the "Bottles" leaderboard and the bottles text
        // fields, with the same two-page, 20-row limit.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetScoresRequest,
            ChilliConnect.GetScoresResponse> onSuccess =
            (ChilliConnect.GetScoresRequest request, ChilliConnect.GetScoresResponse response) =>
            {
                // Page 1 resets the two bottles fields before appending.
                if (response.Page == 1)
                {
                    m_menu.leaderboards_Bottles_Names.text = string.Empty;
                    m_menu.leaderboards_Bottles_Scores.text = string.Empty;
                }
                for (int i = 0; i < 20 && i < response.Scores.Count; i++)
                {
                    if (response.Scores[i].UserName == string.Empty || response.Scores[i].UserName == null)
                    {
                        // Unnamed players get the same "Player_" plus six-character id label.
                        m_menu.leaderboards_Bottles_Names.text += "Player_" + response.Scores[i].ChilliConnectId.Substring(0, 6) + "\n";
                    }
                    else
                    {
                        m_menu.leaderboards_Bottles_Names.text += response.Scores[i].UserName + "\n";

                    }
                    m_menu.leaderboards_Bottles_Scores.text += response.Scores[i].Score + "\n";
                }
                // Chains page 2 only from page 1.
                if (response.Page == 1)
                {
                    StartCoroutine(LoadLeaderboardsBottles(2));
                }
            };

        System.Action<ChilliConnect.GetScoresRequest, ChilliConnect.GetScoresError> onError =
            (ChilliConnect.GetScoresRequest request, ChilliConnect.GetScoresError error) =>
            {
                Debug.Log("An error occurred while getting scores: " + error.ErrorDescription);
                // Only the names field shows the error text.
                m_menu.leaderboards_Bottles_Names.text = "Can't load leaderboards";
            };

        var request = new ChilliConnect.GetScoresRequestDesc
        (
            "Bottles"
        );
        request.Page = page;
        m_leaderboards.GetScores(request, onSuccess, onError);
    }

    public IEnumerator LoadPlayerLeaderboardsBottles()
    {
        // Mirror of LoadPlayerLeaderboardsHighScore for "Bottles", filling the bottles player
        // rank, name and score fields.
        if (!NewInternetChecker.DeviceHasInternetAccess)
        {
            yield break;
        }

        System.Action<ChilliConnect.GetPlayerScoreRequest,
            ChilliConnect.GetPlayerScoreResponse> onSuccess =
            (ChilliConnect.GetPlayerScoreRequest request, ChilliConnect.GetPlayerScoreResponse response) =>
            {
                m_menu.leaderboards_Bottles_Player_Pos.text = (response.GlobalRank).ToString();
                // Uses the locally stored UserName, not a name from the response.
                m_menu.leaderboards_Bottles_Player_Name.text = PlayerPrefs.GetString("UserName", string.Empty);
                m_menu.leaderboards_Bottles_Player_Score.text = (response.Score).ToString();
            };

        System.Action<ChilliConnect.GetPlayerScoreRequest, ChilliConnect.GetPlayerScoreError> onError =
            (ChilliConnect.GetPlayerScoreRequest request, ChilliConnect.GetPlayerScoreError error) =>
            {
                Debug.Log("An error occurred while getting score: " + error.ErrorDescription);
            };

        m_leaderboards.GetPlayerScore("Bottles", onSuccess, onError);
    }
}
