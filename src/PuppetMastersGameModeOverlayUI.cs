/*
 * Overlay for the puppet masters mode that shows a start message and the two players' health. A
 * start_message_active flag switches the display: while the message is up, Update blanks both
 * health labels each frame; once deactivateStartMessageText hides it, Update copies each player's
 * current health into its label every frame. Start shows the message, so health stays hidden until
 * something calls deactivateStartMessageText.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class PuppetMastersGameModeOverlayUI : MonoBehaviour
{

    protected PuppetMastersGameMode puppet_masters_game_mode;

    /// <summary>
    /// Read by Update every frame to choose between blank and live health labels.
    /// </summary>
    protected ObscuredBool start_message_active;

    protected NonStaticUIManager ui_manager;

    public Text start_message_text;

    public Text left_player_health;
    public Text right_player_health;

    public Player_PuppetMastersGameMode left_player_script;
    public AI_PuppetMastersGameMode right_player_script;

    void Awake()
    {
        DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        activateStartMessageText();

        puppet_masters_game_mode = GameManager.game_mode as PuppetMastersGameMode;
    }

    void Update()
    {
        // Passing string.Empty selects the ObscuredString overloads, which clear the labels.
        if (start_message_active)
        {
            setLeftPlayerHealthText(string.Empty);
            setRightPlayerHealthText(string.Empty);
        }
        else
        {
            // Only the left script is checked, but the right script is read inside the same
            // branch, so both need to be assigned for health to display.
            if (left_player_script != null)
            {
                setLeftPlayerHealthText(left_player_script.getHealth());
                setRightPlayerHealthText(right_player_script.getHealth());
            }
        }
    }

    public void activateStartMessageText()
    {
        start_message_active = true;
        start_message_text.gameObject.SetActive(true);
    }

    public void deactivateStartMessageText()
    {
        start_message_active = false;
        start_message_text.gameObject.SetActive(false);

        // Fills both labels right away instead of waiting for the next Update, so real values show
        // as soon as the message hides.
        setLeftPlayerHealthText(left_player_script.getHealth());
        setRightPlayerHealthText(right_player_script.getHealth());
    }

    /// <summary>
    /// The ObscuredInt overloads show the number, for example 100 becomes "100"; the ObscuredString
    /// overloads below set the text as given.
    /// </summary>
    public void setLeftPlayerHealthText(ObscuredInt new_health_amount)
    {
        left_player_health.text = new_health_amount.ToString();
    }

    public void setRightPlayerHealthText(ObscuredInt new_health_amount)
    {
        right_player_health.text = new_health_amount.ToString();
    }

    public void setLeftPlayerHealthText(ObscuredString new_health_amount)
    {
        left_player_health.text = new_health_amount;
    }

    public void setRightPlayerHealthText(ObscuredString new_health_amount)
    {
        right_player_health.text = new_health_amount;
    }
}
