/*
 * A throwable weapon whose aim has two phases. First it draws from the pelvis to a spot beside the
 * head over the character's draw duration. Then it swings toward the aim goal over max_throw_time
 * and launches when the fire-rate timer allows. It hides itself when out of ammo. On hitting
 * ground it swaps itself for a breakable object that inherits its motion and damage data. Each
 * launched projectile gets the same damage, velocity-tracking and tag components.
 */
using System;
using UnityEngine.Networking;
using System.Linq;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class New_Throwable: New_Weapon {
	[SerializeField]
	public GameObject throwable_breakable_prefab;
	/// <summary>
	/// Time spent in the swing phase. It stays at 0 during the draw, and is reset to 0 after each
	/// launch.
	/// </summary>
	protected ObscuredFloat throw_time;
	protected ObscuredFloat max_throw_time = 0.2f;

	public override void aim() {
		if(!is_aiming) {
			return;
		}

		// The offset beside the head flips its X sign with the character's facing.
		if(character_script.is_mirrored) {
			initial_aim_goal_object.transform.position = (Vector2)character_script.limbs[New_BaseCharacter.LimbType.Head].transform.position + new Vector2(2, 0.5f);
		} else {
			initial_aim_goal_object.transform.position = (Vector2)character_script.limbs[New_BaseCharacter.LimbType.Head].transform.position + new Vector2(-2, 0.5f);
		}

		// Vector3.Lerp clamps its factor, so the item rests at the goal once throw_time reaches
		// max_throw_time.
		transform.position = Vector3.Lerp(initial_aim_goal_object.transform.position, aim_goal_object.transform.position, (float) throw_time/ (float) max_throw_time);
		transform.rotation = Quaternion.Lerp(initial_aim_goal_object.transform.rotation, aim_goal_object.transform.rotation, (float) throw_time/ (float) max_throw_time);

		// Draw phase: with a draw duration of 0.5, after 0.25 s the item is halfway from the
		// pelvis to the spot beside the head. This overrides the position set above.
		if((float) current_aim_time / (float) character_script.calculated_draw_duration < 1.0f) {
			current_aim_time += Time.deltaTime;
			transform.position = Vector3.Lerp(character_script.limbs[New_BaseCharacter.LimbType.Pelvis].transform.position, initial_aim_goal_object.transform.position, (float) current_aim_time/ (float) character_script.calculated_draw_duration);
		}
		else {
			throw_time += Time.deltaTime;
		}

		// current_aim_time is not reset here, so later throws skip the draw and repeat only the
		// 0.2 s swing.
		if((float) throw_time/ (float) max_throw_time >= 1.0f && (float) firerate_timer < 0) {
			launchProjectile();

			firerate_timer = fire_rate;
			throw_time = 0f;
		}
	}

	public override void Update() {
		base.Update();
		// The is_hidden check stops the item from being hidden again on every frame once it runs
		// out of ammo.
		if(!is_hidden && current_ammo_count <= 0) {
			handheldItemEnableOrDisable(false);
		}
	}

	public override void OnCollisionEnter2D(Collision2D collision_2d) {
		base.OnCollisionEnter2D(collision_2d);

		// Any collided object whose name contains "Ground" counts as terrain.
		if(throwable_breakable_prefab != null && collision_2d.gameObject.name.Contains("Ground")) {
			handheldItemEnableOrDisable(false);

			GameObject throwable_breakable =
				GameObject.Instantiate<GameObject>(throwable_breakable_prefab,
					transform.position,
					transform.rotation);

			// The first child with a Rigidbody2D acts as the breakable's root and receives the
			// damage components.
			GameObject breakable_root_object = throwable_breakable.GetComponentInChildren<Rigidbody2D>().gameObject;
			breakable_root_object.AddComponent<BreakableProjectile>();
			DamageInfo damage_info = breakable_root_object.AddComponent<DamageInfo>();
			
			damage_info.damage = 10;
			damage_info.cause = New_BaseCharacter.CauseOfHealthModificationType.Breakable;
			damage_info.who_created_me = character_script.character_info;
			breakable_root_object.AddComponent<VelocityTracker>();
			breakable_root_object.GetComponent<BreakableProjectile>().damage_info = damage_info;
			breakable_root_object.GetComponent<BreakableProjectile>().knockback_force = force;
			breakable_root_object.GetComponent<BreakableProjectile>().should_destroy = true;
            breakable_root_object.tag = "Projectile";
			

			// Copying both velocities lets the pieces carry on with the item's motion.
			throwable_breakable.GetComponentInChildren<Rigidbody2D>(true).velocity = GetComponent<Rigidbody2D>().velocity;
			throwable_breakable.GetComponentInChildren<Rigidbody2D>(true).angularVelocity = GetComponent<Rigidbody2D>().angularVelocity;

			// The breakable is spawned already in contact, so the ground collision is passed to it
			// directly.
			throwable_breakable.GetComponent<New_Breakable>().OnCollisionEnter2D(collision_2d);
		}
	}

	protected override GameObject instantiateProjectile(int index, GameObject launch_point_object) {
		GameObject projectile_root_object = base.instantiateProjectile(index, launch_point_object);
		// Components go on the first child with a Rigidbody2D. Collision code reads DamageInfo
		// through GetComponentInParent, which finds it on this object.
		GameObject main_projectile_object = projectile_root_object.GetComponentInChildren<Rigidbody2D>().gameObject;
		main_projectile_object.AddComponent<New_Projectile>();
		DamageInfo damage_info = main_projectile_object.AddComponent<DamageInfo>();
		damage_info.damage = 10;
		damage_info.cause = New_BaseCharacter.CauseOfHealthModificationType.Breakable;
		damage_info.who_created_me = character_script.character_info;
		
		main_projectile_object.AddComponent<VelocityTracker>();
		main_projectile_object.GetComponent<New_Projectile>().damage_info = damage_info;
		main_projectile_object.GetComponent<New_Projectile>().knockback_force = force;
        main_projectile_object.tag = "Projectile";

		// Returns the spawned projectile_root_object.
		return projectile_root_object;
	}
}
