/*
 * Sets up a ragdoll fighter for the puppet masters mode and turns limb-on-limb contacts into
 * damage, knockback and effects. Start moves colliders to the projectile layer, lowers gravity,
 * enables the ragdoll and makes the character's own colliders ignore one another. After that, only
 * contacts with other objects arrive in handleCollisionEnter2D. Fighting stays off until
 * activateFight is called, and die switches it off again. Update turns health at or below zero
 * into a death.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Character_PuppetMastersGameMode : BaseCharacter
{
    //PROTECTED VARIABLES
    protected PuppetMastersGameMode puppet_masters_game_mode_script;
    protected Rigidbody2D effective_rigid_body;

    //OBSCURED VARIABLES
    protected ObscuredFloat time_elapsed;
    /// <summary>
    /// Force applied to each of the two colliding parts when a wrist or ankle strikes.
    /// </summary>
    protected ObscuredFloat the_knockback = 7000.0f;
    [HideInInspector]
    public ObscuredBool enabled_to_fight;

    //CONSTANTS
    protected static readonly float HIT_RATE = 0.1f;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        puppet_masters_game_mode_script = GameManager.game_mode as PuppetMastersGameMode;
        enabled_to_fight = false;
        // Every character starts a round at 100 health, so 10 head hits or 20 body hits kill it.
        health = 100;

        foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
        {
            // Hair keeps its own layer; every other collider is moved to the Projectile layer.
            if (collider.gameObject.layer != LayerMask.NameToLayer("Hair"))
            {
                collider.gameObject.layer = LayerMask.NameToLayer("Projectile");
            }
            // Set through attachedRigidbody, so a body carrying several colliders is simply
            // assigned 0.3 more than once.
            collider.attachedRigidbody.gravityScale = 0.3f;
        }

        effective_rigid_body = pelvis.GetComponent<Rigidbody2D>();

        // The ragdoll is enabled before the ignore pass below, which also collects inactive
        // colliders.
        enableRagdoll();

        Collider2D[] current_colliders = GetComponentsInChildren<Collider2D>(true);

        // Every pair of this character's own colliders, including each collider with itself, is
        // set to ignore collision, so limbs only hit other characters and the world.
        foreach (Collider2D collider_to_ignore in current_colliders)
        {
            foreach (Collider2D collider in current_colliders)
            {
                Physics2D.IgnoreCollision(collider_to_ignore, collider, true);
            }
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Update()
    {
        base.Update();
        // The shared hit cooldown clock; it is reset in handleCollisionEnter2D whenever a hit is
        // accepted.
        time_elapsed += Time.deltaTime;

        if ((int)health <= 0 && !(bool)is_dead)
        {
            die(CauseOfDeath.KilledByLimb);
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public void activateFight()
    {
        enabled_to_fight = true;
    }

    public void deactivateFight()
    {
        enabled_to_fight = false;
    }

    public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionEnter2D(collision_2d, this_collision_part);

        // Because && binds tighter than ||, this is true when the other root is a dead character,
        // or this character is dead, or fighting is off.
        if (collision_2d.transform.root.GetComponent<BaseCharacter>() != null && (bool)collision_2d.transform.root.GetComponent<BaseCharacter>().is_dead || (bool)is_dead || !(bool)enabled_to_fight)
        {
            return;
        }

        // One cooldown covers all parts: after a hit is accepted, every contact in the next 0.1 s
        // is ignored.
        if (time_elapsed < HIT_RATE)
        {
            return;
        }

        // The clock resets before the name checks, so contacts with hair or ground that pass the
        // cooldown also start a new 0.1 s wait.
        time_elapsed = 0.0f;

        if (!collision_2d.gameObject.name.Contains("Hair") && !this_collision_part.name.Contains("Hair") && !collision_2d.gameObject.name.Contains("Ground"))
        {
            // Only a striking wrist or ankle on the other side counts as an attack.
            if (collision_2d.gameObject.name.Contains("Wrist") || collision_2d.gameObject.name.Contains("Ankle"))
            {
                AudioSource punch_sound = GameObject.Find("PunchSound").GetComponent<AudioSource>();
                punch_sound.PlayOneShot(punch_sound.clip);

                Rigidbody2D this_rigid_body = this_collision_part.GetComponent<Rigidbody2D>();
                Rigidbody2D other_rigid_body = collision_2d.gameObject.GetComponent<Rigidbody2D>();

                // Each part is pushed opposite to the other's direction of motion, scaled by 7000.
                this_rigid_body.AddForce(-other_rigid_body.velocity.normalized * the_knockback);
                other_rigid_body.AddForce(-this_rigid_body.velocity.normalized * the_knockback);

                // Wrist or ankle meeting wrist or ankle counts as a block: a block effect spawns
                // at the first contact point and no damage is dealt.
                if (this_collision_part.name.Contains("Wrist") || this_collision_part.name.Contains("Ankle"))
                {
                    Instantiate(Resources.Load<GameObject>("PuppetBlock"), collision_2d.contacts[0].point, Quaternion.identity);
                }
                else
                {
                    // Matched by exact name, so only the part named "Head" takes the 10-point hit.
                    if (this_collision_part.name == "Head")
                    {
                        health -= 10;
                    }
                    else
                    {
                        health -= 5;

                        // Only body hits from a player-controlled character spawn tokens and are
                        // reported to the mode with the current UTC time.
                        if (collision_2d.transform.root.GetComponent<BaseCharacter>() != null && (bool)collision_2d.transform.root.GetComponent<BaseCharacter>().is_player)
                        {
                            DeulTokenManager.spawnDeulToken(5, collision_2d.contacts[0].point, new Vector2(40.0f, 40.0f), new Vector2(40.0f, 40.0f));
                            puppet_masters_game_mode_script.playerHitEnemy(System.DateTime.UtcNow);
                        }
                    }
                    Instantiate(Resources.Load<GameObject>("PuppetHit"), collision_2d.contacts[0].point, Quaternion.identity);
                    // The blood effect is parented to the hit part and placed at its local origin,
                    // so it follows that limb.
                    GameObject blood_drops = Instantiate(Resources.Load<GameObject>("BloodDrops"), this_collision_part.transform);
                    blood_drops.transform.localPosition = Vector3.zero;
                    // Relies on a CharacterSpeech component on the root of the hit part.
                    this_collision_part.transform.root.GetComponent<CharacterSpeech>().playOuch();
                }
            }
        }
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
        if ((bool) is_dead)
        {
            return;
        }

        // Fighting is switched off before the base death runs, so contacts that arrive afterwards
        // are dropped by the enabled_to_fight check.
        deactivateFight();

        base.die(cause_of_death);
    }
}
