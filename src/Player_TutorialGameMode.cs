using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tutorial player who shoots by tapping right of the screen center and fires the special by
/// tapping between its shoulder and the muzzle.
/// </summary>
public class Player_TutorialGameMode : Character_ShootingType
{
  // NON-PUBLIC COMPONENT VARIABLES
  protected TutorialGameMode tutorial_game_mode_script;
    protected ObscuredBool has_tapped;

    // PUBLIC COMPONENT VARIABLES
    public ObscuredFloat distance_from_shoulder_to_launch_point;
    public ObscuredFloat distance_from_shoulder_to_aim_point;

	// PRIVATE VARS
	private ObscuredBool saved_weapon_properties;
	private ObscuredBool restored_weapon_properties;
	private ObscuredFloat saved_draw_duration;
	private Vector3 center_coordinate;
    private Vector2 tapped_position;

	private ObscuredBool prevent_tapping_left_side = true;
	private ObscuredBool prevent_tapping_right_side = false;

    public override void Awake()
    {
      base.Awake();

			// Skill values are pinned, accuracy at full and the rest at zero, so the tutorial does
			// not depend on the player's upgrades.
			character_info.skill_sheet.fire_rate.max_value = 1;
			character_info.skill_sheet.fire_rate.current_value = 0;

			character_info.skill_sheet.ammo_capacity.max_value = 1;
			character_info.skill_sheet.ammo_capacity.current_value = 0;

			character_info.skill_sheet.accuracy.max_value = 1;
			character_info.skill_sheet.accuracy.current_value = 1;

			character_info.skill_sheet.projectile_speed.max_value = 1;
			character_info.skill_sheet.projectile_speed.current_value = 0;

			character_info.skill_sheet.weapon_draw_speed.max_value = 1;
			character_info.skill_sheet.weapon_draw_speed.current_value = 0;

			tutorial_game_mode_script = GameManager.game_mode as TutorialGameMode;

    }

    public override void Start()
    {
        // The screen center in world space is where the left and right tap halves divide; it is
        // worked out once, so a later screen size change is not seen.
        center_coordinate = Camera.main.ScreenToWorldPoint(new Vector3((int)Screen.width/2, (int)Screen.height/2,
            Camera.main.nearClipPlane));

    		// The owned weapon prefab must be set before base.Start, which presumably spawns the
    		// handheld item from it.
    		if(WeaponInventory.current_owned_weapon_prefab)
    		{
    			GetComponent<HandheldItem_HACK>().handheld_item_prefab =
    					WeaponInventory.current_owned_weapon_prefab;
    		}

        base.Start();

        handheld_item.GetComponent<HandheldItem>().is_player_item = true;
		Weapon weapon_1 = handheld_item.GetComponent<Weapon>();

		if (weapon_1 != null)
		{
			// Ammo is set so high that the tutorial never runs dry.
			weapon_1.max_ammo_count = 99999999;
			weapon_1.current_ammo_count = 99999999;
		}
    }

