/*
 * Drives a player-controlled shooter on top of the character shooting base, turning touch input
 * into aiming and firing flags. Awake fixes the player's fire-rate bounds before base.Awake,
 * computes the adrenaline modifier and copies five skill levels from the skill inventory into the
 * character's skill sheet. Each Update refreshes the weapon's IK, applies or restores the
 * slowed-time weapon properties, and then reads touches. In Update, has_tapped is checked by
 * checkForWeaponJam and handleTap before it is reset and set again from fresh input, so those two
 * methods see the previous frame's press. In local play each side reads touches from the opposite
 * screen half; otherwise touch 0 is used.
 */
using UnityEngine;
using StateMachine;
using CodeStage.AntiCheat.ObscuredTypes;

public class New_Player_ShootingType : New_Character_ShootingType {

    #region Variables

    #region Shooting

    protected const float MAX_AIM_VARIANCE = 5f;

    /// <summary>
    /// Passed as the two bounds to adjustDrawSpeed whenever an item is instantiated, together with
    /// the weapon draw speed skill's current and maximum points.
    /// </summary>
    protected const float PLAYER_MINIMUM_SKILLED_DRAW_DURATION = 0.25f;
    protected const float PLAYER_MAXIMUM_SKILLED_DRAW_DURATION = 0f;

    /// <summary>
    /// At zero Adrenaline points the modifier is 0.8, and at full points it is 0.4;
    /// adjustAdrenalineModifier interpolates linearly between them.
    /// </summary>
    protected const float MAX_ADRENALINE_SKILLED_MODIFIER = 0.4f;
    protected const float MIN_ADRENALINE_SKILLED_MODIFIER = 0.8f;

    protected ObscuredBool has_tapped;

    /// <summary>
    /// A touch on the frame it goes down counts as Single, and the frames it is held after that
    /// count as Spray.
    /// </summary>
    public enum ShotInputType {
        None = 0,
        Single = 10,
        Spray = 20
    }

    protected ObscuredBool was_pressing_last_frame;
    /// <summary>
    /// Holds DateTime.Now.Ticks of the latest single shot, counted in 100-nanosecond units of the
    /// local clock.
    /// </summary>
    [HideInInspector]
    public ObscuredLong time_of_first_shot_ns;

    /// <summary>
    /// Written into the base fire-rate bounds in Awake. The maximum also sets the weapon's fire
    /// rate during slowed time.
    /// </summary>
    protected const float MINIMUM_PLAYER_FIRE_RATE_DURATION = 0f;
    protected const float MAXIMUM_PLAYER_FIRE_RATE_DURATION = 0.4f;

    /// <summary>
    /// These two flags make setWeaponProperties save once when slowed time begins and restore once
    /// when it ends.
    /// </summary>
    public ObscuredBool saved_weapon_properties;
    public ObscuredBool restored_weapon_properties;

    public ObscuredFloat saved_draw_duration;
    public ObscuredFloat saved_fire_rate;

    public ObscuredBool is_spraying;


    /// <summary>
    /// When true, Left reads the right half of the screen and Right reads the left half, so two
    /// players can share one device.
    /// </summary>
    protected ObscuredBool IS_FOR_LOCAL_PLAY = false;

    #endregion

    #region Reloading

    /// <summary>
    /// When true, Update still refreshes the weapon IK but returns before weapon properties or
    /// input are handled.
    /// </summary>
    public ObscuredBool input_is_disabled = false;

    [HideInInspector]
    public ObscuredBool allowed_to_fire = true;

    /// <summary>
    /// Latch: once checkForWeaponJam has jammed the weapon, later calls do nothing while this stays
    /// true.
    /// </summary>
    public ObscuredBool has_checked_for_weapon_jam = false;

    #endregion

    #region Skills

    /// <summary>
    /// Multiplies the draw duration and the fire rate while slowed time is active. The default of 1
    /// is replaced in Awake.
    /// </summary>
    public ObscuredFloat adrenaline_modifier = 1f;

    #endregion

    #endregion

    #region Unity_Callbacks

    /// <summary>
    /// The fire-rate bounds are assigned before base.Awake runs. The adrenaline modifier is set
    /// here, once, from the skill points owned at that time.
    /// </summary>
    public override void Awake() {
        minimum_fire_rate_duration = MINIMUM_PLAYER_FIRE_RATE_DURATION;

        maximum_fire_rate_duration = MAXIMUM_PLAYER_FIRE_RATE_DURATION;

        base.Awake();

        applyAdrenalineModifier();

        #region Skills

        // The draw-speed pair copied here is what instantiateHandheldItem later passes to
        // adjustDrawSpeed.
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

        #endregion
    }

    public override void Start() {
        base.Start();
    }

