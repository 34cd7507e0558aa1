/*
 * Drives one skill row on the skills screen: its name, description, a bar per skill level and the
 * plus and minus buttons. setSkill must run once to load the skill, create one bar per max level
 * and gather those bars' images; the other methods then only recolor and rescale them. The row
 * tracks original_skill_level (committed) and current_skill_level (including pending points).
 * Button presses move points between the row, the skill object and the parent SkillsUI's shared
 * pool, then report has_changed through checkForChanges; saveSkill commits the pending points.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class SkillUI : MonoBehaviour
{
    private const string SKILL_BARS_GAME_OBJECT_NAME = "SkillBars";
    private const string SKILL_BARS_PLUS_GAME_OBJECT_NAME = "Plus";

    protected ObscuredBool have_skill_bars_been_instantiated; // so don't Instantiate every OnEnable()

    /// <summary>
    /// Loaded in Awake from Resources; setSkill instantiates it once per max level.
    /// </summary>
    protected GameObject skill_bar_prefab;

    protected GameObject skill_bars_game_object;
    protected GameObject skill_bars_plus_game_object;

    /// <summary>
    /// Holds the bars in child order, so index i is the bar for level i+1.
    /// </summary>
    protected Image[] skill_point_images;

    protected SkillsUI skills_ui;

    [HideInInspector]
    public SkillsUI.Skill skill;

    public Text skill_name_text;
    public Text skill_description_text;

    /// <summary>
    /// Points between original_skill_level and current_skill_level are pending: they are drawn as
    /// floating bars and are the only ones the minus button can take back.
    /// </summary>
    public ObscuredInt original_skill_level; // i need this for when they wanna only add points to skills, and back out
    public ObscuredInt current_skill_level;
    public ObscuredInt max_skill_level;
    public ObscuredBool has_changed;



    // after you save skills, add to list so you can turn it off on back button press
    protected List<Image> floating_skill_point_images = new List<Image>();

    void Awake()
    {
        have_skill_bars_been_instantiated = false;

        skill_bar_prefab = Resources.Load("SkillBarPrefab") as GameObject;

    }

    void Start()
    {

        // The parent SkillsUI supplies the shared skill_points_available pool and receives
        // checkForChanges, so the buttons need it found first.
        skills_ui = GetComponentInParent<SkillsUI>();
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Each call instantiates max_level new bars under the bar container, so it is meant to run
    /// once per row; resetSkill reloads a skill without adding bars.
    /// </summary>
    public void setSkill(SkillsUI.Skill the_skill)
    {

        skill_bars_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, SKILL_BARS_GAME_OBJECT_NAME, true);
        skill_bars_plus_game_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, SKILL_BARS_PLUS_GAME_OBJECT_NAME, true);

        skill = the_skill;
        skill_name_text.text = Localizer.getLocalizedString("SkillNameText", skill.name, skill.name);
        skill_description_text.text = Localizer.getLocalizedString("SkillDescriptionText", skill.name, skill.description);

        current_skill_level = skill.current_level;
        original_skill_level = current_skill_level;
        max_skill_level = skill.max_level;
        has_changed = false;

        // Must run before the images are collected, because the collection reads the bars from the
        // container's children.
        instantiateSkillBarPrefabs(); // instantiate the skill point bars (dependent on max_level)

        // Only the bars directly under the skill bars object count as skill points; the plus button
        // and any other Image in the row are left alone.
        skill_point_images = System.Array.FindAll(skill_bars_game_object.GetComponentsInChildren<Image>(),
            img => img.transform.parent == skill_bars_game_object.transform && img.gameObject != skill_bars_plus_game_object); // = to the number of skill bars
        // Draws the committed level, since original and current are equal at this point.
        setSkillImages();
    }

    /// <summary>
    /// Unlike setSkill, this neither creates bars nor updates original_skill_level, so the bar
    /// count and the committed level stay as they were.
    /// </summary>
    public void resetSkill(SkillsUI.Skill the_skill)
    {
        skill = the_skill; 
        skill_name_text.text = Localizer.getLocalizedString("SkillNameText", skill.name, skill.name);
        skill_description_text.text = Localizer.getLocalizedString("SkillDescriptionText", skill.name, skill.description);

        current_skill_level = skill.current_level;
        max_skill_level = skill.max_level;
        has_changed = false;

        setSkillImages();
    }

    /// <summary>
    /// Draws committed levels only: with current_skill_level 2 and five bars, bars 0 and 1 are
    /// black and bars 2 to 4 are gold.
    /// </summary>
    public void setSkillImages()
    {
        for (ObscuredInt i = 0; i < skill_point_images.Length; ++i)
        {
            if (i < current_skill_level)
            {
                activateSkillPointImage(skill_point_images[i]);
            }
            else
            {
                deactivateSkillPointImage(skill_point_images[i]);
            }
        }

        // Moves the plus button back after the bars, so it stays at the end of the row in layout
        // order.
        skill_bars_plus_game_object.transform.SetAsLastSibling();
    }

    
    /// <summary>
    /// Draws three states: with original 1, current 3 and five bars, bar 0 is filled, bars 1 and 2
    /// are enlarged floating bars, and bars 3 and 4 are gold.
    /// </summary>
    public void updateSkillImages()
    {
        for (ObscuredInt i = 0; i < skill_point_images.Length; ++i)
        {
            if (i < original_skill_level)
            {
                activateSkillPointImage(skill_point_images[i]);
            }
            else if (i < current_skill_level)
            {
                activateFloatingSkillPointImage(skill_point_images[i]);
            }
            else
            {
                deactivateSkillPointImage(skill_point_images[i]);
            }
        }

        skill_bars_plus_game_object.transform.SetAsLastSibling();
    }
        
    public void increaseSkillPoint_Button() // for the + button
    {

        // With no points left in the pool the press does nothing, and checkForChanges is not
        // called.
        if(skills_ui.skill_points_available <= 0)
        { // don't increase
            return;
        }

        // The cap is max_skill_level.
        if (current_skill_level < max_skill_level)
        {
            // The row level, the skill's own level and the shared pool change together, so a point
            // moves from the pool to the skill as one step.
            current_skill_level++;

            skill.current_level++;

            skills_ui.skill_points_available--;

            updateSkillImages();
        }

        // Recomputed after every press; for example, original 2 raised to 3 sets has_changed true,
        // and lowering it back to 2 clears it.
        if (current_skill_level == original_skill_level)
        {
            has_changed = false;
        }
        else
        {
            has_changed = true;
        }

        skills_ui.checkForChanges();
    }

    public void decreaseSkillPoint_Button()
    { // when remove skill point

        // Stops removal at the committed level, so only pending points go back to the pool.
        if(current_skill_level <= original_skill_level)
        { // don't allow them to remove skills points placed previously
            return;
        }

        if (current_skill_level > 0)
        {
            current_skill_level--;

            skill.current_level--;

            skills_ui.skill_points_available++;

            updateSkillImages();
        }

        if (current_skill_level == original_skill_level)
        {
            has_changed = false;
        }
        else
        {
            has_changed = true;
        }

        skills_ui.checkForChanges();
    }

    protected void activateSkillPointImage(Image skill_point_image)
    {
        skill_point_image.color = new Color32(0, 0, 0, 255); // black

        // A normal bar is 0.5 by 1; a floating bar below is enlarged to 0.7 by 1.2 so pending
        // points stand out.
        skill_point_image.transform.localScale = new Vector2(0.5f, 1f);
    }

    protected void activateFloatingSkillPointImage(Image skill_point_image)
    {
        skill_point_image.color = new Color32(0, 0, 0, 255); // black

        skill_point_image.transform.localScale = new Vector2(0.7f, 1.2f);
    }

    protected void deactivateSkillPointImage(Image skill_point_image)
    {
        skill_point_image.color = new Color32(155, 100, 20, 255); // gold color

        skill_point_image.transform.localScale = new Vector2(0.5f, 1f);
    }

    protected void instantiateSkillBarPrefabs()
    {
        // One bar per possible level, so a skill with max_level 5 gets five bars.
        for (ObscuredInt i = 0; i < max_skill_level; ++i)
        {
            GameObject skill_bar_instance = Instantiate(skill_bar_prefab) as GameObject;

            // Passing false keeps the prefab's local position, rotation and scale under the
            // container instead of its world placement.
            skill_bar_instance.transform.SetParent(skill_bars_game_object.transform, false);
        }
    }

    // called in SkillsUI.saveSkillButton(); hide the floating skill points again and add to list of actual points
    public void saveSkill()
    {
        // Commits the pending points, so updateSkillImages afterward draws every point up to the
        // current level as a normal filled bar.
        original_skill_level = current_skill_level;

        foreach(Image skill_point in floating_skill_point_images)
        { // revert to activated
            activateSkillPointImage(skill_point);
        }

        floating_skill_point_images = new List<Image>();
    }

}
