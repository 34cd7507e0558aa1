/*
 * Draws a full-screen texture over everything in OnGUI and moves its alpha toward 0 (fadeIn,
 * revealing the scene) or 1 (fadeOut, covering it). When a requested fade reaches its end, the
 * one-shot onFinishedFading callback runs and is cleared.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FadingUI : MonoBehaviour
{
    ///////////
    // Public
    public Texture2D fading_texture;
    
	/// <summary>
	/// Starts at 1 with direction -1, so the screen begins covered and clears without raising a
	/// callback.
	/// </summary>
	public ObscuredFloat alpha = 1.0f;
	
	public FinishedFadingDelegate onFinishedFading;
    public delegate void FinishedFadingDelegate();
    ///////////

	///////////
	// Private
    private ObscuredInt fade_direction = -1;
    /// <summary>
    /// Lower GUI.depth values draw on top, so -1000 keeps the overlay above other OnGUI drawing.
    /// </summary>
    private ObscuredInt draw_depth = -1000;
	
    private ObscuredFloat fade_speed = 2.5f;
    
    private ObscuredBool is_fading_in = false;
    private ObscuredBool is_fading_out = false;
	///////////

    
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
        }
        
        if (Input.GetKeyDown(KeyCode.K))
        {
        }
    }
    
    private void OnGUI()
    {
        // OnGUI can run several times per frame, and each call adds a step. At speed 2.5 a fade
        // therefore takes at most 0.4 s.
        alpha += fade_direction * Time.deltaTime * fade_speed;
        // Clamping is what lets the exact 0 and 1 checks below be reached.
        alpha = Mathf.Clamp01(alpha);
        
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        GUI.depth = draw_depth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fading_texture);
        
		if (is_fading_in && alpha == 0.0f)
		{
			is_fading_in = false;
			finishFading();
		}
		
		if (is_fading_out && alpha == 1.0f)
		{
			is_fading_out = false;
            finishFading();
		}
    }
	
	private void finishFading()
	{
		if (onFinishedFading != null)
		{
			onFinishedFading();
	        // Cleared after one use, so callers subscribe again for each fade.
	        onFinishedFading = null;
		}
	}
	
	public void fadeIn()
	{
		is_fading_in = true;
		is_fading_out = false;
        fade_direction = -1;
	}
	
	public void fadeOut()
	{
        is_fading_in = false;
		is_fading_out = true;
        fade_direction = 1;
	}
    
    public void instantFadeIn()
    {
        is_fading_in = true;
		is_fading_out = false;
        fade_direction = -1;
        
        alpha = 0.0f;
    }
    
    public void instantFadeOut()
    {
        is_fading_in = false;
		is_fading_out = true;
        fade_direction = 1;
        
        alpha = 1.0f;
    }
}
