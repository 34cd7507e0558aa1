// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent keep a list of runtime listeners and really call them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A copy made by Instantiate starts without the runtime listeners, as in the engine.
    [Serializable]
    public class UnityEvent
    {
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

        // Calls the listeners in the order they were added. Listeners added or removed while
        // invoking take effect on the next Invoke.
        public void Invoke()
        {
            UnityAction[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                if (calls[i] != null)
                    calls[i]();
            }
        }
    }
}
