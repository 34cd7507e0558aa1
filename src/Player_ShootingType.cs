/*
 * Drives a player-controlled shooter from touch input each frame: Update reads whether a touch is
 * a fresh press (single shot) or a hold (spray), registers a Fire action with GameManager and sets
 * has_tapped. checkForWeaponJam and handleTap consume has_tapped at the start of the next Update,
 * before it is cleared. handleTap turns the touch into an aim point and compares its distance from
 * the back shoulder with the launch point's, which either begins aiming or toggles the character
 * special. An adrenaline modifier derived in Awake from skill points shortens draw duration and
 * fire rate while TimeManager.instance.duration is positive, and the original weapon values are
 * saved and restored around that period. The instance adds itself to
 * CharacterManager.player_characters in Start and removes itself in OnDestroy.
 */
using System;
using CodeStage.AntiCheat;
using UnityEngine;

public class Player_ShootingType : Character_ShootingType
{
	/// <summary>
	/// Lower modifiers mean shorter durations, so the MAX skill value 0.4 is smaller than the MIN
	/// 0.8; adjustAdrenalineModifier interpolates between the two.
	/// </summary>
	public const float MAX_ADRENALINE_SKILLED_MODIFIER = 0.4f;
	public const float MIN_ADRENALINE_SKILLED_MODIFIER = 0.8f;
	public const float MINIMUM_PLAYER_FIRE_RATE_DURATION = 0;
	/// <summary>
	/// Used as the base fire rate that setWeaponProperties scales by the adrenaline modifier.
	/// </summary>
	public const float MAXIMUM_PLAYER_FIRE_RATE_DURATION = 0.4f;

	/// <summary>
	/// Set in Update when a shot input is accepted, then consumed by checkForWeaponJam and
	/// handleTap on the following Update before being cleared.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool has_tapped = false;
	/// <summary>
	/// Lets handleTap toggle the special only on the first processed frame of a press, not on every
	/// held frame.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool was_pressing_last_frame = false;

	protected CharacterSpecial character_special_script;

	/// <summary>
	/// When true, the character reads touches only from the half of the screen opposite its
	/// character_side.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IS_FOR_LOCAL_PLAY = false;
	/// <summary>
	/// When true, Update returns right after base.Update, so there is no input handling, jam check
	/// or weapon-property change.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool input_is_disabled = false;

	/// <summary>
	/// Both distances are computed in handleTap from the back shoulder, and comparing them decides
	/// whether the aim point is good.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat distance_from_shoulder_to_launch_point;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat distance_from_shoulder_to_aim_point;
	[HideInInspector]
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong time_of_first_shot_ns = 0;

	[HideInInspector]
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool allowed_to_fire = true;

	/// <summary>
	/// These two flags make setWeaponProperties save the weapon values once when the boost starts
	/// and restore them once when it ends.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool saved_weapon_properties;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool restored_weapon_properties;
	/// <summary>
	/// Limits the new_game_mode jam decision to the first tap; only Awake clears it.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool has_checked_for_weapon_jam = false;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat saved_draw_duration;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat saved_fire_rate;

	/// <summary>
	/// Stays 1 until Awake computes it; for skill points from 0 to the maximum it falls between 0.8
	/// and 0.4.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat adrenaline_modifier = 1;

	/// <summary>
	/// Single is the first frame of a touch, Spray is the same touch held on later frames, and None
	/// means no relevant touch.
	/// </summary>
	public enum ShotInputType
	{
		None = 0,
		Single = 10,
		Spray = 20
	}

	//===============================================================
	//===============================================================
	public override void Awake()
	{
		has_recorded_draw_weapon_time = false;

		base.Awake();

		// The modifier is computed here from current skill points, before any frame uses it in
		// setWeaponProperties.
		applyAdrenalineModifier();

		has_checked_for_weapon_jam = false;
	}


