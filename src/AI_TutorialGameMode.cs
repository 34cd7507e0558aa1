/*
 * Runs a tutorial enemy that stays idle until is_currently_chillaxing is cleared, then shoots at
 * one player picked at random in Start. Update counts a countdown down each frame. When it reaches
 * zero and the enemy still holds its item, the enemy picks an aim point on the target, starts the
 * target's reaction timer, registers a Fire action with the current ticks and begins aiming. The
 * countdown then resets to the interval saved in Start, or to a shorter random wait if the target
 * is already dead.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AI_TutorialGameMode : Character_ShootingType
{
	// non public component vars
	 protected List<BaseCharacter> player_scripts;
	 /// <summary>
	 /// Interval drawn once in Start and reused after every aim at a living target, so one enemy
	 /// keeps a steady rhythm.
	 /// </summary>
	 protected ObscuredFloat saved_aim_countdown_timer;
	 protected ObscuredFloat aim_duration_timer;
	 protected BaseCharacter targeted_player_script; // for getting the aim position mostly

	// this is for setting the enemies in idle mode. This couldn't fit in "IDLE STATE" because
	// unlike other games (including Necrotic), we have an idle ready to run phase which
	// differs from idle phase
	[HideInInspector]
	 public ObscuredBool is_currently_chillaxing = true;

	 // public component variables
	 public ObscuredFloat aim_countdown_timer;
	 public ObscuredFloat aim_countdown_timer_min = 0.5f;
	 public ObscuredFloat aim_countdown_timer_max = 2.5f;
	 public ObscuredBool has_bullets_still_active;
	 public ObscuredFloat base_aim_duration =  5.0f;
	 public ObscuredFloat base_chance_to_jam = 0.4f; // between 0 and 1 determines percentage to jam
	 public ObscuredFloat base_aim_variance = 0.5f; // keep at 0.5 for body level hits and -0.5 for one shot kills

	 /// <summary>
	 /// Range for the short re-aim wait used when the target is already dead, e.g. 0.1 to 0.4
	 /// seconds.
	 /// </summary>
	 public ObscuredFloat aim_at_dead_body_timer_min = 0.1f;
	 public ObscuredFloat aim_at_dead_body_timer_max = 0.4f;

	 protected ObscuredFloat time_before_enemy_aims = 0.0f;
	 public ObscuredFloat time_before_enemy_aims_min = 0.5f;
	 public ObscuredFloat time_before_enemy_aims_max = 2.5f;
	 public ObscuredFloat timer = 0.0f;
	[HideInInspector]
	public ObscuredLong time_of_first_shot_ns;

	public ObscuredBool is_innocent ;

    public override void Awake()
    {
        base.Awake();
		is_innocent = false;

	}

    public override void Start()
    {
		base.Start();

		// player scripts
		player_scripts = new List<BaseCharacter>(GameMode.player_scripts);

        // The integer Random.Range excludes its maximum, so the index runs from 0 to
        // number_of_players - 1; this needs number_of_players above zero and no larger than the
        // copied list.
        ObscuredInt rand_int = UnityEngine.Random.Range(0, GameMode.number_of_players);
        targeted_player_script = player_scripts[rand_int];

		// aim countdown timer
		aim_countdown_timer = saved_aim_countdown_timer =
			UnityEngine.Random.Range((float)aim_countdown_timer_min, (float)aim_countdown_timer_max);

    }

	// Update
	public override void Update()
	{
		// is_currently_chillaxing starts true, so nothing here or in base.Update runs until
		// another script clears it.
		if (is_currently_chillaxing) { return; }

        base.Update();

		if (!handheld_item_script.active_bullets_exist)
		{
			has_bullets_still_active = true;
		}

		aim_countdown_timer = (float)aim_countdown_timer - Time.deltaTime;

		ObscuredFloat aim_duration_variance = UnityEngine.Random.Range(0.8f, 1.2f);
		ObscuredFloat aim_duration = (float)base_aim_duration * (float)aim_duration_variance;

		// once our countdown runs out, we aim at our targeted player
		if (!has_lost_handheld_item && (float)aim_countdown_timer <= 0.0f)
		{
			aim_point = getAimPoint();
			targeted_player_script.GetComponent<Player_SurvivalGameMode>().startReactionTimer();

			time_of_first_shot_ns = DateTime.Now.Ticks;
			GameManager.registerAction(GameManager.ActionType.Fire, self_instance_id, time_of_first_shot_ns);

			handheld_item_script.beginAim();

			// Checked after the shot is set up, so the dead target is still aimed at once before
			// the shorter wait applies.
			if (targeted_player_script.is_dead)
			{
				ObscuredFloat dead_body_timer = UnityEngine.Random.Range((float)aim_at_dead_body_timer_min,
					(float)aim_at_dead_body_timer_max);
				aim_countdown_timer = dead_body_timer;
			}
			else
			{
				aim_countdown_timer = saved_aim_countdown_timer;
			}
		}

	}

	// LateUpdate
	public override void LateUpdate()
	{
		if (is_currently_chillaxing) { return; }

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
		ObscuredVector3 player_head = targeted_player_script.head.transform.position;
		ObscuredVector3 player_back_ankle =  targeted_player_script.back_ankle.transform.position;

		// Random y from ankle minus variance to head plus variance, with x fixed at the head:
		// ankle y 0, head y 2 and variance 0.5 give a range of -0.5 to 2.5, while variance -0.5
		// narrows it to 0.5 to 1.5.
		ObscuredFloat aim_y = UnityEngine.Random.Range(player_back_ankle.y - (float)base_aim_variance,
			player_head.y + (float)base_aim_variance);
		ObscuredVector3 output = new Vector3(player_head.x, aim_y, 0.0f);
		return output;
	}

	public override void healDamage(ObscuredInt amount_to_heal)
	{
		base.healDamage(amount_to_heal);
	}

	public override void takeDamage(ObscuredInt damage)
	{

		base.takeDamage(damage);
	}

	public override void die(CauseOfDeath cause_of_death)
	{
		// Returns early so a second death call doesn't run base.die again.
		if(is_dead) { return; }

		base.die(cause_of_death);
	}

	public override void loseHandheldItem()
	{
		base.loseHandheldItem();
		aim_countdown_timer = 0.0f;
	}

	public void replaceWeaponWithGift()
	{
		GetComponent<HandheldItem_HACK>().handheld_item_prefab =
			GiftInventory.getRandomGiftPrefab();
	}
}
