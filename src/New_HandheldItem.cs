/*
 * Gives a character-held item its shared behaviour: it finds its owning character on start, builds
 * helper aim objects, points the character's IK hands at its grip points and reacts to hits. Awake
 * and Start run first and fill the caches (renderers, particle list, aim objects) that the later
 * calls rely on. beginAim then poses the item toward the aim point and shows it, while
 * moveCharacterIKAndBones keeps the hands on it. Collisions share one cooldown timer, which Update
 * advances, so a single impact is not handled twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Abstract class that represents an item that can be held by a character
/// </summary>
public abstract class New_HandheldItem: MonoBehaviour{

	public delegate void handheldItemAppeared(HandheldItem source, System.EventArgs args);
	public static event handheldItemAppeared itemAppeared;

	public AudioClip collision_sound;
	public AudioClip jammed_sound;
	/// <summary>
	/// Length of the window, in seconds, after a handled hit during which Update keeps can_collide
	/// false.
	/// </summary>
	protected const float COLLISION_COOLDOWN_MAX = 0.1f;

	protected SpriteRenderer[] sprite_renderers;
	protected Rigidbody2D rigid_body_2d;

	public Rigidbody2D[] rigid_bodies_2d;
	protected List<GameObject> particle_effects;
	[SerializeField]
	protected GameObject[] particle_effect_prefabs;
	[SerializeField]
	public GameObject close_grab_point_game_object;
	[SerializeField]
	public GameObject far_grab_point_game_object;
	[SerializeField]
	public GameObject launch_point_game_object;
	[SerializeField]
	public GameObject additional_launch_point_game_object;
	[SerializeField]
	protected GameObject projectile_waste_spawn_point_game_object;
	[SerializeField]
	protected GameObject projectile_prefab;
	[SerializeField]
	protected GameObject projectile_waste_prefab;
	
	protected ObscuredFloat aim_duration;
	public ObscuredFloat current_aim_time;
	protected GameObject initial_aim_goal_object;
	protected GameObject aim_goal_object;
	protected GameObject initial_recoil_goal_object;

	public GameObject aim_point_object;

	public ObscuredFloat force;
	[HideInInspector]
	public ObscuredFloat original_fire_rate;
	public ObscuredFloat fire_rate;
	public ObscuredFloat radius;

	[SerializeField]
	protected ObscuredFloat min_recoil_force;
	[SerializeField]
	protected ObscuredFloat max_recoil_force;
	[SerializeField]
	protected ObscuredFloat min_recoil_angle;
	[SerializeField]
	protected ObscuredFloat max_recoil_angle;
	[SerializeField]
	protected ObscuredFloat recoil_duration;
	protected ObscuredFloat current_recoil_time;

	[HideInInspector]
	public ObscuredBool is_mirrored;
	[HideInInspector]
	public ObscuredBool can_fire;
	[HideInInspector]
	public ObscuredBool is_aiming;
	protected ObscuredBool is_hidden;

	/// <summary>
	/// Starting at the maximum means the first Update already pushes the timer past the limit, so
	/// collisions are allowed from the start.
	/// </summary>
	protected ObscuredFloat collision_cooldown_timer = COLLISION_COOLDOWN_MAX;
	protected ObscuredBool can_collide = true;
	
	protected ObscuredFloat player_minimum_skilled_draw_duration = 0.25f;
	protected ObscuredFloat player_maximum_skilled_draw_duration = 0f;
	protected ObscuredFloat ai_minimum_skilled_draw_duration = 1f;
	protected ObscuredFloat ai_maximum_skilled_draw_duration = 0.2f;

	public New_Character_ShootingType character_script;
	public ObscuredBool is_two_handed;
	public ObscuredBool is_automatic;
	public ObscuredBool doesnt_require_character; //for throwables
	/// <summary>
	/// Private and only ever incremented, so collision sounds play at most three times over the
	/// item's life.
	/// </summary>
	private ObscuredInt amount_of_collision_sounds_played;

	
	// Use this for initialization
	public virtual void Awake () {
		// Snapshot of the inspector fire rate, taken before anything else can change fire_rate.
		original_fire_rate = fire_rate;
		rigid_bodies_2d = GetComponentsInChildren<Rigidbody2D>();

		// Falls back to the item itself so that particle effects and launches always have a
		// position.
		if(!launch_point_game_object){
			launch_point_game_object = gameObject;
		}
	}
	
	public virtual void Start () {
		// With no character above it the component disables and destroys itself, and returns
		// before the code below reads the parent's character data.
		if(GetComponentInParent<New_BaseCharacter>() == null) {
			this.enabled = false;
			Destroy(this);
			return;
		}

		checkCreateAimObjects();
		GetComponentInParent<New_BaseCharacter>().character_info.weapon_name = PlayerDatabaseUtils.cleanString(name);

		// When doesnt_require_character is set, character_script is not looked up here and keeps
		// whatever was assigned before; the mirroring check below reads it in both cases.
		if(!doesnt_require_character) {
			character_script = GetComponentInParent<New_Character_ShootingType>();
		}

		sprite_renderers = GetComponentsInChildren<SpriteRenderer >();
		rigid_body_2d = GetComponent<Rigidbody2D>();

		// Flipping the Y scale for a mirrored character keeps the sprite upright when the item
		// faces the other way.
		if(character_script.is_mirrored) {
			this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y*-1, this.transform.localScale.z);
		}

		// Reparenting the grip points to the item makes them follow it, which is what lets
		// moveCharacterIKAndBones pull the hands along with the weapon.
		if(close_grab_point_game_object != null) {
			close_grab_point_game_object.transform.SetParent(transform);
		}

		if(far_grab_point_game_object != null) {
			far_grab_point_game_object.transform.SetParent(transform);
		}

		// instantiateParticleEffects adds to this list, so it has to run after Start.
		particle_effects = new List<GameObject>();
	}

	private void Update() {
		collision_cooldown_timer += Time.deltaTime;
		// For example, right after a hit the timer is 0, and it only passes 0.1 once frames
		// totalling more than 0.1 s have elapsed.
		if(collision_cooldown_timer <= COLLISION_COOLDOWN_MAX) {
			can_collide = false;
		} else {
			can_collide = true;
		}
	}
	
	// Update is called once per frame
	public virtual void LateUpdate () {
	}

	public void instantiateParticleEffects() {
		ObscuredInt counter;
		GameObject particle_effect;
		ObscuredVector3 launch_point_position = launch_point_game_object.transform.position;
		ObscuredVector3 additional_launch_point_position = Vector3.zero;

		if(additional_launch_point_game_object != null) {
			additional_launch_point_position = additional_launch_point_game_object.transform.position;
		}

		// Each prefab is spawned once at the launch point with the item's rotation, and again at
		// the additional point with that point's rotation if one exists. With two prefabs and an
		// additional point, that makes four objects.
		for(counter = 0; counter < particle_effect_prefabs.Length; counter++) {
			particle_effect = GameObject.Instantiate(
				particle_effect_prefabs[counter],
				launch_point_position, transform.rotation) as GameObject;

			particle_effects.Add(particle_effect);

			if(additional_launch_point_game_object != null) {
				particle_effect = GameObject.Instantiate(
					particle_effect_prefabs[counter],
					additional_launch_point_position, additional_launch_point_game_object.transform.rotation) as GameObject;
				particle_effects.Add(particle_effect);
			}
		}
	}

	/// <summary>
	/// Make the weapon appear where the character's back shoulder is.
	/// </summary>
	public virtual void beginAim() {
		// Does nothing while already aiming, so repeated calls don't restart the pose until
		// is_aiming is cleared.
		if(!is_aiming) {
			current_aim_time = 0;
			// The item's current pose is stored as the start of the move toward the aim goal.
			initial_aim_goal_object.transform.position = transform.position;
			initial_aim_goal_object.transform.rotation = transform.rotation;

			Vector3 direction = aim_point_object.transform.position - character_script.limbs[New_BaseCharacter.LimbType.BackShoulder].transform.position;
			float angle = Mathf.Atan2(direction.y, direction.x)*Mathf.Rad2Deg;
			// The goal sits radius units from the back shoulder toward the aim point. If the aim
			// point is straight above the shoulder, the angle is 90 and a radius of 1 places the
			// goal one unit above the shoulder.
			aim_goal_object.transform.position = character_script.limbs[New_BaseCharacter.LimbType.BackShoulder].transform.position +
				Quaternion.AngleAxis(angle, Vector3.forward)*(Vector3.right*radius);

			// The random spread of ±calculated_accuracy_change degrees changes only the goal's
			// rotation, not its position.
			float accuracy_offset = UnityEngine.Random.Range(-(float)character_script.calculated_accuracy_change, (float)character_script.calculated_accuracy_change);
			angle += accuracy_offset;
			aim_goal_object.transform.rotation = Quaternion.Euler(0, 0, angle);
	
			handheldItemEnableOrDisable(true);
			character_script.turnOnIKs();

			is_aiming = true;
		}
	}

	public virtual void OnCollisionEnter2D(Collision2D collision_2d) {
		if(!can_collide) {
			return;
		}
		// The sound plays for any collision once the cooldown allows it, before the kind of object
		// hit is checked.
		if(amount_of_collision_sounds_played < 3) {
			AudioManager.instance.playSound(gameObject, collision_sound, true, true);
			amount_of_collision_sounds_played++;
		}

		if(collision_2d.gameObject.GetComponent<New_Rocket>() && can_collide) {
			collision_cooldown_timer = 0f;
			can_collide = false;
			
			//arrow the character!
			character_script.handleCollisionEnter2D(collision_2d, character_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
		} else if(can_collide && !doesnt_require_character && collision_2d.gameObject.CompareTag("Projectile") && collision_2d.gameObject.GetComponentInParent<DamageInfo>().who_created_me != character_script.character_info) {
			collision_cooldown_timer = 0f;
			can_collide = false;
			character_script.becomeDisarmed();
			GetComponent<Rigidbody2D>().AddForce(new Vector2(
				collision_2d.gameObject.GetComponent<VelocityTracker>().last_frame_velocity.normalized.x,
				Vector2.up.y)
				*(float)collision_2d.gameObject.GetComponent<New_Projectile>().knockback_force/50);
		}
	}

	public virtual void detachFromCharacter() {
		// With no far grip point, moveCharacterIKAndBones stops moving the hands and setUpRadius
		// only logs an error.
		far_grab_point_game_object = null;
		close_grab_point_game_object = null;
	}

	public void handheldItemEnableOrDisable(ObscuredBool enable_or_disable) {
		// Colliders are fetched fresh on every call. Renderers come from the array cached in
		// Start, so this must not run before Start.
		foreach(Collider2D collider_2d in GetComponentsInChildren<Collider2D>()) {
			collider_2d.enabled = enable_or_disable;
		}

		foreach(SpriteRenderer sprite_renderer in sprite_renderers) {
			sprite_renderer.enabled = enable_or_disable;
		}

		// moveCharacterIKAndBones skips all hand placement while is_hidden is true.
		is_hidden = !enable_or_disable;
	}

	/// <summary>
	/// Sets up the bounds at which an IK hand 'sticks' to the weapon.
	/// </summary>
	public void setUpRadius() {
		if(far_grab_point_game_object != null) {
			// The shoulder-to-wrist distance plus 0.2: a 0.8 arm gives 1.0, which the two-handed
			// case below cuts to 0.2.
			radius = Vector2.Distance(character_script.limbs[New_BaseCharacter.LimbType.BackShoulder].transform.position,
				character_script.limbs[New_BaseCharacter.LimbType.BackWrist].transform.position)+0.2f;
		} else {
			// radius keeps its previous value on this path, and is_two_handed is not changed.
			Debug.LogError("far_grab_point_game_object is not set on projectile launcher prefab. (Weapon:Start)");
			return;
		}

		if(close_grab_point_game_object != null) {
			// is_two_handed is only ever set to true here, never cleared.
			is_two_handed = true;
			radius /= 5;
		}
	}

	/// <summary>
	/// Move the character IKs and bones.
	/// </summary>
	public virtual void moveCharacterIKAndBones() {
		// Hands move only while the item is visible, the character is alive, the back IK hand is
		// active and a far grip point exists.
		if(!is_hidden && character_script && !character_script.is_dead && character_script.ik_back_hand && character_script.ik_back_hand.activeSelf && far_grab_point_game_object) {
			character_script.ik_back_hand.transform.position = far_grab_point_game_object.transform.position;

			if(!character_script.is_mirrored) {
				character_script.ik_back_hand.transform.localEulerAngles =
					new Vector3(
						character_script.ik_back_hand.transform.localEulerAngles.x,
						character_script.ik_back_hand.transform.localEulerAngles.y,
						transform.localEulerAngles.z);
			} else {
				// When mirrored, the Z rotation becomes 180 minus the item's angle, so an item at
				// 30 degrees gives the hand 150.
				character_script.ik_back_hand.transform.localEulerAngles =
					new Vector3(
						character_script.ik_back_hand.transform.localEulerAngles.x,
						character_script.ik_back_hand.transform.localEulerAngles.y,
						transform.localEulerAngles.z*-1+180);
			}

			// The front hand is placed only for items that also have a close grip point.
			if(character_script.ik_front_hand && character_script.ik_front_hand.activeSelf && close_grab_point_game_object) {
				character_script.ik_front_hand.transform.position = close_grab_point_game_object.transform.position;

				if(!character_script.is_mirrored) {
					character_script.ik_front_hand.transform.localEulerAngles =
						new Vector3(
							character_script.ik_front_hand.transform.localEulerAngles.x,
							character_script.ik_front_hand.transform.localEulerAngles.y,
							transform.localEulerAngles.z);
				} else {
					character_script.ik_front_hand.transform.localEulerAngles =
						new Vector3(
							character_script.ik_front_hand.transform.localEulerAngles.x,
							character_script.ik_front_hand.transform.localEulerAngles.y,
							transform.localEulerAngles.z*-1+180);
				}
			}
		}
	}

	/// <summary>
	/// Checks to create the objects that are needed for aiming calculations, if they dont exist yet.
	/// </summary>
	public void checkCreateAimObjects() {
		if(aim_point_object == null) {
			// The aim point is parented to the item itself, so it moves along with it.
			aim_point_object = new GameObject(name+"Aim");
			aim_point_object.transform.SetParent(transform);
		}

		if(aim_goal_object == null) {
			aim_goal_object = new GameObject(name+"aim goal");
			// The goal objects are parented to the item's parent rather than the item. Aiming
			// moves the item toward them, so they must not move with it.
			aim_goal_object.transform.SetParent(transform.parent.transform);
		}
		
		if(initial_aim_goal_object == null) {
			initial_aim_goal_object = new GameObject(name+"initial_aim goal");
			initial_aim_goal_object.transform.SetParent(transform.parent.transform);
		}

		if(initial_recoil_goal_object == null) {
			initial_recoil_goal_object = new GameObject(name+"initial_recoil aim goal");
			initial_recoil_goal_object.transform.SetParent(transform.parent.transform);
		}
	}
}