    public override void Update() {
        base.Update();

        // Keeps handheld_item_location pointing at the current item's transform every frame.
        if (handheld_item != null) {
            handheld_item_location = handheld_item.transform;
        }

        if (!has_lost_handheld_item && handheld_item_script != null) {
            handheld_item_script.moveCharacterIKAndBones();
        }

        if (input_is_disabled) {
            return;
        }

        // Starts true, so outside local play the touch-count check never stops the frame.
        ObscuredBool is_touching = true;

        setWeaponProperties();


        if (IS_FOR_LOCAL_PLAY) {
            // A left-side player needs at least one touch on the right half, and a right-side
            // player one on the left half.
            if (character_side == CharacterSide.Left && MobileInput.getRightTouches().Length == 0) {
                is_touching = false;
            }

            if (character_side == CharacterSide.Right && MobileInput.getLeftTouches().Length == 0) {
                is_touching = false;
            }
        }

        if (!is_touching) {
            return;
        }

        // These run before has_tapped is reset, so they act on the press recorded in the previous
        // Update.
        checkForWeaponJam();

        handleTap();
        has_tapped = false;

        // Touches over UI elements start no shot, but handleTap has already run on last frame's
        // press.
        if (!MobileInput.IsPointerOverUIObject()) {
            ShotInputType shotInputType = getShotInputType();

            if (shotInputType == ShotInputType.Single && !has_lost_handheld_item && !is_dead) {
                has_tapped = true;
                time_of_first_shot_ns = System.DateTime.Now.Ticks;
                // onStartAim fires only for the first shot or spray.
                if (!has_aimed_yet) {
                    if (onStartAim != null) {
                        onStartAim();
                    }

                    has_aimed_yet = true;
                }

                has_fired = true;
            }

            // Spray needs an automatic weapon. On other weapons only the first frame of a touch
            // does anything.
            if (shotInputType == ShotInputType.Spray && handheld_item_script.is_automatic && !has_lost_handheld_item && !is_dead) {
                has_tapped = true;
                is_spraying = true;
                if (!has_aimed_yet) {
                    if (onStartAim != null) {
                        onStartAim();
                    }

                    has_aimed_yet = true;
                }
            }
        }
    }

    #endregion

    #region Item_Instansiation

    /// <summary>
    /// The base creates the item, then IK follows it. Display items are posed against the back arm,
    /// and the draw speed is set from the skill for every item.
    /// </summary>
    public override void instantiateHandheldItem(GameObject handheld_item_to_instansiate, ObscuredBool for_display = default(ObscuredBool)) {
        base.instantiateHandheldItem(handheld_item_to_instansiate, for_display);

        handheld_item_script.moveCharacterIKAndBones();

        if (for_display) {
            // Shoulder-to-wrist distance in world units, plus 0.2.
            float distance_between_hands = Vector2.Distance(limbs[LimbType.BackShoulder].transform.position, limbs[LimbType.BackWrist].transform.position) + 0.2f;

            if (!handheld_item_script.is_two_handed) {
                handheld_item.transform.position = back_grip.transform.position;
                handheld_item_script.far_grab_point_game_object.transform.position = back_grip.transform.position;
                handheld_item_script.moveCharacterIKAndBones();
            }
            else {
                // Example: a distance of 1.0 puts the item 0.1 right of and 0.2 below the back
                // shoulder.
                handheld_item.transform.position = new Vector2(
                    limbs[LimbType.BackShoulder].transform.position.x + ((distance_between_hands / 2f) / 5f),
                    limbs[LimbType.BackShoulder].transform.position.y - (distance_between_hands / 5f)
                );

                // Both IK hands are snapped to the item's grab points before the bones are moved
                // again.
                ik_back_hand.transform.position = handheld_item_script.far_grab_point_game_object.transform.position;

                ik_front_hand.transform.position = handheld_item_script.close_grab_point_game_object.transform.position;

                handheld_item_script.moveCharacterIKAndBones();
            }

            fixVisuallyBrokenBones();

            if (handheld_item_location != null) {
                Destroy(handheld_item_location);
            }
        }

        adjustDrawSpeed(PLAYER_MINIMUM_SKILLED_DRAW_DURATION, PLAYER_MAXIMUM_SKILLED_DRAW_DURATION, character_info.skill_sheet.weapon_draw_speed.current_value, character_info.skill_sheet.weapon_draw_speed.max_value);
    }

    #endregion

    #region Player_Manipulation

    /// <summary>
    /// Only starts a new aim when the touch is not on the player's own object and no aim is in
    /// progress. It resets current_aim_time, places the aim point at the touch in world space and
    /// calls beginAim.
    /// </summary>
    protected override void createAimPoint() {
        if (!MobileInput.isTouchingGameObject(gameObject, 0.5f, 3) && !handheld_item_script.is_aiming) {
            handheld_item_script.current_aim_time = 0f;


            ObscuredVector3 aim_position = new Vector3(0, 0, 0);

            if (IS_FOR_LOCAL_PLAY) {
                switch (character_side) {
                    default:
                        // CharacterSide.None leaves the zero vector, so the aim point becomes the
                        // world position of the screen origin.
                        throw new System.Exception("Invalid character side of \"" + character_side + "\" (New_Player_ShootingType:getAimPoint)");
                    case CharacterSide.None:
                        //Do nothing
                        break;
                    case CharacterSide.Left:
                        aim_position = MobileInput.getAverageTouchPosition(MobileInput.TouchSide.Right);
                        break;
                    case CharacterSide.Right:
                        aim_position = MobileInput.getAverageTouchPosition(MobileInput.TouchSide.Left);
                        break;
                }
            }
            else {
                aim_position = MobileInput.getTouchPosition(0);
            }

            handheld_item_script.aim_point_object.transform.position = Camera.main.ScreenToWorldPoint(aim_position);
            handheld_item_script.beginAim();
        }
    }

