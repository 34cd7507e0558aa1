/*
 * Shows the tutorial's game-over numbers and passes play-again and main-menu clicks to the
 * tutorial game mode that Start takes from GameManager.game_mode.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP.Extensions;

public class TutorialGameModeGameOverUI : MonoBehaviour, RecyclableInterface
{
    TutorialGameMode tutorial_game_mode_script;

    const string PLAYER_DEUL_TOKENS_OBJECT_NAME = "TokensCollectedValue";

    public Text player_score_text;
    public Text events_completed_text;
    public Text deul_tokens_earned_text;

    void Awake()
    {
        DontDestroyOnLoadManager.DontDestroyOnLoad(transform.gameObject);
        // Finds the token text by name, replacing whatever the public field held before.
        GameObject deul_tokens_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_DEUL_TOKENS_OBJECT_NAME);
        deul_tokens_earned_text = deul_tokens_object.GetComponent<Text>();
    }

    // Use this for initialization
    void Start()
    {
        // Cast with as, so the field is null when the current mode is not a TutorialGameMode; both
        // button handlers call through it.
        tutorial_game_mode_script = GameManager.game_mode as TutorialGameMode;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }




    /// <summary>
    /// Sets score and tokens; the token count shown is the account's current Account.deul_tokens,
    /// and the events field is not touched here.
    /// </summary>
    public void setTextFields(ObscuredInt player_score, ObscuredInt events_completed)
    {
        setPlayerScoreText(player_score); setDeulTokensEarned(Account.deul_tokens);
    }

    public void setPlayerScoreText(ObscuredInt player_score)
    {
        player_score_text.text = player_score.ToString();
    }

    public void setEventsCompletedText(ObscuredInt number_of_events_completed)
    {
        events_completed_text.text = number_of_events_completed.ToString();
    }

    public void setDeulTokensEarned(ObscuredInt deul_tokens_earned)
    {
        deul_tokens_earned_text.text = deul_tokens_earned.ToString();
    }

    public void goToMainMenu_Button()
    {
        tutorial_game_mode_script.quitGameMode();
    }

    public void watchAdToContinue_Button()
    {
    }

    public void addLivesToAccount(ObscuredInt amount_of_lives)
    {
    }

    public void playAgain_Button()
    {
        tutorial_game_mode_script.restartGameMode();
    }





    public void Restart()
    {
    }

    public void Shutdown()
    {
    }
}
