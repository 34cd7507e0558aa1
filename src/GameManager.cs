/*
 * Keeps one persistent manager object. At wake it loads the game-mode prefabs, and at start it
 * wires a scene-loaded handler that reruns localization and demo-item expiry checks, then sets up
 * the UI, scene and character managers. Each frame it advances the active old-style game mode and
 * counts down a pending random scene load; each late frame it picks, from the registered Fire
 * actions, the object with the earliest time stamp. Static methods switch between old-style and
 * component-based game modes, and static helpers search hierarchies by name, tag or layer, build
 * object paths and format log text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Most state is static, so other classes reach it through the class name; instance is set in Awake
/// for the few instance members.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set to whichever component ran Awake most recently; nothing here checks for an earlier one.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// True while a delayed random scene load is pending; Update clears it once the countdown
    /// reaches zero or below.
    /// </summary>
    protected ObscuredBool is_loading_scene = false;
    static public ObscuredBool is_debug_mode = false;
    /// <summary>
    /// Filled from Resources in Awake; a field is null if its resource is missing or is not a
    /// GameObject.
    /// </summary>
    static GameObject survival_game_mode_prefab,
                      junk_shooting_game_mode_prefab,
                      local_versus_game_mode_prefab,
                      puppet_masters_game_mode_prefab;
    /// <summary>
    /// Initialized to local DateTime.Now in Awake; calculateAndPrintToConsoleTTK subtracts values
    /// of this kind.
    /// </summary>
    static public DateTime draw_weapon_date_time,
                           fire_weapon_date_time,
                           character_death_date_time;

    static public ObscuredBool game_restart_is_required = false;
    static public ObscuredBool relogin_is_required = false;

    /// <summary>
    /// Only Fire entries take part in the earliest-shot selection in LateUpdate; Aim entries are
    /// stored but skipped there.
    /// </summary>
    public enum ActionType
    {
        Aim = 100,
        Fire = 600
    };

    /// <summary>
    /// One registered entry; time_stamp is compared as a plain number, a smaller value meaning
    /// earlier.
    /// </summary>
    protected class Action
    {
        public ActionType action_type;
        public ObscuredInt object_id;
        public ObscuredLong time_stamp;

        public Action(ActionType _action_type, ObscuredInt _object_id, ObscuredLong _time_stamp)
        {
            action_type = _action_type;
            object_id = _object_id;
            time_stamp = _time_stamp;
        }
    };

    /// <summary>
    /// Shared by every caller of registerAction; it grows until clearActions replaces it with a new
    /// empty list.
    /// </summary>
    protected static List<Action> registered_actions = new List<Action>();
    protected static List<GameObject> gift_prefabs = new List<GameObject>();

    [HideInInspector]
    public static ObscuredInt fired_first_action_object_id = NO_SHOTS_FIRED;
    /// <summary>
    /// Sentinel meaning no Fire action has been chosen yet.
    /// </summary>
    protected const int NO_SHOTS_FIRED = -99;
    /// <summary>
    /// Seconds left before Update triggers the pending scene load; it drops by Time.deltaTime per
    /// frame, so it can end slightly below zero.
    /// </summary>
    protected ObscuredFloat scene_load_delay_duration;

    /// <summary>
    /// game_mode is a plain object driven by Update here; new_game_mode is a component on an
    /// instantiated prefab and is not updated by this class.
    /// </summary>
    public static GameMode game_mode;
    public static NewGameMode new_game_mode;
    public static GameMode.GameModeType current_game_mode_type;
    public static AugmentSelectorUI augment_selection_ui_script;
    public static NetClient net_client;

    /// <summary>
    /// Marks the object persistent across scene loads through DontDestroyOnLoadManager, whose
    /// dont_destroy_on_load_game_objects list the scene searches below add to the active scene's
    /// roots.
    /// </summary>
    void Awake()
    {
        SuperLogger.Log("Game Manager Awake");

        DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);

        survival_game_mode_prefab = Resources.Load("SurvivalGameMode") as GameObject;
        junk_shooting_game_mode_prefab = Resources.Load("JunkShootingGameMode") as GameObject;
        local_versus_game_mode_prefab = Resources.Load("LocalVersusGameMode") as GameObject;
        puppet_masters_game_mode_prefab = Resources.Load("PuppetMastersGameMode") as GameObject;

        fire_weapon_date_time = DateTime.Now;
        draw_weapon_date_time = DateTime.Now;
        character_death_date_time = DateTime.Now;

        instance = this;

        is_loading_scene = false;
    }

    /// <summary>
    /// setUpStaticScripts runs once, here, so the UI, scene and character managers are set up at
    /// start and not per scene; only localization and demo expiry rerun on each scene load.
    /// </summary>
    void Start()
    {
        SuperLogger.Log("Game Manager Start");

        SceneManager.sceneLoaded += onSceneLoaded;

        setUpStaticScripts();
    }

    void Update()
    {
        // Moves the play-session end time to the current UTC time every frame, so it reflects the
        // last frame seen.
        if (StatisticRecorder.play_session_stat != null)
        {
            StatisticRecorder.play_session_stat.end_datetime = DateTime.UtcNow;
        }

        if (game_mode != null)
        {
            game_mode.gameModeUpdate(Time.deltaTime);

            // The delayed load only counts down while an old-style game_mode exists; with
            // game_mode null a pending load waits.
            if (is_loading_scene)
            {
                // Example: a delay of 2.0 at 60 frames per second counts down for about 120
                // frames, then the first frame that finds 0 or less clears the flag and loads a
                // random scene for current_game_mode_type.
                if (scene_load_delay_duration > 0.0f)
                {
                    scene_load_delay_duration -= Time.deltaTime;
                }
                else
                {
                    is_loading_scene = false;
                    ALTARIOSceneManager.loadRandomScene(current_game_mode_type, true);
                }
            }
        }

        if (Input.GetKeyDown("j"))
        {
        }

        if (Input.GetKeyDown("k"))
        {
        }
    }

    /// <summary>
    /// Runs after every Update in the frame, so actions registered this frame are included.
    /// Example: (Aim, 1, 5), (Fire, 2, 30), (Fire, 3, 20) gives id 3: the first Fire sets 30 and id
    /// 2, then 20 is smaller and replaces it. Equal time stamps keep the earlier registered entry.
    /// </summary>
    void LateUpdate()
    {
        if (registered_actions.Count > 0 && fired_first_action_object_id == NO_SHOTS_FIRED)
        {
            // Overwritten by the first Fire entry before any comparison, because the first branch
            // runs while the id still equals the sentinel.
            ObscuredLong current_time_stamp = 0;

            foreach (Action action in registered_actions)
            {
                if (action.action_type == ActionType.Fire && fired_first_action_object_id == NO_SHOTS_FIRED)
                {
                    current_time_stamp = action.time_stamp;
                    fired_first_action_object_id = action.object_id;
                }
                else if (action.action_type == ActionType.Fire && action.time_stamp < current_time_stamp)
                {
                    current_time_stamp = action.time_stamp;
                    fired_first_action_object_id = action.object_id;
                }
            }
        }
    }

    /// <summary>
    /// The scene and mode arguments are ignored, so the same work runs for every load. Localization
    /// is deferred by a coroutine; the demo expiry check runs at once.
    /// </summary>
    public void onSceneLoaded(Scene a, LoadSceneMode b)
    {
        StartCoroutine(setUpLocalization());
        DemoItemInventory.checkDemoItemExpirations();
    }

    IEnumerator setUpLocalization()
    {
        // Waits one frame, so objects in the new scene have gone through Awake and Start before
        // Localizer.localizeAll runs.
        yield return null;

        SuperLogger.Log("Before Localizer.localizeAll()");
        Localizer.localizeAll();
        SuperLogger.Log("After Localizer.localizeAll()");
    }

    /// <summary>
    /// The log lines bracket each call, so a hang or exception can be traced to one of the three
    /// set-up methods.
    /// </summary>
    void setUpStaticScripts()
    {
        SuperLogger.Log("Before UIManager.setup()");
        UIManager.setUp();
        SuperLogger.Log("After UIManager.setup()");

        SuperLogger.Log("Before ALTARIOSceneManager.setup()");
        ALTARIOSceneManager.setUp();
        SuperLogger.Log("After ALTARIOSceneManager.setup()");

        SuperLogger.Log("Before CharacterManager.setup()");
        CharacterManager.setUp();
        SuperLogger.Log("After CharacterManager.setup()");
    }

    /// <summary>
    /// Status 500 and above is logged as an error, anything lower as a warning; for example 503
    /// gives an error and 404 a warning.
    /// </summary>
    static public void logHttpError(ObscuredInt status, ObscuredString reason)
    {
        if (status >= 500)
        {
            Debug.LogError(status + ": " + reason);
        }
        else
        {
            Debug.LogWarning(status + ": " + reason);
        }
    }

    /// <summary>
    /// Saves prefs, cleans up the current old-style mode, then builds and initializes the new one.
    /// None clears the mode without initializing. The three versus types and unknown values log and
    /// return; game_mode then still refers to the object just cleaned up, and
    /// current_game_mode_type is unchanged.
    /// </summary>
    static public void changeGameModeType(GameMode.GameModeType game_mode_type)
    {
        PrefManager.savePrefs();

        if (game_mode != null)
        {
            game_mode.cleanUpGameMode();
        }

        switch (game_mode_type)
        {
            case GameMode.GameModeType.None:
                current_game_mode_type = game_mode_type;
                game_mode = null;
                return;
            case GameMode.GameModeType.JunkShooting:
                current_game_mode_type = game_mode_type;
                game_mode = new JunkShootingGameMode();
                break;
            case GameMode.GameModeType.PuppetMasters:
                current_game_mode_type = game_mode_type;
                game_mode = new PuppetMastersGameMode();
                break;
            case GameMode.GameModeType.LocalVersus:
                current_game_mode_type = game_mode_type;
                game_mode = new LocalVersusGameMode();
                break;
            case GameMode.GameModeType.Tutorial:
                current_game_mode_type = game_mode_type;
                game_mode = new TutorialGameMode();
                break;
            case GameMode.GameModeType.BluetoothVersus:
                Debug.LogError("Trying to set to GameMode.GameModeType.BluetoothVersus, but this game mode doesn't exist yet (GameManager:changeGameModeType)");
                return;
            case GameMode.GameModeType.WifiVersus:
                Debug.LogError("Trying to set to GameMode.GameModeType.WifiVersus, but this game mode doesn't exist yet (GameManager:changeGameModeType)");
                return;
            case GameMode.GameModeType.OnlineVersus:
                Debug.LogError("Trying to set to GameMode.GameModeType.OnlineVersus, but this game mode doesn't exist yet (GameManager:changeGameModeType)");
                return;
            default:
                Debug.LogError("Invalid or unadded GameMode.GameModeType of " + game_mode_type + " (GameManager:changeGameModeType)");
                return;
        }

        // Reached only by the four cases that break, so game_mode is non-null here.
        game_mode.initializeGameMode();
    }

    /// <summary>
    /// Unlike the other overload, it sets current_game_mode_type before the switch, so the value
    /// changes even for unimplemented or invalid types, and no earlier new_game_mode object is
    /// cleaned up or destroyed. The cast keeps the numeric value, so it maps onto
    /// GameMode.GameModeType only where the two enums share values.
    /// </summary>
    static public void changeGameModeType(NewGameMode.GameModeType game_mode_type)
    {
        PrefManager.savePrefs();
        current_game_mode_type = (GameMode.GameModeType)game_mode_type;

        GameObject game_mode_object;

        switch (game_mode_type)
        {
            case NewGameMode.GameModeType.None:
                new_game_mode = null;
                break;
            case NewGameMode.GameModeType.JunkShooting:
                // Each case instantiates a fresh copy of the prefab; new_game_mode is null if that
                // copy lacks the expected component type.
                game_mode_object = UnityEngine.Object.Instantiate(Resources.Load("JunkShootingGameMode") as GameObject);
                new_game_mode = game_mode_object.GetComponent<NewJunkShootingGameMode>();
                break;
            case NewGameMode.GameModeType.PuppetMasters:
                game_mode_object = UnityEngine.Object.Instantiate(Resources.Load("PuppetMastersGameMode") as GameObject);
                new_game_mode = game_mode_object.GetComponent<NewPuppetMastersGameMode>();
                break;
            case NewGameMode.GameModeType.Survival:
                game_mode_object = UnityEngine.Object.Instantiate(Resources.Load("SurvivalGameMode") as GameObject);
                new_game_mode = game_mode_object.GetComponent<NewSurvivalGameMode>();
                break;
            case NewGameMode.GameModeType.LocalVersus:
                game_mode_object = UnityEngine.Object.Instantiate(Resources.Load("LocalVersusGameMode") as GameObject);
                new_game_mode = game_mode_object.GetComponent<NewLocalVersusGameMode>();
                break;
            case NewGameMode.GameModeType.Tutorial:
                game_mode_object = UnityEngine.Object.Instantiate(Resources.Load("TutorialGameMode") as GameObject);
                new_game_mode = game_mode_object.GetComponent<NewTutorialGameMode>();
                break;
            // For these and for unknown types, new_game_mode keeps its previous value.
            case NewGameMode.GameModeType.BluetoothVersus:
                Debug.LogError("Trying to set to GameMode.GameModeType.BluetoothVersus, but this game mode doesn't exist yet (GameManager:changeGameModeType)");
                break;
            case NewGameMode.GameModeType.WifiVersus:
                Debug.LogError("Trying to set to GameMode.GameModeType.WifiVersus, but this game mode doesn't exist yet (GameManager:changeGameModeType)");
                break;
            case NewGameMode.GameModeType.OnlineVersus:
                Debug.LogError("Trying to set to GameMode.GameModeType.OnlineVersus, but this game mode doesn't exist yet (GameManager:changeGameModeType)");
                break;
            default:
                Debug.LogError("Invalid or unadded GameMode.GameModeType of " + game_mode_type + " (GameManager:changeGameModeType)");
                break;
        }
    }

    // Register Action (Aim, Fire, ...)
    static public void registerAction(ActionType action_type, ObscuredInt object_id, ObscuredLong time_stamp)
    {
        Action action = new Action(action_type, object_id, time_stamp);
        registered_actions.Add(action);
    }

    /// <summary>
    /// Replaces the list rather than emptying it; fired_first_action_object_id is left as it is.
    /// </summary>
    static public void clearActions()
    {
        registered_actions = new List<Action>();
    }

    /// <summary>
    /// Only stores the delay and raises the flag; Update does the countdown and the load. Calling
    /// again before the load fires restarts the countdown with the new delay.
    /// </summary>
    public void loadRandomSceneAfterDelay(GameMode.GameModeType game_mode_type, ObscuredFloat the_delay_duration, bool include_current_scene = false)
    {
        scene_load_delay_duration = the_delay_duration;
        is_loading_scene = true;
    }

    /// <summary>
    /// Returns the whole span from draw to death in milliseconds. Example: draw at 0 ms, fire at
    /// 250 ms and death at 900 ms give 900. The int cast truncates fractions, and a death before
    /// the draw gives a negative result.
    /// </summary>
    static public ObscuredInt calculateAndPrintToConsoleTTK(DateTime the_draw_weapon_date_time, DateTime the_bullet_fire_date_time, DateTime the_character_death_date_time)
    {
        ObscuredInt draw_time_ms = 0;
        ObscuredInt fire_time_ms = 0;
        ObscuredInt time_to_kill = 0;

        draw_time_ms = (int)(the_bullet_fire_date_time - the_draw_weapon_date_time).TotalMilliseconds;
        fire_time_ms = (int)(the_character_death_date_time - the_bullet_fire_date_time).TotalMilliseconds;
        time_to_kill = (int)(the_character_death_date_time - the_draw_weapon_date_time).TotalMilliseconds;

        return time_to_kill;
    }

    /// <summary>
    /// Application.Quit has no effect in the Unity editor, so there only the log line appears.
    /// </summary>
    static public void shutDownGameFromError()
    {
        Debug.Log(colorMessage("Quitting application due to error", "red"));
        Application.Quit();
    }

    /// <summary>
    /// GetComponentsInChildren on Transform includes the object itself, so the object and its
    /// descendants are checked. Returns the first name match in the order Unity returns them, or
    /// null.
    /// </summary>
    static public GameObject findGameObjectInChildrenAndSelf(GameObject game_object, ObscuredString name, bool should_include_inactive = true)
    {
        Transform[] children = game_object.GetComponentsInChildren<Transform>(should_include_inactive);

        for (int a = 0; a < children.Length; a++)
        {
            if (((ObscuredString)children[a].gameObject.name) == name)
            {
                return children[a].gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects every match in the same order; returns an empty list, not null, when nothing
    /// matches.
    /// </summary>
    static public List<GameObject> findAllGameObjectsInChildrenAndSelf(GameObject game_object, ObscuredString name, ObscuredBool should_include_inactive)
    {
        Transform[] children = game_object.GetComponentsInChildren<Transform>(should_include_inactive);
        List<GameObject> found_game_objects = new List<GameObject>();

        for (int a = 0; a < children.Length; a++)
        {
            if (((ObscuredString)children[a].gameObject.name) == name)
            {
                found_game_objects.Add(children[a].gameObject);
            }
        }

        return found_game_objects;
    }

    /// <summary>
    /// Compares the tag string exactly, as an ObscuredString, against each object's tag.
    /// </summary>
    static public GameObject findGameObjectInChildrenAndSelfByTag(GameObject game_object, ObscuredString tag, ObscuredBool should_include_inactive)
    {
        Transform[] children = game_object.GetComponentsInChildren<Transform>(should_include_inactive);

        for (int a = 0; a < children.Length; a++)
        {
            if (((ObscuredString)children[a].gameObject.tag) == tag)
            {
                return children[a].gameObject;
            }
        }

        return null;
    }

    static public List<GameObject> findAllGameObjectsInChildrenAndSelfByTag(GameObject game_object, ObscuredString tag, ObscuredBool should_include_inactive)
    {
        Transform[] children = game_object.GetComponentsInChildren<Transform>(should_include_inactive);
        List<GameObject> found_game_objects = new List<GameObject>();

        for (int a = 0; a < children.Length; a++)
        {
            if (((ObscuredString)children[a].gameObject.tag) == tag)
            {
                found_game_objects.Add(children[a].gameObject);
            }
        }

        return found_game_objects;
    }

    /// <summary>
    /// Searches the active scene's roots, then the persistent objects, skipping null or destroyed
    /// entries, and stops at the first root whose hierarchy holds a match. Other loaded scenes
    /// besides the active one are not searched.
    /// </summary>
    static public GameObject findGameObjectInSceneByName(ObscuredString game_object_name, ObscuredBool should_include_inactive)
    {
        List<GameObject> root_objects = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
        root_objects.AddRange(DontDestroyOnLoadManager.dont_destroy_on_load_game_objects);
        GameObject found_game_object = null;

        foreach (var game_object in root_objects)
        {
            if (game_object == null)
            {
                continue;
            }

            found_game_object = findGameObjectInChildrenAndSelf(game_object, game_object_name, should_include_inactive);

            if (found_game_object != null)
            {
                break;
            }
        }

        return found_game_object;
    }

    /// <summary>
    /// The Contains check keeps an object from being listed twice when it is reachable from both
    /// the scene roots and the persistent list; because Contains is linear, cost grows with the
    /// square of the match count.
    /// </summary>
    static public List<GameObject> findAllGameObjectsInSceneByName(ObscuredString game_object_name, bool should_include_inactive = true)
    {
        List<GameObject> root_objects = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
        root_objects.AddRange(DontDestroyOnLoadManager.dont_destroy_on_load_game_objects);
        List<GameObject> found_game_objects = new List<GameObject>();

        foreach (var game_object in root_objects)
        {
            if (game_object == null)
            {
                continue;
            }

            List<GameObject> found_game_objects_partial = findAllGameObjectsInChildrenAndSelf(game_object, game_object_name, should_include_inactive);

            foreach (var this_found_game_object in found_game_objects_partial)
            {
                if (!found_game_objects.Contains(this_found_game_object))
                {
                    found_game_objects.Add(this_found_game_object);
                }
            }
        }

        return found_game_objects;
    }

    /// <summary>
    /// The object's own transform is appended to the list that GetComponentsInChildren returns.
    /// When target_layer is given, only transforms on that layer are kept. NameToLayer returns -1
    /// for an unknown name, which matches no object, so the result is then empty.
    /// </summary>
    static public List<Transform> getTransformsInChildrenAndSelf(GameObject game_object, ObscuredBool should_include_inactive, ObscuredString target_layer = null)
    {
        List<Transform> transforms = game_object.GetComponentsInChildren<Transform>(should_include_inactive).ToList();
        transforms.Add(game_object.transform);

        if (target_layer != null)
        {
            transforms = transforms.Where(trans => trans.gameObject.layer == LayerMask.NameToLayer(target_layer)).ToList();
        }

        return transforms;
    }

    static public ObscuredString getGameObjectPath(GameObject game_object)
    {
        return getGameObjectPath(game_object, -1);
    }

    /// <summary>
    /// Walks up from the object, prefixing each parent name and a slash. number_of_levels limits
    /// how many parents are added; -1 never reaches 0 by decrementing, so the overload without a
    /// count walks to the root. Example: C under B under A gives B/C with 1, A/B/C with -1 and C
    /// with 0.
    /// </summary>
    static public ObscuredString getGameObjectPath(GameObject game_object, ObscuredInt number_of_levels)
    {
        ObscuredString path = game_object.name;

        Transform parent = game_object.transform.parent;

        while (parent != null && number_of_levels != 0)
        {
            path = parent.name + "/" + path;
            parent = parent.transform.parent;
            number_of_levels--;
        }

        return path;
    }

    /// <summary>
    /// Follows parent links until none remain and returns the top-most ancestor's object.
    /// </summary>
    static public GameObject getOldestParent(GameObject game_object)
    {
        Transform current_parent = game_object.transform.parent;
        Transform old_parent = game_object.transform;

        while (current_parent)
        {
            old_parent = current_parent;
            current_parent = current_parent.transform.parent;
        }

        // When there is no parent, old_parent stays the object's own Transform, so the object
        // itself is returned.
        if (old_parent)
        {
            current_parent = old_parent;
        }

        return current_parent.gameObject;
    }

    /// <summary>
    /// Destroy is deferred until after the current frame's update, so the loop over the transform
    /// is not disturbed, and the children still exist right after this call.
    /// </summary>
    static public void destroyAllChildrenInGameObject(GameObject game_object)
    {
        foreach (Transform child in game_object.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Takes an ObscuredVector3 and drops its z component.
    /// </summary>
    static public Vector2 obscuredVector2ToVector2(ObscuredVector3 obscured_vector2)
    {
        return new Vector2(obscured_vector2.x, obscured_vector2.y);
    }

    static public Vector3 obscuredVector3ToVector3(ObscuredVector3 obscured_vector3)
    {
        return new Vector3(obscured_vector3.x, obscured_vector3.y, obscured_vector3.z);
    }

    /// <summary>
    /// Wraps the message in Unity rich-text color tags; colorMessage("Quit", "red") gives
    /// &lt;color=red&gt;Quit&lt;/color&gt;.
    /// </summary>
    static public ObscuredString colorMessage(ObscuredString message, ObscuredString color_name)
    {
        return "<color=" + color_name + ">" + message + "</color>";
    }

    static public void createErrorMessageUI(ObscuredString error_message, UIManager.ButtonCallbackDelegate call_back)
    {
        // Forwards both arguments unchanged to UIManager.enableMessageWindow.
        UIManager.enableMessageWindow(error_message, call_back);
    }

    /// <summary>
    /// FindObjectOfType scans loaded active objects on each call and returns null when none is
    /// found.
    /// </summary>
    public PlayerDatabaseRequestUI findPlayerDatabaseRequestUI()
    {
        return GameObject.FindObjectOfType<PlayerDatabaseRequestUI>();
    }
}
