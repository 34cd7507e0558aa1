// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Objects live in the engine's list of scene objects; the messages
// (Awake, OnEnable, Start, Update, ...) are called by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// An Object counts as null once destroyed, so == and the bool conversion treat a destroyed
    /// object like a null reference. Each GameObject keeps its Transform at components[0] and other
    /// components after it, and component lookups walk that list and the Transform tree while
    /// skipping destroyed components. Creation, activation, reparenting, destruction, invokes and
    /// messages are handed to Engine, which runs the messages.
    /// </summary>
    public class Object
    {
        static int next_instance_id = 1;
        readonly int instance_id = next_instance_id++;
        internal bool destroyed;
        string object_name = "";

        public string name { get { return object_name; } set { object_name = value ?? ""; } }

        public int GetInstanceID() { return instance_id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
        public override int GetHashCode() { return instance_id; }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !isNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.instantiate(original, parent, null, null); }
        /// <summary>
        /// worldPositionStays is ignored in this stub, so true and false give the same result; in
        /// Unity, true keeps the original's world position, rotation and scale under the new
        /// parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.instantiate(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.instantiate(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.instantiate(original, parent, position, rotation); }
        public static Object Instantiate(Object original) { return Engine.instantiate(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.instantiate(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.instantiate(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.instantiate(original, parent, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Engine.scheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.destroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dont_destroy_on_load = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.findObjects(type, false).ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active_self = true;
        internal bool is_asset;
        internal bool dont_destroy_on_load;
        public int layer;
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            is_asset = asset;
            Transform t = new Transform();
            t.game_object = this;
            components.Add(t);
            if (!asset) Engine.register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active_self; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !is_asset && active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Always the active scene in this stub; in Unity it is the scene the object belongs to,
        /// which differs once several scenes are loaded.
        /// </summary>
        public SceneManagement.Scene scene { get { return SceneManagement.SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            bool was = activeInHierarchy;
            active_self = value;
            Engine.activationChanged(this, was);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(components[0] is RectTransform)) return becomeRectTransform();
            Component c = (Component)Activator.CreateInstance(type);
            c.game_object = this;
            Engine.initializeSerialized(c, 0);
            components.Add(c);
            if (activeInHierarchy) Engine.awaken(c);
            return c;
        }

        // UI objects carry a RectTransform in place of the Transform, with its place in the tree.
        internal RectTransform becomeRectTransform()
        {
            Transform old = transform;
            RectTransform t = new RectTransform();
            t.game_object = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            components[0] = t;
            Transform parent = old.parent;
            int index = old.GetSiblingIndex();
            foreach (Transform child in old.children.ToList()) child.SetParent(t, false);
            if (parent != null)
            {
                old.SetParent(null, false);
                t.SetParent(parent, false);
                t.SetSiblingIndex(index);
            }
            return t;
        }

        public T GetComponent<T>() { return transform.GetComponent<T>(); }
        public Component GetComponent(Type type) { return transform.GetComponent(type); }
        public Component GetComponent(string type) { return transform.GetComponent(type); }
        public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { transform.GetComponentsInChildren(includeInactive, results); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return transform.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { Engine.sendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.sendMessage(this, methodName, value, true); }
        /// <summary>
        /// The options argument is ignored here and in the overload below, so RequireReceiver acts
        /// like DontRequireReceiver; in Unity, RequireReceiver logs an error when no component
        /// handles the method.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.sendMessage(this, methodName, value, true); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.sendMessage(this, methodName, null, false); }
        /// <summary>
        /// The options argument is ignored here as well, unlike Unity, where RequireReceiver logs
        /// an error when no receiver is found.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform; t != null; t = t.parent) Engine.sendMessage(t.gameObject, methodName, value, true);
        }

        // Finds an active object by name, or by a path of names ("Canvas/Panel").
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.roots())
            {
                if (!root.activeInHierarchy) continue;
                if (parts.Length > 1)
                {
                    if (root.name != parts[0]) continue;
                    Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    continue;
                }
                foreach (Transform t in root.transform.selfAndDescendants(false))
                    if (t.name == name) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.roots().SelectMany(r => r.transform.selfAndDescendants(false)).Select(t => t.gameObject).Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject { get { return game_object; } }
        public Transform transform { get { return game_object.transform; } }
        public new string name { get { return game_object.name; } set { game_object.name = value; } }
        public string tag { get { return game_object.tag; } set { game_object.tag = value; } }
        public bool CompareTag(string t) { return game_object.tag == t; }

        static bool fits(Component c, Type type) { return !c.destroyed && type.IsInstanceOfType(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return game_object.components.FirstOrDefault(c => fits(c, type)); }
        public Component GetComponent(string type) { return game_object.components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return game_object.components.Where(c => fits(c, typeof(T))).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return game_object.components.Where(c => fits(c, type)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.selfAndDescendants(includeInactive).SelectMany(t => t.GetComponents<T>()).ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
        public Component GetComponentInParent(Type type) { return GetComponentsInParent<Component>().FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) found.AddRange(t.GetComponents<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName) { game_object.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { game_object.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { game_object.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { game_object.SendMessage(methodName, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { game_object.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool is_enabled = true;
        public bool enabled
        {
            get { return is_enabled; }
            set
            {
                if (is_enabled == value) return;
                is_enabled = value;
                Engine.enabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return is_enabled && game_object != null && game_object.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, on_enable_called;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines) if (c.routine == routine) c.stopped = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.stopped = true; }

        public void Invoke(string methodName, float time) { Engine.invoke(this, methodName, time); }
        public void CancelInvoke() { Engine.cancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.cancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal IEnumerable<Transform> selfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy && !gameObject.is_asset) yield break;
            yield return this;
            foreach (Transform child in children.ToList())
                foreach (Transform t in child.selfAndDescendants(includeInactive)) yield return t;
        }

        public Transform parent { get { return parent_transform; } set { SetParent(value, true); } }
        public Transform root { get { return parent_transform == null ? this : parent_transform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        /// <summary>
        /// A root object reports 0 in this stub; Unity returns its place among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parent_transform == null ? 0 : parent_transform.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // Root objects cannot be reordered in this stub, unlike Unity, where this moves a root
            // object within the scene's list of roots.
            if (parent_transform == null) return;
            parent_transform.children.Remove(this);
            parent_transform.children.Insert(Math.Min(Math.Max(index, 0), parent_transform.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetParent(Transform new_parent) { SetParent(new_parent, true); }
        public void SetParent(Transform new_parent, bool worldPositionStays)
        {
            // As the engine does, a parent that is the object itself or below it is refused.
            for (Transform t = new_parent; t != null; t = t.parent_transform) if (t == this) return;
            Vector3 world_position = position;
            Quaternion world_rotation = rotation;
            Vector3 world_scale = lossyScale;
            bool was_active = gameObject.activeInHierarchy;
            bool was_root = parent_transform == null;
            if (parent_transform != null) parent_transform.children.Remove(this);
            parent_transform = new_parent;
            if (new_parent != null) new_parent.children.Add(this);
            if (worldPositionStays)
            {
                position = world_position;
                rotation = world_rotation;
                Vector3 parent_scale = new_parent == null ? Vector3.one : new_parent.lossyScale;
                localScale = new Vector3(div(world_scale.x, parent_scale.x), div(world_scale.y, parent_scale.y), div(world_scale.z, parent_scale.z));
            }
            if (!gameObject.is_asset)
            {
                if (was_root != (new_parent == null)) Engine.rootChanged(gameObject);
                Engine.activationChanged(gameObject, was_active);
            }
        }
        static float div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Vector3 position
        {
            get { return parent_transform == null ? localPosition : parent_transform.TransformPoint(localPosition); }
            set { localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
            set { localRotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get { return parent_transform == null ? localScale : Vector3.Scale(parent_transform.lossyScale, localScale); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(div(local.x, s.x), div(local.y, s.y), div(local.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 translation) { position += TransformDirection(translation); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }
}
