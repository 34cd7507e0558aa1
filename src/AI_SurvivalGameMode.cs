/*
 * Drives an enemy in survival mode. Awake loads its skill sheet from the current difficulty
 * values. Start registers it in CharacterManager.ai_characters, picks a random player to target
 * and a firing interval, then disables the component and raises onCharacterScriptStart. Once
 * enabled, Update counts aim_countdown_timer down each frame and, when it reaches zero, either
 * fires the weapon at a random point on the target's body or holds out a gift. The
 * additional_shots_after_player_kill budget limits firing once the target is dead. die and
 * loseHandheldItem report achievements, and spawnDeulTokenForRagdollShot drops tokens counted by
 * weapon name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// AI script for survival mode.
/// <para>Version: 1.0</para>
/// <para>Date created: 02/29/20</para>
/// <para>Last update: 02/29/20</para>
/// </summary>
public class AI_SurvivalGameMode : Character_ShootingType
{
	protected List<BaseCharacter> player_scripts;
	/// <summary>
	/// Item name run through PlayerDatabaseUtils.cleanString in Start.
	/// </summary>
	private ObscuredString handheld_item_name;
	/// <summary>
	/// Firing interval chosen once in Start; after each shot at a living target, Update resets
	/// aim_countdown_timer to this value.
	/// </summary>
	public ObscuredFloat saved_aim_countdown_timer;
	protected ObscuredFloat aim_duration_timer;
	/// <summary>
	/// Player this enemy shoots at, picked at random in Start; getAimPoint reads its head and back
	/// ankle positions.
	/// </summary>
	protected BaseCharacter targeted_player_script;
	/// <summary>
	/// Lower and upper bounds of the random interval picked in Start, used only when is_extra_enemy
	/// is false.
	/// </summary>
	public ObscuredFloat aim_countdown_timer_min = 0.5f; // 500 ms
	public ObscuredFloat aim_countdown_timer_max = 2.5f; // 2,500 ms
	/// <summary>
	/// Seconds left before the next shot or gift offer; Update subtracts Time.deltaTime each frame
	/// and acts once it is at or below zero.
	/// </summary>
	public ObscuredFloat aim_countdown_timer;
	public ObscuredBool has_bullets_still_active;
	/// <summary>
	/// Awake resets this to false and Start reads it, so it must be set between those two calls to
	/// get the fixed 0.1 s interval.
	/// </summary>
	public ObscuredBool is_extra_enemy;
	
	/// <summary>
	/// Holds DateTime.Now.Ticks, in 100-nanosecond units, taken each time Update registers a Fire
	/// action with GameManager.
	/// </summary>
	[HideInInspector]
	public ObscuredLong time_of_first_shot_ns;

	/// <summary>
	/// Like is_extra_enemy, this is cleared in Awake and read in Start, so it must be set in
	/// between.
	/// </summary>
	public ObscuredBool is_innocent;			// For endless deul mode, some enemies spawn with no weapon and instead spawn with a "gift"
	/// <summary>
	/// In getAimPoint, this widens the random aim height below the ankle and above the head.
	/// </summary>
	public ObscuredFloat base_aim_variance = 0.5f;	// How wild the AI aims
	private const float MINIMUM_AI_FIRE_RATE_DURATION = 0.2f;
	private const float MAXIMUM_AI_FIRE_RATE_DURATION = 1f;
	private const float AI_AUTOMATIC_WEAPON_TIMER = 0.1f;	// How frequent the AI enemies shoot with a machine gun
	/// <summary>
	/// Range of the shorter random delay between shots once the target is already dead.
	/// </summary>
	public ObscuredFloat aim_at_dead_body_timer_min = 0.1f;
	public ObscuredFloat aim_at_dead_body_timer_max = 0.4f;

	/// <summary>
	/// Shot budget: zero by default, and Start sets it for about half of armed enemies. Update
	/// decrements it on every shot, and once the target is dead, firing stops when it is below 1.
	/// </summary>
	private ObscuredInt additional_shots_after_player_kill;

	public ObscuredFloat timer = 0f;

	public override void Awake()
	{
		// These are set before base.Awake so they are in place when it runs.
		minimum_fire_rate_duration = MINIMUM_AI_FIRE_RATE_DURATION;
		maximum_fire_rate_duration = MAXIMUM_AI_FIRE_RATE_DURATION;
		is_extra_enemy = false;

		base.Awake();

		// Skill values come from the current survival difficulty. Ammo capacity is capped at 1
		// with a current value of 0, and the other skills are capped at 1000.
		character_info.skill_sheet.fire_rate.current_value = SurvivalDifficultyModifierInformation.current_ai_fire_rate_skill;
		character_info.skill_sheet.fire_rate.max_value = 1000;
		character_info.skill_sheet.ammo_capacity.max_value = 1;
		character_info.skill_sheet.ammo_capacity.current_value = 0;
		character_info.skill_sheet.accuracy.max_value = 1000;
		character_info.skill_sheet.accuracy.current_value = SurvivalDifficultyModifierInformation.current_ai_accuracy_skill;
		character_info.skill_sheet.projectile_speed.current_value = SurvivalDifficultyModifierInformation.current_ai_bullet_speed_skill;
		character_info.skill_sheet.projectile_speed.max_value = 1000;
		character_info.skill_sheet.weapon_draw_speed.current_value = SurvivalDifficultyModifierInformation.current_ai_draw_speed_skill;
		character_info.skill_sheet.weapon_draw_speed.max_value = 1000;

		is_innocent = false;
	}

	// Called on the first frame when the script is enabled, just before Update is called for the first time.
	// Always called after Awake
	public override void Start()
	{
		if(is_innocent)
		{
			// Swaps the item prefab before base.Start runs.
			replaceWeaponWithGift();
		}

		CharacterManager.ai_characters.Add(this);

		base.Start();

		// Target a random player
		ObscuredInt target_index = UnityEngine.Random.Range(0, CharacterManager.player_characters.Count);
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count - 1;
		// the player list must not be empty.
		targeted_player_script = CharacterManager.player_characters[target_index];

		if(!is_extra_enemy){
			// Float Random.Range includes both ends, so with the defaults each normal enemy gets
			// one fixed interval between 0.5 and 2.5 s.
			aim_countdown_timer = saved_aim_countdown_timer = UnityEngine.Random.Range(aim_countdown_timer_min, aim_countdown_timer_max);
		} else {
			// Extra enemies fire every 0.1 s, like an automatic weapon.
			aim_countdown_timer = saved_aim_countdown_timer = AI_AUTOMATIC_WEAPON_TIMER;
		}

		// Set a limited number of additional shots if they carry a weapon
		if(handheld_item.GetComponent<Weapon>()
		   && UnityEngine.Random.Range(0, 2) == 0)
		{
			// The int range excludes max_ammo_count, so a 6-round weapon gives a budget of 0 to 5.
			additional_shots_after_player_kill = UnityEngine.Random.Range(0, handheld_item.GetComponent<Weapon>().max_ammo_count);
		}

		handheld_item_name = PlayerDatabaseUtils.cleanString(handheld_item.name, true, true);

        // Update does not run until something enables the component again; onCharacterScriptStart
        // is raised only after this.
        this.enabled = false;

        // Trigger completion event to signal base character has finished loading
        if (this.onCharacterScriptStart != null)
        {
            this.onCharacterScriptStart(this);
        }
    }
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		// Under test, the enemy registers one Fire action on its first Update and returns;
		// has_aimed_yet makes every later frame return at once, so beginAim is never called on
		// this path.
		if (BuildSafetyVerifier.isTesting())
		{
			if (has_aimed_yet)
			{
				return;
			}

			targeted_player_script.GetComponent<Player_SurvivalGameMode>().startReactionTimer();
			time_of_first_shot_ns = System.DateTime.Now.Ticks;
			GameManager.registerAction(GameManager.ActionType.Fire, self_instance_id, time_of_first_shot_ns);
			has_aimed_yet = true;
			onCharacterStartAim();

			return;
		}
		
		if(!handheld_item_script.active_bullets_exist)
		{
			has_bullets_still_active = true;
		}

		// Countdown
		aim_countdown_timer -= Time.deltaTime;

		// Don't aim if we already lost their handheld item
		if (!has_lost_handheld_item
			&& aim_countdown_timer <= 0.0f
            && handheld_item.GetComponent<Weapon>()
            && handheld_item.GetComponent<Weapon>().current_ammo_count > 0)
		{
			// Check if we had started drawing their weapon
			if (!has_recorded_draw_weapon_time)
			{
				// The draw time is recorded only the first time the countdown expires with ammo in
				// the weapon.
				has_recorded_draw_weapon_time = true;
				draw_weapon_date_time = DateTime.Now;
			}

			// Don't kill if we don't have enough additional shots left
			if(targeted_player_script.is_dead
			   && additional_shots_after_player_kill < 1){
				// With the target dead and the budget spent, the countdown stays at or below zero,
				// so this check repeats every frame without firing.
				return;
			}

			// The budget drops on every shot, including shots before the kill, so it can go
			// negative. For example, a budget of 2 and three shots to kill leaves -1, and no shots
			// follow at the body.
			additional_shots_after_player_kill--;

			// Get a position near their head to aim
			aim_point = getAimPoint();

			// Each shot starts the target's reaction timer and logs a Fire action with the current
			// time.
			targeted_player_script.GetComponent<Player_SurvivalGameMode>().startReactionTimer();
			time_of_first_shot_ns = System.DateTime.Now.Ticks;
			GameManager.registerAction(GameManager.ActionType.Fire, self_instance_id, time_of_first_shot_ns);
			
			// Begin aiming at the target
			if (!has_aimed_yet)
			{
                if (onCharacterStartAim != null)
                {
                    onCharacterStartAim();
                }

				has_aimed_yet = true;
			}

			// beginAim is called only when the item is not already aiming.
			if (!handheld_item_script.is_aiming)
			{
				handheld_item_script.beginAim();
			}

			// Reset their aim timer
			if (targeted_player_script.is_dead)
			{
				// Against a dead target, the next shot comes after 0.1 to 0.4 s instead of the
				// saved interval.
				aim_countdown_timer = UnityEngine.Random.Range(aim_at_dead_body_timer_min, aim_at_dead_body_timer_max);
			}
			else
			{
				aim_countdown_timer = saved_aim_countdown_timer;
			}
			
			if (handheld_item_script.is_automatic)
			{
				// Automatic weapons override both cases with 0.1 s.
				aim_countdown_timer = AI_AUTOMATIC_WEAPON_TIMER;
			}
		}
		// AI with gifts hold them out to the player
		else if (!has_lost_handheld_item
			&& aim_countdown_timer <= 0.0f
			&& !handheld_item_script.is_aiming
			&& handheld_item.GetComponent<Gift>())
		{
			// The gift branch does not reset the countdown, so it is entered again on any frame
			// the item is not aiming.
			if (!has_aimed_yet)
			{
				has_aimed_yet = true;
				if (onCharacterStartAim != null)
				{
					onCharacterStartAim();
				}
			}

			aim_point = getAimPoint();
			handheld_item_script.beginAim();
		}
	}
	
	// LateUpdate is called once per frame, after all Updates are finished
	public override void LateUpdate()
	{
		base.LateUpdate();
	}
	
	/// <summary>
	/// The collision and trigger handlers pass straight to the base class.
	/// </summary>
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

	/// <summary>
	/// Aims at the target's head x and a random height from base_aim_variance below the back ankle
	/// to base_aim_variance above the head, with z always 0. For example, ankle y 0, head y 2 and
	/// variance 0.5 give a y between -0.5 and 2.5.
	/// </summary>
	protected override ObscuredVector3 getAimPoint()
	{
		Vector3 target_head_pos = targeted_player_script.head.transform.position;
		Vector3 target_feet_pos = targeted_player_script.back_ankle.transform.position;
		float aiming_height = UnityEngine.Random.Range(target_feet_pos.y - base_aim_variance, target_head_pos.y + base_aim_variance);
		Vector3 target_aim = new Vector3(target_head_pos.x, aiming_height, 0f);

		return target_aim;
	}

	public override void healDamage(ObscuredInt amount_to_heal)
	{
		base.healDamage(amount_to_heal);
	}

	public override void takeDamage(ObscuredInt damage)
	{
		base.takeDamage(damage);
	}

	/// <summary>
	/// Returning early when already dead lets base.die and the kill achievement run at most once
	/// while is_dead stays set; was_shot is read after base.die has run.
	/// </summary>
	public override void die(BaseCharacter.CauseOfDeath cause_of_death)
	{
		// Don't process twice
		if(is_dead)
		{
			return;
		}

		base.die(cause_of_death);

		if(was_shot)
		{
			// The kill is credited under the cleaned GameObject name, and only when was_shot is
			// set.
			AchievementInventory.survivalCharacterKilled(PlayerDatabaseUtils.cleanString(gameObject.name, true, true));
		}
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

		aim_countdown_timer = 0f;
		// Requests this achievement on every item loss.
		AchievementInventory.acquireAchievement("Survival Enemy Weapon Lost");
	}

	/// <summary>
	/// Changes only the prefab reference on HandheldItem_HACK, not any item already created; Start
	/// calls it before base.Start.
	/// </summary>
	public void replaceWeaponWithGift()
	{
		HandheldItem_HACK handheld_item_cache = GetComponent<HandheldItem_HACK>();
		handheld_item_cache.handheld_item_prefab = GiftInventory.getRandomGiftPrefab();
	}

	/// <summary>
	/// Drops tokens at the hit point, with the count chosen by weapon name, for example 15 for
	/// Wastepewser and 10 for Bottle; innocent enemies drop none.
	/// </summary>
	public void spawnDeulTokenForRagdollShot(ObscuredString weapon_name, ObscuredVector2 collision_point)
	{
		if(is_innocent)
		{
			return;
		}
		
		ObscuredVector2 initial_position = collision_point;
		
		// Every named weapon case shares these two speeds.
		ObscuredVector2 jump_speed = new ObscuredVector2(3f, 12f);
		ObscuredVector2 nudge_speed = new ObscuredVector2(3f, 10f);
		
		switch(weapon_name)
		{
			case "Grasshopper":
			DeulTokenManager.spawnDeulToken(2, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "SL-58":
			DeulTokenManager.spawnDeulToken(3, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "Bottle":
			DeulTokenManager.spawnDeulToken(10, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "SamuelJr":
			DeulTokenManager.spawnDeulToken(7, initial_position, jump_speed, nudge_speed, false);
			break;

			case "Clock24":
			DeulTokenManager.spawnDeulToken(5, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "KEK-9":
			DeulTokenManager.spawnDeulToken(3, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "Alfred":
			DeulTokenManager.spawnDeulToken(6, initial_position, jump_speed, nudge_speed, false);
			break;

			case "Wastepewser":
			DeulTokenManager.spawnDeulToken(15, initial_position, jump_speed, nudge_speed, false);
			break;

			case "Deanchester":
			DeulTokenManager.spawnDeulToken(1, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "W19":
			DeulTokenManager.spawnDeulToken(2, initial_position, jump_speed, nudge_speed, false);
			break;
			
			case "RocketLauncher":
			DeulTokenManager.spawnDeulToken(5, initial_position, jump_speed, nudge_speed, false);
			break;

			case "SandyEagle":
			DeulTokenManager.spawnDeulToken(4, initial_position, jump_speed, nudge_speed, false);
			break;
			
			default:
			// Unlisted weapon names drop 1 token with their own jump and nudge vectors.
			DeulTokenManager.spawnDeulToken(1, initial_position, new ObscuredVector2(3f, 4f), new ObscuredVector2(-3f, 2f), false);
			break;
		}
	}
}
