/*
 * Drives one row of a skill-allocation screen. On Awake it finds its buttons, sliders and label
 * among its own children and hooks up the buttons. It then holds a pending level in
 * skill_placeholder, which plus and minus move while taking from or returning to the parent
 * NewSkillsUI's shared available_points. setSkillPlaceholder and setNewSkillsUI must both run
 * before Update or any button press, since those read the placeholder and the parent.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class NewSkillUI : MonoBehaviour
{
    // ----------------------
    // protected variables
    // ----------------------
    protected Button minus_button;
    protected Button plus_button;
    protected Button info_button;
    protected Slider preview_slider;
    protected Slider slider;
    protected Text skill_name_text;
    protected NewSkillsUI new_skills_ui;

    // ----------------------
    // public variables
    // ----------------------
    public delegate void InfoButtonCallbackDelegate(NewSkillUI the_new_skill_ui);   // delegate functions that's called up by the callback
    [HideInInspector]
    public SkillPlaceholder skill_placeholder;

    /// <summary>
    /// Raised after every successful plus or minus press as well as an info press, so a subscriber
    /// can refresh its text on each change.
    /// </summary>
    public InfoButtonCallbackDelegate onInfoButtonPressed;

    // -------------------------------------------- ObscuredStructure helper classes -------------------------------------------

    public class SkillPlaceholder
    {
        public ObscuredString name;
        public ObscuredString description;
        public ObscuredInt max_skill;
        public ObscuredInt current_skill;

        public SkillPlaceholder(ObscuredString the_name, ObscuredString the_description, ObscuredInt the_max_skill, ObscuredInt the_current_skill)
        {
            name = the_name;
            description = the_description;
            max_skill = the_max_skill;
            current_skill = the_current_skill;
        }
    }

    // --------------------------------------------------- Unity methods ---------------------------------------------------
    void Awake()
    {
        grabObjects();
        addListeners();
    }

    void Update()
    {
        // Each frame the preview slider shows the pending level and the main slider shows the
        // level stored in SkillInventory, so the gap between them is the unsaved allocation.
        preview_slider.value = skill_placeholder.current_skill;
        slider.value = SkillInventory.owned_skills[skill_placeholder.name].current_points;
    }

    // -------------------------------------------- public instance methods --------------------------------------------

    // allows parent UI (NewSkillsUI) object to constructor the NewSkillUI through code
    public void setSkillPlaceholder(ObscuredString the_name, ObscuredString the_description, ObscuredInt the_max_skill, ObscuredInt the_current_skill)
    {
        skill_placeholder = new SkillPlaceholder(the_name, the_description, the_max_skill, the_current_skill);

        // Both sliders share one range so the pending and stored levels line up on screen.
        preview_slider.maxValue = the_max_skill;
        slider.maxValue = the_max_skill;

        preview_slider.value = the_current_skill;
        slider.value = the_current_skill;

        skill_name_text.text = the_name;
    }

    public void setNewSkillsUI(NewSkillsUI the_new_skills_ui)
    {
        new_skills_ui = the_new_skills_ui;
    }

    public void saveSkill()
    {
        // Compares the slider values set by Update, so it writes only when pending exceeds stored.
        // For example, stored 2 and pending 4 writes 4 and flags the parent. Equal levels leave
        // storage and the flag untouched.
        if (preview_slider.value > slider.value)
        {
            new_skills_ui.skill_was_changed = true;
            SkillInventory.owned_skills[skill_placeholder.name].current_points = skill_placeholder.current_skill;
        }
    }

    // --------------------------------------------- protected instance methods ---------------------------------------------

    protected void grabObjects()
    {
        GameObject dummy_obj;

        // Each control is found by its child name, so these strings must match the prefab's
        // hierarchy.
        dummy_obj = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "MinusButtonImage", true);
        minus_button = dummy_obj.GetComponentInChildren<Button>();

        dummy_obj = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "PlusButtonImage", true);
        plus_button = dummy_obj.GetComponentInChildren<Button>();

        dummy_obj = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "InfoButton", true);
        info_button = dummy_obj.GetComponentInChildren<Button>();

        dummy_obj = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "PreviewSlider", true);
        preview_slider = dummy_obj.GetComponentInChildren<Slider>();

        dummy_obj = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "Slider", true);
        slider = dummy_obj.GetComponentInChildren<Slider>();

        dummy_obj = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "NewSkillUIText", true);
        skill_name_text = dummy_obj.GetComponent<Text>();
    }

    protected void addListeners()
    {
        // Each button's listener calls the matching handler below.
        minus_button.onClick.AddListener(() => { minus_Button(); });
        plus_button.onClick.AddListener(() => { plus_Button(); });
        info_button.onClick.AddListener(() => { info_Button(); });
    }

    // allows the user to spend their skill points
    protected void plus_Button()
    {
        // The cap comes from SkillInventory.skill_definitions, not from the placeholder's
        // max_skill. For example, with 1 available point, pending 3 and a cap of 5, a press leaves
        // 0 available and pending 4.
        if (new_skills_ui.available_points < 1)
            return;

        if (skill_placeholder.current_skill >= SkillInventory.skill_definitions[skill_placeholder.name].max_points)
            return;

        new_skills_ui.available_points -= 1;
        skill_placeholder.current_skill += 1;

        if(onInfoButtonPressed != null)
        {
            onInfoButtonPressed(this);
        }
    }

    // allows the user to take back their skill points
    protected void minus_Button()
    {
        // The floor is the stored level, so only points added in this session can be taken back.
        // For example, with stored 2 and pending 3, one press returns to 2 and the next press does
        // nothing.
        if (skill_placeholder.current_skill <= SkillInventory.owned_skills[skill_placeholder.name].current_points)
            return;

        // Also stops at zero, so the pending level never goes negative.
        if (skill_placeholder.current_skill < 1)
            return;

        new_skills_ui.available_points += 1;
        skill_placeholder.current_skill -= 1;

        if (onInfoButtonPressed != null)
        {
            onInfoButtonPressed(this);
        }
    }

    protected void info_Button()
    {
        if (onInfoButtonPressed != null)
        {
            onInfoButtonPressed(this);
        }
    }
}
