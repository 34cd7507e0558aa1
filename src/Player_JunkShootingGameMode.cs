/*
 * Sets up the player for the junk-shooting mode: the fire rate range is 0 to 0.4 at skill 2 of 4,
 * and the other skill sheet stats are set to 1 of 1. When the player dies, the game mode is told
 * the player lost. Most other overrides pass straight through to Player_ShootingType.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player_JunkShootingGameMode : Player_ShootingType
{

	public JunkShootingGameMode junk_shooting_game_mode_script;

	// Use this for initialization
	public override void Awake ()
	{
		// The fire rate bounds are set before base.Awake so they are in place while it runs. The
		// skill values are set after it and replace whatever it leaves.
		minimum_fire_rate_duration = 0.0f;
		maximum_fire_rate_duration = 0.4f;
		base.Awake ();

		character_info.skill_sheet.fire_rate.max_value = 4;
		// Skill 2 of 4 puts the fire rate halfway along its range.
		character_info.skill_sheet.fire_rate.current_value = 2;
		character_info.skill_sheet.ammo_capacity.max_value = 1;
		character_info.skill_sheet.ammo_capacity.current_value = 1;
		// Accuracy 1 of 1 gives adjustAccuracy a percentage of 1, and so an accuracy change of 0.
		character_info.skill_sheet.accuracy.max_value = 1;
		character_info.skill_sheet.accuracy.current_value = 1;
		character_info.skill_sheet.projectile_speed.max_value = 1;
		character_info.skill_sheet.projectile_speed.current_value = 1;
		character_info.skill_sheet.weapon_draw_speed.max_value = 1;
		character_info.skill_sheet.weapon_draw_speed.current_value = 1;
	}

	public override void Start ()
	{
		base.Start ();
	}

	public override void FixedUpdate ()
	{
		base.FixedUpdate ();
	}

	public override void Update ()
	{
		base.Update ();
	}

	public override void LateUpdate ()
	{
		base.LateUpdate ();
	}

	public override void handleCollisionEnter2D (Collision2D collision_2d, GameObject this_collision_part)	
	{
		base.handleCollisionEnter2D (collision_2d, this_collision_part);
	}

	public override void handleTriggerEnter2D (Collider2D collider_2d, GameObject this_collider_part)
	{
		base.handleTriggerEnter2D (collider_2d, this_collider_part);
	}

	public override void handleCollisionStay2D (Collision2D collision_2d, GameObject this_collision_part)	
	{
		base.handleCollisionStay2D (collision_2d, this_collision_part);
	}

	public override void handleTriggerStay2D (Collider2D collider_2d, GameObject this_collider_part)
	{
		base.handleTriggerStay2D (collider_2d, this_collider_part);
	}

	public override void handleCollisionExit2D (Collision2D collision_2d, GameObject this_collision_part)	
	{
		base.handleCollisionExit2D (collision_2d, this_collision_part);
	}

	public override void handleTriggerExit2D (Collider2D collider_2d, GameObject this_collider_part)
	{
		base.handleTriggerExit2D (collider_2d, this_collider_part);
	}

	public override void healDamage(ObscuredInt amount_to_heal)
	{
		base.healDamage (amount_to_heal);
	}

	public override void takeDamage(ObscuredInt damage)
	{
		base.takeDamage (damage);
	}

	/// <summary>
	/// The is_dead check stops playerLose from being called again for a character that is already
	/// dead.
	/// </summary>
	public override void die (BaseCharacter.CauseOfDeath cause_of_death)
	{
		if (is_dead)
		{
			return;
		}
		base.die (cause_of_death);

		junk_shooting_game_mode_script.playerLose ();
	}

	/// <summary>
	/// This repeats the base guard earlier, so a second call also skips the hand IK destruction
	/// that the base performs before its own check.
	/// </summary>
	public override void loseHandheldItem()
	{
		if (has_lost_handheld_item)
		{
			return;
		}
		base.loseHandheldItem ();
	}

	protected override ObscuredVector3 getAimPoint()
	{
		return base.getAimPoint ();
	}

	/// <summary>
	/// Adrenaline uses MIN_ADRENALINE_SKILLED_MODIFIER and 0.40 as its bounds, with skill values of
	/// 1 of 1.
	/// </summary>
	protected override void applyAdrenalineModifier ()
	{
		adjustAdrenalineModifier (MIN_ADRENALINE_SKILLED_MODIFIER, 0.40f, 1, 1);
	}
}
