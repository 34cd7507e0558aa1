/*
 * Shows a one-time explanation panel: once its PlayerPrefs key holds 1 the panel hides at Awake,
 * otherwise its text is translated. Dismissing it saves 1 and refreshes the GameData copies of the
 * ragdoll and versus keys.
 */
using UnityEngine;

public class ExplanationUI : MonoBehaviour
{
    public GameObject main_panel;
    public string player_prefs_code;

    void Awake()
    {
        if (PlayerPrefs.GetInt(player_prefs_code) == 1)
        {
            main_panel.SetActive(false);
        }
        else
        {
            Translator.Translate();
        }
    }

    public void HideMainPanel()
    {
        PlayerPrefs.SetInt(player_prefs_code, 1);
        GameData.m_ragdoll_explanation = PlayerPrefs.GetInt("ragdoll_explanation", 0);
        GameData.m_versus_explanation = PlayerPrefs.GetInt("versus_explanation", 0);
        main_panel.SetActive(false);
    }
}
