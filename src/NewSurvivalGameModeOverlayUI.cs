/*
 * Shows the survival mode's running stats: duel tokens earned, reaction time, ammo count and
 * current duel number. Awake finds each label by its child object name, caches its Text component,
 * and writes starting values for tokens and reaction time, so Awake must run before any setter.
 * Each setter formats its value into its label. The token and duel number labels also act as the
 * stored values: the getter and the token increase parse the displayed text back into a number
 * rather than keeping a separate field.
 */
using UnityEngine;
using UnityEngine.UI;

using BestHTTP.Extensions;

using CodeStage.AntiCheat.ObscuredTypes;

public class NewSurvivalGameModeOverlayUI : MonoBehaviour {

    /// <summary>
    /// These strings must match the child object names exactly, because Awake looks each one up by
    /// name under this object.
    /// </summary>
    protected const string PLAYER_DEUL_TOKENS_TEXT_OBJECT_NAME = "DeulTokensValue";
    protected const string PLAYER_REACTION_TIME_TEXT_OBJECT_NAME = "ReactionTime";
    protected const string AMMO_COUNT_TEXT_OBJECT_NAME = "AmmoValue";
    protected const string CURRENT_DUEL_NUMBER_TEXT_OBJECT_NAME = "CurrentDuelNumber";

    protected Text deul_tokens_earned_text;
    protected Text reaction_time_text;
    protected Text ammo_count_text;
    protected Text current_duel_number_text;

    void Awake () {
        // Keeps the overlay and its cached labels alive across scene loads.
        DontDestroyOnLoad(gameObject);

        GameObject text_parent = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_DEUL_TOKENS_TEXT_OBJECT_NAME, true);
        deul_tokens_earned_text = text_parent.GetComponent<Text>();

        text_parent = GameManager.findGameObjectInChildrenAndSelf(gameObject, PLAYER_REACTION_TIME_TEXT_OBJECT_NAME, true);
        reaction_time_text = text_parent.GetComponent<Text>();

        text_parent   = GameManager.findGameObjectInChildrenAndSelf(gameObject, AMMO_COUNT_TEXT_OBJECT_NAME, true);
        ammo_count_text = text_parent.GetComponent<Text>();

        text_parent = GameManager.findGameObjectInChildrenAndSelf(gameObject, CURRENT_DUEL_NUMBER_TEXT_OBJECT_NAME, true);
        current_duel_number_text = text_parent.GetComponent<Text>();

        // Only tokens and reaction time are reset here, so they start as "0" and "0.000"; the ammo
        // and duel number labels keep whatever text the scene gave them until their setters run.
        setDeulTokenAmountText(0);
        setReactionTimerText(0f);
    }
	
    public void setDeulTokenAmountText(ObscuredInt the_token_amount)
    {
        deul_tokens_earned_text.text = the_token_amount.ToString();
    }

    public void setReactionTimerText(ObscuredFloat the_reaction_time)
    {
        // The "0.000" format always shows three decimals, so 0.25f is displayed as "0.250".
        reaction_time_text.text = the_reaction_time.ToString ("0.000");
    }

    public void setAmmoCountText(ObscuredInt the_ammo_count)
    { // this is set right when the shootout starts from ReactionTimerUI.setLightsOn* methods
        ammo_count_text.text = the_ammo_count.ToString();
    }

    public void setCurrentDuelNumberText(ObscuredInt the_current_duel_number)
    { // currently, this is only called from SurvivalGameMode when a new duel begins
        current_duel_number_text.text = the_current_duel_number.ToString();
    }

    public ObscuredInt getCurrentDuelNumberText()
    {
        // Reads the number back from the label with BestHTTP's ToInt32 string extension; the label
        // text is the only place this class keeps the duel number.
        return current_duel_number_text.text.ToInt32();
    }

    public void increaseDeulTokensNumberText(ObscuredInt the_amount_of_increase)
    {   // called from PlayerHasWon if legit win
        // int.Parse throws a FormatException if the label is not a plain integer; Awake writes "0"
        // and only setDeulTokenAmountText writes this label here. For example, a label of "3" plus
        // an increase of 2 is written back as "5".
        ObscuredInt deul_token_amount = int.Parse(deul_tokens_earned_text.text);
        deul_token_amount = deul_token_amount + the_amount_of_increase;

        setDeulTokenAmountText(deul_token_amount);
    }


}
