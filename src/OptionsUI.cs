using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Options screen: each control applies its setting through DeviceData or AudioManager at once,
/// and everything is saved through PlayerDatabase when the screen is hidden.
/// </summary>
public class OptionsUI : MonoBehaviour
{
    [SerializeField] protected Button language_button;
    [SerializeField] protected Button gore_button;
    [SerializeField] protected Button chatter_button;
    [SerializeField] protected Button auto_advance_button;
    [SerializeField] protected Button close_button;

    [SerializeField] protected Text language_text;
    [SerializeField] protected Text gore_text;
    [SerializeField] protected Text chatter_text;
    [SerializeField] protected Text auto_advance_text;

    /// <summary>
    /// The slider's range in the scene must match the quality levels and the mixers' volume units,
    /// since the values are passed on unchanged.
    /// </summary>
    [SerializeField] protected Slider quality_slider;
    [SerializeField] protected Slider master_volume_slider;
    [SerializeField] protected Slider music_volume_slider;
    [SerializeField] protected Slider sound_volume_slider;
    [SerializeField] protected Slider voice_volume_slider;
    [SerializeField] protected Slider ambient_volume_slider;

    protected ObscuredBool is_started = false;

    /// <summary>
    /// MainMenuScene calls this while the screen may still be hidden; the listeners are added only
    /// on the first call, the controls are refreshed on every call.
    /// </summary>
    public void startOptionsUI()
    {
        if (!is_started)
        {
            language_button.onClick.AddListener(() => { language_Button(); });
            gore_button.onClick.AddListener(() => { gore_Button(); });
            chatter_button.onClick.AddListener(() => { chatter_Button(); });
            auto_advance_button.onClick.AddListener(() => { autoAdvance_Button(); });
            close_button.onClick.AddListener(() => { close_Button(); });
            is_started = true;
        }

        updateUI();
    }

    void OnEnable()
    {
        startOptionsUI();
    }

    /// <summary>
    /// The sliders are read every frame, so a moved slider is heard or seen while it is dragged.
    /// </summary>
    void Update()
    {
        if ((int)quality_slider.value != DeviceData.quality_setting)
        {
            DeviceData.quality_setting = (int)quality_slider.value;
        }

        AudioManager.instance.setVolume(master_volume_slider.value, AudioManager.SoundType.Master);
        AudioManager.instance.setVolume(music_volume_slider.value, AudioManager.SoundType.Music);
        AudioManager.instance.setVolume(sound_volume_slider.value, AudioManager.SoundType.Sound);
        AudioManager.instance.setVolume(voice_volume_slider.value, AudioManager.SoundType.Voice);
        AudioManager.instance.setVolume(ambient_volume_slider.value, AudioManager.SoundType.Ambient);
    }

    void OnDisable()
    {
        saveOptions();
    }

    protected void updateUI()
    {
        language_text.text = DeviceData.language_setting;
        gore_text.text = DeviceData.gore_setting;
        chatter_text.text = DeviceData.chatter_setting;

        if (Localizer.current_language_name == "Russian")
        {
            auto_advance_text.text = DeviceData.automattically_advance ? "Вкл" : "Выкл";
        }
        else
        {
            auto_advance_text.text = DeviceData.automattically_advance ? "On" : "Off";
        }

        quality_slider.value = DeviceData.quality_setting;
        master_volume_slider.value = AudioManager.instance.getVolume(AudioManager.SoundType.Master);
        music_volume_slider.value = AudioManager.instance.getVolume(AudioManager.SoundType.Music);
        sound_volume_slider.value = AudioManager.instance.getVolume(AudioManager.SoundType.Sound);
        voice_volume_slider.value = AudioManager.instance.getVolume(AudioManager.SoundType.Voice);
        ambient_volume_slider.value = AudioManager.instance.getVolume(AudioManager.SoundType.Ambient);
    }

    /// <summary>
    /// Returns the entry after the current one, wrapping round; an unknown current value gives the
    /// first entry.
    /// </summary>
    protected ObscuredString getNextSetting(ObscuredString[] settings, ObscuredString current_setting)
    {
        for (int i = 0; i < settings.Length; i++)
        {
            if (settings[i] == current_setting)
            {
                return settings[(i + 1) % settings.Length];
            }
        }
        return settings[0];
    }

    /// <summary>
    /// Languages come from the downloaded definitions in sort order; without them the language
    /// stays as it is. Setting DeviceData.language_setting also relocalizes the scene.
    /// </summary>
    protected void language_Button()
    {
        if (LanguageInformation.language_definitions == null || LanguageInformation.language_definitions.Count == 0)
        {
            return;
        }

        ObscuredString[] language_names = LanguageInformation.language_definitions.Values.OrderBy(x => (int)x.sort_order).Select(x => x.name).ToArray();
        DeviceData.language_setting = getNextSetting(language_names, DeviceData.language_setting);
        updateUI();
    }

    protected void gore_Button()
    {
        DeviceData.gore_setting = getNextSetting(PlayerDatabase.getGoreSettings(), DeviceData.gore_setting);
        updateUI();
    }

    protected void chatter_Button()
    {
        DeviceData.chatter_setting = getNextSetting(PlayerDatabase.getChatterSettings(), DeviceData.chatter_setting);
        updateUI();
    }

    protected void autoAdvance_Button()
    {
        DeviceData.automattically_advance = !DeviceData.automattically_advance;
        updateUI();
    }

    /// <summary>
    /// Hiding the screen runs OnDisable, which saves.
    /// </summary>
    protected void close_Button()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// AudioManager.saveAudioSettings copies the mixer volumes into DeviceData before saving them.
    /// </summary>
    protected void saveOptions()
    {
        PlayerDatabase.saveOptions(DeviceData.language_setting, DeviceData.physics_setting, DeviceData.quality_setting, DeviceData.gore_setting, DeviceData.chatter_setting, PlayerDatabase.getRecordingSetting(), DeviceData.automattically_advance);
        AudioManager.instance.saveAudioSettings();
    }
}