	//===============================================================
	//===============================================================
	public override void Start()
	{
		// Paired with the Remove in OnDestroy.
		CharacterManager.player_characters.Add(this);

		// The weapon prefab is chosen before base.Start runs; new_game_mode and other modes use
		// the owned weapon, and JunkShooting loads a fixed resource instead.
		if(WeaponInventory.current_owned_weapon_prefab)
		{
			if(GameManager.new_game_mode != null)
			{
				this.GetComponent<HandheldItem_HACK>().handheld_item_prefab = WeaponInventory.current_owned_weapon_prefab;
			}
			else if(GameManager.game_mode.GAME_MODE_TYPE == GameMode.GameModeType.JunkShooting)
			{
				this.GetComponent<HandheldItem_HACK>().handheld_item_prefab = Resources.Load<GameObject>("SandyEagle");
			}
			else
			{
				this.GetComponent<HandheldItem_HACK>().handheld_item_prefab = WeaponInventory.current_owned_weapon_prefab;
			}
		}


		base.Start();
		// handheld_item is read only after base.Start. This marks the weapon as the player's and
		// sets its ammo from the player's count.
		handheld_item.GetComponent<HandheldItem>().is_player_item = true;
		handheld_item.GetComponent<Weapon>().setPlayerAmmoCount();

		has_tapped = false;
		was_pressing_last_frame = false;
		time_of_first_shot_ns = 0;

		character_special_script = this.GetComponent<CharacterSpecial>();
	}


	//===============================================================
	//===============================================================
	public override void FixedUpdate()
	{
		base.FixedUpdate();



	}



	//===============================================================
	//===============================================================
	public override void Update()
	{
		base.Update();

		if(input_is_disabled)
		{
			return;
		}

		CodeStage.AntiCheat.ObscuredTypes.ObscuredBool is_open_for_input = true;
		// This runs before any input check, so the adrenaline boost is applied or restored every
		// frame, even when no touch is open.
		setWeaponProperties();

		// A left-side character is driven by right-half touches and a right-side one by left-half
		// touches. With no touch on that half, Update returns here and has_tapped keeps its value.
		if(IS_FOR_LOCAL_PLAY)
		{
			if(character_side == CharacterSide.Left && MobileInput.getRightTouches().Length == 0)
			{
				is_open_for_input = false;
			}

			if(character_side == CharacterSide.Right && MobileInput.getLeftTouches().Length == 0)
			{
				is_open_for_input = false;
			}
		}//if-else : IS_FOR_LOCAL_PLAY

		if(!is_open_for_input)
		{
			return;
		}

		// These calls act on the has_tapped left by the previous Update, so a shot is handled one
		// frame after its input. Clearing it afterwards makes each tap handled once, unless new
		// input below sets it again.
		checkForWeaponJam();

		handleTap();
		has_tapped = false;

		// Touches over UI elements never count as shots.
		if( ! MobileInput.IsPointerOverUIObject() )
		{
			ShotInputType shot_input_type = getShotInputType();

			if( shot_input_type == ShotInputType.Single 
				&& ! has_lost_handheld_item 
				&& ! is_dead )
			{
				has_tapped = true;
				// Only single shots stamp time_of_first_shot_ns and set has_fired. Sprays register
				// the Fire action with a fresh timestamp but leave both unchanged.
				time_of_first_shot_ns = (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)System.DateTime.Now.Ticks;
				GameManager.registerAction(GameManager.ActionType.Fire, self_instance_id, time_of_first_shot_ns);

				// onCharacterStartAim fires once, until reload clears has_aimed_yet.
				if ( ! has_aimed_yet)
				{
					if (onCharacterStartAim != null)
						this.onCharacterStartAim.Invoke ();
					has_aimed_yet = true;
				}

				has_fired = true;

			}
			// A held touch counts as a shot only for automatic weapons; otherwise holding past the
			// first frame does nothing.
			if( shot_input_type == ShotInputType.Spray 
				&& (bool)handheld_item_script.is_automatic
				&& ! has_lost_handheld_item 
				&& ! is_dead )
			{
				has_tapped = true;
				// handleTap reads this on the next frame and shortens the draw duration to 0.1.
				is_spraying = true;

				GameManager.registerAction(GameManager.ActionType.Fire, self_instance_id, (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)System.DateTime.Now.Ticks);

				if ( ! has_aimed_yet)
				{
					if (onCharacterStartAim != null)
						this.onCharacterStartAim.Invoke ();
					has_aimed_yet = true;
				}
			}
		}//if : not over UI
	}//Update()


	//===============================================================
	//===============================================================
	public override void LateUpdate()
	{
		base.LateUpdate();


	}


