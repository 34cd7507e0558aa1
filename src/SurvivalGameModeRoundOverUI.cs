/*
 * Round-over panel that stays across scene loads. Awake wires its tap-to-continue button so a
 * click runs the optional onButtonPress callback and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Script to be put on the RoundOverUI game object
/// </summary>
public class SurvivalGameModeRoundOverUI : MonoBehaviour {

    protected const string TAP_TO_CONTINUE_BUTTON_OBJECT_NAME = "TapToContinueButton";

    protected Button tap_to_continue_button;

    public delegate void ButtonPressDelegate();
    public ButtonPressDelegate onButtonPress;

    void Awake () {
        DontDestroyOnLoad(gameObject);

        GameObject round_over_ui_button = GameManager.findGameObjectInChildrenAndSelf(gameObject, TAP_TO_CONTINUE_BUTTON_OBJECT_NAME, true);
        tap_to_continue_button = round_over_ui_button.GetComponent<Button>();

        // The listener is added once, in Awake, so each click calls tapToContinue_Button a single
        // time.
        tap_to_continue_button.onClick.AddListener(() => { tapToContinue_Button(); });
    }

    void tapToContinue_Button()
    {
        // With no callback assigned, a click only hides the panel; when one is assigned, it runs
        // while the panel is still active.
        if (onButtonPress != null)
        {
            onButtonPress();
        }

        gameObject.SetActive(false);
    }
    
}
