using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Builds one NewSkillUI row per skill each time it is enabled, and saves and destroys the rows
/// each time it is disabled.
/// </summary>
public class NewSkillsUI : MonoBehaviour
{
    // --------------------------------------------------- protected variables ---------------------------------------------------
    // reference to the parent UI, which in most cases is the CustomizeUI
    protected CustomizeUI customize_ui;

    // reference to the game object in the UI heirarchy withint the HierarchyCanvas prefab
    protected GameObject skill_ui_parent_object;

    // reference to the skill prefab that controls UI related to editing skills
    protected GameObject skill_ui_prefab;

    // --------------------------------------------------- public variables ---------------------------------------------------

    // stores if the skills were changed
    [HideInInspector]
    public ObscuredBool skill_was_changed;

    // available points that the user can spend amongst all NewSkillUI objects
    [HideInInspector]
    public ObscuredInt available_points;

    // --------------------------------------------------- Unity methods ---------------------------------------------------
    // load skill prefab
    void Awake()
    {
        skill_ui_prefab = Resources.Load<GameObject>("NewSkillUI");
    }

    // need to be update on change of available points because it's possible OnEnable() won't be called
    void Update()
    {
        // This runs every frame because rows change available_points directly. Field 2 shows the
        // shared pool.
        if (customize_ui != null)
        {
            customize_ui.changeTextValue(2, string.Empty + available_points);
        }
    }

    void OnEnable()
    {
        instantiateUI();
    }

    void OnDisable()
    {
        // Save must run before cleanUI, because it reads the pending values from the rows that
        // cleanUI destroys.
        saveUI();
        cleanUI();
    }

    // -------------------------------------------- public instance methods --------------------------------------------
    // instantiates the skills from the root object and initializes them
    protected void instantiateUI() 
    {
        // Clear the flag so an earlier session cannot trigger a save.
        skill_was_changed = false;
        customize_ui = this.GetComponentInParent<CustomizeUI>();
        customize_ui.setDescriptionFields("Current Available SP:", null, null, null, null, null, null, null);
        available_points = SkillInventory.calculateTotalSkillPointsAvailable();

        // These three skills get no row; every other skill is listed.
        foreach (var skill in SkillInventory.skill_definitions)
        {
            if (skill.Value.name == "Adrenaline")
                continue;

            if (skill.Value.name == "Special Charge Rate")
                continue;

            if (skill.Value.name == "Projectile Knockback Force")
                continue;

            GameObject new_skill_obj = Instantiate(skill_ui_prefab) as GameObject;
            new_skill_obj.transform.SetParent(this.gameObject.transform, false);
            // Every definition that reaches this point is expected to have an owned_skills entry
            // under the same name.
            new_skill_obj.GetComponent<NewSkillUI>().setSkillPlaceholder(skill.Value.name, skill.Value.description, skill.Value.max_points, SkillInventory.owned_skills[skill.Value.name].current_points);
            new_skill_obj.GetComponent<NewSkillUI>().setNewSkillsUI(this);
            new_skill_obj.GetComponent<NewSkillUI>().onInfoButtonPressed += onInfoButtonPressed;
        }
    }

    // save the UI to the database
    protected void saveUI()
    {
        NewSkillUI[] new_skill_uis = this.GetComponentsInChildren<NewSkillUI>(true);
        foreach (var item in new_skill_uis)
        {
            item.saveSkill();
        }

        if (skill_was_changed)
        {
            // The request UI shown here is hidden in saveSkillsCallBack whether the save reports
            // errors or not.
            PlayerDatabaseUtils.enableRequestUI("SkillsUI");
            PlayerDatabase.saveAllAccountData(saveSkillsCallBack);
        }
    }

    public void saveSkillsCallBack(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
    {
        if (errors.Length != 0)
        {
            ObscuredString everything = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            UIManager.enableMessageWindow(everything);
        }
        else
        {
            ObscuredString everything = PlayerDatabaseUtils.getConcatenatedActions(actions);
        }

        PlayerDatabaseUtils.disableRequestUI("SkillsUI");
    }

    // destroy the instantiated skills
    protected void cleanUI()
    {
        NewSkillUI[] new_skill_uis = this.GetComponentsInChildren<NewSkillUI>(true);
        foreach (var item in new_skill_uis)
        {
            GameObject.Destroy(item.gameObject);
        }
    }

    protected void onInfoButtonPressed(NewSkillUI the_new_skill_ui)
    {
        customize_ui.changeTextValue(3, the_new_skill_ui.skill_placeholder.name);
        customize_ui.changeTextValue(4, the_new_skill_ui.skill_placeholder.description);
    }

    /// <summary>
    /// Deactivating fires OnDisable, which saves raised skills.
    /// </summary>
    public void closeUI()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rows are rebuilt from owned values without saveUI, so pending points are dropped and the
    /// pool is recalculated.
    /// </summary>
    public void resetUI()
    {
        cleanUI();
        instantiateUI();
    }
}