	//===============================================================
	//===============================================================
	public override void handleCollisionEnter2D(Collision2D collision_2d
		, GameObject                                        this_collision_part)
	{
		// Each of these collision and trigger handlers only forwards to the base class.
		base.handleCollisionEnter2D(collision_2d, this_collision_part);
	}


	//===============================================================
	//===============================================================
	public override void handleTriggerEnter2D(Collider2D collider_2d
		, GameObject                                     this_collider_part)
	{
		base.handleTriggerEnter2D(collider_2d, this_collider_part);
	}


	//===============================================================
	//===============================================================
	public override void handleCollisionStay2D(Collision2D collision_2d
		, GameObject                                       this_collision_part)
	{
		base.handleCollisionStay2D(collision_2d, this_collision_part);
	}


	//===============================================================
	//===============================================================
	public override void handleTriggerStay2D(Collider2D collider_2d
		, GameObject                                    this_collider_part)
	{
		base.handleTriggerStay2D(collider_2d, this_collider_part);
	}


	//===============================================================
	//===============================================================
	public override void handleCollisionExit2D(Collision2D collision_2d
		, GameObject                                       this_collision_part)
	{
		base.handleCollisionExit2D(collision_2d, this_collision_part);
	}


	//===============================================================
	//===============================================================
	public override void handleTriggerExit2D(Collider2D collider_2d
		, GameObject                                    this_collider_part)
	{
		base.handleTriggerExit2D(collider_2d, this_collider_part);
	}



	//===============================================================
	//===============================================================
	protected virtual void setWeaponProperties()
	{
		// The boost applies while TimeManager.instance.duration is positive and a PooliSpecial
		// component exists but is not using its special; otherwise any saved values are put back.
		if(TimeManager.instance.duration > 0 && this.GetComponent<PooliSpecial>() && !this.GetComponent<PooliSpecial>().is_using_special)
		{
			// The save runs once per boosted period, since without this flag the draw duration
			// would be multiplied again every frame. Example: a modifier of 0.6 turns a 0.5 draw
			// duration into 0.3 and sets fire_rate to 0.4 * 0.6 = 0.24.
			if ( ! saved_weapon_properties)
			{
				saved_weapon_properties = true;
				restored_weapon_properties = false;

				saved_draw_duration = handheld_item.GetComponent<Weapon>().calculated_draw_duration;
				handheld_item.GetComponent<Weapon>().calculated_draw_duration *= adrenaline_modifier;

				saved_fire_rate = handheld_item_script.fire_rate;
				handheld_item_script.fire_rate = MAXIMUM_PLAYER_FIRE_RATE_DURATION * adrenaline_modifier;

				handheld_item.GetComponent<Weapon>().firerate_timer = 0f;
			}
		}
		else if (saved_weapon_properties && ! restored_weapon_properties)
		{
			// Restores exactly the values saved on entry, so any change made to fire_rate or draw
			// duration during the boost is dropped.
			restored_weapon_properties = true;
			saved_weapon_properties = false;

			handheld_item.GetComponent<Weapon>().calculated_draw_duration = saved_draw_duration;

			handheld_item_script.fire_rate = saved_fire_rate;
		}
	}


	//===============================================================
	//===============================================================
	protected virtual void checkForWeaponJam()
	{
		// In new_game_mode the decision is made once, on the first tap. Tapping while
		// allowed_to_fire is false jams the weapon; otherwise the weapon is marked unjammed and
		// not rechecked until Awake runs again.
		if( GameManager.new_game_mode != null )//LOCAL OPPONENT
		{
			if(has_checked_for_weapon_jam)
			{
				return;
			}

			if(has_tapped && allowed_to_fire == false)
			{
				handheld_item.GetComponent<Weapon>().has_weapon_jammed = true;

				AchievementInventory.acquireAchievement("Survival Player Weapon Jammed");

				has_checked_for_weapon_jam = true;
			}
			else if(has_tapped && allowed_to_fire == true)
			{
				handheld_item.GetComponent<Weapon>().has_weapon_jammed = false;

				has_checked_for_weapon_jam = true;
			}
		}
		else
		{
			// Otherwise the check runs on every tap: the weapon jams when GameManager recorded
			// this character's id as the first to act, and is unjammed on any other tap.
			if(has_tapped && GameManager.fired_first_action_object_id == self_instance_id)
			{
				handheld_item.GetComponent<Weapon>().has_weapon_jammed = true;

				AchievementInventory.acquireAchievement("Survival Player Weapon Jammed");
			}
			else if(has_tapped)
			{
				handheld_item.GetComponent<Weapon>().has_weapon_jammed = false;
			}
		}//if-else : GameManager.new_game_mode != null
	}


