// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent keep the calls set on them in a
// prefab (persistent calls) and a list of runtime listeners, and really call them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A copy made by Instantiate keeps the persistent calls, aimed at the copy's objects, and starts
    // without the runtime listeners, as in the engine.
    [Serializable]
    public class UnityEvent
    {
        // A call set on the event in a prefab: a component and the name of its method.
        [Serializable]
        public class PersistentCall { public Object target; public string method; }

        public List<PersistentCall> persistent_calls = new List<PersistentCall>();

        [NonSerialized]
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Removes every registration of this delegate (same target and method).
        public void RemoveListener(UnityAction call)
        {
            listeners.RemoveAll(l => l == call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        // Calls the persistent calls, then the listeners in the order they were added. Listeners
        // added or removed while invoking take effect on the next Invoke.
        public void Invoke()
        {
            foreach (PersistentCall call in persistent_calls.ToArray())
                if (call.target)
                    call.target.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(call.target, null);
            UnityAction[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                if (calls[i] != null)
                    calls[i]();
            }
        }
    }
}
