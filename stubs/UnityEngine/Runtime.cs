// Stand-in for the Unity engine's runtime services: Time (a deterministic clock moved by the frame
// loop), Application, Debug, PlayerPrefs (kept in a file), Input (state set by the host or a test)
// and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
        }

        internal static void reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum SystemLanguage { English, Portuguese, Russian, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string version { get { return "1.0"; } }

        // GAME_OFFLINE=1 makes the device report no connection.
        public static NetworkReachability internetReachability
        {
            get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // The folder for saved data comes from GAME_DATA_PATH, so each run and test has its own.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() { Engine.quit_requested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { write("", message); }
        public static void LogWarning(object message) { write("Warning: ", message); }
        public static void LogError(object message) { write("Error: ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { write("Exception: ", exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }

        static void write(string kind, object message) { Console.Error.WriteLine(kind + message); }
    }

    // Saved in prefs.json under Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, JsonElement> store
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        // Forgets what was read, so that the next call reads the file of the current data folder.
        internal static void reload() { values = null; }

        static void set(string key, object value)
        {
            store[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        static bool get(string key, JsonValueKind kind, out JsonElement value)
        {
            return store.TryGetValue(key, out value) && value.ValueKind == kind;
        }

        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetFloat(string key, float value) { set(key, (double)value); }
        public static void SetString(string key, string value) { set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return get(key, JsonValueKind.Number, out JsonElement v) && v.TryGetInt32(out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return get(key, JsonValueKind.Number, out JsonElement v) ? (float)v.GetDouble() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return get(key, JsonValueKind.String, out JsonElement v) ? v.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteKey(string key)
        {
            if (store.Remove(key)) File.WriteAllText(file, JsonSerializer.Serialize(store));
        }
        public static void Save() { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Escape, C, J, K, M, P }

    // The host or a test sets the state (mouse, touches; no caller sets keys); a frame turns changes
    // into the Down and Up events of that frame.
    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>(), buttons_last_frame = new HashSet<int>(), buttons_this_frame = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keys_last_frame = new HashSet<KeyCode>(), keys_this_frame = new HashSet<KeyCode>();
        static Touch[] touches_set = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return touches_set; } set { touches_set = value ?? new Touch[0]; } }
        public static int touchCount { get { return touches_set.Length; } }
        public static Touch GetTouch(int index) { return touches_set[index]; }

        public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }

        public static bool GetMouseButton(int button) { return buttons_this_frame.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttons_this_frame.Contains(button) && !buttons_last_frame.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !buttons_this_frame.Contains(button) && buttons_last_frame.Contains(button); }
        public static bool GetKey(KeyCode key) { return keys_this_frame.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys_this_frame.Contains(key) && !keys_last_frame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys_this_frame.Contains(key) && keys_last_frame.Contains(key); }
        public static bool GetKey(string name) { return Enum.TryParse(name, true, out KeyCode key) && GetKey(key); }
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key); }

        internal static void nextFrame()
        {
            copy(buttons_this_frame, buttons_last_frame);
            copy(buttons, buttons_this_frame);
            copy(keys_this_frame, keys_last_frame);
            copy(keys, keys_this_frame);
        }

        static void copy<T>(HashSet<T> from, HashSet<T> to) { to.Clear(); to.UnionWith(from); }

        internal static void reset()
        {
            buttons.Clear(); buttons_last_frame.Clear(); buttons_this_frame.Clear();
            keys.Clear(); keys_last_frame.Clear(); keys_this_frame.Clear();
            touches_set = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
