// Stand-in for Unity's AudioSource and AudioClip: they hold the values set on them and track
// play/pause/stop state against Time.time; no sound is produced.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Length of the clip in seconds; assets that are never given one last 0 seconds.
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;

        private bool playing;
        private bool paused;
        private float started_at;
        private float elapsed_when_paused;
        private float one_shots_end_at = float.NegativeInfinity;

        private float elapsed
        {
            get { return paused ? elapsed_when_paused : Time.time - started_at; }
        }

        public bool isPlaying
        {
            get
            {
                if (Time.time < one_shots_end_at)
                    return true;
                if (!playing || paused || clip == null)
                    return false;
                return loop || elapsed < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            paused = false;
            started_at = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            one_shots_end_at = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                elapsed_when_paused = Time.time - started_at;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                started_at = Time.time - elapsed_when_paused;
                paused = false;
            }
        }

        // Plays the clip once on top of whatever is playing; isPlaying stays true until it ends.
        public void PlayOneShot(AudioClip oneShotClip, float volumeScale = 1f)
        {
            if (oneShotClip == null)
                return;
            float end = Time.time + oneShotClip.length;
            if (end > one_shots_end_at)
                one_shots_end_at = end;
        }
    }
}