    #endregion

    #region Weapon_Properties

    /// <summary>
    /// While TimeManager.instance.duration is above zero, the first frame saves the draw duration
    /// and fire rate and scales them. Example with a modifier of 0.6: a draw of 0.5 becomes 0.3,
    /// and the fire rate becomes 0.4 × 0.6 = 0.24 whatever the weapon's own rate was.
    /// </summary>
    protected virtual void setWeaponProperties() {
        if (TimeManager.instance.duration > 0f) {
            if (!saved_weapon_properties) {
                saved_weapon_properties = true;
                restored_weapon_properties = false;

                saved_draw_duration = calculated_draw_duration;
                calculated_draw_duration = saved_draw_duration * adrenaline_modifier;

                saved_fire_rate = handheld_item_script.fire_rate;
                handheld_item_script.fire_rate = MAXIMUM_PLAYER_FIRE_RATE_DURATION * adrenaline_modifier;
                // The weapon's firerate_timer is zeroed together with the new rate.
                handheld_item.GetComponent<New_Weapon>().firerate_timer = 0f;
            }
        }
        else {
            // The saved values are restored once, and only after a save in the same slowed-time
            // cycle.
            if (saved_weapon_properties && !restored_weapon_properties) {
                restored_weapon_properties = true;
                saved_weapon_properties = false;

                calculated_draw_duration = saved_draw_duration;
                handheld_item_script.fire_rate = saved_fire_rate;
            }
        }
    }

    #endregion

    #region Weapon_Jams

    protected virtual void checkForWeaponJam() {
        if (has_checked_for_weapon_jam) {
            return;
        }

        if (has_tapped && !allowed_to_fire) {
            handheld_item.GetComponent<New_Weapon>().has_weapon_jammed = true;
            has_checked_for_weapon_jam = true;
        }
    }

    #endregion

    #region Firing

    /// <summary>
    /// Records whether the previous frame had a press, and starts an aim for a live player who is
    /// not already aiming.
    /// </summary>
    protected virtual void handleTap() {
        if (has_tapped) {
            if (!is_dead && !handheld_item_script.is_aiming) {
                createAimPoint();
            }

            was_pressing_last_frame = true;
        }
        else {
            was_pressing_last_frame = false;
        }
    }

    /// <summary>
    /// Down is checked before held, so the press frame is Single and later frames are Spray. In
    /// local play a side of None returns None.
    /// </summary>
    protected virtual ShotInputType getShotInputType() {
        if (IS_FOR_LOCAL_PLAY) {
            if (character_side == CharacterSide.Left) {
                if (MobileInput.getRightTouchDown()) {
                    return ShotInputType.Single;
                }

                if (MobileInput.getRightTouch()) {
                    return ShotInputType.Spray;
                }
            }

            if (character_side == CharacterSide.Right) {
                if (MobileInput.getLeftTouchDown()) {
                    return ShotInputType.Single;
                }

                if (MobileInput.getLeftTouch()) {
                    return ShotInputType.Spray;
                }
            }
        }
        else {
            if (MobileInput.getTouchDown(0)) {
                return ShotInputType.Single;
            }

            if (MobileInput.getTouch(0)) {
                return ShotInputType.Spray;
            }
        }

        return ShotInputType.None;
    }

    #endregion

    #region Player_Skills

    protected virtual void applyAdrenalineModifier() {
        adjustAdrenalineModifier(MIN_ADRENALINE_SKILLED_MODIFIER, MAX_ADRENALINE_SKILLED_MODIFIER, SkillInventory.owned_skills["Adrenaline"].current_points, SkillInventory.skill_definitions["Adrenaline"].max_points);
    }

    /// <summary>
    /// Example: with 3 of 6 points, 0.8 − (0.8 − 0.4) × 0.5 = 0.6.
    /// </summary>
    protected void adjustAdrenalineModifier(ObscuredFloat minimum_skilled_modifier, ObscuredFloat maximum_skilled_modifier, ObscuredInt current_skill_points, ObscuredInt maximum_skill_points) {
        adrenaline_modifier = minimum_skilled_modifier;

        float modifier_change = minimum_skilled_modifier - maximum_skilled_modifier;
        int maximum_points = maximum_skill_points;
        // A maximum of zero points gives a proportion of 0, which leaves the modifier at the
        // minimum-skill value and avoids a division by zero.
        float proportion = maximum_points > 0 ? (float)(int)current_skill_points / maximum_points : 0f;

        adrenaline_modifier -= modifier_change * proportion;
    }

    #endregion
}
