using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Drives a timed slow-motion effect (fade down to time_scale_goal, hold for duration, fade back to
/// preferred_time_scale) and a separate hard pause that remembers the scale to return to.
/// </summary>
public class TimeManager : MonoBehaviour
{
    protected AudioSource audio_source;
    protected ObscuredFloat time_scale_before_pause;
    public ObscuredFloat slowdown_speed = 25.0f;
    public ObscuredFloat speedup_speed = 5.0f;
    public ObscuredFloat time_scale_goal = 0.10f;
    protected ObscuredBool paused;
    protected ObscuredBool played_speedup_sound;

    [SerializeField]
    protected AudioClip time_slowdown_sound = null;
    [SerializeField]
    protected AudioClip time_speedup_sound = null;

    public static TimeManager instance;

    public ObscuredBool active;
    public ObscuredBool already_was_used_in_game_mode_round;
    public ObscuredFloat duration;
    public ObscuredFloat preferred_time_scale;

    private void Awake()
    {
        SuperLogger.Log("TimeManager Awake");
        // The first TimeManager to wake becomes the static instance; a later one removes itself.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }

    void Start()
    {
        SuperLogger.Log("TimeManager Start");
        audio_source = GetComponent<AudioSource>();
        DontDestroyOnLoad(this);
        // The scale at startup is taken as the normal speed that slow motion fades back to.
        preferred_time_scale = Time.timeScale;
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            ChangeTimeScale(0.1f, 2.0f, 25.0f, 5.0f, this.ToString() + " slow motion debug key is pressed event");
        }
        else if (Input.GetKeyDown(KeyCode.P))
        {
            Pause();
        }
        else if (Input.GetKeyUp(KeyCode.P))
        {
            UnPause();
        }

        // While paused, the slow-motion countdown and fades are frozen, so duration does not run
        // down during a pause.
        if (paused)
        {
            return;
        }

        if (!active)
        {
            return;
        }

        if (duration > 0)
        {
            // Unscaled time is used so the hold lasts real seconds; with scaled time a 0.1 scale
            // would stretch a 2 second hold to 20 seconds.
            duration -= Time.unscaledDeltaTime;

            // Stepping down is skipped when it would reach zero or below; for example 0.3 - 25 *
            // 0.016 = -0.1, so the scale snaps straight to the goal instead.
            if (Time.timeScale > time_scale_goal && Time.timeScale - slowdown_speed * Time.deltaTime > 0.0f)//If still changing and not too close to zero (negative time)
            {
                Time.timeScale -= slowdown_speed * Time.deltaTime;
            }
            else
            {
                Time.timeScale = time_scale_goal;//Clamp to static value
            }
        }
        else
        {
            // The speed-up sound plays once per fade out; callers reset the flag before each new
            // effect.
            if (!played_speedup_sound)
            {
                audio_source.PlayOneShot(time_speedup_sound);
                played_speedup_sound = true;
            }
            if (Time.timeScale < preferred_time_scale)
            {
                // This step uses the already reduced Time.deltaTime, so the fade out starts slowly
                // and speeds up as the scale rises.
                Time.timeScale += speedup_speed * Time.deltaTime;
            }
            else
            {
                Time.timeScale = preferred_time_scale;//Clamp to static value
                // Leaving active false stops all further changes until ChangeTimeScale or
                // EnableStaticSlowMotion sets it again.
                active = false;
            }
        }
    }

    public void Pause()
    {
        // A second Pause while paused would otherwise overwrite the saved scale with zero and
        // UnPause could never restore it.
        if (Time.timeScale == 0.0f)//Already Paused
        {
            return;
        }

        time_scale_before_pause = Time.timeScale;
        Time.timeScale = 0.0f;
        paused = true;
    }

    public void UnPause()
    {
        // UnPause always restores the saved scale even if Pause returned early, so an UnPause
        // without a matching Pause can set a stale value.
        Time.timeScale = time_scale_before_pause;
        paused = false;
    }

    public void Reset(float preferred_time_scale)//Reset from direct call
    {
        active = false;
        this.preferred_time_scale = preferred_time_scale;
        Time.timeScale = preferred_time_scale;
    }

    public void ChangeTimeScale(float time_scale, float duration, float fade_in, float fade_out, string message)
    {
        // Only one timed slow motion per round; the flag is set before the active check, so a call
        // made while an effect runs still uses up the round's turn.
        if (already_was_used_in_game_mode_round)
        {
            return;
        }

        already_was_used_in_game_mode_round = true;

        if (active)
        {
            return;
        }

        played_speedup_sound = false;//Needed
        audio_source.PlayOneShot(time_slowdown_sound);
        // The current scale becomes the scale to fade back to, so this must be called from normal
        // speed.
        preferred_time_scale = Time.timeScale;
        time_scale_goal = time_scale;
        this.duration = duration;
        slowdown_speed = fade_in;
        speedup_speed = fade_out;
        active = true;
    }

    //Don't use this function for round begnning and ending since it doesn't involve mechanism for resetting this once time slowdown is over
    public void EnableStaticSlowMotion(float time_scale, float fade_in, string message)//Start static slow motion
    {
        already_was_used_in_game_mode_round = true;
        played_speedup_sound = false;//Needed
        audio_source.PlayOneShot(time_slowdown_sound);
        //If we're in the middle of a current ChangeTimeScale time segment then setting it to static slow motion won't take you back to the preferred_time_scale so just set it as the new preferred_time_scale incase we're at the beginning (preferred_time_scale shouldn't be set if we're in the middle)
        if (Time.timeScale == preferred_time_scale)
        {
            preferred_time_scale = Time.timeScale;
        }
        time_scale_goal =time_scale;
        // A very large duration keeps the hold going until DisableStaticSlowMotion sets it to
        // zero.
        duration = 1000000.0f;//Impossible to get to this duration within a matter of time all within a single game so this means infinite static slow motion
        slowdown_speed = fade_in;
        active = true;
    }

    //Call this after EnableStaticSlowMotion to go back to normal (preferred_time_scale can go on after that)
    public void DisableStaticSlowMotion(float fade_out, string message)//End static slow motion
    {
        played_speedup_sound = false;//Needed
        audio_source.PlayOneShot(time_slowdown_sound);
        // With duration at zero, the next LateUpdate goes straight into the fade-out branch, which
        // clears active once preferred_time_scale is reached.
        duration = 0.0f;//This allows the fade_out to happen in the active code in this monobehavior
        speedup_speed = fade_out;//To get back to normal by fading out.  Once back to normal active will be false since it reaches 1.0f.
    }
}
