/*
 * A singleton audio controller that, on Awake, restores the saved volume of each category from
 * DeviceData. After that, every frame it plays a click when an interactable button is touched,
 * ties the pitch of sound, voice and ambient to Time.timeScale outside the "Intro" scene, and
 * steps a music crossfade. changeMusic only records the next track and raises changing_music;
 * Update then performs the fade-out, the swap and the fade-in over several frames using unscaled
 * time. playSound and playSoundAfterPreviousOnePlayed reuse or create an AudioSource per clip
 * under a target object. Mixer parameters are addressed by ValueType names, so each mixer must
 * expose "Volume", "Pitch" and "Lowpass".
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Networking;
using CodeStage.AntiCheat.ObscuredTypes;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and never cleared, so if a second AudioManager wakes up it replaces this
    /// reference.
    /// </summary>
    public static AudioManager instance;
    [SerializeField] private AudioMixer master_audio_mixer;
    [SerializeField] private AudioMixer music_audio_mixer;
	[SerializeField] private AudioMixer sound_audio_mixer;
	[SerializeField] private AudioMixer ambient_audio_mixer;
    [SerializeField] private AudioMixer voice_audio_mixer;
    public AudioClip boo_sound;
    /// <summary>
    /// Paired by index with preloaded_sounds_clips in Awake. The clips list must be at least as
    /// long as this one or the indexing throws, extra clips are ignored, and a duplicate name makes
    /// ToDictionary throw.
    /// </summary>
    public List<string> preloaded_sounds_names;
    public List<AudioClip> preloaded_sounds_clips;
    public Dictionary<string, AudioClip> preloaded_sounds;
    /// <summary>
    /// The AudioSource already on this GameObject, which plays music and is the one the crossfade
    /// ramps.
    /// </summary>
    private AudioSource current_music_track_source;
    private AudioClip current_music_track;
    /// <summary>
    /// True from changeMusic until the fade-in reaches volume 1.
    /// </summary>
    private ObscuredBool changing_music;
    /// <summary>
    /// False while the old track fades out; set true on the frame the new clip is swapped in and
    /// started.
    /// </summary>
    private ObscuredBool stopped_previous_music_track;
    /// <summary>
    /// Seconds for one full ramp between volume 0 and 1. With 2 at 60 fps each frame moves about
    /// 0.0083, so the fade-out and fade-in together take about 4 seconds.
    /// </summary>
    [SerializeField] private ObscuredFloat music_fade_time = 2f;
    private AudioSource ui_sounds_source;
    [SerializeField] private AudioClip ui_button_click_sound;

    /// <summary>
    /// Selects which of the five mixers a get, set or change call targets.
    /// </summary>
    public enum SoundType
    {
        Master = 1,
		Music = 2,
		Sound = 3,
        Ambient = 4,
        Voice = 5
    }
    /// <summary>
    /// The member names double as exposed mixer parameter names through valueTypeToName.
    /// </summary>
    public enum ValueType
    {
        Volume = 1,
        Pitch = 2,
        Lowpass = 3
    }

    private void Awake()
    {
        SuperLogger.Log("AudioManager Awake");
        instance = this;
        // Keeps the manager, its music source and its crossfade state alive across scene loads.
        DontDestroyOnLoad(instance);
        // Saved volumes go into the mixers without conversion, so DeviceData holds them in the
        // same units as the mixer's Volume parameter.
        master_audio_mixer.SetFloat(valueTypeToName(ValueType.Volume), DeviceData.master_volume);
		music_audio_mixer.SetFloat(valueTypeToName(ValueType.Volume), DeviceData.music_volume);
		sound_audio_mixer.SetFloat(valueTypeToName(ValueType.Volume), DeviceData.sound_volume);
		voice_audio_mixer.SetFloat(valueTypeToName(ValueType.Volume), DeviceData.voice_volume);
        ambient_audio_mixer.SetFloat(valueTypeToName(ValueType.Volume), DeviceData.ambient_volume);
		// Fetched before the UI source is added, so this resolves to the existing music source
		// rather than the new one.
		current_music_track_source = GetComponent<AudioSource>();
        ui_sounds_source = gameObject.AddComponent<AudioSource>();
        ui_sounds_source.playOnAwake = false;
        // Routes UI clicks through the sound mixer's group named "Master"; the [0] index throws if
        // no group matches.
        ui_sounds_source.outputAudioMixerGroup = sound_audio_mixer.FindMatchingGroups("Master")[0];
        // convert preloaded lists to dict
        preloaded_sounds =
            preloaded_sounds_names.Select((k, i) => new { k, v = preloaded_sounds_clips[i] })
            .ToDictionary(x => x.k, x => x.v);
    }

    private void Update()
    {
        // Runs before the crossfade step each frame, independent of whether music is changing.
        playUIButtonClickSoundWhenNeeded();
        syncPitchWithTimeScale();
        
        // Changing music
        if (changing_music)
        {
            // Fade out old music
            if (!stopped_previous_music_track && current_music_track_source.volume > 0)
            {
                current_music_track_source.volume -= Time.unscaledDeltaTime / music_fade_time;
            }
            // Fade in new music
            else if (current_music_track_source.volume < 1)
            {
                // Runs once, on the first fade-in frame. It stops the old clip, assigns the new
                // one, marks the swap and starts playback at the near-zero volume. If the source
                // was already silent when changeMusic was called, the swap happens on the very
                // first frame.
                if (!stopped_previous_music_track)
                {
                    stopMusic();
                    current_music_track_source.clip = current_music_track;
                    stopped_previous_music_track = true;
                    playMusic();
                }
                current_music_track_source.volume += Time.unscaledDeltaTime / music_fade_time;
            }
            // End fade
            else
            {
                // Snaps to exactly 1, because the last increment can overshoot, and clears both
                // flags so a later changeMusic starts a fresh fade-out.
                current_music_track_source.volume = 1;
                stopped_previous_music_track = false;
                changing_music = false;
            }
        }
    }

    /// <summary>
    /// Fires on the frame finger 0 touches down, when the EventSystem's selected object is a Button
    /// that is interactable.
    /// </summary>
    private void playUIButtonClickSoundWhenNeeded()
    {
        if (MobileInput.getTouchDown(0) && EventSystem.current &&
                    EventSystem.current.currentSelectedGameObject &&
                    EventSystem.current.currentSelectedGameObject.GetComponent<Button>() &&
                    EventSystem.current.currentSelectedGameObject.GetComponent<Button>().interactable)
        {
            ui_sounds_source.PlayOneShot(ui_button_click_sound);
        }
    }

    /// <summary>
    /// Follows slow motion, for example timeScale 0.5 gives Pitch 0.5 on the three mixers. The
    /// music and master mixers are left untouched, and nothing changes while the "Intro" scene is
    /// active.
    /// </summary>
    private void syncPitchWithTimeScale()
    {
        if (SceneManager.GetActiveScene().name != "Intro")
        {
            sound_audio_mixer.SetFloat(valueTypeToName(ValueType.Pitch), Time.timeScale);
            voice_audio_mixer.SetFloat(valueTypeToName(ValueType.Pitch), Time.timeScale);
            ambient_audio_mixer.SetFloat(valueTypeToName(ValueType.Pitch), Time.timeScale);
        }
    }

    /// <summary>
    /// Looks for a source under game_object whose clip matches and layers the sound on it with
    /// PlayOneShot; otherwise it creates a new child source. When game_object is active it must
    /// carry its own AudioSource, because that source's mixer group, loop, playOnAwake and volume
    /// are copied.
    /// </summary>
    public void playSound(GameObject game_object, AudioClip clip, bool allow_sound_destroy = true, bool is_3d_sound = true)
    {
        // Is sound from this clip already being played on the game object?
        AudioSource sound_is_already_playing_source = null;
        if (allow_sound_destroy) // if allow_sound_destroy is false, sound will be played on a new source always
        {
            // The loop has no break, so when several sources match, the last one found is used.
            foreach (AudioSource tested_source in game_object.GetComponentsInChildren<AudioSource>())
            {
                // A match also requires the source's parent to be active; a source on a root
                // object has no parent and counts as a match.
                if (tested_source.clip == clip &&
                    (tested_source.gameObject.transform.parent == null ||
                     tested_source.gameObject.transform.parent.gameObject.activeSelf))
                {
                    sound_is_already_playing_source = tested_source;
                }
            }
        }
        
        if (sound_is_already_playing_source == null)
        {
            // Placed at the target's position. It is parented only when reuse is allowed and the
            // target is active, so otherwise it stays at the scene root and does not follow the
            // target.
            GameObject new_game_object = new GameObject(game_object.name + "'s Sound");
            new_game_object.transform.position = game_object.transform.position;
            if (allow_sound_destroy)
            {
                // if this source deactivates, new one deactivates too
                if (game_object.activeSelf)
                {
                    new_game_object.transform.SetParent(game_object.transform);
                }
            }
            AudioSource game_object_audio_source = game_object.GetComponent<AudioSource>();
            AudioSource new_audio_source = new_game_object.AddComponent<AudioSource>();
            // Settings are copied only from an active target; for an inactive one the new source
            // keeps default settings but still plays below.
            if (new_audio_source && game_object.activeSelf)
            {
                new_audio_source.outputAudioMixerGroup = game_object_audio_source.outputAudioMixerGroup;
                new_audio_source.playOnAwake = game_object_audio_source.playOnAwake;
                new_audio_source.loop = game_object_audio_source.loop;
                new_audio_source.volume = game_object_audio_source.volume;
                new_audio_source.dopplerLevel = 0;
                // Full volume within 20 units; attenuation stops changing beyond 50.
                new_audio_source.minDistance = 20f;
                new_audio_source.maxDistance = 50f;
                new_audio_source.clip = clip;
            }
            
            // spatialBlend 0 plays the sound as 2D and 1 as fully 3D.
            if (!is_3d_sound) new_audio_source.spatialBlend = 0;
            else new_audio_source.spatialBlend = 1;
            // PlayOneShot plays the clip passed here; the clip assigned to the source is what
            // later searches match against.
            new_audio_source.PlayOneShot(clip);
        }
        else
        {
            sound_is_already_playing_source.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Uses Play instead of PlayOneShot, so while the matching source is still playing, another
    /// request for the same clip is dropped rather than layered. Unlike playSound, it does not copy
    /// the volume.
    /// </summary>
    public void playSoundAfterPreviousOnePlayed(GameObject game_object, AudioClip clip, bool allow_sound_destroy = true, bool is_3d_sound = true)
    {
        // Is sound from this clip already being played on the game object?
        AudioSource sound_is_already_playing_source = null;
        if (allow_sound_destroy) // if allow_sound_destroy is false, sound will be played on a new source always
        {
            foreach (AudioSource tested_source in game_object.GetComponentsInChildren<AudioSource>())
            {
                if (tested_source.clip == clip &&
                    (tested_source.gameObject.transform.parent == null ||
                     tested_source.gameObject.transform.parent.gameObject.activeSelf))
                {
                    sound_is_already_playing_source = tested_source;
                }
            }
        }

        if (sound_is_already_playing_source == null)
        {
            GameObject new_game_object = new GameObject(game_object.name + "'s Sound");
            new_game_object.transform.position = game_object.transform.position;
            if (allow_sound_destroy)
            {
                // if this source deactivates, new one deactivates too
                if (game_object.activeSelf)
                {
                    new_game_object.transform.SetParent(game_object.transform);
                }
            }
            AudioSource game_object_audio_source = game_object.GetComponent<AudioSource>();
            AudioSource new_audio_source = new_game_object.AddComponent<AudioSource>();
            if (game_object.activeSelf)
            {
                new_audio_source.outputAudioMixerGroup = game_object_audio_source.outputAudioMixerGroup;
                new_audio_source.playOnAwake = game_object_audio_source.playOnAwake;
                new_audio_source.loop = game_object_audio_source.loop;
                new_audio_source.dopplerLevel = 0;
                new_audio_source.minDistance = 20f;
                new_audio_source.maxDistance = 50f;
                new_audio_source.clip = clip;
            }
            
            if (!is_3d_sound) new_audio_source.spatialBlend = 0;
            else new_audio_source.spatialBlend = 1;
            if (!new_audio_source.isPlaying)
                new_audio_source.Play();
        }
        else if (!sound_is_already_playing_source.isPlaying)
        {
            sound_is_already_playing_source.Play();
        }
    }

    public void playMusic()
    {
        current_music_track_source.Play();
    }

    public void stopMusic()
    {
        current_music_track_source.Stop();
    }

    public void pauseMusic()
    {
        current_music_track_source.Pause();
    }

    public void unPauseMusic()
    {
        current_music_track_source.UnPause();
    }

    /// <summary>
    /// Only records the track and arms the crossfade; Update performs the fade. A call made during
    /// a fade-in resets the swap flag, so the current clip fades out again from its present volume.
    /// </summary>
    public void changeMusic(AudioClip new_music_track)
    {
        if (new_music_track != null)
        {
            current_music_track = new_music_track;
            stopped_previous_music_track = false;
            changing_music = true;
        }
        else
        {
            Debug.LogError("New music track is null", new_music_track);
        }
    }

    /// <summary>
    /// For example, ValueType.Pitch gives "Pitch", the exposed mixer parameter name.
    /// </summary>
    public ObscuredString valueTypeToName(ValueType value_type)
    {
        return System.Enum.GetName(typeof(ValueType), value_type);
    }

    /// <summary>
    /// Writes the value unclamped to the chosen mixer; an unknown sound_type only logs an error.
    /// </summary>
    public void setValue(ObscuredFloat value, SoundType sound_type, ValueType value_type)
    {
        ObscuredString value_name = valueTypeToName(value_type);
        switch (sound_type)
        {
            case SoundType.Master: master_audio_mixer.SetFloat(value_name, value); break;
            case SoundType.Music: music_audio_mixer.SetFloat(value_name, value); break;
            case SoundType.Sound: sound_audio_mixer.SetFloat(value_name, value); break;
            case SoundType.Ambient: ambient_audio_mixer.SetFloat(value_name, value); break;
            case SoundType.Voice: voice_audio_mixer.SetFloat(value_name, value); break;
            default: Debug.LogError("Invalid sound_type of \"" + sound_type + "\" (AudioManager:setValue)"); break;
        }
    }

    /// <summary>
    /// The bool returned by GetFloat is ignored, so the number read is returned whatever the lookup
    /// outcome. An unknown sound_type logs an error and returns 0.
    /// </summary>
    public ObscuredFloat getValue(SoundType sound_type, ValueType value_type)
    {
        ObscuredString value_name = valueTypeToName(value_type);
        switch (sound_type)
        {
            case SoundType.Master: {float number; master_audio_mixer.GetFloat(value_name, out number); return number; }
            case SoundType.Music: { float number; music_audio_mixer.GetFloat(value_name, out number); return number; }
            case SoundType.Sound: { float number; sound_audio_mixer.GetFloat(value_name, out number); return number; }
            case SoundType.Ambient: { float number; ambient_audio_mixer.GetFloat(value_name, out number); return number; }
            case SoundType.Voice: { float number; voice_audio_mixer.GetFloat(value_name, out number); return number; }
            default: Debug.LogError("Invalid sound_type of \"" + sound_type + "\" (AudioManager:increaseValue)"); return 0;
        }
    }

    /// <summary>
    /// Read-modify-write through setValue with no clamping. For example, Volume -10 plus 5 sets -5,
    /// and repeated calls can go past any sensible range.
    /// </summary>
    public void increaseValue(ObscuredFloat increase_value, SoundType sound_type, ValueType value_type)
    {
        ObscuredString value_name = valueTypeToName(value_type);
        switch (sound_type)
        {
            case SoundType.Master: { float value; master_audio_mixer.GetFloat(value_name, out value); setValue(value + increase_value, sound_type, value_type); break; }
            case SoundType.Music: { float value; music_audio_mixer.GetFloat(value_name, out value); setValue(value + increase_value, sound_type, value_type); break; }
            case SoundType.Sound: { float value; sound_audio_mixer.GetFloat(value_name, out value); setValue(value + increase_value, sound_type, value_type); break; }
            case SoundType.Ambient: { float value; ambient_audio_mixer.GetFloat(value_name, out value); setValue(value + increase_value, sound_type, value_type); break; }
            case SoundType.Voice: { float value; voice_audio_mixer.GetFloat(value_name, out value); setValue(value + increase_value, sound_type, value_type); break; }
            default: Debug.LogError("Invalid sound_type of \"" + sound_type + "\" (AudioManager:increaseValue)"); break;
        }
    }

    /// <summary>
    /// Negates the amount, so decreasing by 3 adds -3.
    /// </summary>
    public void decreaseValue(ObscuredFloat decrease_value, SoundType sound_type, ValueType value_type)
    {
        increaseValue(-decrease_value, sound_type, value_type);
    }

    // Volume

    public ObscuredFloat getVolume(SoundType sound_type)
    {
        return getValue(sound_type, ValueType.Volume);
    }

    public void setVolume(ObscuredFloat value, SoundType sound_type)
    {
        setValue(value, sound_type, ValueType.Volume);
    }

    public void increaseVolume(ObscuredFloat increase_value, SoundType sound_type)
    {
        increaseValue(increase_value, sound_type, ValueType.Volume);
    }

    public void decreaseVolume(ObscuredFloat decrease_value, SoundType sound_type)
    {
        increaseValue(-decrease_value, sound_type, ValueType.Volume);
    }

    // Pitch

    public ObscuredFloat getPitch(SoundType sound_type)
    {
        return getValue(sound_type, ValueType.Pitch);
    }

    public void setPitch(ObscuredFloat value, SoundType sound_type)
    {
        setValue(value, sound_type, ValueType.Pitch);
    }

    public void increasePitch(ObscuredFloat increase_value, SoundType sound_type)
    {
        increaseValue(increase_value, sound_type, ValueType.Pitch);
    }

    public void decreasePitch(ObscuredFloat decrease_value, SoundType sound_type)
    {
        increaseValue(-decrease_value, sound_type, ValueType.Pitch);
    }

    // Lowpass

    public ObscuredFloat getLowpass(SoundType sound_type)
    {
        return getValue(sound_type, ValueType.Lowpass);
    }

    public void setLowpass(ObscuredFloat value, SoundType sound_type)
    {
        setValue(value, sound_type, ValueType.Lowpass);
    }

    public void increaseLowpass(ObscuredFloat increase_value, SoundType sound_type)
    {
        increaseValue(increase_value, sound_type, ValueType.Lowpass);
    }

    public void decreaseLowpass(ObscuredFloat decrease_value, SoundType sound_type)
    {
        increaseValue(-decrease_value, sound_type, ValueType.Lowpass);
    }

    /// <summary>
    /// Writes current mixer volumes to DeviceData so the next start's device data load restores them, then persists
    /// them through PlayerDatabase; pitch and lowpass are not saved.
    /// </summary>
    public void saveAudioSettings()
    {
        ObscuredFloat master_volume = getValue(SoundType.Master, ValueType.Volume);
        ObscuredFloat sound_volume = getValue(SoundType.Sound, ValueType.Volume);
        ObscuredFloat music_volume = getValue(SoundType.Music, ValueType.Volume);
        ObscuredFloat ambient_volume = getValue(SoundType.Ambient, ValueType.Volume);
        ObscuredFloat voice_volume = getValue(SoundType.Voice, ValueType.Volume);

        DeviceData.master_volume = master_volume;
        DeviceData.sound_volume = sound_volume;
        DeviceData.music_volume = music_volume;
        DeviceData.ambient_volume = ambient_volume;
        DeviceData.voice_volume = voice_volume;

        // The order here is master, music, sound, ambient, voice, which differs from the order of
        // the reads above.
        PlayerDatabase.saveAudioSettings(master_volume, music_volume, sound_volume, ambient_volume, voice_volume);
    }
}
