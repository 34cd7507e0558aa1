/*
 * Runs the intro. A tap ends it, which stops the intro UI animation and shows the request UI. Once
 * data loading has also finished, the waiting async scene load may activate. On wake it subscribes
 * to the game-stop event, and in Start it gives the intro UI a reference to itself.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class IntroScene : MonoBehaviour
{
    protected ObscuredBool intro_has_finished;
    [SerializeField] protected IntroUI intro_ui_script;

    private void Awake()
    {
        GameStartUp.onStopGame += stopGame;
    }

    private void Start()
    {
        intro_ui_script.intro_scene_script = this;
    }

    private void Update()
    {
        checkForTap();
        checkIfSceneIsReadyToOpen();
    }

    protected void checkForTap()
    {
        // No tap is taken once the intro has finished or while a restart is required.
        if (MobileInput.getTouchUp(0, true) && !GameManager.game_restart_is_required && !intro_has_finished) 
        {
            endIntro();
        }
    }

    protected void checkIfSceneIsReadyToOpen()
    {
        if (intro_has_finished && GameStartUp.data_loading_has_finished)
        {
            PlayerDatabaseUtils.disableRequestUI("Initial Load");
            LoadingScreen.load_scene_async.allowSceneActivation = true;
        }
    }

    public void endIntro()
    {
        intro_has_finished = true;
        intro_ui_script.stopAnimation();
        AudioManager.instance.setPitch(1, AudioManager.SoundType.Sound);
        PlayerDatabaseUtils.enableRequestUI("Initial Load");
    }

    protected void stopGame()
    {
        intro_ui_script.stopAnimation();
        // GetComponentInChildren<Transform> returns this object's own Transform, and enumerating
        // it yields its direct children, so each direct child UI object is hidden.
        foreach (Transform ui in GetComponentInChildren<Transform>())
        {
            ui.gameObject.SetActive(false);
        }
    }
}
