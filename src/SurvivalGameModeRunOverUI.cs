/*
 * Drives the end-of-run screen for a survival run, which has three panels found by name under this
 * object: a continue offer, a results tally and a game-over panel. The continue buttons report to
 * the owner through public delegates, accepting defeat switches to results, and tapping the screen
 * switches to game over, whose play-again and quit buttons report through delegates again. Results
 * read the run given to setGameModeRun, then count each score up in turn with tick sounds, keeping
 * a running total in the score field. The object persists across scene loads, so the stored run
 * lasts until the owner replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP.Extensions;

public class SurvivalGameModeRunOverUI : MonoBehaviour
{
    /// <summary>
    /// Names of the three panel objects; grabUIElements looks each one up among this object and its
    /// children, so they must match the hierarchy.
    /// </summary>
    protected const string WATCH_AD_TO_CONTINUE_OBJECT_NAME = "WatchAdToContinueObject";
    protected const string RESULTS_OBJECT_NAME = "ResultsObject";
    protected const string SURVIVAL_GAME_OVER_OBJECT_NAME = "SurvivalGameOverObject";

    protected GameObject watch_ad_to_continue_object;
    protected GameObject results_object;
    protected GameObject survival_game_over_object;

    /// <summary>
    /// Run whose counts and scores setResultsText and startTicks read; it is null until
    /// setGameModeRun supplies one, and the results texts stay untouched while it is null.
    /// </summary>
    protected NewSurvivalGameMode.SurvivalGameModeRun survival_game_mode_run;



    protected const string USE_EXTRA_LIFE_BUTTON_OBJECT_NAME = "UseExtraLifeButton";
    protected const string WATCH_AD_TO_CONTINUE_BUTTON_OBJECT_NAME = "WatchAdToContinueButton";
    protected const string ACCEPT_DEFEAT_BUTTON_OBJECT_NAME = "AcceptDefeatButton";

    protected Button use_extra_life_button;
    protected Button watch_ad_to_continue_button;
    protected Button accept_defeat_button;

    protected const string TAP_SCREEN_TO_CONTINUE_BUTTON_OBJECT_NAME = "TapScreenToContinueButton";

    /// <summary>
    /// Object names as they stand in the hierarchy, spelling included; grabUIElements finds objects
    /// only by these exact strings.
    /// </summary>
    protected const string ENEMIES_DEFEATED_TEXT_OBJECT_NAME = "EnemeiesDefeatedValue";
    protected const string INNOCENTS_SPARED_TEXT_OBJECT_NAME = "InnocentsSparedValue";
    protected const string TOKENS_COLLECTED_TEXT_OBJECT_NAME = "TokensCollectedValue";
    protected const string EXPERIENCE_EARNED_TEXT_OBJECT_NAME = "ExperienceEarnedValue";
    protected const string AVERAGE_REACTION_TIME_TEXT_OBJECT_NAME = "AverageReactionTimeValue";
    protected const string ENEMIES_DEFEATED_SCORE_TEXT_OBJECT_NAME = "EnemeiesDefeatedScore";
    protected const string INNOCENTS_SPARED_SCORE_TEXT_OBJECT_NAME = "InnocentsSparedScore";
    protected const string TOKENS_COLLECTED_SCORE_TEXT_OBJECT_NAME = "TokensCollectedScore";
    protected const string EXPERIENCE_EARNED_SCORE_TEXT_OBJECT_NAME = "ExperienceEarnedScore";
    protected const string AVERAGE_REACTION_SCORE_TIME_TEXT_OBJECT_NAME = "AverageReactionTimeScore";
    protected const string SCORE_TEXT_OBJECT_NAME = "ScoreValue";

    protected Button tap_screen_to_continue_button;

    protected Text enemies_defeated_text;
    protected Text innocent_enemies_spared_text;
    protected Text tokens_collected_text;
    protected Text experience_earned_text;
    protected Text average_reaction_time_text;

    /// <summary>
    /// Score fields are reset to 0 and then counted up by tickUpTo; score_text also serves as the
    /// running total that tickUpTo parses and adds to on every step.
    /// </summary>
    protected Text enemies_defeated_score_text;
    protected Text innocent_enemies_spared_score_text;
    protected Text tokens_collected_score_text;
    protected Text experience_earned_score_text;
    protected Text average_reaction_time_score_text;
    protected Text score_text;

    /// <summary>
    /// Clips loaded from Resources in Awake: the first plays on every count step, the second only
    /// on a final step.
    /// </summary>
    protected AudioClip single_tick_audio_source;
    protected AudioClip single_tick_finished_audio_source;

    protected const string PLAY_AGAIN_BUTTON_OBJECT_NAME = "PlayAgainButton";
    protected const string QUIT_BUTTON_OBJECT_NAME = "QuitButton";

    protected Button play_again_button;
    protected Button quit_button;

    public delegate void AdContinueTriggeredDelegate();
    public delegate void ExtraLifeContinueTriggeredDelegate();
    public delegate void RestartTriggeredDelegate();
    public delegate void QuitTriggeredDelegate();

    /// <summary>
    /// Set by the owner; each click handler checks for null, so an unset delegate makes its button
    /// do nothing.
    /// </summary>
    public AdContinueTriggeredDelegate onAdContinueTriggered;
    public ExtraLifeContinueTriggeredDelegate onExtraLifeContinueTriggered;
    public RestartTriggeredDelegate onRestartTriggered;
    public QuitTriggeredDelegate onQuitTriggered;

    /// <summary>
    /// Not constants so Awake can swap in the Russian texts; setContinueText appends the remaining
    /// count in brackets.
    /// </summary>
    protected string WATCH_AD_TO_CONTINUE_MESSAGE = "Watch Ad To Continue";
    protected string USE_EXTRA_LIFE_TO_CONTINUE_MESSAGE = "Use An Extra Life To Continue";
    protected string CANT_CONTINUE_MESSAGE = "You Are Out Of Continues";

    public ObscuredInt deul_tokens_earned = 0;

    // Use this for initialization
    void Awake()
    {
        // Keeps this object, its panels and its listeners through scene loads.
        DontDestroyOnLoadManager.DontDestroyOnLoad(this.gameObject);

        // Lookups must come first: addListenersToButtons and the SetActive calls below dereference
        // the fields they fill.
        grabUIElements();
        addListenersToButtons();

        single_tick_audio_source = Resources.Load("ScoreCount") as AudioClip;
        single_tick_finished_audio_source = Resources.Load("ScoreCountFinished") as AudioClip;

        watch_ad_to_continue_object.SetActive(false);
        results_object.SetActive(false);
        survival_game_over_object.SetActive(false);

        // Starts with no run, so setResultsText returns early until the owner supplies one.
        setGameModeRun(null);

        // The messages are read only when setContinueText builds labels, so replacing them here
        // affects every later call.
        if (Localizer.current_language_name == "Russian")
        {
            WATCH_AD_TO_CONTINUE_MESSAGE = "Посмотреть рекламу чтобы продолжить";
            USE_EXTRA_LIFE_TO_CONTINUE_MESSAGE = "Использовать жизнь чтобы продолжить";
            CANT_CONTINUE_MESSAGE = "Не осталось жизней";
        }
    }

    public void setGameModeRun(NewSurvivalGameMode.SurvivalGameModeRun the_run)
    {
        survival_game_mode_run = the_run;
    }

    /// <summary>
    /// Each of the three enable methods activates one panel and hides the other two.
    /// </summary>
    public void enableWatchAdToContinueObject()
    {
        watch_ad_to_continue_object.SetActive(true);
        results_object.SetActive(false);
        survival_game_over_object.SetActive(false);
    }

    /// <summary>
    /// Fills the results as soon as the panel is shown, which also starts the score count
    /// coroutine.
    /// </summary>
    public void enableResultsObject()
    {
        watch_ad_to_continue_object.SetActive(false);
        results_object.SetActive(true);
        survival_game_over_object.SetActive(false);

        setResultsText();
    }

    /// <summary>
    /// Shows a button for each kind of continue whose count is above zero, labelled with the
    /// message and the count, e.g. 2 extra lives gives "Use An Extra Life To Continue [2]". A
    /// button whose count is zero or below is disabled and hidden.
    /// </summary>
    public void setContinueText(ObscuredInt number_of_extra_lives, ObscuredInt number_of_ad_continues)
    {
        ObscuredBool has_continues = false;

        if (number_of_extra_lives > 0)
        {
            use_extra_life_button.gameObject.SetActive(true);
            use_extra_life_button.GetComponentInChildren<Text>().text = USE_EXTRA_LIFE_TO_CONTINUE_MESSAGE + " [" + number_of_extra_lives + "]";
            use_extra_life_button.enabled = true;

            has_continues = true;
        }
        else
        {
            use_extra_life_button.enabled = false;
            use_extra_life_button.gameObject.SetActive(false);
        }

        if (number_of_ad_continues > 0)
        {
            watch_ad_to_continue_button.gameObject.SetActive(true);
            watch_ad_to_continue_button.GetComponentInChildren<Text>().text = WATCH_AD_TO_CONTINUE_MESSAGE + " [" + number_of_ad_continues + "]";
            watch_ad_to_continue_button.enabled = true;

            has_continues = true;
        }
        else
        {
            watch_ad_to_continue_button.enabled = false;
            watch_ad_to_continue_button.gameObject.SetActive(false);
        }

        // With neither kind left, the ad button is reactivated only as a label: its Button
        // component stays disabled from the branch above, so a click does not reach
        // watchAdToContinue_Button.
        if (has_continues == false)
        {
            watch_ad_to_continue_button.gameObject.SetActive(true);
            watch_ad_to_continue_button.GetComponentInChildren<Text>().text = CANT_CONTINUE_MESSAGE;
        }
    }

    /// <summary>
    /// Fills the results panel from the stored run; with no run it returns and leaves whatever text
    /// was there.
    /// </summary>
    private void setResultsText()
    {
        if (survival_game_mode_run == null)
        {
            return;
        }
                                
        enemies_defeated_text.text = survival_game_mode_run.getEnemiesDefeated().ToString();
        innocent_enemies_spared_text.text = survival_game_mode_run.getInnocentsSpared().ToString();
        tokens_collected_text.text = survival_game_mode_run.getTotalTokensEarned().ToString();
        experience_earned_text.text = survival_game_mode_run.getTotalExperienceEarned().ToString();

        // Score fields start at 0 because tickUpTo parses score_text as an integer and adds to it
        // on each step.
        enemies_defeated_score_text.text = (0).ToString();
        innocent_enemies_spared_score_text.text = (0).ToString();
        tokens_collected_score_text.text = (0).ToString();
        score_text.text = (0).ToString();
        average_reaction_time_score_text.text = (0).ToString();
        experience_earned_score_text.text = "-";

        // Must come before StartCoroutine: the coroutine runs up to its first yield at once and
        // reads the run's score fields in that first step.
        survival_game_mode_run.calculateScore();
        StartCoroutine(startTicks());

        ObscuredFloat average_time = survival_game_mode_run.getAverageReactionTime();

        // -1 is handled as a special value and shown as a fixed word; any other value is shown to
        // three decimals, e.g. 0.4567 as "0.457".
        if (average_time != -1)
        {
            average_reaction_time_text.text = average_time.ToString("0.000");
        }
        else
        {
            average_reaction_time_text.text = "Rob-like";
        }
    }

    public void enableGameOverObject()
    {
        watch_ad_to_continue_object.SetActive(false);
        results_object.SetActive(false);
        survival_game_over_object.SetActive(true);
    }




    /// <summary>
    /// Only forwards to the owner; no panel changes here, so what a continue does is up to the
    /// delegate.
    /// </summary>
    void watchAdToContinue_Button()
    {
        if (onAdContinueTriggered != null)
        {
            onAdContinueTriggered();
        }
    }

    void useExtraLifeToContinue_Button()
    {
        if (onExtraLifeContinueTriggered != null)
        {
            onExtraLifeContinueTriggered();
        }
    }

    /// <summary>
    /// Accepting defeat moves straight to results, which starts the score count.
    /// </summary>
    void acceptDefeat_Button()
    {
        enableResultsObject();
    }



    /// <summary>
    /// The count coroutine keeps running after this switch, since it belongs to this component and
    /// only child panels are hidden.
    /// </summary>
    void tapScreenToContinue_Button()
    {
        enableGameOverObject();
    }



    /// <summary>
    /// Restart and quit are left entirely to the owner through the delegates.
    /// </summary>
    void playAgain_Button()
    {
        if (onRestartTriggered != null)
        {
            onRestartTriggered();
        }
    }

    void quit_Button()
    {
        if (onQuitTriggered != null)
        {
            onQuitTriggered();
        }
    }

    /// <summary>
    /// Lowers the music by 20 while the counts play and raises it again once they finish. Every
    /// tickUpTo call here uses the default final_tick value.
    /// </summary>
    public IEnumerator startTicks()
    {
        AudioManager.instance.decreaseVolume(20, AudioManager.SoundType.Music);

        // Each yield return StartCoroutine waits for that count to finish, so the four scores
        // count one after another; experience has no score count and keeps its "-".
        yield return StartCoroutine(tickUpTo(enemies_defeated_score_text, survival_game_mode_run.enemy_defeated_score));
        yield return StartCoroutine(tickUpTo(innocent_enemies_spared_score_text, survival_game_mode_run.innocents_spared_score));
        yield return StartCoroutine(tickUpTo(tokens_collected_score_text, survival_game_mode_run.tokens_score));
        yield return StartCoroutine(tickUpTo(average_reaction_time_score_text, survival_game_mode_run.reaction_time_score));

        // Replaces the running total with the exact score, since tickUpTo adds whole steps and can
        // overshoot; a target of 55 with steps of 10 adds 60.
        score_text.text = survival_game_mode_run.player_score.ToString();

        AudioManager.instance.increaseVolume(20, AudioManager.SoundType.Music);
    }

    /// <summary>
    /// Counts a text up to target in about one second while adding each step to score_text. Steps
    /// are 103 for targets of 1000 or more and 10 below that. With target 0 or less the loop is
    /// skipped, so 1f / target is never evaluated with zero.
    /// </summary>
    public IEnumerator tickUpTo(Text text_game_object, ObscuredInt target, ObscuredBool final_tick = new ObscuredBool())
    {
        int steps = 103;

        if (target < 1000)
        {
            steps = 10;
        }

        // The loop runs ceil(target / steps) times and shows i, not the target: target 2000 gives
        // 20 steps of 103 waiting 0.0515 s each, about 1.03 s in total, adding 2060 to score_text.
        for (int i = 0; i < target; i += steps)
        {
            text_game_object.text = i.ToString();
            score_text.text = (score_text.text.ToInt32() + steps).ToString();

            // Sound plays on the first player character, falling back to new_player_characters;
            // with neither, the step is silent.
            if (CharacterManager.player_characters.Count > 0)
            {
                AudioManager.instance.playSound(CharacterManager.player_characters[0].gameObject, single_tick_audio_source, true, true);
            }
            else if (CharacterManager.new_player_characters.Count > 0)
            {
                AudioManager.instance.playSound(CharacterManager.new_player_characters[0].gameObject, single_tick_audio_source, true, true);
            }
            
            yield return new WaitForSeconds(1f / target * steps);
        }

        // Sets the exact target, since the last value the loop shows is below it.
        text_game_object.text = target.ToString();

        // Only a final tick plays the finished sound and raises music by 20; with no player
        // character neither happens.
        if (CharacterManager.player_characters.Count > 0 && final_tick)
        {
            AudioManager.instance.playSound(CharacterManager.player_characters[0].gameObject, single_tick_finished_audio_source, true, true);
            AudioManager.instance.increaseVolume(20, AudioManager.SoundType.Music);
        }
        else if (CharacterManager.new_player_characters.Count > 0 && final_tick)
        {
            AudioManager.instance.playSound(CharacterManager.new_player_characters[0].gameObject, single_tick_finished_audio_source, true, true);
            AudioManager.instance.increaseVolume(20, AudioManager.SoundType.Music);
        }

        yield return false;
    }






    /// <summary>
    /// Looks up each panel, button and text by its name constant among this object and its
    /// children, keeping only the component needed; must run before addListenersToButtons.
    /// </summary>
    void grabUIElements()
    {
        watch_ad_to_continue_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, WATCH_AD_TO_CONTINUE_OBJECT_NAME);
        results_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, RESULTS_OBJECT_NAME);
        survival_game_over_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, SURVIVAL_GAME_OVER_OBJECT_NAME);

        GameObject grabbed_object;
        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, USE_EXTRA_LIFE_BUTTON_OBJECT_NAME);
        use_extra_life_button = grabbed_object.GetComponent<Button>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, WATCH_AD_TO_CONTINUE_BUTTON_OBJECT_NAME);
        watch_ad_to_continue_button = grabbed_object.GetComponent<Button>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, ACCEPT_DEFEAT_BUTTON_OBJECT_NAME);
        accept_defeat_button = grabbed_object.GetComponent<Button>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, TAP_SCREEN_TO_CONTINUE_BUTTON_OBJECT_NAME);
        tap_screen_to_continue_button = grabbed_object.GetComponent<Button>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, ENEMIES_DEFEATED_TEXT_OBJECT_NAME);
        enemies_defeated_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, INNOCENTS_SPARED_TEXT_OBJECT_NAME);
        innocent_enemies_spared_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, TOKENS_COLLECTED_TEXT_OBJECT_NAME);
        tokens_collected_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, EXPERIENCE_EARNED_TEXT_OBJECT_NAME);
        experience_earned_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, AVERAGE_REACTION_TIME_TEXT_OBJECT_NAME);
        average_reaction_time_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, ENEMIES_DEFEATED_SCORE_TEXT_OBJECT_NAME);
        enemies_defeated_score_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, INNOCENTS_SPARED_SCORE_TEXT_OBJECT_NAME);
        innocent_enemies_spared_score_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, TOKENS_COLLECTED_SCORE_TEXT_OBJECT_NAME);
        tokens_collected_score_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, EXPERIENCE_EARNED_SCORE_TEXT_OBJECT_NAME);
        experience_earned_score_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, AVERAGE_REACTION_SCORE_TIME_TEXT_OBJECT_NAME);
        average_reaction_time_score_text = grabbed_object.GetComponent<Text>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, SCORE_TEXT_OBJECT_NAME);
        score_text = grabbed_object.GetComponent<Text>();




        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAY_AGAIN_BUTTON_OBJECT_NAME);
        play_again_button = grabbed_object.GetComponent<Button>();

        grabbed_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, QUIT_BUTTON_OBJECT_NAME);
        quit_button = grabbed_object.GetComponent<Button>();
    }

    /// <summary>
    /// Wires each button to its handler once, from Awake; because the object persists, scene loads
    /// do not add the listeners again.
    /// </summary>
    void addListenersToButtons()
    {
        watch_ad_to_continue_button.onClick.AddListener(() => watchAdToContinue_Button());
        use_extra_life_button.onClick.AddListener(() => useExtraLifeToContinue_Button());
        accept_defeat_button.onClick.AddListener(() => acceptDefeat_Button());

        tap_screen_to_continue_button.onClick.AddListener(() => tapScreenToContinue_Button());

        play_again_button.onClick.AddListener(() => playAgain_Button());
        quit_button.onClick.AddListener(() => quit_Button());
    }
}
