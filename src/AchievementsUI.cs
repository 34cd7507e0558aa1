/*
 * Drives the achievements screen. On Start it builds one tile from achievement_ui_prefab under the
 * panel for each achievement definition, tinting each tile by whether the player owns that
 * achievement. The tiles share this component's selected_achievement and the name and description
 * texts; setAchievementTextFields fills those texts and deselectAchievement resets them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementsUI : MonoBehaviour
{
    /// <summary>
    /// Set from outside and hidden from the Inspector. deselectAchievement expects it to be
    /// non-null, because it reads the tile's AchievementUI to undo its scale.
    /// </summary>
    [HideInInspector]
    public GameObject selected_achievement;

    public Text achievement_name_text;
    public Text achievement_description_text;
    public GameObject achievements_panel_object;

    /// <summary>
    /// Tile tints, applied to each tile's own Image: unlocked for owned achievements, locked for
    /// the rest.
    /// </summary>
    public Color unlocked_color;
    public Color locked_color;

    public GameObject achievement_ui_prefab;

    protected ObscuredFloat unselected_scale = 1f;
    public ObscuredFloat selected_scale = 1.2f;

    private void Start()
    {
        SuperLogger.Log("AchievementsUI Start");
        instantiateAchievementUIObjects();
        SuperLogger.Log("End AchievementsUI Start");
    }


    public void setAchievementTextFields(ObscuredString new_achievement_name, ObscuredString new_achievement_description)
    {
        setAchievementName(new_achievement_name);
        setAchievementDescription(new_achievement_description);
    }

    private void setAchievementName(ObscuredString new_achievement_name)
    {
        achievement_name_text.text = new_achievement_name;
    }

    private void setAchievementDescription(ObscuredString new_achievement_description)
    {
        achievement_description_text.text = new_achievement_description;
    }

    public void deselectAchievement()
    {
        selected_achievement.GetComponent<AchievementUI>().revertToOriginalScale();
        selected_achievement = null;
        // Restores the placeholder prompt and an empty description, the state shown while no tile
        // is selected.
        setAchievementTextFields("Select Achievement", string.Empty);
    }

    /* Achievement UI Instantiation */
    private void instantiateAchievementUIObjects()
    {
        // Builds one tile per definition, in the dictionary's order, and only once, at Start; an
        // owned achievement's tile takes the unlocked colour, the others the locked one.
        foreach (KeyValuePair<ObscuredString, AchievementInventory.AchievementDefinition> achievement_definition_data in AchievementInventory.achievement_definitions)
        {
            AchievementInventory.AchievementDefinition achievement_definition = achievement_definition_data.Value;
            GameObject achievement_ui_object = Instantiate(achievement_ui_prefab, achievements_panel_object.transform, false) as GameObject;
            achievement_ui_object.GetComponent<AchievementUI>().fillUIWithAchievement(achievement_definition);
            if (AchievementInventory.owned_achievements.ContainsKey(achievement_definition_data.Key))
                unlockAchievement(achievement_ui_object.GetComponent<AchievementUI>());
            else
                lockAchievement(achievement_ui_object.GetComponent<AchievementUI>());
        }
    }

    private void unlockAchievement(AchievementUI achievement_ui)
    {
        achievement_ui.GetComponent<Image>().color = unlocked_color;
    }

    private void lockAchievement(AchievementUI achievement_ui)
    {
        achievement_ui.GetComponent<Image>().color = locked_color;
    }
}
