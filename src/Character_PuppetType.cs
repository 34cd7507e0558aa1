/*
 * Makes a ragdoll puppet fighter whose limbs deal and take damage on contact. Start puts the body
 * into ragdoll form on the Projectile layer with light gravity and stops its own colliders from
 * hitting each other. Update advances the hit cooldown clock, which handleCollisionEnter2D reads
 * and resets. A hit only counts while enabled_to_fight is set, which activateFight,
 * deactivateFight and die toggle, and only when a wrist or ankle of the other body strikes. Wrist
 * or ankle against wrist or ankle spawns a block effect; any other part takes damage and shows
 * blood.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using System;
using UnityEngine.SceneManagement;

using CodeStage.AntiCheat.ObscuredTypes;

public class Character_PuppetType : New_BaseCharacter
{
    /// <summary>
    /// Minimum seconds between two processed hits on this puppet; with 0.1, a contact arriving 0.05
    /// s after the last accepted one is dropped.
    /// </summary>
    protected static readonly float HIT_RATE = 0.1f;

    protected PuppetMastersGameMode puppet_masters_game_mode_script;

    protected Rigidbody2D effective_rigid_body;

    /// <summary>
    /// Seconds since the last accepted hit; grows in Update and drops back to zero in
    /// handleCollisionEnter2D.
    /// </summary>
    protected ObscuredFloat time_elapsed;

    [HideInInspector]
    public ObscuredBool enabled_to_fight;
    
    /// <summary>
    /// Force magnitude applied to each body part on a limb strike, along a unit direction.
    /// </summary>
    protected ObscuredFloat the_knockback = 7000;

    public override void Start()
    {
        base.Start();

        changeFashionItem("None");

        // The as cast leaves this null when the current game mode is some other type.
        puppet_masters_game_mode_script = GameManager.game_mode as PuppetMastersGameMode;

        enabled_to_fight = false;

        _health = 100;

        // Hair colliders keep their layer, but every collider, hair included, gets light gravity
        // on its attached body; subclasses may raise it afterwards for the pelvis.
        foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
        {
            if (collider.gameObject.layer != LayerMask.NameToLayer("Hair"))
            {
                collider.gameObject.layer = LayerMask.NameToLayer("Projectile");
            }

            collider.attachedRigidbody.gravityScale = 0.3f;
        }

        effective_rigid_body = pelvis.GetComponent<Rigidbody2D>();
       
        enableRagdoll();


        // Inactive children are included, and every pair, each collider with itself as well, is
        // ignored, so the puppet's own parts never collide with one another.
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);

        foreach (Collider2D collider_2D_1 in colliders)
        {
            foreach (Collider2D collider_2D_2 in colliders)
            {

                Physics2D.IgnoreCollision(collider_2D_1, collider_2D_2);

            }
        }
    }

    public override void Update()
    {
        base.Update();

        time_elapsed += Time.deltaTime;
    }

    public void activateFight()
    {
        enabled_to_fight = true;
    }

    public void deactivateFight()
    {
        enabled_to_fight = false;
    }

    public override void handleCollisionEnter2D(Collision2D collsion, GameObject this_collision_part)
    {
        if ((collsion.transform.root.GetComponent<New_BaseCharacter>() && collsion.transform.root.GetComponent<New_BaseCharacter>().is_dead) || is_dead || !enabled_to_fight)
        {
            return;
        }

        // The cooldown is reset below, before the hair and ground checks, so any contact that gets
        // this far consumes it even if it deals no hit.
        if (time_elapsed < HIT_RATE)
        {
            return;
        }
        time_elapsed = 0;

        if (!this_collision_part.name.Contains("Hair") && !collsion.otherCollider.gameObject.name.Contains("Hair") && !collsion.otherCollider.name.Contains("Ground"))
        {
            // Only the other body's wrists and ankles strike; the knockback pushes each part
            // against the other's direction of motion.
            if (collsion.gameObject.name.Contains("Wrist") || collsion.gameObject.name.Contains("Ankle"))
            {
               
                AudioSource punch_sound = GameObject.Find("PunchSound").GetComponent<AudioSource>();
                punch_sound.PlayOneShot(punch_sound.clip);

                Rigidbody2D this_rigid_body = this_collision_part.GetComponent<Rigidbody2D>();
                Rigidbody2D other_rigid_body = collsion.gameObject.GetComponent<Rigidbody2D>();

                this_rigid_body.AddForce(-other_rigid_body.velocity.normalized * the_knockback);
                other_rigid_body.AddForce(-this_rigid_body.velocity.normalized * the_knockback);

                // Limb meeting limb counts as a block: an effect appears at the first contact
                // point and no damage is dealt.
                if (this_collision_part.name.Contains("Wrist") || this_collision_part.name.Contains("Ankle"))
                {
                    GameObject block = GameObject.Instantiate(Resources.Load<GameObject>("PuppetBlock"), collsion.contacts[0].point, Quaternion.identity);
                }
              
                else
                {
                    if (this_collision_part.name == "Head")
                    {
                        // Head hits cost 10 health, other parts 5; the attacker info comes from
                        // the striking puppet's Character_PuppetType.
                        removeHealth(CauseOfHealthModificationType.Limb, collsion.transform.GetComponentInParent<Character_PuppetType>().character_info, 10);
                    }
                    else
                    {
                        removeHealth(CauseOfHealthModificationType.Limb, collsion.transform.GetComponentInParent<Character_PuppetType>().character_info, 5);
                        
                        // When the striker is the player's puppet, a token worth 5 appears at the
                        // contact and the game mode records the hit time in UTC.
                        if (collsion.transform.root.GetComponent<Player_PuppetType>())
                        {
                            DeulTokenManager.spawnDeulToken(
                                (ObscuredInt)5,
                                collsion.contacts[0].point,
                                new Vector2(40,40),
                                new Vector2(40,40),
                                true
                            );
                            puppet_masters_game_mode_script.playerHitEnemy(System.DateTime.UtcNow);
                        }
                    }

                    GameObject blood_hit = GameObject.Instantiate(Resources.Load<GameObject>("PuppetHit"), collsion.contacts[0].point, Quaternion.identity);
                    // The blood drops are parented to the otherCollider and centred on it, so they
                    // follow that part.
                    GameObject blood_drops = GameObject.Instantiate(Resources.Load<GameObject>("BloodDrops"), collsion.otherCollider.transform);
                    blood_drops.transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    protected override void die(HealthModifyingInfo death)
    {
        // Repeated death calls are ignored; after dying the puppet stops processing hits.
        if (is_dead)
        {
            return;
        }

        base.die(death);

        deactivateFight();
    }
}
