/*
 * Shows skill-point allocation. It copies each skill definition and its owned level from
 * SkillInventory into Skill structs, builds one SkillUI per skill from a Resources prefab, and
 * shows the points left. Reset reloads from the inventory and pushes the values into the existing
 * SkillUIs. Closing writes each SkillUI's level back to SkillInventory, saves account data, resets
 * and disables the panel through the parent UI manager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillsUI : MonoBehaviour 
{
    /// <summary>
    /// A value type, so the list holds copies and changing one does not change the inventory.
    /// </summary>
    public struct Skill
    {
        public ObscuredString name;
        public ObscuredString description;
        public ObscuredInt current_level;
        public ObscuredInt max_level;
    }

    const string QUIT_BUTTON_TEXT_NAME = "CloseButtonText";
    const string RESET_BUTTON_TEXT_NAME = "ResetButtonText";

    protected NonStaticUIManager ui_manager;
    protected Text quit_button_text;
    protected Text reset_button_text;

    protected List<Skill> skills = new List<Skill>();
    public List<SkillUI> skill_uis = new List<SkillUI>();
    protected GameObject skill_prefab; 

    [HideInInspector]
    public ObscuredInt skill_points_available;
    [SerializeField] private Text points_left_text;

    public GameObject skills_panel;
    public Color reset_button_text_color;
    public Color reset_button_no_effect_text_color;

    protected void Awake()
    {
        SuperLogger.Log("SkillsUI Awake");
        skill_points_available = 0;
        ui_manager = GetComponentInParent<NonStaticUIManager>();
        skill_prefab = Resources.Load("SkillPrefab") as GameObject;
        quit_button_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, QUIT_BUTTON_TEXT_NAME).GetComponent<Text>();
        reset_button_text = GameManager.findGameObjectInChildrenAndSelf(gameObject, RESET_BUTTON_TEXT_NAME).GetComponent<Text>();
        // Both public colors are overwritten here, so values set for them in the inspector have no
        // effect.
        reset_button_text_color = reset_button_text.GetComponent<Text>().color;
        reset_button_no_effect_text_color = new Color32(249, 160, 32, 112);
    }

    /// <summary>
    /// Skills must load before the prefabs are built, because instantiateSkillPrefabs iterates the
    /// skills list.
    /// </summary>
    void Start()
    {
        SuperLogger.Log("SkillsUI Start");
        loadSkills();
        instantiateSkillPrefabs();
        checkForChanges();
        SuperLogger.Log("End SkillsUI Start");
    }

    void Update()
    {
        points_left_text.text = skill_points_available.ToString();
    }

    /// <summary>
    /// On the first enable, Unity runs this before Start, so skills is empty and nothing happens.
    /// On later enables it reloads and resets each SkillUI, which needs skill_uis to match skills
    /// in length and order.
    /// </summary>
    void OnEnable()
    {
        //Reset Skills when the panel is shown.
        if (skills.Count > 0) loadSkills();
        for (ObscuredInt i = 0; i < skills.Count; i++)
        { 
            skill_uis[i].resetSkill(skills[i]);
        }
    }

    #region Methods
    /// <summary>
    /// Example: with 10 total points and owned levels of 3 and 2, available points become 5.
    /// </summary>
    protected void loadSkills()
    {
        skills = new List<Skill>();
        skill_points_available = SkillInventory.total_skill_points_available;

        foreach (var item in SkillInventory.skill_definitions)
        {
            Skill skill = new Skill();

            skill.name = item.Value.name;
            skill.description = item.Value.description;
            skill.max_level = item.Value.max_points;
            // Needs an owned entry for every defined skill name.
            skill.current_level = SkillInventory.owned_skills[item.Value.name].current_points;

            skill_points_available -= skill.current_level;

            skills.Add(skill);
        }
    }

    protected void instantiateSkillPrefabs()
    {
        ObscuredFloat y_pos = 0;
        skill_uis = new List<SkillUI>();

        for (ObscuredInt i = 0; i < skills.Count; i++)
        {
            GameObject temp_skill = Instantiate(skill_prefab) as GameObject;
            skill_uis.Add(temp_skill.GetComponent<SkillUI>());
            temp_skill.transform.position = new Vector2(temp_skill.transform.position.x, temp_skill.transform.position.y);

            temp_skill.transform.SetParent(skills_panel.transform, false);
            skill_uis[i].setSkill(skills[i]);
            // The panel grows by 250 per skill, measured from this object's own height. Example:
            // with 3 skills and an own height of 400, the panel height ends at 1150.
            y_pos = y_pos + 250;

            ObscuredFloat new_size_y = GetComponent<RectTransform>().sizeDelta.y + y_pos;
            skills_panel.GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, new_size_y);
        }
    }

    protected void resetSkills()
    {
        loadSkills();

        for (ObscuredInt i = 0; i < skills.Count; i++)
        {
            skill_uis[i].resetSkill(skills[i]);
        }
    }

    /// <summary>
    /// Each SkillUI's level is written to the inventory before saveSkill, then all account data is
    /// saved.
    /// </summary>
    protected void saveSkills()
    {
        PlayerDatabaseUtils.enableRequestUI("SkillsUI");
        
        for (int i = 0; i < skill_uis.Count; i++)
        {
            SkillInventory.owned_skills[skill_uis[i].skill.name].current_points = skill_uis[i].skill.current_level;
            skill_uis[i].saveSkill();
        }

        PlayerDatabase.saveAllAccountData(saveSkillsCallBack);
    }

    public void saveSkillsCallBack(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        if (errors.Length > 0)
        {
            ObscuredString final_error = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(final_error);
        }
        else
        {
            ObscuredString final_action = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }

        PlayerDatabaseUtils.disableRequestUI("SkillsUI");
    }

    #endregion

    #region Button Methods
    public void reset_Button()
    {
        resetSkills();
        checkForChanges();
    }

    /// <summary>
    /// Saving comes before the reset, so the reset reloads the values just written.
    /// </summary>
    public void close_Button()
    {
        saveSkills();
        resetSkills();
        checkForChanges();
        ui_manager.disableUIElement(gameObject);
    }
    #endregion

    /// <summary>
    /// Change is true when any SkillUI reports a change; labels are updated only for US English and
    /// Russian.
    /// </summary>
    public void checkForChanges()
    {
        ObscuredBool has_changed = false;

        foreach (SkillUI skill_ui in skill_uis)
        {
            if (skill_ui.has_changed)
            {
                has_changed = true;
            }
        }

        if (Localizer.current_language_name == "US English")
        {
            if (has_changed)
            {
                reset_button_text.color = reset_button_text_color;
                quit_button_text.text = "Save and Close";
            }
            else
            {
                reset_button_text.color = reset_button_no_effect_text_color;
                quit_button_text.text = "Close";
            }
        }
        else if (Localizer.current_language_name == "Russian")
        {
            if (has_changed)
            {
                reset_button_text.color = reset_button_text_color;
                quit_button_text.text = "Сохранить и закрыть";
            }
            else
            {
                reset_button_text.color = reset_button_no_effect_text_color;
                quit_button_text.text = "Закрыть";
            }
        }
    }
}
