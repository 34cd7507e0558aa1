/*
 * A throwable weapon built on Weapon. Start sets is_throwable so the shared firing code treats
 * each shot as a thrown Breakable, and Update hides the item once its ammo is gone. aim replaces
 * the base aim with two phases: first the item moves from the pelvis to a point beside the head
 * over calculated_draw_duration, then throw_time runs for max_throw_time (0.2 s) while it lerps
 * toward goal_position. fire is called when the second phase ends and firerate_timer is below
 * zero. A hit on anything whose name contains "Ground" hides the item and spawns
 * throwable_breakable_prefab.
 */
using UnityEngine;

public class Throwable : Weapon 
{
    [SerializeField]
    private GameObject throwable_breakable_prefab;
    private float throw_time;
    private float max_throw_time = 0.2f;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        is_throwable = true;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Update()
    {
        base.Update();
        // Checked every frame after the base update. The is_hidden test skips the call when the
        // item is already hidden, so an empty throwable is hidden once its ammo reaches zero or
        // below.
        if(!is_hidden && current_ammo_count <= 0)
        {
            hideHandheldItem();
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public override void OnCollisionEnter2D(Collision2D collision_2d)
    {
        base.OnCollisionEnter2D(collision_2d);
        if(throwable_breakable_prefab != null)
        {
            // The match is a case-sensitive substring of the colliding object's name. Other hits
            // do nothing beyond the base handler.
            if(collision_2d.gameObject.name.Contains("Ground"))
            {
                hideHandheldItem();
                GameObject g = Instantiate(throwable_breakable_prefab, transform.position, transform.rotation);
                // The spawned pieces take this object's linear and angular velocity so they keep
                // the thrown item's motion. The true argument lets the lookup find a Rigidbody2D
                // on an inactive child.
                g.GetComponentInChildren<Rigidbody2D>(true).velocity = GetComponent<Rigidbody2D>().velocity;
                g.GetComponentInChildren<Rigidbody2D>(true).angularVelocity = GetComponent<Rigidbody2D>().angularVelocity;
            }
        }
    }

    public override void OnTriggerEnter2D(Collider2D collider_2d)
    {
        base.OnTriggerEnter2D(collider_2d);
    }

    protected override void spawnProjectileWaste()
    {
        base.spawnProjectileWaste();
    }

    public override void fire()
    {
        base.fire();
    }

    public override void aim()
    {
        if(!is_aiming)
        {
            return;
        }

        Debug.DrawLine(launch_point_game_object.transform.position, aim_point_object.transform.position, Color.red);
        // The held point sits 0.5 above the head and 2 units to the right when mirrored, or 2 to
        // the left otherwise. It is recomputed each frame so it follows the head.
        if(character_script.is_mirrored)
        {
            initial_position = character_script.head.transform.position + new Vector3(2f, 0.5f, 0);
        }
        else
        {
            initial_position = character_script.head.transform.position + new Vector3(-2f, 0.5f, 0);
        }
        transform.position = Vector3.Lerp(initial_position, goal_position, throw_time/max_throw_time);
        transform.rotation = Quaternion.Lerp(initial_rotation, goal_rotation, throw_time/max_throw_time);


        // During the draw phase, this overrides the position set above with a lerp from the
        // pelvis, and throw_time does not advance. Only after the draw completes does throw_time
        // grow, taking about 12 frames at 60 fps to cover 0.2 s.
        if(current_aim_time/calculated_draw_duration < 1f)
        {   
            current_aim_time += Time.deltaTime;
            transform.position = Vector3.Lerp(character_script.pelvis.transform.position, initial_position, current_aim_time/calculated_draw_duration);
        }
        else
        {
            throw_time += Time.deltaTime;
        }
        
        // AI automatic weapons keep is_aiming true and leave throw_time full while their timer
        // runs down, so they fire again each time firerate_timer drops below zero. Otherwise the
        // timer, aiming and throw_time are reset for the next throw.
        if(throw_time/max_throw_time >= 1)
        {   
            if(!is_player_item && is_automatic && ai_automatic_weapon_shooting_timer > 0)
            {
                ai_automatic_weapon_shooting_timer -= Time.deltaTime;
                is_aiming = true;
            }
            else
            {
                ai_automatic_weapon_shooting_timer = ai_automatic_weapon_shooting_timer_reset;
                is_aiming = false;
                throw_time = 0f;
            }

            if(firerate_timer < 0)
            {
                fire();
                firerate_timer = fire_rate;
            }
        }
    }
}