	//===============================================================
	//===============================================================
	protected virtual void handleTap()
	{
		if (has_tapped)
		{
			// GameManager's draw time is overwritten on every tap, while the character's own
			// draw_weapon_date_time keeps only the first one.
			GameManager.draw_weapon_date_time = System.DateTime.Now;
			if ( ! has_recorded_draw_weapon_time)
			{
				has_recorded_draw_weapon_time = true;
				draw_weapon_date_time = System.DateTime.Now;
			}

			aim_point = this.getAimPoint();

			if(is_spraying)
			{
				// A spray shot sets the draw duration to 0.1 directly, replacing whatever value it
				// had, adrenaline-scaled or not.
				handheld_item.GetComponent<Weapon>().calculated_draw_duration = .1f;

				is_spraying = false;
			}


			//============================================================
			//............................................................
			distance_from_shoulder_to_launch_point =  Vector2.Distance(back_shoulder.transform.position, this.handheld_item_script.launch_point_game_object.transform.position);
			distance_from_shoulder_to_aim_point = Vector2.Distance(back_shoulder.transform.position, new Vector2(aim_point.x, aim_point.y));

			// An aim point inside the shoulder-to-launch distance marks the aim as bad. On the
			// first frame of a press it toggles the special: a running time-based special is
			// stopped, a running non-time-based one is left alone, and an idle one is started.
			// Exactly equal distances match neither branch.
			if( ! is_dead && distance_from_shoulder_to_aim_point < distance_from_shoulder_to_launch_point)//Aim Point is closer to the player than the launch point!
			{
				((Weapon) (object) handheld_item_script).is_good_aim_point = false;


				if  ( 	! was_pressing_last_frame 
					&& this.character_special_script != null && character_special_script.enabled )
				{
					if(this.character_special_script.is_using_special)
					{
						if(this.character_special_script.is_special_time_based)
						{
							this.character_special_script.stopSpecial();
						}
					}
					else
					{
						this.character_special_script.startSpecial();
					}
				}//if : not was_pressing_last_frame
			}
			else if(distance_from_shoulder_to_aim_point > distance_from_shoulder_to_launch_point)//Aim Point is further from the player than the launch point!
			{
				((Weapon) (object) handheld_item_script).is_good_aim_point = true;

				// beginAim is called only when the weapon is not already aiming, so holding a
				// touch does not restart the aim.
				if(handheld_item_script.is_aiming == false)
				{
					handheld_item_script.beginAim();
				}
			}

			// Updated only on processed taps; a frame where Update returns early leaves it
			// unchanged.
			was_pressing_last_frame = true;
		}
		else
		{
			was_pressing_last_frame = false;
		}
	}


	//===============================================================
	//===============================================================
	protected virtual ShotInputType getShotInputType()
	{
		//Touchscreen
		if(IS_FOR_LOCAL_PLAY)
		{
			// The touch-down calls are checked before the held ones, so the first frame of a touch
			// is Single and later frames are Spray.
			if(character_side == CharacterSide.Left)
			{
				if(MobileInput.getRightTouchDown())
				{
					return ShotInputType.Single;
				}
				else if(MobileInput.getRightTouch())
				{
					return ShotInputType.Spray;
				}
			}

			if(character_side == CharacterSide.Right)
			{
				if(MobileInput.getLeftTouchDown())
				{
					return ShotInputType.Single;
				}
				else if(MobileInput.getLeftTouch())
				{
					return ShotInputType.Spray;
				}
			}
		}
		else
		{
			if(MobileInput.getTouchDown(0))
			{
				return ShotInputType.Single;
			}
			else if(MobileInput.getTouch(0))
			{
				return ShotInputType.Spray;
			}
		}//if-else : IS_FOR_LOCAL_PLAY

		// Also reached in local play when character_side is neither Left nor Right.
		return ShotInputType.None;
	}


