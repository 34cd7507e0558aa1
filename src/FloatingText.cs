/*
 * Shows a TextMesh that fades in for 0.05 s, holds for 1 s, fades out over 0.5 s and then destroys
 * its own GameObject. Update dispatches on the state. Each phase advances the shared timer and
 * resets it on moving to the next phase.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FloatingText : MonoBehaviour
{
    protected const string FADING_TEXT_OBJECT_NAME  = "Text";

    protected enum FloatingTextState
    {
        FadeIn = 0,
        Pause,
        FadeOut
    }

    protected FloatingTextState floating_text_state;
    
    protected TextMesh floating_text = null;
    
    protected ObscuredFloat fade_in_duration = 0.05f;
    
    protected ObscuredFloat pause_duration = 1.0f;
    
    protected ObscuredFloat fade_out_duration = 0.5f;
    
    protected ObscuredFloat timer = 0.0f;
    
    
    private void Awake()
    {
        GameObject ui_object;
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, FADING_TEXT_OBJECT_NAME, true);
        floating_text = ui_object.GetComponent<TextMesh>();
        
        floating_text_state = FloatingTextState.FadeIn;
        timer = 0.0f;
    }
    
    private void Update()
    {
        switch (floating_text_state)
        {
            case FloatingTextState.FadeIn:
            {
                fadeInUpdate();
                break;
            }
            case FloatingTextState.Pause:
            {
                pauseUpdate();
                break;
            }
            case FloatingTextState.FadeOut:
            {
                fadeOutUpdate();
                break;
            }
        }
    }
    
    private void fadeInUpdate()
    {
        timer += Time.deltaTime;
        
        // Mathf.Lerp clamps, so a frame that overshoots 0.05 s still gives 1. Scaling all four
        // channels makes the text brighten from transparent black to white.
        ObscuredFloat alpha_amount = (ObscuredFloat)Mathf.Lerp(0.0f, 1.0f, ((float)timer / fade_in_duration));
        floating_text.color = new Color(alpha_amount, alpha_amount, alpha_amount, alpha_amount);
        
        if (timer >= fade_in_duration)
        {
            timer = 0.0f;
            // Resetting lets each phase measure its own duration from zero.
            floating_text_state = FloatingTextState.Pause;
        }
    }
    
    private void pauseUpdate()
    {
        timer += Time.deltaTime;
        
        if (timer >= pause_duration)
        {
            timer = 0.0f;
            floating_text_state = FloatingTextState.FadeOut;
        }
    }
    
    private void fadeOutUpdate()
    {
        timer += Time.deltaTime;
        
        // For example, 0.25 s into the fade-out the text is at half brightness and half alpha.
        ObscuredFloat alpha_amount = (ObscuredFloat)Mathf.Lerp(1.0f, 0.0f, (float)timer/fade_out_duration);
        floating_text.color = new Color(alpha_amount, alpha_amount, alpha_amount, alpha_amount);
        
        if (timer >= fade_out_duration)
        {
            // The object removes itself, so no other code has to clean it up.
            Destroy(this.gameObject);
        }
    }
    
    /// <summary>
    /// floating_text is assigned only in Awake. For an active object, Awake runs during
    /// Instantiate, so this can be called right after instantiating.
    /// </summary>
    public void setText(ObscuredString message)
    {
        floating_text.text = message;
    }
}
