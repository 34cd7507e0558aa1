/*
 * Represents one achievement entry that selects and deselects itself through the parent
 * AchievementsUI panel. Clicking an entry that is already selected only deselects it; clicking
 * another entry first deselects the current one, then records this object as selected, shows the
 * achievement's code name and description, and scales it up uniformly to the panel's
 * selected_scale. fillUIWithAchievement must set achievement before any click, because the button
 * handler reads its fields.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementUI : MonoBehaviour
{
    protected AchievementsUI achievements_ui;
    protected ObscuredVector3 original_scale;

    protected Image sprite_image;

    public AchievementInventory.AchievementDefinition achievement;

    private void Awake()
    {
        sprite_image = GetComponent<Image>();
    }

    // Start is called before the first frame update
    void Start()
    {
        achievements_ui = GetComponentInParent<AchievementsUI>();

        // Cached once, when Start runs, so that revertToOriginalScale can undo the enlargement
        // applied on selection.
        original_scale = transform.localScale;
    }

    public void achievementSelect_Button()
    {
        if (achievements_ui.selected_achievement == this.gameObject)
        { 
            achievements_ui.deselectAchievement();
            return;
        }
        else if (achievements_ui.selected_achievement != null)
            achievements_ui.deselectAchievement();

        achievements_ui.selected_achievement = this.gameObject;

        achievements_ui.setAchievementTextFields(achievement.code_name, achievement.description);

        ObscuredFloat multiplier = achievements_ui.selected_scale;
        transform.localScale = new Vector3(multiplier, multiplier, multiplier);
    }

    public void revertToOriginalScale()
    {
        transform.localScale = original_scale;
    }

    public void fillUIWithAchievement(AchievementInventory.AchievementDefinition achievement_data)
    { 
        achievement = achievement_data;
    }
}
