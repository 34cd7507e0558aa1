// Stand-in for Unity's legacy Animation component, AnimationClip, AnimationCurve and Keyframe:
// they hold clips, curves and the name of the clip playing; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
        }
    }

    public class AnimationClip : Object
    {
        public bool legacy;

        // Curves by "relativePath|Type|property".
        private readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

        // A null curve removes the binding.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            string key = relativePath + "|" + (type == null ? "" : type.Name) + "|" + propertyName;
            if (curve == null)
                curves.Remove(key);
            else
                curves[key] = curve;
        }
    }

    public class Animation : Behaviour
    {
        // The default clip, played by Play().
        public AnimationClip clip;

        private Dictionary<string, AnimationClip> clip_table;
        private Animation clip_table_owner;

        // Clips added by name. A shallow copy of this component (e.g. by Instantiate) gets its own
        // copy of the table the first time it touches it instead of sharing the original's.
        private Dictionary<string, AnimationClip> clips
        {
            get
            {
                if (!ReferenceEquals(clip_table_owner, this))
                {
                    clip_table = clip_table == null ? new Dictionary<string, AnimationClip>() : new Dictionary<string, AnimationClip>(clip_table);
                    clip_table_owner = this;
                }
                return clip_table;
            }
        }
        private string playing_name;

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip found;
            if (name != null && clips.TryGetValue(name, out found))
                return found;
            if (clip != null && clip.name == name)
                return clip;
            return null;
        }

        public bool Play()
        {
            if (clip == null)
                return false;
            playing_name = clip.name;
            return true;
        }

        public void Stop()
        {
            playing_name = null;
        }

        public bool IsPlaying(string name)
        {
            return playing_name != null && playing_name == name;
        }

        // Switches to the named clip at once (no blending); unknown names are ignored.
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            if (GetClip(animation) != null)
                playing_name = animation;
        }
    }
}
