/*
 * Sets up the main menu scene and its swipe-to-pan input. On wake it hides the screen, resets drag
 * state, and starts the music and two looping ambient sounds. In Start it prepares the options UI,
 * sets the music low-pass cutoff, and waits for localization before fading in and possibly showing
 * a one-time crates notice. dragHorizontal pans the camera on x while a touch is held, treats a
 * release on the object the touch began on as a click, and then coasts the camera on momentum that
 * fades with each call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenuScene : MonoBehaviour
{
    /// <summary>
    /// This is a low-pass cutoff; 22000 is near the top of the audible range, so the music passes
    /// almost unfiltered.
    /// </summary>
    protected const float NORMAL_LOW_PASS = 22000;
    [SerializeField] protected LayerMask LAYER_MASK;
    protected Transform hit_transform;
    protected ObscuredVector3 previous_click_position;
    protected ObscuredVector3 momentum_movement_delta;
    protected ObscuredFloat previous_click_timestamp;
    [SerializeField] protected ObscuredFloat SWIPE_SPEED = 7;
    [SerializeField] protected ObscuredFloat DEFAULT_MOMENTUM_FORCE = 1;
    [SerializeField] protected ObscuredFloat MOMENTUM_FORCE_REDUCTION = 0.02f;
    protected ObscuredFloat momentum_force;
    protected ObscuredBool is_button_held_down;
    protected ObscuredBool is_lerping;
    protected ObscuredBool ui_was_active;
    [SerializeField] private AudioClip music_clip;
    [SerializeField] private AudioClip birds_ambient_clip;
    [SerializeField] private AudioClip city_ambient_clip;
    [SerializeField] private OptionsUI options_ui_script;
    private Transform pause_ui;

    private void Awake()
    {
        // The screen starts faded out and fades back in only once localization has finished.
        UIManager.instantFadeOut();
        SuperLogger.Log("MainMenuScene Awake");
        reset();
        ui_was_active = false;
        AudioManager.instance.changeMusic(music_clip);
        AudioManager.instance.playSound(gameObject, birds_ambient_clip, true, true);
        AudioManager.instance.playSound(gameObject, city_ambient_clip, true, true);
    }

    private void Start()
    {
        SuperLogger.Log("MainMenuScene Start");
        options_ui_script.startOptionsUI();
         AudioManager.instance.setLowpass(NORMAL_LOW_PASS, AudioManager.SoundType.Music);
         // It subscribes here and unsubscribes inside the handler, so the handler runs once for
         // this scene.
         Localizer.onFinishedLocalizeAll += onFinishedLocalizeAll;
    }

    private void onFinishedLocalizeAll()
    {
        UIManager.fadeIn();
        Localizer.onFinishedLocalizeAll -= onFinishedLocalizeAll;
        // The stored pref flag keeps the notice to at most one showing per saved preferences, and
        // only players with at least one crate see it.
        if (Account.loot_crates > 0 && !ObscuredPrefs.GetBool("has_seen_message_about_new_crates_v0.11.0", false))
        {
            ObscuredPrefs.SetBool("has_seen_message_about_new_crates_v0.11.0", true);
            ObscuredString message_text = "Crates have been moved to the left panel of the new menu.";
            // Only Russian gets a translated text; every other language sees the English one.
            if (Localizer.current_language_name == "Russian")
            {
                message_text = "Ящики были перемещены в левую панель нового меню.";
            }
            UIManager.enableMessageWindow(message_text);
        }
    }

    private void Update()
    {
        // This does nothing while pause_ui is null.
        if (LoadingScreen.should_show_loading_screen && pause_ui)
        {
            pause_ui.gameObject.SetActive(true);
        }
    }

    protected void reset()
    {
        is_lerping = false;
        is_button_held_down = false;
    }

    protected void dragHorizontal()
    {
        if (MobileInput.getTouchDown())
        {
            // Remembers which object the touch began on, so a click needs the press and the
            // release on the same object.
            ObscuredBool is_hit = Physics.Raycast(Camera.main.ScreenToWorldPoint(MobileInput.getTouchPosition()), Vector3.forward, out RaycastHit hit, Mathf.Infinity, LAYER_MASK);
            if (is_hit)
            {
                hit_transform = hit.transform;
            }
        }
        if (MobileInput.getTouch())
        {
            is_lerping = false;
            if (!is_button_held_down)
            {
                is_button_held_down = true;
                // Setting the previous position on the first held frame keeps the first delta at
                // zero, so the camera does not jump from an old position.
                previous_click_position = MobileInput.getTouchPosition();
            }
            ObscuredVector3 delta = MobileInput.getTouchPosition() - previous_click_position;
            // The camera moves opposite to the finger. With SWIPE_SPEED 7, a 100-pixel drag to the
            // right moves the camera 0.7 units left.
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - (delta.x * (SWIPE_SPEED / 1000)), Camera.main.transform.position.y, Camera.main.transform.position.z);
            previous_click_position = MobileInput.getTouchPosition();
        }
        else
        {
            is_button_held_down = false;
        }
        // A release starts the coast unless the camera is already coasting or ui_was_active is
        // set.
        if (MobileInput.getTouchUp(0, true) && !is_lerping && !ui_was_active)
        {
            is_lerping = true;
            ObscuredBool is_hit = Physics.Raycast(Camera.main.ScreenToWorldPoint(MobileInput.getTouchPosition()), Vector3.forward, out RaycastHit hit, Mathf.Infinity, LAYER_MASK);
            if (is_hit)
            {
                if (hit_transform == hit.transform)
                {
                    // Objects on LAYER_MASK are expected to carry a MainMenuObject.
                    hit.transform.GetComponent<MainMenuObject>().triggerAction();
                }
            }
            momentum_force = DEFAULT_MOMENTUM_FORCE;
            // The held frames have already updated previous_click_position, so this delta is only
            // the finger's movement in the last frame.
            momentum_movement_delta = MobileInput.getTouchPosition() - previous_click_position;
        }
        if (is_lerping)
        {
            // With the default force 1 and reduction 0.02, the coast lasts about 50 calls. Each
            // call moves the camera delta.x × force/500 units, so delta.x 20 starts at 0.04 units
            // per call.
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - (momentum_movement_delta.x * (momentum_force / 500)), Camera.main.transform.position.y, Camera.main.transform.position.z);
            momentum_force -= MOMENTUM_FORCE_REDUCTION;
            if (momentum_force <= 0)
            {
                is_lerping = false;
            }
        }
    }
}