    // update
    public override void Update()
    {
        base.Update();

        // if our timeManager update is being affected, we are still
        // in the calm and ready aim time
        if (TimeManager.instance.active)
        {
            // The two flags make save and restore run once each per slow-time period, not every
            // frame.
            if (!saved_weapon_properties)
            {

                saved_weapon_properties = true;
                restored_weapon_properties = false;

                // how long it takes to draw the weapon
                saved_draw_duration = handheld_item.GetComponent<Weapon>().calculated_draw_duration;

                // how fast it fires
                handheld_item_script.fire_rate = 0.0f;
                // The fire-rate timer is synced to zero, so the first tap fires without waiting.
                handheld_item.GetComponent<Weapon>().firerate_timer = handheld_item_script.fire_rate;
            }

        }
        // once our timeManager is no longer active (after we have registered a tap that
        // ends our calm and ready aim period), we resume normal fire rate speed.
        // FIRE RATE AS AN ATTRIBUTE BY DESIGN IS A CONSTANT. A common bullet hell component.
        else
        {

            if (saved_weapon_properties && !restored_weapon_properties)
            {
                restored_weapon_properties = true;
                saved_weapon_properties = false;

                handheld_item.GetComponent<Weapon>().calculated_draw_duration = saved_draw_duration;

                handheld_item_script.fire_rate = handheld_item_script.original_fire_rate;
            }

        }

        // Uses the position stored from the previous frame's tap, since tapped_position is only
        // updated at the end of this method.
        if (prevent_tapping_left_side && tapped_position.x <= center_coordinate.x)
        {
            has_tapped = false;
        }

        // the call to turn on time and stop the calm and ready aim period. We record the time we draw our weapon
        // as this is ultimately what we calculate for our scoring purposes.
        if (has_tapped)
        {
            handheld_item.GetComponent<Weapon>().has_weapon_jammed = false; // stop jamming bitch
            // The global draw time is updated on every tap, while the character's own draw time is
            // only recorded on the first.
            GameManager.draw_weapon_date_time = DateTime.Now;
            if (!has_recorded_draw_weapon_time) {
              has_recorded_draw_weapon_time = true;

              draw_weapon_date_time = DateTime.Now;
            }
            aim_point = getAimPoint();

            // dumb piece of shit code
            if(is_spraying)
            {
                // After a spray frame, the next tap's draw duration is cut to 0.1.
                handheld_item.GetComponent<Weapon>().calculated_draw_duration = 0.1f;
                is_spraying = false;
            }

            // Figure out if the aim position is behind our head or in front of it when we are mashing
            distance_from_shoulder_to_launch_point = Vector2.Distance(back_shoulder.transform.position,
                handheld_item_script.launch_point_game_object.transform.position);

            distance_from_shoulder_to_aim_point = Vector2.Distance(back_shoulder.transform.position,
                new Vector2(aim_point.x, aim_point.y));

            // SPECIALS B/C: 3/13
            if(!is_dead && distance_from_shoulder_to_aim_point < distance_from_shoulder_to_launch_point &&
                GetComponent<CharacterSpecial>())
            {
                // Disable aiming
                (handheld_item_script as Weapon).is_good_aim_point = false;

                // toogle time based specials
                if (GetComponent<CharacterSpecial>().is_special_time_based)
                {
                    // Time-based specials toggle on each such tap, and all others start on every
                    // tap.
                    ObscuredBool is_using_special = GetComponent<CharacterSpecial>().is_using_special;
                    if(!is_using_special)
                    {
                        GetComponent<CharacterSpecial>().startSpecial();
                    }
                    else if(is_using_special == true)
                    {
                        GetComponent<CharacterSpecial>().stopSpecial();
                    }
                }
                else
                {
                    GetComponent<CharacterSpecial>().startSpecial();
                }

            }
            // We can aim if the aim point is beyond our launch point.
            else if(distance_from_shoulder_to_aim_point > distance_from_shoulder_to_launch_point)
            {
                // enable aiming
                (handheld_item_script as Weapon).is_good_aim_point = true;

                if(!handheld_item_script.is_aiming)
                {
                    handheld_item_script.beginAim();
                }
            }
        }

        // for every frame with no mashing, we don't call that
        has_tapped = false;

        // ASSUMING WE AREN'T TOUCHING ANY UI COMPONENTS!!!!!
        if (!MobileInput.IsPointerOverUIObject())
        {
            // if we first press we take the mashing count for a spin
            if (MobileInput.getTouchDown(0) && !has_lost_handheld_item && !is_dead)
            {
                has_tapped = true;
                has_fired = true;
            }

            // if we can spray, our mashs are taken for a spin for every frame they are touched. We call the weapon to take us for a ride
            if (MobileInput.getTouch(0) && handheld_item_script.is_automatic && !has_lost_handheld_item && !is_dead)
            {
                has_tapped = true;
                is_spraying = true;
                GameManager.registerAction(GameManager.ActionType.Fire, self_instance_id,
                    DateTime.Now.Ticks);
            }

            if(has_tapped)
            {
                tapped_position = Camera.main.ScreenToWorldPoint(MobileInput.input_position);
            }
        }
    }

    // Fixed Update
    public override void FixedUpdate()
    {
        // FIXED UPDATE CALL
        base.FixedUpdate();
    }

    // Late Update
    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    // handle collision enter 2d
    public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionEnter2D(collision_2d, this_collision_part);

    }

    // handle trigger enter 2d
    public override void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerEnter2D(collider_2d, this_collider_part);

    }

    // handle collision stay 2d
    public override void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionStay2D(collision_2d, this_collision_part);

    }

    // handle trigger stay 2d
    public override void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerStay2D(collider_2d, this_collider_part);
    }

    // handle collision exit 2d
    public override void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionExit2D(collision_2d, this_collision_part);

    }

    // handle trigger exit 2d
    public override void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerExit2D(collider_2d, this_collider_part);

    }

    // get aim point
    protected override ObscuredVector3 getAimPoint()
    {

        // Returns Vector3.zero when over UI; zero is closer to the shoulder than the muzzle in
        // most layouts, so it can be read as a special tap.
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            ObscuredVector3 player_tap_position = MobileInput.getTouchPosition(0);
            ObscuredVector3 output = Camera.main.ScreenToWorldPoint(player_tap_position);
            // A zero spread means Random.Range returns output.y unchanged.
            ObscuredFloat accuracy_determines_y = 0.0f;
            output.y = UnityEngine.Random.Range(output.y - (float)accuracy_determines_y,
                output.y + (float)accuracy_determines_y);
            return output;
        }

        return Vector3.zero;
    }

    public override void healDamage(ObscuredInt amount_to_heal)
    {
        base.healDamage(amount_to_heal);
    }

    // take damage
    public override void takeDamage(ObscuredInt damage)
    {

        base.takeDamage(damage);
    }

    // die
    public override void die(CauseOfDeath cause_of_death)
    {

        // Guards against dying twice.
        if (is_dead) { return; }

        base.die(cause_of_death);
    }

    // lose handheld item
    public override void loseHandheldItem()
    {
        // The item can only be lost once; repeated calls do nothing.
        if (has_lost_handheld_item) { return; }

        // LAST PIECE USING REGULAR PERSPECTIVE
        base.loseHandheldItem();
    }
}
