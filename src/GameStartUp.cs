/*
 * Runs the game's start-up sequence. Awake checks the build and opens a play session, then Start
 * fills in missing prefs, applies the first migration step and starts initialLoad. initialLoad
 * starts the main menu loading in the background, then loads device data, account verification,
 * game data and full account data in stages. After each stage it calls stopGame and stops if a
 * restart has been flagged. HandleFinalSetup ends the sequence by building unlock, augment and
 * random-scene state and setting data_loading_has_finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameStartUp : MonoBehaviour
{
    public HandleFinalSetup handleFinalSetup = new HandleFinalSetup();

    public delegate void StopGameDelegate();
    public static StopGameDelegate onStopGame;
    protected ObscuredString scene_name_to_load = "NewMainMenu";

    protected ObscuredBool has_intro_started;
    public static ObscuredBool scene_loading_has_finished = false;
    public static ObscuredBool data_loading_has_finished = false;
    protected ObscuredInt ricochet_times_played = 0;

    void Awake()
    {
        BuildSafetyVerifier.isBuildReady();
        StatisticRecorder.initializePlaySession();
    }

    void Start()
    {
        SuperLogger.Log("Game Start Up Start");
        PrefManager.createMissingPrefs();
        migrateDataPart1();

        StartCoroutine(initialLoad());
    }

    public void setSceneToLoad(ObscuredString scene_name)
    {
        scene_name_to_load = scene_name;
    }

    protected IEnumerator initialLoad()
    {   
        // Started first so that the menu loads alongside the data; LoadSceneAsync keeps its
        // activation held back.
        ALTARIOSceneManager.LoadSceneAsync("NewMainMenu");
        StartCoroutine(DeviceData.loadDeviceData.callAsync());
        StartCoroutine(SoundBank.loadSounds.callAsync());
        StartCoroutine(LocalizationInformation.loadLocalizationData.callAsync());

        // Sounds and localization keep loading in the background; localization is only waited for
        // at the next stage.
        yield return new WaitUntil(() => DeviceData.loading_is_complete);

        // Checked after every wait, so a restart request ends the sequence before the next stage
        // starts.
        if (GameManager.game_restart_is_required) 
        {
            stopGame();
            yield break;
        }

        StartCoroutine(Account.loadInitialAccountData.callAsync());

        yield return new WaitUntil(() => Account.account_verification_is_complete && LocalizationInformation.loading_is_complete);

        if (GameManager.game_restart_is_required) 
        {
            stopGame();
            yield break;
        }


        StartCoroutine(GameDataGetter.loadAllGameData.callAsync());
        yield return new WaitUntil(() => GameDataGetter.loading_is_complete);

        if (GameManager.game_restart_is_required) 
        {
            stopGame();
            yield break;
        }

        // Runs after game data has loaded and before the full account load, so if old data was
        // migrated, all_account_data_is_downloaded is already set when that load starts.
        migrateDataPart2();
        StartCoroutine(Account.loadAllAccountData.callAsync());

        yield return new WaitUntil(() => Account.loading_is_complete);

        if (GameManager.game_restart_is_required)
        {
            stopGame();
            yield break;
        }

        // Not waited for; initialLoad ends here while final setup finishes in its own coroutine.
        StartCoroutine(handleFinalSetup.callAsync(this));
    }

    public void stopGame()
    {
        onStopGame();
    }

    public class HandleFinalSetup : ALTARIOAsyncOperation
    {

        public override IEnumerator callAsync(params object[] arguments)
        {
            progress = 0f;
            ContentUnlocker.buildContentUnlocker();
            AugmentInventory.startAugmentInventory();
            ALTARIOSceneManager.random_scene_manager = new RandomSceneManager();
            // Waits one frame before reporting completion.
            yield return 0;
            progress = 1f;
            is_done = true;
            GameStartUp.data_loading_has_finished = true;
        }

    }

    /// <summary>
    /// Deletes the cached all_game_data key while neither migration flag is set; only
    /// migrateDataPart2 sets the flags, so this repeats on every launch until that step has run.
    /// </summary>
    protected void migrateDataPart1()
    {
        if (ObscuredPrefs.GetBool("has_migrated_from_preversion_0_9_8_2") == false && ObscuredPrefs.GetBool("has_migrated_from_version_0_9_8_2") == false)
        {
            ObscuredPrefs.DeleteKey("all_game_data");
        }
    }

    /// <summary>
    /// Chooses the loader from the Guest entry of the user_data JSON: without an all_user_data key
    /// the older loader runs, otherwise the newer one. A missing user_data pref or Guest entry
    /// loads nothing, but both flags are still set, so this migration runs at most once.
    /// </summary>
    protected void migrateDataPart2()
    {
        if (ObscuredPrefs.GetBool("has_migrated_from_preversion_0_9_8_2") == false && ObscuredPrefs.GetBool("has_migrated_from_version_0_9_8_2") == false)
        {
            ObscuredString setup_data_string = ObscuredPrefs.GetString("user_data", null);
            if (setup_data_string != null)
            {
                JSONNode setup_data_local_json_data = JSON.Parse(setup_data_string);
                JSONNode setup_string = setup_data_local_json_data["Guest"];

                if (setup_string != null)
                {
                    if (setup_string["all_user_data"] == null)
                    {
                        PlayerDatabaseGarbage.AccountDataPreVersion0_9_8 account_data = PlayerDatabaseGarbage.AccountDataPreVersion0_9_8.getFromPrefs();
                        account_data.loadOldData();
                        Account.all_account_data_is_downloaded = true;
                    }
                    else
                    {
                        PlayerDatabaseGarbage.AccountDataVersion0_9_8 account_data = PlayerDatabaseGarbage.AccountDataVersion0_9_8.getFromPrefs();
                        account_data.loadOldData();
                        Account.all_account_data_is_downloaded = true;
                    }
                    
                }
            }

            ObscuredPrefs.SetBool("has_migrated_from_preversion_0_9_8_2", true);
            ObscuredPrefs.SetBool("has_migrated_from_version_0_9_8_2", true);
        }
    }
}
