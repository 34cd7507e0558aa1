/*
 * Game-over panel for the puppet masters mode; its retry and quit buttons forward to the current
 * game mode, which Start looks up.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class PuppetMastersGameModeGameOverUI : MonoBehaviour
{

    protected PuppetMastersGameMode puppet_masters_game_mode_script;

    public Text try_again_text; // cause may need to change this to zoom text later

    void Awake()
    {
        DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The "as" cast gives null when the current game mode is not a PuppetMastersGameMode, and
        // both buttons call through this reference.
        puppet_masters_game_mode_script = GameManager.game_mode as PuppetMastersGameMode;

    }

    public void setTryAgainText(ObscuredString new_text)
    {
        try_again_text.text = new_text;
    }

    public void retry_Button()
    {
        // Retries with an argument of 0f.
        puppet_masters_game_mode_script.retryGameMode(0f);
    }

    public void quit_Button()
    {
        puppet_masters_game_mode_script.quitGameMode();
    }

}
