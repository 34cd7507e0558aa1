/*
 * Shows a pause panel and pauses or resumes the game through TimeManager. On quit it unpauses
 * first, then ends whichever game mode object is set. The object is kept across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PauseUI : MonoBehaviour {

    private UnityEngine.GameObject pause_panel_object;

    private const string PAUSE_PANEL_OBJECT_NAME = "PausePanel";

    // Use this for initialization
    void Awake()
    {
        SuperLogger.Log("PauseUI Awake");
        DontDestroyOnLoadManager.DontDestroyOnLoad(this.gameObject);
    }
    void Start ()
    {
        SuperLogger.Log("PauseUI Start");
        // The panel is looked up by name among this object and its children; the buttons need it
        // found here before they run.
        pause_panel_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, PAUSE_PANEL_OBJECT_NAME);
        SuperLogger.Log("After finding pause_panel_object in PauseUI");
    }
	
    public void pauseGame_Button()
    {
        pause_panel_object.SetActive(true);
        TimeManager.instance.Pause();
 
    }

    public void resumeGame_Button()
    {
        pause_panel_object.SetActive(false);
        TimeManager.instance.UnPause();
    }

    public void quitGame_Button()
    {
        // Time is resumed before the mode is ended, so the game does not stay paused after
        // leaving.
        TimeManager.instance.UnPause();
        
        // The older game_mode takes priority. new_game_mode is ended only when game_mode is null.
        if(GameManager.game_mode != null)
        {
            GameManager.game_mode.quitGameMode();
        }
        else
        {
            GameManager.new_game_mode.endGameMode();
        }

        pause_panel_object.SetActive(false);
    }
}
