/*
 * Wraps Unity's SceneManager so that each scene change is timed and reported. LoadScene and
 * LoadSceneAsync each start a new SceneLoad record with the start time and the active scene.
 * onSceneLoad, which setUp attaches to SceneManager.sceneLoaded, fills in the end time and scene
 * and raises onSceneFinishedLoading, so setUp has to run before any load. An async load is refused
 * while another is pending, runs and clears the queued sync functions first, and hands its
 * held-back AsyncOperation to LoadingScreen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public static class ALTARIOSceneManager 
{
    public delegate void OnSceneFinishedLoadingDelegate(SceneLoad scene_load);
    /// <summary>
    /// Raised from onSceneLoad with the finished record; while it is null, finished loads are
    /// simply not reported.
    /// </summary>
    public static OnSceneFinishedLoadingDelegate onSceneFinishedLoading;

    public delegate void SyncFunction();

    public class SceneLoad
    {
        public DateTime start_datetime;
        public DateTime end_datetime;
        public ObscuredString start_scene_name;
        public ObscuredString end_scene_name;

        public SceneLoad()
        {

        }

        public SceneLoad(ObscuredString _initial_scene, ObscuredString _loaded_scene, DateTime _start_datetime, DateTime _end_datetime)
        {
            start_scene_name = _initial_scene;
            end_scene_name = _loaded_scene;
            start_datetime = _start_datetime;
            end_datetime = _end_datetime;
        }

        public override string ToString()
        {
            // end_scene_name is set only in onSceneLoad, so a record whose load has not finished
            // reports itself as empty.
            if (end_scene_name == null)
            {
                return "Empty SceneLoadTime.";
            }
            else
            {
                // Only the Minutes, Seconds and Milliseconds components are used, so hours are
                // dropped: a span of 1:05.200 gives "1 minutes, 5 seconds, and 200 milliseconds",
                // and 0.750 s gives "750 milliseconds".
                TimeSpan difference = end_datetime.Subtract(start_datetime);
                ObscuredInt minutes = difference.Minutes;
                ObscuredInt seconds = difference.Seconds;
                ObscuredInt millseconds = difference.Milliseconds;

                ObscuredString difference_string = "No time at all!";
                if (minutes > 0)
                {
                    difference_string = minutes + " minutes, " + seconds + " seconds, and " + millseconds + " milliseconds";
                }
                else if (seconds > 0)
                {
                    difference_string = seconds + " seconds and " + millseconds + " milliseconds";
                }
                else if (millseconds > 0)
                {
                    difference_string = millseconds + " milliseconds";
                }

                return "Loaded " + end_scene_name + " from " + start_scene_name + " in " + difference_string;
            }
        }
    }

    /// <summary>
    /// Starts empty, so ToString reports "Empty SceneLoadTime." until onSceneLoad first runs.
    /// </summary>
    public static SceneLoad current_scene_load = new SceneLoad();

    static DateTime start_load_date_time = default(DateTime);
    static DateTime end_load_date_time = default(DateTime);

    static ObscuredString initial_scene;
    static ObscuredString scene_that_was_loaded;

    /// <summary>
    /// Set when an async load starts and cleared in onSceneLoad; while it is true, further
    /// LoadSceneAsync calls are ignored.
    /// </summary>
    public static ObscuredBool is_loading_level = false;

    /// <summary>
    /// Functions queued here run once, in order, at the start of the next LoadSceneAsync, and then
    /// the list is replaced.
    /// </summary>
    public static List<SyncFunction> sync_function_queue = new List<SyncFunction>();

    /// <summary>
    /// Assigned in GameStartUp.HandleFinalSetup; the random-scene methods need it to be set first.
    /// </summary>
    public static RandomSceneManager random_scene_manager;

    public static void setUp()
    {
        SceneManager.sceneLoaded += onSceneLoad;
    }

    static void cleanUp()
    {
        // Count is read again on every pass, so functions added while the queue runs are also
        // called before the queue is reset.
        for (var i = 0; i < sync_function_queue.Count; i++)
        {
            sync_function_queue[i]();
        }

        sync_function_queue = new List<SyncFunction>();
    }

    public static void addFunctionToQueue(SyncFunction sync_operation)
    {
        sync_function_queue.Add(sync_operation);
    }

    public static void LoadScene(ObscuredString scene_name)
    {
        current_scene_load = new SceneLoad();
        current_scene_load.start_datetime = DateTime.UtcNow;
        current_scene_load.start_scene_name = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(scene_name);
    }

    public static void LoadSceneAsync(ObscuredString scene_name)
    {
        if (is_loading_level == false)
        {
            is_loading_level = true;
            cleanUp();

            current_scene_load = new SceneLoad();
            current_scene_load.start_datetime = DateTime.UtcNow;
            current_scene_load.start_scene_name = SceneManager.GetActiveScene().name;

            // With activation disabled, the scene loads but does not become active, and
            // sceneLoaded does not fire, until whoever holds LoadingScreen.load_scene_async allows
            // activation.
            AsyncOperation load_scene_async = SceneManager.LoadSceneAsync(scene_name);
            load_scene_async.allowSceneActivation = false;
            LoadingScreen.load_scene_async = load_scene_async;
        }
    }

    public static void loadRandomScene(GameMode.GameModeType game_mode_type, bool include_current_scene = false)
    {
        current_scene_load = new SceneLoad();

        initial_scene = SceneManager.GetActiveScene().name;
        start_load_date_time = DateTime.UtcNow;

        ObscuredString scene_name = random_scene_manager.getSceneStringPseudoRandomly(game_mode_type);
        LoadScene(scene_name);
    }

    public static void loadRandomScene(NewGameMode.GameModeType game_mode_type, bool include_current_scene = false)
    {
        ObscuredString scene_name = random_scene_manager.getSceneStringPseudoRandomly(game_mode_type);
        LoadScene(scene_name);
    }

    public static void loadRandomSceneAsync(GameMode.GameModeType game_mode_type, bool include_current_scene = false)
    {
        initial_scene = SceneManager.GetActiveScene().name;
        start_load_date_time = DateTime.UtcNow;

        ObscuredString scene_name = random_scene_manager.getSceneStringPseudoRandomly(game_mode_type);
        LoadSceneAsync(scene_name);
    }

    public static void goToMainMenu()
    {
        UIManager.fadeOutThenCallBack(loadMainMenu);
    }

    static void loadMainMenu()
    {
        // Calls SceneManager directly, so no new record is started and onSceneLoad writes its end
        // fields into the previous record.
        SceneManager.LoadScene("NewMainMenu");
    }

    static void onSceneLoad(Scene a, LoadSceneMode b)
    {
        // Fills in the record that the last LoadScene, LoadSceneAsync or loadRandomScene call
        // created.
        current_scene_load.end_datetime = DateTime.UtcNow;
        current_scene_load.end_scene_name = SceneManager.GetActiveScene().name;

        if (onSceneFinishedLoading != null)
        {
            onSceneFinishedLoading(current_scene_load);
        }
        // Cleared only after subscribers have run, so during the callback the load still counts as
        // in progress.
        is_loading_level = false;
    }
}
