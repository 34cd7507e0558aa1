// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
// SKELETON: being filled in.
namespace UnityEngine
{
    public class Object { public string name; }
    public class GameObject : Object { }
    public class Component : Object { }
    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    public class Transform : Component { }
    public class RectTransform : Transform { }
    public class ScriptableObject : Object { }
    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }
}
namespace UnityEngine
{
    public static class Engine
    {
        static readonly System.Collections.Concurrent.ConcurrentQueue<System.Action> posted = new System.Collections.Concurrent.ConcurrentQueue<System.Action>();
        // Thread-safe: runs the action on the frame loop at the next frame.
        public static void Post(System.Action action) { posted.Enqueue(action); }
        public static void Frame() { }
    }
    public static class PlayerPrefs
    {
        public static void SetInt(string key, int value) { }
        public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
        public static void SetFloat(string key, float value) { }
        public static float GetFloat(string key, float defaultValue = 0f) { return defaultValue; }
        public static void SetString(string key, string value) { }
        public static string GetString(string key, string defaultValue = "") { return defaultValue; }
        public static bool HasKey(string key) { return false; }
        public static void DeleteKey(string key) { }
        public static void DeleteAll() { }
        public static void Save() { }
    }
}
