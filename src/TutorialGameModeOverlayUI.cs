/*
 * Runs the in-game overlay for the tutorial game mode. Awake hands the object to
 * DontDestroyOnLoadManager and finds its child widgets by name. Start hides most widgets and reads
 * the tutorial mode and the account's token balance. Each Update eases the token text colour,
 * fades and removes event texts, refreshes the energy bar and token text, and counts down to the
 * game-over UI, which enableGameOverUIAfterDelay arms and resetGameOverUIVariables clears.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class TutorialGameModeOverlayUI : MonoBehaviour
{
	public Text duel_number_text;
	/// <summary>
	/// Name of the child whose Text shows the token count. Awake looks it up and overwrites any
	/// inspector value of deul_tokens_earned_text.
	/// </summary>
	const string PLAYER_DEUL_TOKENS_OBJECT_NAME = "DeulTokensValue";
    public AudioClip reload_sound;
    [HideInInspector]
    public ObscuredInt current_score;
    protected ObscuredFloat enable_game_over_ui_timer = 2.00f;
    protected ObscuredBool player_has_lost = false;
    protected ObscuredBool game_over_ui_is_active = false;
    protected TutorialGameMode tutorial_game_mode_script;
    protected ObscuredFloat current_energy_total;
    protected ObscuredInt current_total_deul_tokens;
    protected Color deul_tokens_earned_text_color;
    public Text score_text;
    public Text deul_tokens_earned_text;
    public Color deul_tokens_flash_color;
    public Text event_name_text;
    public List<GameObject> event_texts;
    public Transform events_group;
    public ObscuredFloat fade_time;
    public GameObject deul_tokens_icon;
    public GameObject ammo_icon;
    public GameObject pause_button;
    public Slider energy_bar;
    public Slider experience_bar;
    ObscuredVector3 touch_start;
    ObscuredVector3 touch_end;
    [SerializeField] GameObject pause_panel;
    [SerializeField] GameObject swipe_panel;
    public Text ammo_text;
    private void Awake()
    {
        DontDestroyOnLoadManager.DontDestroyOnLoad(this.transform.gameObject);
        GameObject deul_tokens_text = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, PLAYER_DEUL_TOKENS_OBJECT_NAME);
        deul_tokens_earned_text = deul_tokens_text.GetComponent<Text>();
        deul_tokens_icon = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "DeulTokensIcon");
        ammo_icon = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "AmmoIcon");
        pause_button = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "PauseButton");
        current_energy_total = 0.00f;
        // The scene's colour is saved as the resting colour that Update eases back to after a
        // flash.
        deul_tokens_earned_text_color = deul_tokens_earned_text.color;
        touch_start = new Vector3(0, -10000, 0);
        touch_end = Vector3.zero;
    }
    void Start()
    {
        // The token text, panels, bars, icons and pause button all start hidden.
        deul_tokens_earned_text.transform.gameObject.active = false;
        swipe_panel.transform.gameObject.SetActive(false);
        pause_panel.transform.gameObject.SetActive(false);
        experience_bar.transform.gameObject.SetActive(false);
        energy_bar.transform.gameObject.SetActive(false);
        score_text.transform.gameObject.SetActive(false);
        ammo_text.transform.gameObject.SetActive(false);
        deul_tokens_icon.SetActive(false);
        ammo_icon.SetActive(false);
        pause_button.SetActive(false);
        tutorial_game_mode_script = GameManager.game_mode as TutorialGameMode;
        current_total_deul_tokens = Account.deul_tokens;
    }
    void Update()
    {
        if (deul_tokens_earned_text.color != deul_tokens_earned_text_color)
        {
            // t is 5 times the unscaled frame time, about 0.083 at 60 fps. The colour therefore
            // moves roughly 8 percent of the remaining way each frame, independent of
            // Time.timeScale.
            deul_tokens_earned_text.color = Color.LerpUnclamped(deul_tokens_earned_text.color, deul_tokens_earned_text_color, 5 * Time.unscaledDeltaTime);
        }
        manageEventText();
        setExperienceSliderValue();
        setEnergySliderValue();
        setScoreText();
        setDuelTokenText();
        checkForGameOverEnabled();
    }
    public void openPauseMenu()
    {
        pause_panel.SetActive(true);
        TimeManager.instance.Pause();
    }
    public void closePauseMenu()
    {
        pause_panel.SetActive(false);
        TimeManager.instance.UnPause();
    }
    public void quitToMainMenu()
    {
        tutorial_game_mode_script.quitGameMode();
    }
    private void manageEventText()
    {
        foreach (GameObject game_object in event_texts)
        {
            Color temp_color = game_object.GetComponent<Text>().color;
            // Alpha drops by 1 / fade_time per real second. With fade_time 2, a fully opaque text
            // reaches zero after 2 seconds.
            temp_color.a -= (Time.unscaledDeltaTime) / fade_time;
            game_object.GetComponent<Text>().color = temp_color;
            if (game_object.GetComponent<Text>().color.a <= 0)
            {
                // Removal is deferred to a coroutine because removing from event_texts inside this
                // foreach would break the enumeration.
                StartCoroutine(destroyEventText(game_object, event_texts));
            }
        }
    }
    protected IEnumerator destroyEventText(GameObject event_text_object, List<GameObject> event_text_list)
    {
        yield return new WaitForEndOfFrame();
        // The object leaves the list before Destroy, so manageEventText never reads a destroyed
        // object.
        event_text_list.Remove(event_text_object);
        Destroy(event_text_object);
    }
    public void increaseDeulTokensEarned(ObscuredInt amount_of_increase)
    {
        current_total_deul_tokens += amount_of_increase;
        deul_tokens_earned_text.text = current_total_deul_tokens.ToString();
        // This flashes the text, and Update then eases the colour back. On the next Update,
        // setDuelTokenText replaces this text with the game mode's run total.
        deul_tokens_earned_text.color = deul_tokens_flash_color;
    }
    public void instantiateEventText(ObscuredString event_text)
    {
        var instance = Instantiate(event_name_text.gameObject, events_group);
        // New texts go first among siblings and are moved down 60 units for each entry in the
        // list. For example, with three live texts the newest sits 180 units below its
        // instantiated local position.
        instance.transform.SetAsFirstSibling();
        instance.GetComponent<Text>().text = event_text;
        event_texts.Add(instance);
        instance.transform.localPosition = new Vector2(instance.GetComponent<RectTransform>().localPosition.x, instance.GetComponent<RectTransform>().localPosition.y - (60 * event_texts.Count));
    }
    protected void setExperienceSliderValue()
    {
    }
    protected void setEnergySliderValue()
    {
        energy_bar.value = Account.current_special_energy;
        // Both values are read from Account every frame, so the bar follows energy changes made
        // elsewhere.
        energy_bar.maxValue = Account.max_special_energy;
    }
    protected void setScoreText()
    {
    }
    protected void setDuelTokenText()
    {
        deul_tokens_earned_text.text = GameManager.game_mode.total_deul_tokens_earned_this_run.ToString();
    }
    public void enableGameOverUIAfterDelay(float delay = 2.50f)
    {
        // Only this method sets player_has_lost, so the countdown always starts from the delay
        // passed here, 2.5 seconds by default.
        enable_game_over_ui_timer = delay;
        player_has_lost = true;
    }
    protected void checkForGameOverEnabled()
    {
        // Once the game-over UI is open the countdown stops. resetGameOverUIVariables clears both
        // flags so the countdown can be armed again.
        if (game_over_ui_is_active) { return; }
        if (player_has_lost == true)
        {
            if (enable_game_over_ui_timer > 0.00f)
            {
                // This uses scaled Time.deltaTime, unlike the fades, so the countdown slows or
                // stops with Time.timeScale.
                enable_game_over_ui_timer -= Time.deltaTime;
            }
            else
            {
                game_over_ui_is_active = true;
                tutorial_game_mode_script.enableGameOverUI_HACK();
            }
        }
    }
    public void resetSwipeUpToContinueMessage()
    {
        swipe_panel.SetActive(false);
    }
    public void resetGameOverUIVariables()
    {
        player_has_lost = false;
        game_over_ui_is_active = false;
    }
    IEnumerator tellGameModeEnableGameOverUI(ObscuredFloat delay)
    {
        // Waits delay seconds of scaled time before asking the tutorial mode to show its game-over
        // UI.
        yield return new WaitForSeconds(delay);
        tutorial_game_mode_script.enableGameOverUI_HACK();
    }

}
