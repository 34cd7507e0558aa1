/*
 * Holds device-level settings in static fields and loads them from the player database. Language,
 * physics and quality are exposed as properties whose setters apply the value to the engine or the
 * localizer. Gore, chatter, volume and auto-advance are plain fields with no side effect.
 * LoadDeviceData is a coroutine operation that reads a DeviceSettings record and assigns each
 * value through these members. It sets progress, is_done and loading_is_complete only at the end,
 * so callers polling those flags see completion only after every setting has been applied.
 * DeulVersion builds a dotted version string from three numbers.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public static class DeviceData {

    public const int DEUL_API_VERSION = 4;

    #region Properties

    private static ObscuredString _language_setting;

    private static ObscuredFloat _physics_setting;

    private static ObscuredInt _quality_setting;

    public static ObscuredString gore_setting;

    public static ObscuredString chatter_setting;

    public static ObscuredFloat master_volume;

    public static ObscuredFloat music_volume;

    public static ObscuredFloat sound_volume;

    public static ObscuredFloat voice_volume;

    public static ObscuredFloat ambient_volume;

    public static ObscuredBool should_use_offline_user_data;

    public static ObscuredBool should_use_offline_game_data;

    public static ObscuredBool deul_api_version_downloaded;

    public static ObscuredBool loading_is_complete;

    public static ObscuredBool automattically_advance;

    #endregion

    #region Methods

    /// <summary>
    /// Setting this property runs setLanguageSetting, so the localizer is switched as well as the
    /// stored value.
    /// </summary>
    public static ObscuredString language_setting
    {
        get
        {
            return _language_setting;
        }
        set
        {
            setLanguageSetting(value);
        }
    }

    /// <summary>
    /// The setter runs setPhysicsSetting, which validates the value and changes
    /// Time.fixedDeltaTime.
    /// </summary>
    public static ObscuredFloat physics_setting
    {
        get
        {
            return _physics_setting;
        }
        set
        {
            setPhysicsSetting(value);
        }
    }

    /// <summary>
    /// The setter runs setQualitySetting, which applies the Unity quality level immediately.
    /// </summary>
    public static ObscuredInt quality_setting
    {
        get
        {
            return _quality_setting;
        }
        set
        {
            setQualitySetting(value);
        }
    }


    private static void setLanguageSetting(ObscuredString new_language_setting)
    {

        // "Portuguese" is ignored, which leaves both the stored language and the localizer on
        // their previous value.
        if (new_language_setting == "Portuguese")
        {
            
            return;
        }

        _language_setting = new_language_setting;

        Localizer.setLanguage(_language_setting);

    }

    public static void setPhysicsSetting(ObscuredFloat new_physics_setting)
    {

        // Out-of-range values are replaced with 0.015 rather than clamped to the nearest bound;
        // for example, 0.05 becomes 0.015, which is about 66.7 fixed physics steps per second,
        // while 0.01 and 0.02 themselves are accepted.
        if (new_physics_setting < 0.01f || new_physics_setting > 0.02f)
        {
            new_physics_setting = 0.015f;
        }

        _physics_setting = new_physics_setting;

        Time.fixedDeltaTime = _physics_setting;

    }

    public static void setQualitySetting(ObscuredInt new_quality_setting)
    {

        _quality_setting = new_quality_setting;

        // The index is passed on without a range check; the true argument lets Unity apply changes
        // that are costly to switch, such as anti-aliasing.
        QualitySettings.SetQualityLevel(_quality_setting, true);

    }

    #endregion

    public static LoadDeviceData loadDeviceData = new LoadDeviceData();

    #region Classes

    /// <summary>
    /// Call callAsync as a coroutine; it resets the flags at the start and sets them only at the
    /// end, so polling loading_is_complete or is_done shows when the settings are in place.
    /// </summary>
    public class LoadDeviceData : ALTARIOAsyncOperation
    {

        public LoadDeviceData()
        {

        }

        public override IEnumerator callAsync(params object[] arguments)
        {

            should_use_offline_game_data = false;

            deul_api_version_downloaded = false;

            loading_is_complete = false;

            // Progress jumps from 0 to 1 with no steps in between, so a progress bar sees only
            // those two values.
            progress = 0.0f;


            // Yielding here makes the rest of the load run at least one frame after the coroutine
            // starts.
            yield return 0;

            DeviceSettings device_settings = PlayerDatabase.getDeviceSettings();

            // These three assignments go through the property setters, so loading also changes the
            // localizer, the fixed timestep and the quality level.
            language_setting = device_settings.initial_language_setting;

            physics_setting = device_settings.initial_physics_setting;

            quality_setting = device_settings.initial_quality_setting;

            gore_setting = device_settings.initial_gore_setting;

            chatter_setting = device_settings.initial_chatter_setting;

            master_volume = device_settings.initial_master_volume;

            music_volume = device_settings.initial_music_volume;

            sound_volume = device_settings.initial_sound_volume;

            voice_volume = device_settings.initial_voice_volume;

            ambient_volume = device_settings.initial_ambient_volume;

            // The AudioManager (first scene) applied the volumes in its Awake, before this load.
            if (AudioManager.instance != null)
            {
                // The null check lets the load run in scenes with no AudioManager; the volume
                // fields are still stored for later use.
                AudioManager.instance.setVolume(master_volume, AudioManager.SoundType.Master);
                AudioManager.instance.setVolume(music_volume, AudioManager.SoundType.Music);
                AudioManager.instance.setVolume(sound_volume, AudioManager.SoundType.Sound);
                AudioManager.instance.setVolume(voice_volume, AudioManager.SoundType.Voice);
                AudioManager.instance.setVolume(ambient_volume, AudioManager.SoundType.Ambient);
            }

            automattically_advance = device_settings.initial_auto_advance;

            progress = 1.0f;

            is_done = true;

            loading_is_complete = true;
        }

    }

    /// <summary>
    /// Carries the stored settings values that LoadDeviceData copies into DeviceData.
    /// </summary>
    public class DeviceSettings
    {

        public ObscuredString initial_language_setting;

        public ObscuredFloat initial_physics_setting;

        public ObscuredInt initial_quality_setting;

        public ObscuredString initial_gore_setting;

        public ObscuredString initial_chatter_setting;

        public ObscuredFloat initial_master_volume;

        public ObscuredFloat initial_music_volume;

        public ObscuredFloat initial_sound_volume;

        public ObscuredFloat initial_voice_volume;

        public ObscuredFloat initial_ambient_volume;

        public ObscuredBool initial_auto_advance;


        /// <summary>
        /// Leaves every field at its type default.
        /// </summary>
        public DeviceSettings()
        {

        }

        /// <summary>
        /// This constructor takes no physics or quality value, so those two fields keep their
        /// defaults.
        /// </summary>
        public DeviceSettings(ObscuredString the_language_setting, ObscuredString the_gore_setting, ObscuredFloat the_master_volume, ObscuredFloat the_music_volume, ObscuredFloat the_sound_volume, ObscuredFloat the_voice_volume, ObscuredFloat the_ambient_volume, ObscuredString the_chatter_setting = null, ObscuredBool auto_advance = default(ObscuredBool))
        {

            initial_language_setting = the_language_setting;

            initial_gore_setting = the_gore_setting;

            // Omitting the chatter argument or passing null stores "Common".
            if (the_chatter_setting == null)
            {
                initial_chatter_setting = "Common";
            }
            else
            {
                initial_chatter_setting = the_chatter_setting;
            }

            initial_master_volume = the_master_volume;

            initial_music_volume = the_music_volume;

            initial_sound_volume = the_sound_volume;

            initial_voice_volume = the_voice_volume;

            initial_ambient_volume = the_ambient_volume;

            initial_auto_advance = auto_advance;

        }
    }

    public static class DeulVersion
    {

        public static ObscuredInt major_version = 0;

        public static ObscuredInt minor_version = 11;

        public static ObscuredInt patch_version = 4;


        /// <summary>
        /// Concatenates the three parts with dots; for example, 0, 11 and 4 give "0.11.4".
        /// </summary>
        public static  ObscuredString current_deul_version
        {

            get
            {
                return major_version.ToString() + "." + minor_version.ToString() + "." + patch_version.ToString();
            }
        }



    }

    #endregion



}
