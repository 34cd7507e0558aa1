// Stand-in for Unity's Animator: stores parameters and the last state played. Of the controllers'
// state machines it keeps what the game waits for: a bool set true lets the played state go, and the
// layer is back in its empty state "None" (as a notice slides out once "may_go_away" is set).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string state_name;

        internal AnimatorStateInfo(string stateName)
        {
            state_name = stateName;
        }

        // Accepts the bare state name or a "Layer.State" path ending with it.
        public bool IsName(string name)
        {
            if (state_name == null || name == null)
                return false;
            return name == state_name || name.EndsWith("." + state_name, StringComparison.Ordinal);
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bool_table;
        private Dictionary<int, string> layer_state_table;
        private Animator tables_owner;

        // A shallow copy of this component (e.g. by Instantiate) gets its own copies of the tables
        // the first time it touches them instead of sharing the original's.
        private void ownTables()
        {
            if (ReferenceEquals(tables_owner, this))
                return;
            bool_table = bool_table == null ? new Dictionary<string, bool>() : new Dictionary<string, bool>(bool_table);
            layer_state_table = layer_state_table == null ? new Dictionary<int, string>() : new Dictionary<int, string>(layer_state_table);
            tables_owner = this;
        }

        private Dictionary<string, bool> bools
        {
            get { ownTables(); return bool_table; }
        }

        private Dictionary<int, string> layer_states
        {
            get { ownTables(); return layer_state_table; }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value)
                foreach (int layer in new List<int>(layer_states.Keys))
                    layer_states[layer] = "None";
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        // layer -1 means the base layer (0).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            layer_states[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state;
            layer_states.TryGetValue(layerIndex, out state);
            return new AnimatorStateInfo(state);
        }

        // Leaves recorder playback mode; the stand-in has no recorder, so nothing changes.
        public void StopPlayback()
        {
        }
    }
}
