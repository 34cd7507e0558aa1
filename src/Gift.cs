/*
 * A handheld item that, while its holder aims, moves and rotates from an initial pose to a goal
 * pose over calculated_draw_duration, then switches from aiming to offering. LateUpdate shifts
 * both poses by the holder's movement and drives offerGift each frame while the holder is alive
 * and still holding the item. The first aiming frame registers a Fire action with GameManager.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Gift : HandheldItem, RecyclableInterface
{
    #region Variables - Public
    public ObscuredBool is_offering;
    #endregion

    #region Variables - Protected
    protected ObscuredBool has_started_aiming;
    #endregion

    #region Constructors
    public override void Awake()
    {
        // Destroy(this) removes only this component and is deferred, so base.Awake below still
        // runs.
        if (CharacterManager.new_player_characters.Count > 0) {
            Destroy(this);
        }

        base.Awake();
    }
    #endregion

    #region Unity Functions
    public override void Start()
    {
        base.Start();

        is_offering = false;
    }
    public override void LateUpdate()
    {
        base.LateUpdate();

        if (!character_script.is_dead) {
            // Both ends of the lerp move by the holder's delta_position each frame, so the pose
            // follows the character. A dead holder's targets stay put.
            initial_position += character_script.delta_position;
            goal_position += character_script.delta_position;
        }


        if (is_aiming && !character_script.is_dead && !character_script.has_lost_handheld_item) {
            offerGift();
        }
    }
    #endregion

    #region Collision Functions 
    public override void OnCollisionEnter2D(Collision2D collision_2d)
    {
        base.OnCollisionEnter2D(collision_2d);

        AudioManager.instance.playSound(gameObject, collision_sound, true, true);
    }
    #endregion

    #region Action Functions
    protected void offerGift()
    {
        if (!is_aiming)
            return;

        if (!has_started_aiming) {
            has_started_aiming = true;
            // has_started_aiming is set only here, so the Fire action is registered once, on the
            // first aiming frame.
            GameManager.registerAction(GameManager.ActionType.Fire, gameObject.GetInstanceID(), DateTime.Now.Ticks);
        }

        current_aim_time += Time.deltaTime;

        Debug.DrawLine(launch_point_game_object.transform.position, aim_point_object.transform.position, Color.red);

        // Progress is current_aim_time over calculated_draw_duration. With a 0.5 s duration, 0.25
        // s in gives 0.5, which is halfway; Lerp clamps values past 1.
        transform.position = Vector3.Lerp(initial_position, goal_position, current_aim_time / calculated_draw_duration);
        transform.rotation = Quaternion.Lerp(initial_rotation, goal_rotation, current_aim_time / calculated_draw_duration);

        // Full progress turns aiming into offering, which also stops LateUpdate from calling
        // offerGift.
        if (current_aim_time / calculated_draw_duration >= 1.0f) {
            is_offering = true;
            is_aiming = false;
        }
    }
    #endregion




    #region RecyclableObject
    public void Restart()
    {
    }
    public void Shutdown()
    {
    }
    #endregion
}
