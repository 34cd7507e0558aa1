/*
 * A character's fashion item that can be knocked off by projectiles. Start may pin all of its
 * rigidbodies static, and it records the item's name on the owning character. It attaches a
 * CollisionDetection to each child collider that lacks one and hands this script to it through
 * setParentScript. handleCollisionEnter2D forwards rocket hits to the character's head. A hit from
 * a body with a VelocityTracker starts a short cooldown, which Update times through
 * collision_cooldown_timer. If that body is also a projectile, the item unpins its bodies,
 * detaches nested items, unparents itself and is flung away. onDeath unpins the bodies when the
 * owner dies.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class NewFashionItem : MonoBehaviour, MultipartCollider2DInterface
{
    #region Variables - Protected - Constants
    protected const float COLLISION_COOLDOWN_MAX = .1f;
    #endregion

    #region Variables - Protected
    // Important info.
    protected ObscuredFloat collision_cooldown_timer = 0.1f;
    /// <summary>
    /// Gates handleCollisionEnter2D. Update keeps it false until COLLISION_COOLDOWN_MAX has passed
    /// since the last handled hit.
    /// </summary>
    protected ObscuredBool can_collide = true;
    #endregion

    #region Unity Functions
    // Use this for initialization
    public void Start()
    {
        // && binds tighter than ||, so this reads as TruckDay, or TruckNight, or all four
        // character and item checks together. In those cases the bodies are pinned and onDeath is
        // subscribed.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TruckDay"
            || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TruckNight"
            || (GetComponentInParent<New_BaseCharacter>() && GetComponentInParent<New_BaseCharacter>().character_info.name == "Gondalf") && GetComponentInParent<New_BaseCharacter>().current_fashion_item_game_object && GetComponentInParent<New_BaseCharacter>().current_fashion_item_game_object.name.Contains("GoldNecklace")) {
            if (GetComponentInParent<New_BaseCharacter>()) {
                GetComponentInParent<New_BaseCharacter>().onDeath += onDeath;
            }

            // Pinned bodies stay static until onDeath or a projectile hit makes them dynamic
            // again.
            foreach (Rigidbody2D rigidbody2d in GetComponentsInChildren<Rigidbody2D>()) {
                rigidbody2d.bodyType = RigidbodyType2D.Static;
            }
        }
        // Both the older and the newer character type are checked, so whichever parent exists
        // records the item's name.
        if (GetComponentInParent<BaseCharacter>() != null) {
            GetComponentInParent<BaseCharacter>().character_info.fashion_item_name = gameObject.name;
        }
        if (GetComponentInParent<New_BaseCharacter>() != null) {
            GetComponentInParent<New_BaseCharacter>().character_info.fashion_item_name = gameObject.name;
        }

        Collider2D[] all_colliders = GetComponentsInChildren<Collider2D>();

        // Colliders that already carry CollisionDetection are skipped, so no duplicate is added.
        for (ObscuredInt x = 0; x < all_colliders.Length; x++) {
            if (!all_colliders[x].gameObject.GetComponent<CollisionDetection>()) {
                CollisionDetection collision_detection = all_colliders[x].gameObject.AddComponent<CollisionDetection>();
                collision_detection.setParentScript(this);
            }
        }
    }
    // Update is called once per frame
    public void Update()
    {
        // Check if it is off, and turn it back on.
        collision_cooldown_timer += Time.deltaTime;
        // Trace: a hit sets the timer to 0, and at 60 fps it passes 0.1 on the seventh frame, when
        // can_collide turns true again. The timer starts at 0.1, so the first Update already
        // allows collisions.
        if ((float)collision_cooldown_timer <= COLLISION_COOLDOWN_MAX) {
            can_collide = false;
        }
        else {
            can_collide = true;
        }
    }
    #endregion

    #region Collision Functions
    public void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        // A rocket hit is passed to the owning character as if it struck the head. This branch
        // does not start the cooldown, and the branch below can also run for the same collision.
        if (can_collide && collision_2d.gameObject.GetComponent<New_Rocket>()) {
            New_BaseCharacter character = GetComponentInParent<New_BaseCharacter>();
            if (character != null) {
                character.handleCollisionEnter2D(collision_2d, character.limbs[New_BaseCharacter.LimbType.Head]);
            }
        }
        if (can_collide && collision_2d.gameObject && collision_2d.gameObject.GetComponent<Rigidbody2D>() && collision_2d.gameObject.GetComponent<VelocityTracker>()) {
            // Set the object off of cooldown.
            can_collide = false;
            collision_cooldown_timer = 0.0f;

            // The direction comes from the other body's last-frame velocity. A zero velocity
            // normalizes to zero, which leaves only the upward part of the force.
            Vector2 contact_normal = collision_2d.gameObject.GetComponent<VelocityTracker>().last_frame_velocity.normalized;
            New_Projectile new_projectile_script = collision_2d.transform.GetComponent<New_Projectile>();
            if (new_projectile_script != null) {
                // Unpins every child body, as onDeath does, before force is applied.
                foreach (Rigidbody2D body in GetComponentsInChildren<Rigidbody2D>()) {
                    body.bodyType = RigidbodyType2D.Dynamic;
                    body.simulated = true;
                }

                ObscuredFloat knockback = new_projectile_script.knockback_force;

                foreach (FashionItem fashion_items in GetComponentsInChildren<FashionItem>()) {
                    // Each nested FashionItem is detached with a value of 40.
                    fashion_items.detachFromCharacter(40f);
                }

                // Because bodies were in children we need to do this.
                if (GetComponent<Rigidbody2D>()) {
                    // The force is (direction x, 1) times knockback. Knockback 500 with a leftward
                    // velocity gives (-500, 500) and a torque between -100 and 100. The else
                    // branch does the same to the first child body when this object has no
                    // Rigidbody2D of its own.
                    transform.SetParent(null);
                    GetComponent<Rigidbody2D>().AddForce(new Vector2(contact_normal.normalized.x, Vector2.up.y) * (float)knockback);
                    GetComponent<Rigidbody2D>().AddTorque(Random.Range(-((float)knockback) / 5f, ((float)knockback) / 5f));
                }
                else if (GetComponentInChildren<Rigidbody2D>()) {
                    transform.SetParent(null);
                    GetComponentInChildren<Rigidbody2D>().AddForce(new Vector2(contact_normal.normalized.x, Vector2.up.y) * (float)knockback);
                    GetComponentInChildren<Rigidbody2D>().AddTorque(Random.Range(-((float)knockback) / 5f, ((float)knockback) / 5f));
                }
            }
        }
    }
    public void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part)
    {
    }
    public void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part)
    {
    }
    public void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part)
    {
    }
    public void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part)
    {
    }
    public void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part)
    {
    }
    #endregion

    #region User-Defined Callbacks
    /// <summary>
    /// Subscribed in Start only in the pinned case, so a pinned item falls once its character dies.
    /// </summary>
    public void onDeath(New_BaseCharacter.HealthModifyingInfo death)
    {
        foreach (Rigidbody2D body in GetComponentsInChildren<Rigidbody2D>()) {
            body.bodyType = RigidbodyType2D.Dynamic;
            body.simulated = true;
        }
    }
    #endregion
}
