/*
 * A player in a local versus match. Awake sets fire-rate bounds, runs the base setup, then pins
 * the skill sheet to fixed values, caches the game mode and marks the player for local play.
 * Update does nothing until the match has started. After the base update it awards the opponent a
 * point while this player is dead or has lost its held item. die and loseHandheldItem ignore
 * repeat calls; the other overrides only defer to the base class.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class Player_LocalVersusGameMode : Player_VersusType
{
    #region Enums
    public enum PlayerPosition
    {
        Left = 0,
        Right = 100,
    }
    #endregion


    #region Variables - Public
    public PlayerPosition player_position;
    public ObscuredBool has_lost = false;
    #endregion


    #region Variables - Protected
    // Helpers,
    protected LocalVersusGameMode local_versus_game_mode_script;
    #endregion


    #region Unity Functions
    public override void Awake()
    {
        // These bounds are written before base.Awake, and the skill values below are written after
        // it, so those values stand whatever base.Awake assigns.
        minimum_fire_rate_duration = 0f;
        maximum_fire_rate_duration = 0.4f;

        // Rest of the stuff.
        base.Awake();

        // Set arcade stuff.
        character_info.skill_sheet.fire_rate.max_value = 1;
        character_info.skill_sheet.fire_rate.current_value = 1;
        character_info.skill_sheet.ammo_capacity.max_value = 1;
        // Ammo capacity has a maximum of 1 but starts at 0; every other skill shown starts at its
        // maximum of 1.
        character_info.skill_sheet.ammo_capacity.current_value = 0;
        character_info.skill_sheet.accuracy.max_value = 1;
        character_info.skill_sheet.accuracy.current_value = 1;
        character_info.skill_sheet.projectile_speed.max_value = 1;
        character_info.skill_sheet.projectile_speed.current_value = 1;
        character_info.skill_sheet.weapon_draw_speed.max_value = 1;
        character_info.skill_sheet.weapon_draw_speed.current_value = 1;

        // The as-cast gives null if game_mode is not a LocalVersusGameMode, and Update would then
        // throw at isGameStarted, so that mode must be set before Awake runs.
        local_versus_game_mode_script = (GameManager.game_mode as LocalVersusGameMode);
        IS_FOR_LOCAL_PLAY = true;
    }
    public override void Start()
    {
        base.Start();
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }
    public override void Update()
    {
        // Nothing here runs, not even base.Update, until the match has started.
        if (!local_versus_game_mode_script.isGameStarted())
            return;

        base.Update();

        // Award the opponent a point if lost.
        if (is_dead || has_lost_handheld_item) {
            // A Left player's loss scores for Right; any other position scores for Left.
            if (player_position == PlayerPosition.Left) {
                local_versus_game_mode_script.pointRightPlayer();
            }
            else {
                local_versus_game_mode_script.pointLeftPlayer();
            }
        }
    }
    public override void LateUpdate()
    {
        base.LateUpdate();
    }
    #endregion


    #region Collision Functions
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
    #endregion



    #region Action Functions
    protected override ObscuredVector3 getAimPoint()
    {
        return base.getAimPoint();
    }
    #endregion


    #region Action Functions - Health Modifying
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
        // Returning early stops the base death logic from running again for a player already dead.
        if (is_dead)
            return;

        base.die(cause_of_death);
    }
    public override void loseHandheldItem()
    {
        // Likewise, the base logic runs only while the item is still held.
        if (has_lost_handheld_item)
            return;

        base.loseHandheldItem();
    }
    #endregion
}
