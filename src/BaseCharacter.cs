/*
 * Drives a 2D ragdoll character made of child bones. Awake names the character, finds the limb
 * objects and collects the bone rigidbodies that enableRagdoll later hands over to physics. Start
 * shows the player's chosen fashion item, gives every collider a CollisionDetection relay that
 * sends collisions back into handleCollisionEnter2D, and mirrors characters placed right of the
 * camera. Death goes through either die overload, which runs callbacks once and then ragdolls the
 * body, after which Update twitches resting bones. Slicing is requested by sliceRagdoll and
 * carried out in LateUpdate, and ragdoll dancing pulls the neck toward a magnet object during
 * physics steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseCharacter : MonoBehaviour, MultipartCollider2DInterface
{
	/// <summary>
	///  This class holds the information of a character.
	/// </summary>
	public class CharacterInfo
	{
		#region ConstructorMethods
		public CharacterInfo() { }
		/// <summary>
		/// Sets both equipment names to "Nothing" so ToString has text for them; the two-argument
		/// constructor below leaves them unassigned.
		/// </summary>
		public CharacterInfo(ObscuredString the_name, CharacterSkillSheet the_skill_sheet, GameObject the_character_object)
		{
			this.name = the_name;
			this.fashion_item_name = "Nothing";
			this.weapon_name = "Nothing";
			this.skill_sheet = the_skill_sheet;
			this.character_object = the_character_object;
		}

		/// <summary>
		/// Used by Awake with the cleaned object name; it gets a fresh skill sheet whose stats all
		/// start at 0 of 10.
		/// </summary>
		public CharacterInfo(ObscuredString the_name, GameObject the_character_object)
		{
			this.name = the_name;
			this.skill_sheet = new BaseCharacter.CharacterSkillSheet();
			this.character_object = the_character_object;
		}
		#endregion

		#region Information
		public ObscuredString name;
		public ObscuredString fashion_item_name;
		public ObscuredString weapon_name;
		public CharacterSkillSheet skill_sheet;
		public GameObject character_object;
		#endregion

		#region MainMethods
		public override string ToString()
		{
			if (this.name == null) { return "Empty Character Name."; }

			return "" + this.name + " is wearing " + this.fashion_item_name + " and wielding " + this.weapon_name + ".";
		}
		#endregion
	}



	/// <summary>
	/// This class represents a character's values.
	/// </summary>
	public class CharacterSkillSheet
	{
		public CharacterSkillStat fire_rate = new CharacterSkillStat();
		public CharacterSkillStat ammo_capacity = new CharacterSkillStat();
		public CharacterSkillStat accuracy = new CharacterSkillStat();
		public CharacterSkillStat projectile_speed = new CharacterSkillStat();
		public CharacterSkillStat weapon_draw_speed = new CharacterSkillStat();

		public CharacterSkillSheet() { }
	}
    #region Audio
    [SerializeField]
    AudioClip ground_collision_sound;
    [SerializeField]
    AudioClip generic_collision_sound;

    #endregion
    /// <summary>
    ///  This class represents a character's stat
    /// </summary>
    public class CharacterSkillStat
	{
		#region ConstructorMethods
		public CharacterSkillStat()
		{
			this.max_value = 10;
			this.current_value = 0;
		}
		public CharacterSkillStat(ObscuredInt _max_value, ObscuredInt _current_value)
		{
			this.max_value = _max_value;
			this.current_value = _current_value;
		}
		#endregion
		#region Information
		public ObscuredInt max_value;
		public ObscuredInt current_value;
		#endregion
		#region MainMethods
		/// <summary>
		/// Divides in float, so 3 of a maximum of 10 gives 0.3; with a maximum of 0 the float
		/// division yields infinity or NaN rather than throwing.
		/// </summary>
		public ObscuredFloat percentage_of_current_value { get { return (ObscuredFloat) (float)this.current_value / (float)this.max_value; } }
		#endregion
	}



	/// <summary>
	/// This class represents a character's statistics for a gameplay.
	/// </summary>
	public StatisticRecorder.GameModeCharacterStat character_stat;

	#region DeathInfo
	/// <summary>
	/// This class represents the event that occurs when a character dies.
	/// </summary>
	public class Death
	{
		/// <summary>
		/// Filled in by the subclass constructors; a plain Death keeps the enum's first value,
		/// KilledByProjectile.
		/// </summary>
		public CauseOfDeath cause_of_death;
		public CharacterInfo killer;
		public CharacterInfo the_killed;
		public DateTime death_datetime;
	}

	/// <summary>
	/// This class represents the event that occurs when a character is killed by a projectile.
	/// </summary>
	public class ProjectileDeath : Death
	{
		public ProjectileDeath(CharacterInfo the_killer, CharacterInfo _the_killed, DateTime the_time_of_death, ObscuredString the_projectile_launcher_name, ObscuredString the_limb_hit)
		{
			this.cause_of_death = CauseOfDeath.KilledByProjectile;
			this.killer = the_killer;
			this.the_killed = _the_killed;
			this.death_datetime = the_time_of_death;
			this.projectile_launcher_name = the_projectile_launcher_name;
			this.limb_hit = the_limb_hit;
		}

		public ObscuredString projectile_launcher_name;
		public ObscuredString limb_hit;

		public override string ToString()
		{
			return "Cause of Death: " + this.cause_of_death.ToString()
			+ ", Killer: " + this.killer + ", The Killed: " + this.the_killed
			+ ", Weapon: " + this.projectile_launcher_name;
		}
	}

	public class BreakableDeath : Death
	{
		/// <summary>
		/// The fourth argument is stored as breakable_name, not as a launcher name.
		/// </summary>
		public BreakableDeath(CharacterInfo the_killer, CharacterInfo _the_killed, DateTime the_time_of_death, ObscuredString the_projectile_launcher_name, ObscuredString the_limb_hit)
		{
			this.cause_of_death = CauseOfDeath.KilledByBreakable;
			this.killer = the_killer;
			this.the_killed = _the_killed;
			this.death_datetime = the_time_of_death;
			this.breakable_name = the_projectile_launcher_name;
			this.limb_hit = the_limb_hit;
		}

		public ObscuredString breakable_name;
		public ObscuredString limb_hit;
	}

	public class Spare
	{
		public Spare() { }
		public Spare(CharacterInfo _sparer, CharacterInfo _spared)
		{
			this.sparer = _sparer;
			this.spared = _spared;
		}
		public CharacterInfo sparer;
		public CharacterInfo spared;
	}

	public enum CauseOfDeath
	{
		KilledByProjectile = 0,

		KilledByBreakable = 100,

		KilledByEnvironment = 200,

		KilledByLimb = 300,

		KilledByUnknown = 400,

		KilledByDebug = 500,

		KilledByExplosion = 600,

		KilledBySpecial = 700
	}
	#endregion
	#region Delegates
	/// <summary>
	/// onCharacterDeath receives a Death record only from die(Death); deathCallback is invoked by
	/// both die overloads.
	/// </summary>
	public delegate void CharacterDeathDelegate(Death the_death);
	public CharacterDeathDelegate onCharacterDeath;

	public delegate void CharacterScriptStartDelegate(BaseCharacter the_character);
	public CharacterScriptStartDelegate onCharacterScriptStart;

	public delegate void died();
	public died deathCallback;
	#endregion

	public enum CharacterSide
	{
		None,
		Left,
		Right
	}

	/// <summary>
	/// Changed only through healDamage and takeDamage; reaching zero does not call die here.
	/// </summary>
	public ObscuredInt health = 10;
	[HideInInspector]
	public List<Rigidbody2D> bones = new List<Rigidbody2D>();

	#region Information
	/// <summary>
	/// This holds the barecharacter's important informatin during the sandbox game mode.
	/// </summary>
	[HideInInspector]
	public CharacterInfo character_info;

	protected RaycastHit2D raycast_hit_info;
	protected GameObject selected_game_object;
	/// <summary>
	/// Each FixedUpdate copies this onto the selected object's rigidbody while the character is the
	/// player.
	/// </summary>
	protected ObscuredVector2 rigid_body_velocity;
	protected ObscuredVector2 positional_velocity;
	/// <summary>
	/// Used only by Update's velocity calculation; _previous_position below is a separate copy used
	/// for delta_position.
	/// </summary>
	protected ObscuredVector3 previous_position;

	#endregion

	#region GameObjects
	[HideInInspector]
	public GameObject pelvis;
	[HideInInspector]
	public GameObject torso;
	[HideInInspector]
	public GameObject neck;
	[HideInInspector]
	public GameObject head;

	[HideInInspector]
	public GameObject front_shoulder;
	[HideInInspector]
	public GameObject front_elbow;
	[HideInInspector]
	public GameObject front_wrist;

	[HideInInspector]
	public GameObject back_shoulder;
	[HideInInspector]
	public GameObject back_elbow;
	[HideInInspector]
	public GameObject back_wrist;

	[HideInInspector]
	public GameObject front_hip;
	[HideInInspector]
	public GameObject front_knee;
	[HideInInspector]
	public GameObject front_ankle;

	[HideInInspector]
	public GameObject back_hip;
	[HideInInspector]
	public GameObject back_knee;
	[HideInInspector]
	public GameObject back_ankle;

	[HideInInspector]
	public GameObject dance_magnet;

	[HideInInspector]
	public GameObject ik_front_hand;
	[HideInInspector]
	public GameObject ik_back_hand;
	#endregion
	#region BodyInfo
	[HideInInspector]
	public ObscuredFloat arm_length;
	#endregion
	#region Mirror
	/// <summary>
	/// Set by loseFashionItem so that fashion items detach only once.
	/// </summary>
	public ObscuredBool lost_fashion_item;
	[HideInInspector]
	public ObscuredBool is_mirrored;
	[HideInInspector]
	public ObscuredBool is_dead;
	protected ObscuredBool printed;
	[HideInInspector]
	public ObscuredBool slow_motion_death;
	[HideInInspector]
	public ObscuredBool slow_motion_death_event_complete;
	[HideInInspector]
	public ObscuredBool is_ragdoll;
	[HideInInspector]
	public ObscuredBool is_ragdoll_dancing;
	[HideInInspector]
	public ObscuredFloat dance_drag_timer;
	[HideInInspector]
	public ObscuredBool is_player;
	[HideInInspector]
	public ObscuredBool was_shot;
	#endregion
	#region Sides
	[HideInInspector]
	public CharacterSide character_side;
	#endregion
	#region Injuries
	[HideInInspector]
	public ObscuredString limb_that_was_shot;
	#endregion
	#region MiscellaneousVariables
	[HideInInspector]
	public ObscuredFloat death_slow_motion_timer = 2.0f;

	protected ObscuredFloat normal_head_size;

	protected GameObject head_object;

    #endregion
    #region Chopping
    /// <summary>
    /// Written by sliceRagdoll and read and cleared in LateUpdate, so each request produces one
    /// cut.
    /// </summary>
    ObscuredBool is_going_to_be_sliced = false;
	ObscuredBool is_going_to_be_sliced_with_explosion = false;
	ObscuredFloat explosion_force;
	ObscuredVector2 slicing_point;
	#endregion
	#region FieldsAndProperties
	/// <summary>
	/// Used for death convulsions in Update, which apply torque within ±40 and a force of magnitude
	/// 160.
	/// </summary>
	ObscuredFloat convultions_max_angle = 40.0f;
	ObscuredFloat convultions_force = 160.0f;

	public Vector2 delta_position;
	Vector2 _previous_position;

	#endregion


	#region MainMethods
	public virtual void Awake()
	{
		this.character_stat = new StatisticRecorder.GameModeCharacterStat(PlayerDatabaseUtils.cleanString(this.gameObject.name));
		this.character_info = new CharacterInfo(PlayerDatabaseUtils.cleanString(this.gameObject.name), this.gameObject);

		// The pelvis is searched from the root and most limbs only beneath it, so a missing pelvis
		// breaks those lookups; the IK hands are searched from the root.
		this.pelvis = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "Pelvis");
		this.torso = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "Torso");
		this.neck = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "Neck");
		this.head = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "Head");
		this.front_shoulder = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "ShoulderFront");
		this.front_elbow = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "ElbowFront");
		this.front_wrist = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "WristFront");
		this.back_shoulder = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "ShoulderBack");
		this.back_elbow = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "ElbowBack");
		this.back_wrist = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "WristBack");
		this.front_hip = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "HipFront");
		this.front_knee = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "KneeFront");
		this.front_ankle = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "AnkleFront");
		this.back_hip = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "HipBack");
		this.back_knee = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "KneeBack");
		this.back_ankle = GameManager.findGameObjectInChildrenAndSelf(this.pelvis, "AnkleBack");
		this.ik_front_hand = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "HandFrontIK");
		this.ik_back_hand = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, "HandBackIK");

        this.is_dead = false;

        // Includes inactive children but skips bodies on the FashionItem layer or with "Hit" in
        // their name, so enableRagdoll and the convulsions never touch them.
        foreach (Rigidbody2D bone in this.GetComponentsInChildren<Rigidbody2D>(true))
        {
            if (bone.gameObject.layer != LayerMask.NameToLayer("FashionItem") && !bone.name.Contains("Hit"))
            {
                this.bones.Add(bone);
            }
        }

        // The integer Range excludes its upper bound, giving 0 to 6, so about one character in
        // seven gets the slow-motion death.
        if(UnityEngine.Random.Range(0,7) == 0)
        {
            this.slow_motion_death = true;
        }


        // Re-snapshots the hinge anchors from the current pose before anything moves.
        this.fixVisuallyBrokenBones();
	}

	public virtual void Start()
	{
		// For the player, only the child named "FashionItem" plus the owned item's clean_name
		// stays active (for example "FashionItemHat"). The "FashionItems" container is left alone,
		// and with no owned item every matching child is hidden.
		if (this.is_player)
		{
			foreach (Transform child in this.GetComponentsInChildren<Transform>(true))
			{
				if (child.name != "FashionItems" && child.name.Contains("FashionItem"))
				{
					if (FashionItemInventory.current_owned_fashion_item == null)
					{
						child.gameObject.SetActive(false);
					}
					else if (child.name == "FashionItem" + FashionItemInventory.current_owned_fashion_item.clean_name)
					{
						child.gameObject.SetActive(true);
					}
					else
					{
						child.gameObject.SetActive(false);
					}
				}
			}
		}

		// Adds a CollisionDetection only where none exists, so a repeated Start does not stack
		// relays; by default GetComponentsInChildren skips inactive colliders.
		Collider2D[] parts = this.GetComponentsInChildren<Collider2D>();
		for (ObscuredInt part_index = 0; (int)part_index < parts.Length; part_index++)
		{
			if (!(bool)parts[part_index].gameObject.GetComponent<CollisionDetection>())
			{
				CollisionDetection col_detection = (CollisionDetection) parts[part_index].gameObject.AddComponent<CollisionDetection>();
				col_detection.setParentScript(this);
			}
		}

		// Outside that scene, a pelvis to the right of the main camera mirrors the character; this
		// needs a camera tagged as main.
		if (SceneManager.GetActiveScene().name != "NewMainMenu")
		{
			if (this.pelvis.transform.position.x > Camera.main.transform.position.x)
			{
				this.mirror();
			}
		}
	}

	public virtual void FixedUpdate()
	{

		// Both flags are needed; startRagdollDancing sets both, is_ragdoll through enableRagdoll.
		if ((bool)this.is_ragdoll && (bool)this.is_ragdoll_dancing)
		{
			doRagdollDancing();
		}

		//NOTE: This is for attaching a character to a projectile and other objects/characters.
        if (this.selected_game_object != null && (bool)this.is_player)
        {
            this.selected_game_object.transform.gameObject.GetComponent<Rigidbody2D>().velocity = this.rigid_body_velocity;
        }

    }

	public virtual void Update()
	{
		#region Update PositionVector
		// delta_position is this frame's displacement of the root.
		delta_position = (Vector2)transform.position - _previous_position;
		_previous_position = (Vector2)transform.position;
		#endregion
		#region Calculate Velocity
		// Displacement divided by frame time, so moving 0.1 units in a 0.02 s frame gives a
		// velocity of 5 units per second.
		ObscuredFloat velocity_x = (ObscuredFloat)(transform.position.x - this.previous_position.x) / Time.deltaTime;
		ObscuredFloat velocity_y = (ObscuredFloat)(transform.position.y - this.previous_position.y) / Time.deltaTime;

		//Update character velocity.
		this.positional_velocity = new Vector2(velocity_x, velocity_y);

		this.previous_position = this.transform.position;
		#endregion
		#region SlowMotionDeath
		//Death event.
		if (TimeManager.instance && (bool)is_dead && !(bool)slow_motion_death_event_complete && (bool)slow_motion_death)
		{
			// The complete flag makes the time-scale change fire once per death, and only when the
			// Awake roll chose slow motion and a TimeManager exists.
			TimeManager.instance.ChangeTimeScale(0.1f, 3.0f, 50.0f, 25.0f, this.ToString() + " character death slow motion event");
			slow_motion_death_event_complete = true;
		}
		#endregion
		#region Misc
		// A child whose name and parent's name pass these checks dies once its parent
		// BaseCharacter is dead.
		if (this.transform.name.Contains("FakeAgentSmith") && this.transform.parent.name.Contains("Smith") && this.transform.parent.gameObject.GetComponent<BaseCharacter>() && this.transform.parent.gameObject.GetComponent<BaseCharacter>().is_dead)
		{
			this.die(CauseOfDeath.KilledByUnknown);
		}
		#endregion

		// Counts down every frame; doRagdollDancing resets it to 0.153 s after each pull, which
		// limits pulls to about six and a half per second.
		this.dance_drag_timer -= UnityEngine.Time.deltaTime;

		if((bool)this.is_dead && !is_ragdoll_dancing)
        {
            foreach (Rigidbody2D bone in this.bones)
            {
                // Each frame every sleeping, non-hair bone of a dead character that is not dancing
                // has a 1-in-15 chance to get a force of magnitude 160 in a random direction plus
                // torque within ±40. Only bones at rest twitch.
                if(UnityEngine.Random.Range(0,15) == 0 && bone.IsSleeping() && bone.gameObject.layer != LayerMask.NameToLayer("Hair"))
                {
                    bone.AddForce(new Vector2(UnityEngine.Random.Range(-1.0f,1.0f), UnityEngine.Random.Range(-1.0f,1.0f)).normalized * this.convultions_force);
                    bone.AddTorque(UnityEngine.Random.Range(-convultions_max_angle, convultions_max_angle));
                }
            }
        }

	}

	public virtual void LateUpdate()
	{
		// The cut happens here, after the frame's updates, and the flag is cleared so it runs
		// once. With an explosion, each bone also gets a random force within ±explosion_force per
		// axis and torque within ±60.
		if((bool) this.is_going_to_be_sliced)
		{
			LimbHacker.instance.severByPoint(this.gameObject, (Vector2)this.slicing_point);
			this.is_going_to_be_sliced = false;

			if((bool) this.is_going_to_be_sliced_with_explosion)
			{
				foreach (Rigidbody2D bone in this.bones)
				{
					bone.AddForce(new Vector2(UnityEngine.Random.Range(-this.explosion_force, this.explosion_force), UnityEngine.Random.Range(-this.explosion_force, this.explosion_force)));
					bone.AddTorque(UnityEngine.Random.Range(-60.0f, 60.0f));
				}
				this.is_going_to_be_sliced_with_explosion = false;
			}
		}
	}


	/// <summary>
	///  This method is called on the CollisionDetection script when it detects a collision.
	/// </summary>
	/// <param name="collision_2d"></param> This contains the gameObject in collision.
	/// <param name="this_collision_part"> This is the part of the character that is causing all the commotion.</param>
	public virtual void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
	{
        // The sound is chosen by whether the other object's name contains "Ground".
        if (collision_2d.gameObject.name.Contains("Ground"))
        {
            AudioManager.instance.playSoundAfterPreviousOnePlayed(this.gameObject, ground_collision_sound, true, true);
        }
        else {
            AudioManager.instance.playSoundAfterPreviousOnePlayed(this.gameObject, generic_collision_sound, true, true);
        }

        // A projectile whose root object's name contains "Agent" kills with the environment cause,
        // even while alive.
        if (collision_2d.gameObject.layer == LayerMask.NameToLayer("Projectile") && collision_2d.transform.root.name.Contains("Agent"))
		{
			this.die(CauseOfDeath.KilledByEnvironment);
		}

		// The push of 25 times the other body's velocity goes to the touching part once per entry
		// in bones, and the scene flag needs an OfficeScene to be present.
		if(collision_2d.gameObject.name == "Ferrari")
		{
			OfficeScene office_scene = FindObjectOfType<OfficeScene>();
			foreach(Rigidbody2D bone in this.bones)
			{
				this_collision_part.GetComponent<Rigidbody2D>().AddForce(collision_2d.rigidbody.velocity * 25.0f);
			}
			office_scene.hit_by_ferrari = true;
		}

		// Only after death do projectile hits strip items; Range(0, 2) returns 0 or 1, so the
		// handheld item drops half the time.
		if ((bool)this.is_dead)
		{
			//NOTE: Lets' try to lose our clothes, equipment and armour after being shot.
			if (collision_2d.gameObject.layer == LayerMask.NameToLayer("Projectile") || collision_2d.gameObject.layer == LayerMask.NameToLayer("Projectile"))
			{
				//Lose handheld item.
				if (this.GetComponent<Character_ShootingType>() && !this.GetComponent<Character_ShootingType>().has_lost_handheld_item && UnityEngine.Random.Range(0, 2) == 1)
				{
					this.GetComponent<Character_ShootingType>().loseHandheldItem();
				}

				//Lose fashion item.
				if(!this.lost_fashion_item)
				{
					this.loseFashionItem();
				}
			}
		}
	}

	public virtual void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part) { }
	public virtual void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part) { }
	public virtual void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part) { }
	public virtual void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part) { }
	public virtual void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part) { }

	/// <summary>
	/// takeDamage negates the amount and reuses this, so damage 3 on health 10 leaves 7; nothing
	/// clamps the value or triggers death.
	/// </summary>
	public virtual void healDamage(ObscuredInt amount_to_heal)
	{
		this.health += amount_to_heal;
	}
	public virtual void takeDamage(ObscuredInt damage)
	{
		this.healDamage(-damage);
	}
	public virtual ObscuredInt getHealth()
	{
		return this.health;
	}

	/// <summary>
	/// Returns early when already dead, so callbacks run once. Unlike the Death overload, it skips
	/// onCharacterDeath and the fashion item. is_dead is set last, so callbacks still see it as
	/// false.
	/// </summary>
	public virtual void die(CauseOfDeath cause_of_death)
	{
		if ((bool)this.is_dead)
		{
			return;
		}

		if(this.deathCallback != null)
		{
			this.deathCallback();
		}

		enableRagdoll();

		this.is_dead = true;
	}


	/// <summary>
	/// Order: notify listeners with the record, run the plain callback, strip the fashion item,
	/// ragdoll, then mark dead.
	/// </summary>
	public virtual void die(Death the_death)
	{
		if ((bool)this.is_dead)
		{
			return;
		}

		if(this.onCharacterDeath != null)
		{
			this.onCharacterDeath(the_death);
		}

		if(this.deathCallback != null)
		{
			this.deathCallback();
		}



		if(!(bool)this.lost_fashion_item)
		{
			this.loseFashionItem();
		}

		enableRagdoll();
		
		this.is_dead = true;
	}

	public void loseFashionItem()
	{
		// Needs at least one FashionItem child. In the main menu scene it does nothing and leaves
		// the flag false, so a later call can still detach; elsewhere every item detaches with the
		// argument 40.
		if (!(bool)this.lost_fashion_item && (bool)this.GetComponentInChildren<FashionItem>())
		{
			if(SceneManager.GetActiveScene().name != "NewMainMenu")
			{
				this.lost_fashion_item = true;
				foreach (FashionItem fashion_item in this.GetComponentsInChildren<FashionItem>())
				{
					fashion_item.detachFromCharacter(40);
				}
			}	
		}
	}

	public void enableRagdoll()
	{
		// The is_ragdoll guard makes repeat calls do nothing. Otherwise it removes the IK hand
		// objects, re-snapshots anchors when mirrored, and makes every collected bone
		// non-kinematic so physics moves it.
		if((bool)this.is_ragdoll)
		{
			return;
		}


		Destroy(this.ik_back_hand);
		Destroy(this.ik_front_hand);

		if((bool)this.is_mirrored)
		{
			fixVisuallyBrokenBones();
		}


		foreach(Rigidbody2D bone in this.bones)
		{
			bone.isKinematic = false;
		}

		this.is_ragdoll = true;

		//Lose handheld item.

		if (this.GetComponent<Character_ShootingType>() && !this.GetComponent<Character_ShootingType>().has_lost_handheld_item && UnityEngine.Random.Range(0, 2) == 1)
		{
			this.GetComponent<Character_ShootingType>().loseHandheldItem();
		}
		
	}

    public void fixVisuallyBrokenBones()
    {
        // Turning auto-configuration on makes Unity recompute each connected anchor from the
        // current pose, and turning it off freezes that value.
        foreach (HingeJoint2D joint in this.GetComponentsInChildren<HingeJoint2D>())
        {
            joint.autoConfigureConnectedAnchor = true;
            joint.autoConfigureConnectedAnchor = false;
        }
    }


	public void sliceRagdoll(ObscuredVector2 point, ObscuredBool explosion, ObscuredFloat explosion_force)
	{
        // Kills first, which does nothing if already dead, then records the point; LateUpdate
        // performs the cut. explosion_force is stored only when an explosion is requested.
        this.die(CauseOfDeath.KilledByUnknown);

        this.is_going_to_be_sliced = true;
		this.slicing_point = point;

		if((bool) explosion)
		{
			this.explosion_force = explosion_force;
			this.is_going_to_be_sliced_with_explosion = true;
		}
	}

	#endregion
	#region MirrorMethods
	/// <summary>
	/// One-way: the is_mirrored guard blocks repeats and nothing here flips back. Fashion item
	/// joints are changed first, then the root is rotated and its Z scale set to -1; a pelvis local
	/// Y of 0 gives a root Y of -180.
	/// </summary>
	public void mirror()
	{
		if (!(bool)this.is_mirrored)
		{
			foreach (FashionItem fashion_item in this.GetComponentsInChildren<FashionItem>())
			{
				fashion_item.changeJoints();
			}

			this.transform.localEulerAngles = new Vector3(0.0f, this.pelvis.transform.localEulerAngles.y - 180.0f, 0.0f);
			this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, -1.0f);
			foreach (HingeJoint2D joint in this.GetComponentsInChildren<HingeJoint2D>())
			{
				var limits = joint.limits;

				// After the flip the joint angles are measured the opposite way, so each limit is
				// negated and the two swap places. A range of 10..90 becomes -90..-10.
				limits.min = -joint.limits.max;
				limits.max = -joint.limits.min;

				joint.limits = limits;

				// Joints named Shoulder, Elbow or Wrist lose their limits entirely once mirrored.
				if (joint.name.Contains("Shoulder") || joint.name.Contains("Elbow") || joint.name.Contains("Wrist"))
				{
					joint.useLimits = false;
				}
			}

			this.fixVisuallyBrokenBones();

			this.is_mirrored = true;
		}
	}
	#endregion
	#region SizingMethods
	/// <summary>
	/// Sets an absolute uniform scale of normal_head_size plus the increase, so 1 plus 0.5 gives
	/// 1.5, and repeated calls do not grow it further.
	/// </summary>
	public void makeHeadBig(ObscuredFloat size_of_increase)
	{
		this.head.transform.localScale = new Vector3(this.normal_head_size + size_of_increase, this.normal_head_size + size_of_increase, this.normal_head_size + size_of_increase);
	}
	public void makeHeadSmall()
	{

	}
	public void makeHeadNormalSize()
	{
		this.head.transform.localScale = new Vector3(this.normal_head_size, this.normal_head_size, this.normal_head_size);
	}

	#endregion
	#region GetComponents
	protected ObscuredBool isStanding()
	{
		// Each ankle casts 0.2 units down against the Ground layer; the result is true only when
		// both hits are colliders named exactly "Ground".
		RaycastHit2D front_ankle_hit_test = Physics2D.Raycast(this.back_ankle.transform.position, Vector2.down, 0.2f, 1 << LayerMask.NameToLayer("Ground"));
		RaycastHit2D back_ankle_hit_test = Physics2D.Raycast(this.front_ankle.transform.position, Vector2.down, 0.2f, 1 << LayerMask.NameToLayer("Ground"));

		if (front_ankle_hit_test.collider != null && front_ankle_hit_test.collider.name == "Ground" && back_ankle_hit_test.collider != null && back_ankle_hit_test.collider.name == "Ground")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each component is uniform within -20 to 20.
	/// </summary>
	protected ObscuredVector2 getRandomVector2()
	{ return new Vector2(UnityEngine.Random.Range(-20.0f, 20.0f), UnityEngine.Random.Range(-20.0f, 20.0f)); }

	#endregion

	#region DanceMagnet

	public void createDanceMagnet()
	{
		// Returns while a magnet exists, so the ankle gravity scale gains 9 only once per magnet.
		// The magnet sits 5 units above the root and is parented to it so it follows the body.
		if((bool) this.dance_magnet)
		{
			return;
		}

		this.back_ankle.GetComponent<Rigidbody2D>().gravityScale += 9.0f;
		this.front_ankle.GetComponent<Rigidbody2D>().gravityScale += 9.0f;

		this.dance_magnet = new GameObject(this.name + "DanceMagnet");
		this.dance_magnet.transform.SetParent(this.transform);
		ObscuredVector2 magnet_position = new Vector2(this.transform.position.x, this.transform.position.y + 5.0f);
		this.dance_magnet.transform.position = (Vector2)magnet_position;
	}

	/// <summary>
	/// Creates the magnet, sets the dancing flag and ankle masses of 1, then enables the ragdoll so
	/// the bones respond to the pull.
	/// </summary>
	public void startRagdollDancing()
	{
		this.createDanceMagnet();
		this.is_ragdoll_dancing = true;
		this.back_ankle.GetComponent<Rigidbody2D>().mass = 1.0f;
		this.front_ankle.GetComponent<Rigidbody2D>().mass = 1.0f;
		this.enableRagdoll();
	}

	public void doRagdollDancing()
	{
		Rigidbody2D neck_rigidbody = neck.GetComponent<Rigidbody2D>();

		if((ObscuredFloat) this.dance_drag_timer <= 0.0f)
		{
            // Sets the neck velocity directly toward the magnet: the unit direction times 12900
            // times the fixed step, which is 258 units per second at a 0.02 s step. It applies
            // only once the timer reaches zero.
            neck_rigidbody.velocity = ((Vector2) this.dance_magnet.transform.position - neck_rigidbody.position).normalized * (12900.0f) * Time.fixedDeltaTime;
			this.dance_drag_timer = 0.153f;
		}
	}

	/// <summary>
	/// Only the flag is cleared; the magnet and the ankle mass and gravity changes stay, and a dead
	/// character resumes convulsing in Update.
	/// </summary>
	public void stopRagdollDancing()
	{
		this.is_ragdoll_dancing = false;
	}


	#endregion
}