	//===============================================================
	//===============================================================
	protected override CodeStage.AntiCheat.ObscuredTypes.ObscuredVector3 getAimPoint()
	{
		// Returns Vector3.zero when the pointer is over a UI object, and handleTap then measures
		// that world origin against the shoulder distances.
		if( ! UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredVector3 touch_position;

			if(IS_FOR_LOCAL_PLAY)
			{
				if(character_side == CharacterSide.Left)
				{
					touch_position = MobileInput.getAverageTouchPosition(MobileInput.TouchSide.Right);
				}
				else if(character_side == CharacterSide.Right)
				{
					touch_position = MobileInput.getAverageTouchPosition(MobileInput.TouchSide.Left);
				}
				else
				{
					// getShotInputType returns None for an unknown side, but this method throws.
					throw new Exception("Invalid character side of \"" + this.character_side + "\" (Player_ShootingType:getAimPoint)");
				}
			}
			else
			{
				touch_position = MobileInput.getTouchPosition(0);
			}


			CodeStage.AntiCheat.ObscuredTypes.ObscuredVector3 new_aim_point =  Camera.main.ScreenToWorldPoint(touch_position);


			CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat variance_range = 0f;
			// With variance_range at 0 the range is [y, y], so y comes back unchanged; a positive
			// value would shift y by up to that amount either way.
			new_aim_point.y = UnityEngine.Random.Range(new_aim_point.y - (float) variance_range, new_aim_point.y + (float) (variance_range));

			return new_aim_point;
		}
		else
		{
			return Vector3.zero;
		}
	}

	//===============================================================
	//===============================================================
	public override void healDamage(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt amount_to_heal)
	{
		base.healDamage(amount_to_heal);
	}


	//===============================================================
	//===============================================================
	public override void takeDamage(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt damage)
	{
		base.takeDamage(damage);
	}


	//===============================================================
	//===============================================================
	public override void die(BaseCharacter.CauseOfDeath cause_of_death)
	{
		// Repeated calls after death do nothing, so base.die is not re-entered while is_dead is
		// set.
		if (is_dead)
		{
			return;
		}

		base.die(cause_of_death);
	}



	//===============================================================
	//===============================================================
	public override void loseHandheldItem()
	{
		// Losing the item twice is ignored, so base.loseHandheldItem runs once while
		// has_lost_handheld_item is set.
		if (has_lost_handheld_item)
		{
			return;
		}


		base.loseHandheldItem();
	}


	//===============================================================
	//===============================================================
	protected virtual void applyAdrenalineModifier()
	{
		// Looks up the Adrenaline skill's current and maximum points, using 0.8 as the zero-skill
		// value and 0.4 as the full-skill value.
		adjustAdrenalineModifier(MIN_ADRENALINE_SKILLED_MODIFIER
			, MAX_ADRENALINE_SKILLED_MODIFIER
			, SkillInventory.owned_skills["Adrenaline"].current_points
			, SkillInventory.skill_definitions["Adrenaline"].max_points);
	}



	//===============================================================
	//===============================================================
	protected void adjustAdrenalineModifier(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat minimum_skilled_modifier
		, CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat                               maximum_skilled_modifier
		, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                                 current_skill_points
		, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt                                 maximum_skill_points)
	{
		//Lower is faster, no cap on speed!
		
		//between .8 and .4
		adrenaline_modifier = minimum_skilled_modifier;
				
		// Linear interpolation: difference is 0.8 - 0.4 = 0.4, so 3 of 4 points give a fraction of
		// 0.75 and a modifier of 0.8 - 0.3 = 0.5, while 0 points leave 0.8. Points above the
		// maximum push the value below 0.4.
		float difference = minimum_skilled_modifier - maximum_skilled_modifier;
		// Casting the numerator to float makes this a floating-point division, so partial skill
		// gives a fraction instead of truncating to 0.
		float fraction_of_skilled = (float) (int) current_skill_points / (int) maximum_skill_points;

		adrenaline_modifier -= difference * fraction_of_skilled;
	}


	//===============================================================
	//===============================================================
	protected void OnDestroy()
	{
		// Removes the entry added in Start so the shared list does not keep destroyed players.
		CharacterManager.player_characters.Remove(this);
	}


	//===============================================================
	//===============================================================
	public override void reload()
	{
		base.reload();

		// Clearing has_aimed_yet makes the first shot after reloading invoke onCharacterStartAim
		// again.
		has_aimed_yet = false;
	}
}//class - Player_ShootingType
