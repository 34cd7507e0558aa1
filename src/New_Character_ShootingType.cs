/*
 * Gives shooting characters a handheld item that they hold, aim with and can lose, built on the
 * base character's limbs, ragdoll and health. instantiateHandheldItem builds the item from a
 * prefab at the back wrist, turns on the hand IKs that match the item's grab points, and
 * recomputes accuracy from the skill sheet. Collisions with moving objects that carry DamageInfo
 * turn speed into damage. When removeHealth returns true for a projectile hit, the character
 * ragdolls and limbs are pushed away. Ragdolling, disarming and projectile hits after death all
 * route through loseHandheldItem, whose has_lost_handheld_item flag keeps the drop to once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class New_Character_ShootingType : New_BaseCharacter {

	public New_HandheldItem handheld_item_script;
	public GameObject handheld_item;
	public Transform handheld_item_location;

	[HideInInspector] public ObscuredBool has_lost_handheld_item;
	[HideInInspector] public ObscuredBool has_fired;
	[HideInInspector] public ObscuredBool has_aimed_yet;
	[HideInInspector] public ObscuredBool is_innocent;

	/// <summary>
	/// adjustAccuracy moves the accuracy change between these bounds: 4 at zero accuracy skill and
	/// 0 at full skill.
	/// </summary>
	protected const float MINIMUM_ACCURACY_CHANGE = 0.0f;
	protected const float MAXIMUM_ACCURACY_CHANGE = 4.0f;

	public ObscuredFloat calculated_draw_duration;
	public ObscuredFloat calculated_accuracy_change;
	/// <summary>
	/// This value is recomputed on every read through the overridable calculateChanceOfJamming, so
	/// nothing is stored, and the base returns 0.
	/// </summary>
	public ObscuredFloat calculated_chance_of_jamming { get { return calculateChanceOfJamming (); } }
	public ObscuredFloat minimum_fire_rate_duration;
	public ObscuredFloat maximum_fire_rate_duration;

	public StartAimEvent onStartAim;
	public DisarmedEvent onDisarmed;
	public RunOutOfAmmoEvent onRunOutOfAmmo;
	public HasJammedWeaponEvent onHasJammedWeapon;
	public LoseHandheldItemEvent onLoseHandheldItem;

	public delegate void StartAimEvent();
	public delegate void DisarmedEvent(GameObject weapon_disarmed_object);
	public delegate void RunOutOfAmmoEvent();
	public delegate void HasJammedWeaponEvent();
	public delegate void LoseHandheldItemEvent();

	/// <summary>
	/// Any current item is removed with DestroyImmediate, so it is gone before the new one is
	/// built. The cleaned prefab name is recorded as the weapon name, and input is disabled when
	/// the item is only for display.
	/// </summary>
	public virtual void instantiateHandheldItem(GameObject handheld_item_to_instansiate, ObscuredBool for_display = default(ObscuredBool))
	{
		setDefaultStance();

		if (handheld_item != null)
		{
			DestroyImmediate (handheld_item);
		}
		character_info.weapon_name = PlayerDatabaseUtils.cleanString(handheld_item_to_instansiate.name);
		{
			input_disabled = for_display;
		}

		// The item spawns at the back wrist with no rotation and is parented to the character. Its
		// HandheldItem component is stripped, so only New_HandheldItem remains enabled.
		handheld_item = (GameObject)Instantiate (handheld_item_to_instansiate, limbs [LimbType.BackWrist].transform.position, Quaternion.identity);
		DestroyImmediate(handheld_item.GetComponent<HandheldItem>());
		handheld_item.transform.SetParent (this.transform);
		handheld_item_script = handheld_item.GetComponent<New_HandheldItem> ();
		handheld_item_script.enabled = true;

		// turnOnIKs reads handheld_item_script, so it must run after that field is assigned above.
		turnOnIKs ();
		adjustAccuracy ();
	}

	/// <summary>
	/// The draw duration interpolates linearly from the minimum at skill 0 to the maximum at full
	/// skill. For example, with min 0.5, max 1.5 and skill 2 of 4, the percentage is 0.5, so the
	/// duration is 0.5 + 1.0 × 0.5 = 1.0. A maximum skill of 0 makes the float division yield
	/// infinity or NaN instead of throwing.
	/// </summary>
	public void adjustDrawSpeed (ObscuredFloat the_minimum_draw_speed, ObscuredFloat the_maximum_draw_speed, ObscuredInt the_draw_speed_skill, ObscuredInt the_maximum_draw_speed_skill)
	{
		calculated_draw_duration = the_minimum_draw_speed;
		ObscuredFloat skill_level = (float)the_draw_speed_skill;
		ObscuredFloat skill_max_level = (float)the_maximum_draw_speed_skill;
		ObscuredFloat skill_level_percentage = (float)skill_level / (float)skill_max_level;
		ObscuredFloat draw_modifier = (float)the_maximum_draw_speed - (float)the_minimum_draw_speed;
		calculated_draw_duration = (float)calculated_draw_duration + ((float)draw_modifier * (float)skill_level_percentage);
	}

	/// <summary>
	/// The accuracy change falls linearly from 4 at accuracy 0 to 0 at full accuracy. For example,
	/// current 1 of max 4 gives 4 − 4 × 0.25 = 3. A current value above max would push the result
	/// below zero.
	/// </summary>
	public void adjustAccuracy ()
	{
		calculated_accuracy_change = MAXIMUM_ACCURACY_CHANGE;
		ObscuredFloat skill_level = (float)character_info.skill_sheet.accuracy.current_value;
		ObscuredFloat skill_max_level = (float)character_info.skill_sheet.accuracy.max_value;
		ObscuredFloat skill_level_percentage = (float)skill_level / (float)skill_max_level;
		ObscuredFloat accuracy_modifier = MAXIMUM_ACCURACY_CHANGE;
		calculated_accuracy_change = (float)calculated_accuracy_change - ((float)accuracy_modifier * (float)skill_level_percentage);
	}

	public virtual void idle()
	{
	}

	protected virtual void createAimPoint()
	{
		Debug.LogError ("Sub classed Character_ShootingType is using base createAimPoint(). Please override it and don't use the base. (Character_ShootingType:createAimPoint)");
	}

	/// <summary>
	/// Each hand IK is enabled only if the item has its matching grab point: back hand with the far
	/// grab point, front hand with the close grab point.
	/// </summary>
	public void turnOnIKs ()
	{
		if(ik_back_hand != null && handheld_item_script.far_grab_point_game_object != null)
		{
			ik_back_hand.SetActive(true);
		}
		if(ik_front_hand != null && handheld_item_script.close_grab_point_game_object != null)
		{
			ik_front_hand.SetActive(true);
		}
	}

	/// <summary>
	/// Uses the same grab-point pairing as turnOnIKs, so only IKs that turnOnIKs could have enabled
	/// get switched off.
	/// </summary>
	public void turnOffIKs ()
	{
		if(ik_back_hand && handheld_item_script.far_grab_point_game_object != null)
		{
			ik_back_hand.SetActive(false);
		}
		if(ik_front_hand && handheld_item_script.close_grab_point_game_object != null)
		{
			ik_front_hand.SetActive(false);
		}
	}

	/// <summary>
	/// Any New_Projectile leaves a flesh wound, even during the collision cooldown, because that
	/// check runs before the can_collide early return.
	/// </summary>
	public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)	
	{
		base.handleCollisionEnter2D (collision_2d, this_collision_part);

		if (collision_2d.gameObject.GetComponent<New_Projectile> ()) {
			createFleshWound (collision_2d, this_collision_part);
		}

		if (can_collide == false) {
			return;
		}

		// Impact damage needs a Rigidbody2D and a VelocityTracker on the hitter. This character's
		// own VelocityTracker is read without a check, so it must have one.
		if (collision_2d.gameObject && collision_2d.gameObject.GetComponent<Rigidbody2D>() && collision_2d.gameObject.GetComponent<VelocityTracker>())
		{
			ObscuredFloat velocity_of_hitter = collision_2d.gameObject.GetComponent<VelocityTracker>().last_frame_velocity.magnitude;
			ObscuredFloat velocity_of_self = gameObject.GetComponent<VelocityTracker>().last_frame_velocity.magnitude;
			DamageInfo damage_info = collision_2d.gameObject.GetComponentInParent<DamageInfo>();
			New_Projectile projectile = collision_2d.transform.GetComponent<New_Projectile>();
			Vector2 hitter_velocity_normalized = collision_2d.gameObject.GetComponent<VelocityTracker>().last_frame_velocity.normalized;

			if (damage_info != null)
			{
				// damage_amount starts at 1 and adds ceil(speed / velocity_damage_multiplier) for
				// each side faster than velocity_damage_resistance. For example, with resistance 5
				// and multiplier 10, a hitter at 12 and self at 3 give 1 + ceil(1.2) = 3.
				ObscuredInt damage_amount = 1;
				if (velocity_of_hitter > velocity_damage_resistance)
				{
					damage_amount += (int)System.Math.Ceiling(velocity_of_hitter / velocity_damage_multiplier);
				}
				if (velocity_of_self > velocity_damage_resistance)
				{
					damage_amount += (int)System.Math.Ceiling((double)(velocity_of_self / velocity_damage_multiplier));
				}
				AudioManager.instance.playSoundAfterPreviousOnePlayed (gameObject, AudioManager.instance.preloaded_sounds["Ragdoll Projectile Hit"], true, true);

				// Ragdoll and knockback need removeHealth to return true and the hitter to be a
				// New_Projectile. Clearing can_collide and the timer makes later contacts return
				// early at the can_collide check.
				if (can_collide && removeHealth (damage_info.cause, damage_info.who_created_me, health) && projectile != null) {
					collision_cooldown_timer = 0.0f;
					can_collide = false;
					this.transform.SetParent (null);
					enableRagdoll ();
					// The horizontal part follows the hitter's direction and the vertical part is
					// always straight up. Both are scaled by the projectile's knockback force and
					// this character's modifier.
					Vector2 knockback_from_hit = new Vector2 (hitter_velocity_normalized.normalized.x, Vector2.up.y) * (float)projectile.knockback_force * (float)knock_back_modifier;
					print (damage_info.gameObject.name + " Added " + knockback_from_hit
						+ " to " + this_collision_part.gameObject.name
						+ " Hitters last frame velocity.x = " + hitter_velocity_normalized.normalized.x 
						+ " with knockback force = " + projectile.knockback_force + " and a knockback modfier = " + knock_back_modifier);
					// Rockets push six limbs at once. Vector2.right.y and left.y are 0, so the
					// front ankle and back elbow get a purely horizontal push, and the front elbow
					// is pushed against the hitter's motion. Other projectiles push only the
					// struck limb.
					if (collision_2d.gameObject.GetComponent<New_Rocket> ()) {
						limbs [LimbType.Head].GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hitter_velocity_normalized.normalized.x, Vector2.up.y) * (float)projectile.knockback_force * (float)knock_back_modifier);
						limbs [LimbType.Pelvis].GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hitter_velocity_normalized.normalized.x, Vector2.up.y) * (float)projectile.knockback_force * (float)knock_back_modifier);
						limbs [LimbType.BackAnkle].GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hitter_velocity_normalized.normalized.x, Vector2.down.y) * (float)projectile.knockback_force * (float)knock_back_modifier);
						limbs [LimbType.FrontAnkle].GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hitter_velocity_normalized.normalized.x, Vector2.right.y) * (float)projectile.knockback_force * (float)knock_back_modifier);
						limbs [LimbType.BackElbow].GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hitter_velocity_normalized.normalized.x, Vector2.left.y) * (float)projectile.knockback_force * (float)knock_back_modifier);
						limbs [LimbType.FrontElbow].GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-hitter_velocity_normalized.normalized.x, -hitter_velocity_normalized.y) * (float)projectile.knockback_force * (float)knock_back_modifier);
					} else {
						this_collision_part.GetComponent<Rigidbody2D> ().AddForce (knockback_from_hit);
					}
				}
			}

			// Once the character is dead, a further hit from the Projectile layer knocks the item
			// loose.
			if (is_dead) {
				if (collision_2d.gameObject.layer == LayerMask.NameToLayer ("Projectile")
					|| collision_2d.gameObject.layer == LayerMask.NameToLayer ("Projectile")) {
					{
						loseHandheldItem ();
					}
				}
			}
		} else if (collision_2d.gameObject && collision_2d.transform.root.GetComponent<Rigidbody2D>() && collision_2d.transform.root.GetComponent<VelocityTracker>()) {
			print ("yes" + collision_2d.transform.root.name);
		}
	}

	/// <summary>
	/// The early return limits the drop roll to once per ragdoll. Random.Range(0, 2) on ints
	/// returns 0 or 1, so the item drops half the time.
	/// </summary>
	public override void enableRagdoll ()
	{
		if(is_ragdoll)
		{
			return;
		}
		base.enableRagdoll ();

		int chance_to_lose_item = Random.Range (0, 2);
		if(chance_to_lose_item == 1)
		{
			loseHandheldItem ();
		}
	}

	/// <summary>
	/// onDisarmed fires only while the item is still held. detachFromCharacter still runs on repeat
	/// calls.
	/// </summary>
	public virtual void becomeDisarmed()
	{
		if (onDisarmed != null && has_lost_handheld_item == false)
		{
			onDisarmed(handheld_item_script.gameObject);
		}
		loseHandheldItem ();
		handheld_item_script.detachFromCharacter ();
	}

	/// <summary>
	/// Hand IKs are destroyed on every call, before the has_lost_handheld_item guard, so they go
	/// even if the item was already dropped.
	/// </summary>
	public virtual void loseHandheldItem()
	{
		{
			if(ik_back_hand != null)
			{
				Destroy(ik_back_hand);
			}
			if(ik_front_hand != null)
			{
				Destroy(ik_front_hand);
			}
		}

		if (has_lost_handheld_item)
		{
			return;
		}
		has_lost_handheld_item = true;

		// The item is unparented, its joint disabled and its body made dynamic. It is then flung
		// up to 500 sideways either way and 0 to 500 upward, with random spin.
		handheld_item.transform.SetParent (null);
		if (handheld_item.GetComponent<FixedJoint2D> ()) {
			handheld_item.GetComponent<FixedJoint2D> ().enabled = false;
		}
		Rigidbody2D weapon_rigidbody = handheld_item.GetComponent<Rigidbody2D> ();
		weapon_rigidbody.isKinematic = false;
		weapon_rigidbody.AddForce (new Vector2 (Random.Range (-500f, 500f), Random.Range (0f, 500f)));
		weapon_rigidbody.AddTorque(Random.Range (-500f, 500f));
		// The back arm's bodies go non-kinematic, and the front arm's do too when the item is
		// two-handed.
		foreach (Rigidbody2D rigidbody in limbs[LimbType.BackShoulder].GetComponentsInChildren<Rigidbody2D>()) {
			rigidbody.isKinematic = false;
		}
		if (handheld_item_script.is_two_handed)
		{
			foreach (Rigidbody2D rigidbody in limbs[LimbType.FrontShoulder].GetComponentsInChildren<Rigidbody2D>()) {
				rigidbody.isKinematic = false;
			}
		}

		fixVisuallyBrokenBones ();
	}

	/// <summary>
	/// Listeners are notified and the delegate is then cleared, so later jams notify nobody unless
	/// handlers are added again.
	/// </summary>
	public virtual void jamWeapon()
	{
		if (onHasJammedWeapon != null) {
			onHasJammedWeapon ();
			onHasJammedWeapon = null;
		}
	}

	/// <summary>
	/// Unlike jamWeapon, listeners stay subscribed and hear every call.
	/// </summary>
	public void runOutOfAmmo()
	{
		if(onRunOutOfAmmo != null)
		{
			onRunOutOfAmmo.Invoke();
		}
	}

	/// <summary>
	/// The held item must carry a New_Weapon component.
	/// </summary>
	public virtual void restockWeapon ()
	{
		handheld_item.GetComponent<New_Weapon> ().restock ();
	}

	/// <summary>
	/// The base never jams, so calculated_chance_of_jamming reads 0 unless a subclass overrides
	/// this.
	/// </summary>
	protected virtual ObscuredFloat calculateChanceOfJamming()
	{
		return 0.0f;
	}
}
