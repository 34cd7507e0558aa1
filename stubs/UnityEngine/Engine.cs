// Stand-in for the Unity engine's player loop: the scene's object list, the MonoBehaviour messages,
// coroutines, Invoke, Destroy and Instantiate. This class is the stand-in's own: the host and the
// tests drive it (Frame, RunUntil, Reset); the game's code never calls it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // The deterministic clock: every frame advances Time by this many seconds.
        public const float frame_seconds = 1f / 60f;

        static readonly List<GameObject> root_objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroy_queue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Task> tracked = new List<Task>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> method_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // Set by Application.Quit: RunUntil stops.
        public static bool quit_requested;
        // What each scene holds: the host or a test creates its objects when the scene loads.
        public static readonly Dictionary<string, Action> scene_builders = new Dictionary<string, Action>();
        // Exceptions thrown by the game's messages and coroutines (the engine logs them and goes on).
        public static readonly List<Exception> errors = new List<Exception>();

        class Invocation { public MonoBehaviour target; public string method; public float due; }

        // Thread-safe: runs the action on the frame loop at the next frame.
        public static void Post(Action action) { posted.Enqueue(action); }

        // A transfer in flight (an HTTP request): a frame waits for it, in real time, before the
        // clock moves on, so that replies arrive after the same number of frames on every run.
        public static void Track(Task task) { lock (tracked) tracked.Add(task); }

        public static void Frame()
        {
            Task[] waiting;
            lock (tracked) { waiting = tracked.ToArray(); tracked.Clear(); }
            if (waiting.Length > 0) Task.WaitAll(waiting.Select(t => t.ContinueWith(_ => { })).ToArray(), TimeSpan.FromSeconds(30));

            Time.advance(frame_seconds);
            Input.nextFrame();
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action action); n--) run(action);
            SceneManager.update();

            List<MonoBehaviour> behaviours = liveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object result = call(mb, "Start");
                    if (result is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
            // FixedUpdate runs exactly once per frame here, before Update. In Unity it runs on its
            // own fixed timestep (0.02 seconds by default), so a frame can run it zero, one or
            // several times.
            foreach (MonoBehaviour mb in behaviours) if (mb.started && mb.isActiveAndEnabled) call(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in behaviours) if (mb.started && mb.isActiveAndEnabled) call(mb, "Update");
            runInvocations();
            stepCoroutines(false);
            foreach (MonoBehaviour mb in behaviours) if (mb.started && mb.isActiveAndEnabled) call(mb, "LateUpdate");
            foreach (MonoBehaviour mb in behaviours) if (mb.started && mb.isActiveAndEnabled) call(mb, "OnGUI");
            stepCoroutines(true);
            runDestroyQueue();
        }

        // Runs frames until the condition holds, the game quits or the frame limit is reached.
        public static bool RunUntil(Func<bool> condition, int max_frames = 20000)
        {
            for (int i = 0; i < max_frames && !quit_requested; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count && !quit_requested; i++) Frame(); }

        // Empties the scene and all engine state, for the next test or run.
        public static void Reset()
        {
            foreach (GameObject go in root_objects.ToList()) markDestroyed(go);
            root_objects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroy_queue.Clear();
            while (posted.TryDequeue(out _)) { }
            lock (tracked) tracked.Clear();
            errors.Clear();
            scene_builders.Clear();
            quit_requested = false;
            Time.reset();
            Input.reset();
            SceneManager.reset();
            Resources.reset();
            PlayerPrefs.reload();
        }

        internal static void run(Action action)
        {
            try { action(); }
            catch (Exception e) { report(e); }
        }

        internal static void report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            errors.Add(e);
            Debug.LogException(e);
        }

        // ---- the object list ----

        internal static void register(GameObject go) { root_objects.Add(go); }

        internal static void rootChanged(GameObject go)
        {
            root_objects.Remove(go);
            if (go.transform.parent == null && !go.destroyed) root_objects.Add(go);
        }

        internal static List<GameObject> roots() { return root_objects.Where(g => !g.destroyed).ToList(); }

        internal static IEnumerable<Object> findObjects(Type type, bool include_inactive)
        {
            foreach (GameObject root in roots())
                foreach (Transform t in root.transform.selfAndDescendants(include_inactive))
                {
                    if (type.IsInstanceOfType(t.gameObject)) yield return t.gameObject;
                    foreach (Component c in t.gameObject.components.ToList())
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        static List<MonoBehaviour> liveBehaviours()
        {
            return findObjects(typeof(MonoBehaviour), false).Cast<MonoBehaviour>().ToList();
        }

        // ---- messages ----

        internal static MethodInfo findMethod(Type type, string name, int parameters = -1)
        {
            var key = new KeyValuePair<Type, string>(type, name + "/" + parameters);
            if (method_cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters));
                if (found != null) break;
            }
            method_cache[key] = found;
            return found;
        }

        static object call(MonoBehaviour mb, string message)
        {
            MethodInfo m = findMethod(mb.GetType(), message, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (Exception e) { report(e); return null; }
        }

        internal static void sendMessage(GameObject go, string name, object value, bool has_value)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = findMethod(mb.GetType(), name);
                if (m == null) continue;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                try { m.Invoke(mb, args); }
                catch (Exception e) { report(e); }
            }
        }

        internal static void awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                call(mb, "Awake");
            }
            if (mb.enabled && !mb.on_enable_called && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.on_enable_called = true;
                call(mb, "OnEnable");
            }
        }

        static void disable(MonoBehaviour mb)
        {
            if (!mb.on_enable_called) return;
            mb.on_enable_called = false;
            call(mb, "OnDisable");
        }

        internal static void activationChanged(GameObject go, bool was_active)
        {
            bool now_active = go.activeInHierarchy;
            if (was_active == now_active) return;
            foreach (Transform t in go.transform.selfAndDescendants(true).ToList())
            {
                if (now_active)
                {
                    if (!t.gameObject.activeInHierarchy) continue;
                    foreach (Component c in t.gameObject.components.ToList()) awaken(c);
                }
                else
                {
                    foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        disable(mb);
                        foreach (Coroutine co in mb.coroutines) co.stopped = true;
                    }
                }
            }
        }

        internal static void enabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) awaken(mb); else disable(mb);
        }

        // ---- Invoke ----

        internal static void invoke(MonoBehaviour target, string method, float delay)
        {
            invocations.Add(new Invocation { target = target, method = method, due = Time.time + delay });
        }

        internal static void cancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void runInvocations()
        {
            foreach (Invocation i in invocations.ToList())
            {
                if (i.target.destroyed) { invocations.Remove(i); continue; }
                if (Time.time < i.due) continue;
                invocations.Remove(i);
                // If the target has no parameterless method with this name, call returns null and
                // the invocation is dropped silently. Unity logs an error when an Invoke names a
                // method it cannot call.
                call(i.target, i.method);
            }
        }

        // ---- coroutines ----

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            step(c);
            return c;
        }

        static void stepCoroutines(bool end_of_frame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (end_of_frame != c.waiting is WaitForEndOfFrame) continue;
                step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool stillWaiting(Coroutine c)
        {
            object w = c.waiting;
            switch (w)
            {
                case null: return false;
                case WaitForSeconds s: return Time.time < c.resume_time;
                case CustomYieldInstruction custom: return custom.keepWaiting;
                case Coroutine other: return !other.done;
                case AsyncOperation op: return !op.isDone;
                case WaitForEndOfFrame _: return false;
                default: return Time.frameCount <= c.resume_frame;
            }
        }

        static void step(Coroutine c)
        {
            while (true)
            {
                if (c.stopped || c.owner.destroyed) { finish(c); return; }
                if (stillWaiting(c)) return;
                c.waiting = null;
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { report(e); finish(c); return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { finish(c); return; }
                    continue;
                }
                object current = top.Current;
                c.resume_frame = Time.frameCount;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                if (current is WaitForSeconds s) c.resume_time = Time.time + s.seconds;
                c.waiting = current ?? new object();
                return;
            }
        }

        static void finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        // ---- Destroy ----

        internal static void scheduleDestroy(Object obj, float delay)
        {
            destroy_queue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void runDestroyQueue()
        {
            foreach (var entry in destroy_queue.ToList())
            {
                if (Time.time + 1e-6f < entry.Value) continue;
                destroy_queue.Remove(entry);
                if (entry.Key) destroyNow(entry.Key);
            }
        }

        internal static void destroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<Transform> tree = go.transform.selfAndDescendants(true).ToList();
                foreach (Transform t in tree)
                    foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) disable(mb);
                foreach (Transform t in tree)
                    foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken) call(mb, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                markDestroyed(go);
                root_objects.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    disable(mb);
                    if (mb.awoken) call(mb, "OnDestroy");
                    foreach (Coroutine co in mb.coroutines) co.stopped = true;
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void markDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform.selfAndDescendants(true).ToList())
            {
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) foreach (Coroutine co in mb.coroutines) co.stopped = true;
                }
                t.gameObject.destroyed = true;
            }
        }

        internal static void unloadScene()
        {
            foreach (GameObject go in roots())
                if (!go.dont_destroy_on_load) destroyNow(go);
            destroy_queue.RemoveAll(e => !e.Key);
        }

        // ---- Instantiate ----

        internal static Object instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType());
                map[original] = copy;
                copyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = cloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component) copyFields(pair.Key, pair.Value, map, 0);
            foreach (GameObject go in map.Values.OfType<GameObject>()) go.is_asset = false;
            register(clone);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (clone.activeInHierarchy) activationChanged(clone, false);
            return map[original];
        }

        static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            map[source] = go;
            go.active_self = source.active_self;
            go.layer = source.layer;
            go.tag = source.tag;
            if (source.transform is RectTransform) go.becomeRectTransform();
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.game_object = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject child_copy = cloneTree(child.gameObject, map);
                child_copy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Fields that the engine keeps itself; Instantiate rebuilds them.
        static bool isStructural(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d == typeof(Object) || d == typeof(Component) || d == typeof(MonoBehaviour) || d == typeof(GameObject)
                || (d == typeof(Transform) && !f.IsPublic);
        }

        // The game's own classes keep only their serialized fields, as in the engine; the stand-in's
        // value holders keep all theirs.
        static bool isCopied(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || isStructural(f) || f.IsNotSerialized) return false;
            // Every field declared in a type that has a namespace is copied, whether it is
            // serialized or not. Unity's Instantiate copies only serialized fields, so a private
            // field without SerializeField starts at its default in the clone.
            if (f.DeclaringType.Namespace != null) return true;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        // As the engine's deserialization leaves them: a serialized string, array, list or
        // serializable class of a new component is never null.
        internal static void initializeSerialized(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Namespace == null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!isCopied(f) || f.GetValue(target) != null) continue;
                    Type type = f.FieldType;
                    object value = null;
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                    else if (depth < 7 && type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(type);
                        initializeSerialized(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
        }

        static void copyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (isCopied(f)) f.SetValue(to, copyValue(f.GetValue(from), map, depth));
        }

        static object copyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (depth > 10) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(copyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                copyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }

    // ---- what a coroutine can wait for ----

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resume_time;
        internal int resume_frame;
        internal bool done, stopped;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float load_progress;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : load_progress; } }
        public bool allowSceneActivation = true;
    }
}
