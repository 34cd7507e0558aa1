using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Shows unlocked achievements one at a time in a sliding panel, reading from a static queue so any
/// code can queue without a reference to this object.
/// </summary>
public class AchievementUnlockUI : MonoBehaviour
{
    private AchievementUnlockUI instance;

    //Queue achievement panels to others don't overlap
    private bool is_currently_displaying_panel = false;
    /// <summary>
    /// Static, so entries queued before this object exists or across scene loads are kept.
    /// </summary>
    static private List<AchievementInventory.AchievementDefinition> panel_queue = new List<AchievementInventory.AchievementDefinition>();

    public ObscuredFloat panel_duration = 5.0f;
    public ObscuredFloat slow_motion_duration = 5.0f;
    private ObscuredFloat panel_timer;
    private Animator achievement_panel_child_animator;

    //Find these gameobjects in the children instead then assign them

    //Override icon title and description text UI text objects for each of the three states of achievements for different unlocks
    private const string ACHIEVEMENT_TITLE_TEXT_OBJECT_NAME = "Name";
    private const string ACHIEVEMENT_DESCRIPTIONS_TEXT_OBJECT_NAME = "Description";
    protected Text icon_title_text;
    protected Text icon_description_text;

    //The icon image appears both for the achievements list and for the unlock panel
    private const string ACHIEVEMENT_ICON_OBJECT_NAME = "Icon";
    protected Image icon_image;

    public virtual void Awake()
    {
        SuperLogger.Log("AchievementUnlockUI Awake");
        instance = this;
        DontDestroyOnLoadManager.DontDestroyOnLoad(instance.gameObject);

        GameObject found_object;
        found_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, ACHIEVEMENT_TITLE_TEXT_OBJECT_NAME);
        icon_title_text = found_object.GetComponent<Text>();

        found_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, ACHIEVEMENT_DESCRIPTIONS_TEXT_OBJECT_NAME);
        icon_description_text = found_object.GetComponent<Text>();

        found_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, ACHIEVEMENT_ICON_OBJECT_NAME);
        icon_image = found_object.GetComponent<Image>();

        // Takes the first Animator found on this object or its children; the panel must have at
        // least one or this throws.
        achievement_panel_child_animator = instance.GetComponentsInChildren<Animator>()[0];
    }

    public virtual void Start()
    {
        SuperLogger.Log("AchievementUnlockUI Start");
        is_currently_displaying_panel = false;
    }

    public virtual void Update()
    {
        //Is something queued up to display and not currently displaying
        if (panel_queue.Count > 0 && !is_currently_displaying_panel)
        {
            // A new panel starts only when the previous one has finished, so unlocks in the same
            // frame are shown in queue order.
            AchievementInventory.AchievementDefinition achievement_definition = dequeue();

            is_currently_displaying_panel = true;
            icon_image.sprite = Resources.Load<Sprite>(achievement_definition.clean_name);
            icon_title_text.text = Localizer.getLocalizedString("AchievementNameText", achievement_definition.name, achievement_definition.name);
            icon_description_text.text = Localizer.getLocalizedString("AchievementDescriptionText", achievement_definition.name, achievement_definition.description);
            achievement_panel_child_animator.Play("UI_Achievement_Slide_In");
            // Unscaled time is used for the countdown so slow motion or pause does not keep the
            // panel up longer.
            panel_timer = panel_duration;
            achievement_panel_child_animator.SetBool("may_go_away", false);
        }
        else if (panel_timer <= 0.0f)
        {
            // The animator decides when to slide out; the "may_go_away" flag only allows it.
            achievement_panel_child_animator.SetBool("may_go_away", true);
        }
        else
        {
            panel_timer -= Time.unscaledDeltaTime;
        }

        // Once the timer has run out and the animator is back in its "None" state the slot is free
        // and the next queued achievement can show.
        if (panel_timer <= 0.0f && achievement_panel_child_animator.GetCurrentAnimatorStateInfo(0).IsName("None"))
        {
            is_currently_displaying_panel = false;
        }
    }

    //Adds achievement to to a queue
    static public void queueAchievement(AchievementInventory.AchievementDefinition achievement_definition)
    {
        panel_queue.Add(achievement_definition);
    }

    //Removes achievement from to a queue
    static private AchievementInventory.AchievementDefinition dequeue()
    {
        // Callers must check that the queue is not empty; index 0 throws on an empty list.
        AchievementInventory.AchievementDefinition achievement_definition = panel_queue[0];
        panel_queue.RemoveAt(0);
        return achievement_definition;
    }
}
