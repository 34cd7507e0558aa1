// Stand-in for Unity's AudioMixer and AudioMixerGroup: the mixer stores exposed parameter values
// by name and owns a "Master" group; nothing is mixed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : UnityEngine.Object
    {
        public AudioMixer audioMixer { get; private set; }

        internal AudioMixerGroup(AudioMixer mixer, string groupName)
        {
            audioMixer = mixer;
            name = groupName;
        }
    }

    public class AudioMixer : UnityEngine.Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public AudioMixer()
        {
            groups.Add(new AudioMixerGroup(this, "Master"));
        }

        public bool SetFloat(string name, float value)
        {
            if (name == null)
                return false;
            parameters[name] = value;
            return true;
        }

        // Returns false (and 0) for a parameter that was never set.
        public bool GetFloat(string name, out float value)
        {
            if (name != null && parameters.TryGetValue(name, out value))
                return true;
            value = 0f;
            return false;
        }

        // Groups whose name contains the given text (case-insensitive).
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> found = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup group in groups)
            {
                if (string.IsNullOrEmpty(subPath) ||
                    group.name.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0)
                    found.Add(group);
            }
            return found.ToArray();
        }
    }
}
