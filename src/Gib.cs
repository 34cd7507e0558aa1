/*
 * Drives one loose fragment of a broken object. A launch call sets its Rigidbody2D velocity and
 * torque from configured ranges, with a random horizontal direction, while its collider stays off
 * from Awake until a short timer run by Update runs out. Update also ages the fragment: after five
 * seconds it fades the SpriteRenderer or Text alpha to zero and destroys the object, or destroys
 * it at once if it has neither.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/*
 * Gibs are a collection of sprites that make up under a breakable gameobject.
 * Gibs will fly independently when an object breaks.
 */
public class Gib : MonoBehaviour
{
    protected Rigidbody2D rigid_body_2d;
    private SpriteRenderer sprite_renderer;
    /// <summary>
    /// Counted down in Update once fixCollidersHACK sets it, so with the default duration the
    /// collider comes back about 0.05 seconds after launch.
    /// </summary>
    private ObscuredFloat fix_colliders_hack_timer;
    private ObscuredFloat fix_colliders_hack_timer_duration = 0.05f;
    private ObscuredBool is_fixing_colliders_hack;

    /// <summary>
    /// Ranges for the random launch velocity: x is the horizontal speed, whose sign is picked at
    /// random, and y is always applied upward as given.
    /// </summary>
    public ObscuredVector2 min_force = new Vector2(5.6f, 10.5f);
    public ObscuredVector2 max_force = new Vector2(10.6f, 16.5f);
    public ObscuredFloat min_torque = 3.4f;
    public ObscuredFloat max_torque = 6.7f;

    const float CLEAN_UP_TIMER = 5f;
    private ObscuredFloat alpha = 1f;
    private float time_of_existence;

    private void Awake()
    {
        rigid_body_2d = GetComponent<Rigidbody2D>(); // get reference to rigidbody2d
        // The collider stays off until a launch method starts the re-enable timer, so a gib that
        // is never launched never collides.
        GetComponent<Collider2D>().enabled = false;  // turn the colliders off for now
        time_of_existence = 0f;
        fix_colliders_hack_timer = 0f;
        is_fixing_colliders_hack = false;
        if (GetComponent<SpriteRenderer>())
        {
            sprite_renderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        if(is_fixing_colliders_hack)
        {
            // Handle the timer for thr Colliders hack
            if (fix_colliders_hack_timer > 0)
            {
                fix_colliders_hack_timer -= Time.deltaTime;
            }
            else
            {
                GetComponent<Collider2D>().enabled = true; // turn the colliders on when time runs out
                is_fixing_colliders_hack = false;
            }
        }
        // Handle the aging. Delete self if too old.
        time_of_existence += Time.deltaTime;
        if (time_of_existence > CLEAN_UP_TIMER)
        {
            if (sprite_renderer != null)
            {
                sprite_renderer.color = new Color(sprite_renderer.color.r, sprite_renderer.color.g, sprite_renderer.color.b, alpha);
                // Alpha drops by 2 per second, so the fade lasts about half a second after the
                // five-second mark.
                alpha -= Time.deltaTime * 2f;
                if (alpha <= 0f)
                {
                    Destroy(this.gameObject);
                }
            }
            else if (GetComponent<Text>() != null)
            {
                Text text = GetComponent<Text>();
                text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
                alpha -= Time.deltaTime * 2f;
                if (alpha <= 0f)
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                // With no sprite or text there is nothing to fade, so the object goes right away.
                Destroy(this.gameObject);
            }
        }
    }

    // Don't ask, it just works
    protected IEnumerator fixColliders()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponent<Collider2D>().enabled = true;
    }

    protected void fixCollidersHACK()
    {
        is_fixing_colliders_hack = true;
        fix_colliders_hack_timer = fix_colliders_hack_timer_duration;
    }

    protected ObscuredVector2 getRandomForce()
    {
        ObscuredFloat x = UnityEngine.Random.Range(min_force.x, max_force.x);
        ObscuredFloat y = UnityEngine.Random.Range(min_force.y, max_force.y);
        ObscuredVector2 new_force = new Vector2(x, y);
        return getDirectionalForce(new_force);
    }
    protected ObscuredFloat getRandomTorque()
    {
        ObscuredFloat new_torque = UnityEngine.Random.Range(min_torque, max_torque);
        return getDirectionalTorque(new_torque);
    }
    protected ObscuredVector2 getDirectionalForce(ObscuredVector2 force)
    {
        // Mathf.Sign gives 1 for zero or positive draws and -1 otherwise, so x points left or
        // right at random while y keeps its sign.
        return new Vector2(force.x * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f)), force.y);
    }
    protected ObscuredFloat getDirectionalTorque(ObscuredFloat torque)
    {
        return torque * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
    }

    public void launchGib(ObscuredVector2 parent_velocity)
    {
        // The velocity is replaced, not added to. With the default ranges, x is 5.6 to 10.6 in
        // either direction and y is 10.5 to 16.5.
        rigid_body_2d.velocity = getRandomForce();
        rigid_body_2d.AddTorque(getRandomTorque());
        fixCollidersHACK();
    }

    public void launchGibsAtMaxForce(ObscuredVector2 parent_velocity)
    {
        ObscuredVector2 force = new Vector2(max_force.x, max_force.y);
        rigid_body_2d.velocity = getDirectionalForce(force);
        rigid_body_2d.AddTorque(getDirectionalTorque(max_torque));
        fixCollidersHACK();
    }

    public void launchGibsAtMinForce(ObscuredVector2 parent_velocity)
    {
        ObscuredVector2 force = new Vector2(min_force.x, min_force.y);
        rigid_body_2d.velocity = getDirectionalForce(force);
        rigid_body_2d.AddTorque(getDirectionalTorque(min_torque));
        fixCollidersHACK();
    }

    public void launchGibsAtMiddleGroundForce(ObscuredVector2 parent_velocity)
    {
        // With the defaults this gives a force of (8.1, 13.5) and a torque of 5.05, before the
        // random signs are applied.
        ObscuredFloat x = (max_force.x + min_force.x) / 2;
        ObscuredFloat y = (max_force.y + min_force.y) / 2;
        ObscuredFloat torque = (max_torque + min_torque) / 2;
        ObscuredVector2 force = new Vector2(x, y);
        
        rigid_body_2d.velocity = getDirectionalForce(force);
        rigid_body_2d.AddTorque(getDirectionalTorque(torque));
        fixCollidersHACK();
    }

}
