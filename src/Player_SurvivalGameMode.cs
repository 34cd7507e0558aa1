/*
 * Drives the player in survival mode. Awake sets a fire-rate window of 0 to 0.4 s and copies each
 * skill's maximum and owned points from SkillInventory. Start disables the component and raises
 * onCharacterScriptStart. Restart reuses a pooled player by creating a fresh handheld item and
 * clearing its shot state. Most other members pass straight to the base class; die and
 * dieByProjectile ignore calls once dead, and loseHandheldItem requests an achievement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Player script for core gameplay.
/// <para>Version: 1.0</para>
/// <para>Date created: 11/12/19</para>
/// <para>Last update: 11/12/19</para>
/// </summary>
public class Player_SurvivalGameMode : Player_ShootingType, RecyclableInterface
{
	protected const float MAX_AIM_VARIANCE = 5f;

	public override void Awake()
	{
		// These are set before base.Awake so they are in place when it runs; this window is
		// narrower than the AI's 0.2 to 1 s.
		minimum_fire_rate_duration = 0.0f;
		maximum_fire_rate_duration = 0.4f;

		base.Awake();

		// Five skills are read by name, and each name must exist in both skill_definitions and
		// owned_skills.
		character_info.skill_sheet.fire_rate.max_value = SkillInventory.skill_definitions["Fire Rate"].max_points;
		character_info.skill_sheet.fire_rate.current_value = SkillInventory.owned_skills["Fire Rate"].current_points;
		character_info.skill_sheet.ammo_capacity.max_value = SkillInventory.skill_definitions["Ammo Capacity"].max_points;
		character_info.skill_sheet.ammo_capacity.current_value = SkillInventory.owned_skills["Ammo Capacity"].current_points;
		character_info.skill_sheet.accuracy.max_value = SkillInventory.skill_definitions["Accuracy"].max_points;
		character_info.skill_sheet.accuracy.current_value = SkillInventory.owned_skills["Accuracy"].current_points;
		character_info.skill_sheet.projectile_speed.max_value = SkillInventory.skill_definitions["Projectile Speed"].max_points;
		character_info.skill_sheet.projectile_speed.current_value = SkillInventory.owned_skills["Projectile Speed"].current_points;
		character_info.skill_sheet.weapon_draw_speed.max_value = SkillInventory.skill_definitions["Weapon Draw Speed"].max_points;
		character_info.skill_sheet.weapon_draw_speed.current_value = SkillInventory.owned_skills["Weapon Draw Speed"].current_points;
	}

    // Called on the first frame when the script is enabled, just before Update is called for the first time.
    // Always called after Awake
    public override void Start()
	{
		base.Start();

        // Update stays off until something enables the component again.
        this.enabled = false;

        // Trigger completion event to signal base character has finished loading
        if (this.onCharacterScriptStart != null)
        {
            this.onCharacterScriptStart(this);
        }
    }
	
	// FixedUpdate is called every fixed framerate frame
	public override void FixedUpdate()
	{
		base.FixedUpdate();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}
	
	// LateUpdate is called once per frame, after all Updates are finished
	public override void LateUpdate()
	{
		base.LateUpdate();
	}
	
	public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
	{
		base.handleCollisionEnter2D(collision_2d, this_collision_part);
	}
	public override void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part)
	{
		base.handleTriggerEnter2D(collider_2d, this_collider_part);
	}
	public override void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part)
	{
		base.handleCollisionStay2D(collision_2d, this_collision_part);
	}
	public override void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part)
	{
		base.handleTriggerStay2D(collider_2d, this_collider_part);
	}
	public override void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part)
	{
		base.handleCollisionExit2D(collision_2d, this_collision_part);
	}
	public override void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part)
	{
		base.handleTriggerExit2D(collider_2d, this_collider_part);
	}

	protected override ObscuredVector3 getAimPoint()
	{
		return base.getAimPoint();
	}

    public override void healDamage(ObscuredInt amount_to_heal)
    {
        base.healDamage(amount_to_heal);
    }
    
    public override void takeDamage(ObscuredInt damage)
    {
        base.takeDamage(damage);
    }
    
    public override void die(BaseCharacter.CauseOfDeath cause_of_death)
    {
		// This guard keeps base.die from running twice for the same death.
		if(is_dead)
		{
			return;
		}

        base.die(cause_of_death); 
    }

	public override void dieByProjectile(BaseCharacter.ProjectileDeath the_death)
	{
		// Ignore if we've already been killed
		if (is_dead)
		{
			return;
		}
		
		base.dieByProjectile(the_death);
	}

	public override void loseHandheldItem()
	{
		base.loseHandheldItem();

		AchievementInventory.acquireAchievement("Survival Player Weapon Lost");
	}

	public void startReactionTimer()
	{

	}
	
	// Pool recycling
	public void Restart()
	{
		// Creates a new item from the HandheldItem_HACK prefab at the back wrist, parented to this
		// transform; handheld_item_script is taken from the item's Weapon component.
		handheld_item = MonoBehaviour.Instantiate(GetComponent<HandheldItem_HACK>().handheld_item_prefab,
		                                          back_wrist.transform.position,
		                                          Quaternion.identity,
		                                          transform);
		handheld_item_script = handheld_item.GetComponent<Weapon>();

		// Clears the tap flag, the first-shot time and the spraying flag so the next round starts
		// from zero.
		has_tapped = false;
		time_of_first_shot_ns = 0L;
		is_spraying = false;
	}
	
	public void Shutdown()
	{

	}
}
