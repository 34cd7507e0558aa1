using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


/*
    class New_Gift
    A held weapon that plays its collision sound on every impact
    and aims by blending toward its aim goal.
*/ 
public class New_Gift : New_Weapon {


    // Use this for initialization
    public New_Gift() {
    }
    
    public override void Awake() {
        base.Awake();
    }

    public override void Start() {
        base.Start();
    }

    // Update is called once per frame
    public override void LateUpdate() {
        base.LateUpdate();
    }

    public override void OnCollisionEnter2D(Collision2D collision_2d) {
        base.OnCollisionEnter2D(collision_2d);


        // This plays on every impact, on top of the base class sound, which stops after three
        // plays.
        AudioManager.instance.playSound(gameObject, collision_sound, true, true);
    }

    public override void aim() {
    	if (!is_aiming) {
    		return;
    	}

        // Aim at the target.
        current_aim_time += Time.deltaTime;

        Debug.DrawLine(launch_point_game_object.transform.position, 
                       aim_point_object.transform.position, 
                       Color.red);

        // Lerp clamps its fraction to at most 1, so the item stops at the goal even if the time
        // overshoots the draw duration. The duration used here is the character_script value, not
        // this item's own calculated_draw_duration.
        transform.position = Vector3.Lerp(initial_aim_goal_object.transform.position, 
                                          aim_goal_object.transform.position, 
                                          current_aim_time / character_script.calculated_draw_duration);

        transform.rotation   = Quaternion.Lerp(initial_aim_goal_object.transform.rotation, 
                                               aim_goal_object.transform.rotation, 
                                               current_aim_time / character_script.calculated_draw_duration);

        // Aiming ends once the full draw duration has elapsed, and the item stays at the goal
        // pose.
        if (current_aim_time / character_script.calculated_draw_duration >= 1) {
            is_aiming        = false;
        }
    }
}
