/*
 * Drives the experience bar overlay, which survives scene loads. While idle, each frame copies
 * ExperienceManager's level and experience into the slider and level labels. A level-up or crate
 * event from ExperienceManager instead starts a timed reward sequence. During that sequence Update
 * hands control to showRewardsUpdate, which flashes the bar white, fades the heading and fades the
 * crate and skill-point counts in and out. At 3.4 seconds it calls cancelDisplayRewards to hide
 * everything, zero the counters and go back to copying account values.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ExperienceUI : MonoBehaviour
{
    /// <summary>
    /// Names of child objects looked up under this object in Awake; a renamed child in the
    /// hierarchy no longer matches.
    /// </summary>
    private const string EXPERIENCE_SLIDER_NAME = "ExperienceBar";
    private const string CURRENT_LEVEL_TEXT_NAME = "CurrentLevelText";
    private const string NEXT_LEVEL_TEXT_NAME = "NextLevelText"; 
    private const string LEVEL_UP_TEXT_NAME = "LevelUpText";
    private const string FILL_AREA_IMAGE_NAME = "Fill";
    private const string CRATE_EARNED_PANEL_NAME = "CrateEarnedPanel";
    private const string SP_EARNED_PANEL_NAME = "SPEarnedPanel";
    private const string CRATE_EARNED_TEXT_NAME = "CrateEarnedText";
    private const string SP_EARNED_TEXT_NAME = "SPEarnedText";
    private const string CRATE_EARNED_IMAGE_NAME = "CrateEarnedImage";
    private const string CRATE_IMAGE_NAME = "CrateImage";

    /// <summary>
    /// Seconds since startDisplayingRewards; every reward-animation threshold below is measured
    /// against it. Obscured types keep values encoded in memory but read like plain ones.
    /// </summary>
    protected ObscuredFloat leveling_up_timer = 0.0f;
    protected ObscuredFloat fade_out_level_up_text_timer = 0.0f;

    /// <summary>
    /// Captured in Awake so the white flash can blend back to the authored colors.
    /// </summary>
    protected Color fill_area_image_color;
    protected Color level_up_text_shadow_color;
    protected Color level_up_text_outline_color;

    protected Slider      experience_slider = null;
    protected Text        current_level_text = null;
    protected Text        next_level_text = null;    
    protected Text        level_up_text = null;
    protected Image       fill_area_image = null;
    protected Shadow      level_up_text_shadow = null;
    protected Outline     level_up_text_outline = null;
    protected ObscuredBool     is_showing_rewards;
    /// <summary>
    /// Set by a level-up, so a crate event in the same sequence does not restart the timer and the
    /// skill-point text is shown.
    /// </summary>
    protected ObscuredBool     player_leveled_up;
    /// <summary>
    /// Counts gathered during the current sequence; zeroed when it ends.
    /// </summary>
    protected ObscuredInt       crates_earned;
    protected ObscuredInt       sp_earned;
	
	protected GameObject   crate_earned_panel = null;
	protected GameObject   sp_earned_panel = null;
	protected Text         crate_earned_text = null;
	protected Text         sp_earned_text = null;
	protected Image        crate_earned_image = null;
    protected Image        crate_image = null;

    private void Awake()
    {
        // Kept across scene loads, so the static ExperienceManager subscriptions below keep
        // pointing at a live object.
        DontDestroyOnLoad(gameObject);

        ExperienceManager.onPlayerLevelUp += onPlayerLevelUp;
        ExperienceManager.onPlayerEarnedUnlockCrate += onPlayerEarnedUnlockCrateWithExperience;
        
        GameObject ui_object;
        // If a lookup returns null, the GetComponent call that follows it throws.
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, EXPERIENCE_SLIDER_NAME, true);
        experience_slider = ui_object.GetComponent<Slider>();
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, CURRENT_LEVEL_TEXT_NAME, true);
        current_level_text = ui_object.GetComponent<Text>();
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, NEXT_LEVEL_TEXT_NAME, true);
        next_level_text = ui_object.GetComponent<Text>();
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, LEVEL_UP_TEXT_NAME, true);
        level_up_text = ui_object.GetComponent<Text>();        
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, FILL_AREA_IMAGE_NAME, true);
        fill_area_image = ui_object.GetComponent<Image>();

        level_up_text_shadow = level_up_text.GetComponent<Shadow>();
        level_up_text_outline = level_up_text.GetComponent<Outline>();
		
		crate_earned_panel = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, CRATE_EARNED_PANEL_NAME, true);
		sp_earned_panel = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, SP_EARNED_PANEL_NAME, true);
		ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, CRATE_EARNED_TEXT_NAME, true);
		crate_earned_text = ui_object.GetComponent<Text>();
		ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, SP_EARNED_TEXT_NAME, true);
		sp_earned_text = ui_object.GetComponent<Text>();
		ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, CRATE_EARNED_IMAGE_NAME, true);
	    crate_earned_image = ui_object.GetComponent<Image>();
        ui_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, CRATE_IMAGE_NAME, true);
        crate_image = ui_object.GetComponent<Image>();

        // Must follow the lookups above; these are the target colors that showRewardsUpdate lerps
        // back to.
        fill_area_image_color = fill_area_image.color;
        level_up_text_shadow_color = level_up_text_shadow.effectColor;
        level_up_text_outline_color = level_up_text_outline.effectColor;
        
        // Reward texts start hidden; only the event handlers enable them.
        level_up_text.enabled = false;
		sp_earned_text.enabled = false;
		crate_earned_text.enabled = false;
		crate_earned_image.enabled = false;
        
        is_showing_rewards = false;
        crates_earned = 0;
        sp_earned = 0;
    }
    
	private void Update()
    {
        if (is_showing_rewards)
        {
            showRewardsUpdate();
        }
        else
        {
            setUIElementsAccordingToAccountUpdate();
        }
    }
    
	protected void showRewardsUpdate()
    {
        // The factor is 1, so the timer advances by the frame's deltaTime and follows
        // Time.timeScale.
        leveling_up_timer += Time.deltaTime * (1.0f/1.0f);
        
        // The heading fades over a third of a second from 1.5 s. At 1.65 s t is 0.15*3 = 0.45, and
        // from about 1.83 s it is fully clear.
        if (leveling_up_timer >= 1.5f)
        {
            level_up_text.color = Color.Lerp(Color.white, Color.clear, (leveling_up_timer - 1.5f) * 3.0f);
        }
        
        if (leveling_up_timer >= 1.8f)
        {
            displayCratesAndSPEarned();
        }
        
        // At 3.4 s the count fade-out has reached t = (3.4-3.1)*3 = 0.9, so the counts are hidden
        // at about a tenth of full alpha.
        if (leveling_up_timer >= 3.4f)
        {
            finishedShowingRewards();
        }
        
        // Color.Lerp clamps t to 0..1, so the flash fades back over 0.4 s. At 0.2 s t is 0.5,
        // halfway; after 0.4 s the stored colors hold.
        fill_area_image.color = Color.Lerp(Color.white, fill_area_image_color, leveling_up_timer * 2.5f);
        level_up_text_shadow.effectColor = Color.Lerp(Color.white, level_up_text_shadow_color, leveling_up_timer * 2.5f);
        level_up_text_outline.effectColor = Color.Lerp(Color.white, level_up_text_outline_color, leveling_up_timer * 2.5f);
    }
    
    protected void finishedShowingRewards()
    {
        cancelDisplayRewards();
    }
    
    protected void onPlayerLevelUp()
    {
		// One skill point per level-up, so two level-ups in one sequence show "+2 SP".
		sp_earned++;
		
        level_up_text.enabled = true;
        // Only Russian gets a translated heading; every other language gets English.
        if(Localizer.current_language_name == "Russian")
        {
            level_up_text.text = "Новый уровень!";
        }
        else
        {
            level_up_text.text = "Level Up!";
        }
        
        player_leveled_up = true;
		// With a level-up the crate count sits on the left and the skill-point text on the right;
		// a crate-only sequence centres the crate count instead.
		crate_earned_panel.transform.localPosition = new Vector2(-90.0f, -45.0f);
		
		sp_earned_panel.transform.localPosition = new Vector2(60.0f, -45.0f);
		sp_earned_text.text = ",  +" + sp_earned + " SP";
		
		// Shows any crates already counted this sequence, or "+0" if none.
		crate_earned_text.text = "+" + crates_earned;
		
		// Restarts the timer even while a sequence is running, so back-to-back level-ups extend
		// the display.
		startDisplayingRewards();
    }
    
    protected void onPlayerEarnedUnlockCrateWithExperience()
    {
		crates_earned++;
        
		level_up_text.enabled = true;
        // Replaces the heading, including a "Level Up!" already on screen, and is English for
        // every language.
        level_up_text.text = "Crate Earned!";
		crate_earned_panel.transform.localPosition = new Vector2(0.0f, -45.0f);
		
		crate_earned_text.text = "+" + crates_earned;
		
		// If a level-up started the sequence, the timer keeps running and the crate count joins
		// it. For example, a level-up followed by a crate shows "+1" beside "+1 SP" in a single
		// 3.4 s run.
		if (player_leveled_up == false)
		{
        	startDisplayingRewards();
		}
    }
    
    protected void startDisplayingRewards()
    {
        is_showing_rewards = true;
        // The bar reads full (1 of 1) while rewards play, because Update stops copying account
        // values until the sequence ends.
        experience_slider.value = 1.0f;
        experience_slider.maxValue = 1.0f;
        
        leveling_up_timer = 0.0f;
        fade_out_level_up_text_timer = 0.0f;
        level_up_text.color = Color.white;
    }
    
    protected void resetDisplayRewardsVariables()
    {
        // Only rewinds the timer; counters and visibility are left as they are.
        leveling_up_timer = 0.0f;
    }
	
	protected void displayCratesAndSPEarned()
	{
		// Before 3.1 s the counts fade in over a third of a second from 1.8 s and are fully
		// visible at about 2.13 s. After 3.1 s they fade out.
		if (leveling_up_timer < 3.1f)
		{
			if (player_leveled_up)
			{
            	// The skill-point text is enabled only after a level-up, so a crate-only sequence
            	// shows just the crate image and count.
            	sp_earned_text.enabled = true;
	            crate_earned_text.enabled = true;
	            crate_earned_image.enabled = true;

				sp_earned_text.color = Color.Lerp(Color.clear, Color.white, (leveling_up_timer - 1.8f) * 3.0f);
			}
			else
			{
				crate_earned_text.enabled = true;
	            crate_earned_image.enabled = true;
			}

            crate_earned_text.color = Color.Lerp(Color.clear, Color.white, (leveling_up_timer - 1.8f) * 3.0f);
            crate_earned_image.color = Color.Lerp(Color.clear, Color.white, (leveling_up_timer - 1.8f) * 3.0f);
		}
		else
		{
			if (player_leveled_up)
			{
				sp_earned_text.color = Color.Lerp(Color.white, Color.clear, (leveling_up_timer - 3.1f) * 3.0f);
			}

            crate_earned_text.color = Color.Lerp(Color.white, Color.clear, (leveling_up_timer - 3.1f) * 3.0f);
            crate_earned_image.color = Color.Lerp(Color.white, Color.clear, (leveling_up_timer - 3.1f) * 3.0f);
		}
	}
    
    public void cancelDisplayRewards()
    {
        // Returns early when idle, so calls outside a sequence leave the counters untouched.
        if (is_showing_rewards == false)
        {
            return;
        }
        
        is_showing_rewards = false;
		
		level_up_text.enabled = false;
		sp_earned_text.enabled = false;
		crate_earned_text.enabled = false;
		crate_earned_image.enabled = false;
		// Resetting these makes the next sequence count from zero and lets a later crate event
		// start its own run.
		player_leveled_up = false;
		crates_earned = 0;
		sp_earned = 0;
    }
    
    public void setUIElementsAccordingToAccountUpdate()
    {
        // Below level 50 the bar shows progress to the next level. For example, level 12 with 300
        // of 1000 points reads 12 and 13, with the bar three tenths full.
        if ((int)ExperienceManager.player_level < 50)
        {
            experience_slider.value = (float)((int)ExperienceManager.current_experience_toward_leveling);
            experience_slider.maxValue = (float)((int)ExperienceManager.total_experience_to_level);
            
            current_level_text.text = (ExperienceManager.player_level).ToString();
            next_level_text.text = ((int)ExperienceManager.player_level + 1).ToString();

            crate_image.gameObject.SetActive(false);
            next_level_text.gameObject.SetActive(true);
        }
        else
        {
            // From level 50 the bar tracks loot crate points against a fixed 90000, the label
            // stays at 50, and a crate icon replaces the next-level number.
            experience_slider.value = (float)((int)ExperienceManager.current_loot_crate_points);
            experience_slider.maxValue = (float)((int)90000);
            
            current_level_text.text = (50).ToString();

            crate_image.gameObject.SetActive(true);
            next_level_text.gameObject.SetActive(false);
        }
    }
}
