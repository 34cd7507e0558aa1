/*
 * Moves a physics projectile, handles what it hits and removes it afterwards. Collision handlers
 * and the off-screen timer in Update only set the should_destroy flag, and LateUpdate destroys the
 * object once the flag is set, unless it is indestructible. On a collision that is not ignored,
 * the projectile explodes, may spawn ground particles, and then either ricochets or is flagged for
 * removal. While the projectile is explosive, its trigger callbacks keep a list of skeleton bones
 * inside its trigger area, and explode detaches, pushes and splatters those bones.
 */
using System.Collections.Generic;
using UnityEngine;
using Anima2D;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class New_Projectile : MonoBehaviour
{
    // Audio
    [SerializeField] protected AudioClip flesh_collision_sound;
    [SerializeField] protected AudioClip generic_collision_sound;
    [SerializeField] protected AudioClip explosion_sound;

    protected Rigidbody2D rigid_body_2d;
    protected List<GameObject> limbs_to_slice = new List<GameObject>();

    [SerializeField] protected ObscuredFloat gravity_modification;

    // Collision
    protected ObscuredBool going_to_cut_a_limb;

    /// <summary>
    /// Only ground hits can ricochet, and each bounce uses up one unit of amount_of_ricochet.
    /// </summary>
    public ObscuredBool is_ricochetable = false;
    public ObscuredBool is_explosive;
    public ObscuredBool is_homing;
    public ObscuredBool is_razor;
    public ObscuredBool is_off_screen;
    public ObscuredFloat knockback_force;
    /// <summary>
    /// Seconds of off-screen time allowed before removal, counted down in Update.
    /// </summary>
    public ObscuredFloat time_to_disappear_when_off_screen = 3;

    public ObscuredFloat explosive_force = 100;

    public ObscuredFloat amount_of_ricochet = 1;
    public ObscuredBool destroy_on_contact = true;
    public ObscuredBool should_destroy = false;


    public ObscuredBool did_collide = false;
    public ObscuredBool is_indestructable = false;

    // Particles
    public GameObject[] trail_effects;
    public GameObject particle_effect_prefab;
    public GameObject particle_prefab;


    [HideInInspector] public ALTARIODateTime fire_weapon_date_time;

    /// <summary>
    /// Set in Awake from the same object's DamageInfo.
    /// </summary>
    public DamageInfo damage_info;

    // Events
    public delegate void ProjectileExpireDelegate(GameObject projectile_object, GameObject colliding_object);
    public ProjectileExpireDelegate onProjectileExpire;

    public virtual void Awake()
    {
        // Get rigidbody2d
        rigid_body_2d = GetComponent<Rigidbody2D>();
        // DamageInfo
        damage_info = GetComponent<DamageInfo>();
    }

    // Update is called once per frame.
    public virtual void Update()
    {
        // The countdown pauses while the projectile is visible but never resets, so with the
        // default of 3, being off screen for 2 seconds and later for 1 more second is enough for
        // removal.
        if (is_off_screen)
        {
            time_to_disappear_when_off_screen -= Time.deltaTime;
        }

        if (time_to_disappear_when_off_screen < 0)
        {
            should_destroy = true;
        }
    }

    public virtual void LateUpdate()
    {
        // Runs after every Update and collision callback of the frame, so a flag set anywhere this
        // frame removes the projectile by the end of it.
        if (should_destroy && !is_indestructable)
        {
            Destroy(this.gameObject);
        }
    }

    public virtual void OnBecameInvisible()
    {
        is_off_screen = true;
    }

    public virtual void OnBecameVisible()
    {
        is_off_screen = false;
    }

    // Collisions.

    public virtual void OnCollisionEnter2D(Collision2D collision_2d)
    {
        // Ignores the hit if the projectile is already flagged, if it hit a character whose name
        // matches the creator's, if it hit another projectile from the same creator, or if it hit
        // a DeulToken object. In these cases nothing is flagged and the projectile keeps flying.
        if (
            should_destroy 
            || 
            (collision_2d.gameObject.GetComponentInParent<New_BaseCharacter>() != null && collision_2d.gameObject.GetComponentInParent<New_BaseCharacter>().character_info.name == GetComponent<DamageInfo>().who_created_me.name)
            || 
            (collision_2d.gameObject.GetComponent<DamageInfo>() && collision_2d.gameObject.GetComponent<DamageInfo>().who_created_me.name == GetComponent<DamageInfo>().who_created_me.name)
            ||
            collision_2d.gameObject.GetComponent<DeulToken>()
            )
            return;

        did_collide = true;
        // Runs before the ricochet check, so an explosive projectile also explodes on every
        // bounce.
        explode();

        if (particle_effect_prefab != null)
        {
            if(collision_2d.gameObject.name.Contains("Ground"))
            {
                particle_prefab = (GameObject)Instantiate(particle_effect_prefab, this.transform.position, Quaternion.identity);
                // The picker gets the projectile's position, and its color then becomes the start
                // color of the ground particles.
                if (Camera.main.GetComponent<PixelColorPicker>())
                {
                    Camera.main.GetComponent<PixelColorPicker>().position = rigid_body_2d.position;
                    particle_prefab.GetComponent<ParticleSystem>().startColor = Camera.main.GetComponent<PixelColorPicker>().color;
                }
            }
            
        }

        // Ricochet. This is friend. Not enemy.
        if (is_ricochetable && amount_of_ricochet > 0 && collision_2d.gameObject.name.Contains("Ground"))
        {
            // Reflects the facing direction, not the velocity, about the contact normal and keeps
            // the current speed. Example: facing (1,0) at speed 10 against a wall with normal
            // (-1,0) gives a velocity of (-10,0).
            rigid_body_2d.velocity = Vector2.Reflect(rigid_body_2d.transform.right, collision_2d.contacts[0].normal) * rigid_body_2d.velocity.magnitude;
            amount_of_ricochet -= 1;
        }
        else
        {
            // This branch handles every non-ground hit, and any ground hit once the bounces are
            // used up.
            should_destroy = true;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D collider_2d)
    {
        
        // Only bones are tracked, and only while explosive, so explode finds the bones that are
        // inside the trigger area at the moment of the hit.
        if(is_explosive && collider_2d.GetComponent<Bone2D>())
        {
            
            limbs_to_slice.Add(collider_2d.gameObject);
        }
    }

    public virtual void OnTriggerExit2D(Collider2D collider_2d)
    {
        if (is_explosive && collider_2d.GetComponent<Bone2D>() && limbs_to_slice.Contains(collider_2d.gameObject))
        {
            limbs_to_slice.Remove(collider_2d.gameObject);
        }
    }

    /// <summary>
    /// Turns off every Collider2D on this object, triggers included, so no further collision or
    /// trigger callbacks arrive.
    /// </summary>
    public void disableCollision()
    {
        foreach(Collider2D collider in this.GetComponents<Collider2D>())
        {
            collider.enabled = false;
        }
    }

    protected void onDestroy()
    {
        // Sets the parent of each trail object to null, so the trail is no longer a child of the
        // projectile.
        if (trail_effects.Length > 0)
        {
            foreach (GameObject trail in trail_effects)
            {
                trail.transform.parent = null;
            }
        }

        
            
    }

    protected void explode()
    {
        
        if(is_explosive && limbs_to_slice.Count > 0)
        {
            // Ends up as the pelvis of the last limb in the list that belongs to a character, so
            // the explosion particles spawn once, at that point.
            Transform temp = null;
            foreach(GameObject limb in limbs_to_slice)
            {
                

                // Only shoulder, hip or head joints come loose, and each has its own set of
                // excluded characters, matched by the name of the limb's root. A loose limb gets a
                // random push.
                if(limb.GetComponent<HingeJoint2D>())
                {
                    // Exception cases..
                    if(limb.name.Contains("Shoulder") && !limb.transform.root.name.Contains("Johnny") || (limb.name.Contains("Hip") && !limb.transform.root.name.Contains("Pooli") && !limb.transform.root.name.Contains("Bob") && !limb.transform.root.name.Contains("Smith") && !limb.transform.root.name.Contains("Gondalf") && !limb.transform.root.name.Contains("Dave") && !limb.transform.root.name.Contains("Chuck")) || (limb.name.Contains("Head") && !limb.transform.root.name.Contains("Gondalf") && !limb.transform.root.name.Contains("Jessica") && !limb.transform.root.name.Contains("Johnny")))
                    {
                        limb.GetComponent<HingeJoint2D>().enabled = false;

                        // Each axis is drawn between a low bound in [-300,-100] and a high bound
                        // in [100,300]. For example, bounds of -150 and 250 give a component in
                        // that range, so every component lies within [-300,300].
                        limb.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(UnityEngine.Random.Range(-300f, -100f), UnityEngine.Random.Range(100f, 300f)), UnityEngine.Random.Range(UnityEngine.Random.Range(-300f, -100f), UnityEngine.Random.Range(100f, 300f))));
                    }
                }
                if(DeviceData.gore_setting == "Insane")
                {
                    // One blood object is spawned per limb and parented to that limb, so it moves
                    // with the limb.
                    GameObject blood_drops = (GameObject)Instantiate(Resources.Load("BloodDrops"), transform.position, transform.rotation);
                    blood_drops.transform.SetParent(limb.transform);
                }

                if(limb.transform.root.GetComponent<New_BaseCharacter>())
                {
                    temp = limb.transform.root.GetComponent<New_BaseCharacter>().limbs[New_BaseCharacter.LimbType.Pelvis].transform;
                }
            }


            if (temp != null)
            {
                GameObject particles = (GameObject)Instantiate(Resources.Load("ExplosionParticles"), temp.position, temp.rotation);
            }
            

            AudioManager.instance.playSound(this.gameObject, explosion_sound, false, true);

        }
        else if(is_explosive)
        {
            // With no bones in range, the particles spawn at the projectile itself.
            GameObject cube = (GameObject)Instantiate(Resources.Load("ExplosionParticles"), transform.position, transform.rotation);

            AudioManager.instance.playSound(this.gameObject, explosion_sound, false, true);
        }
    }
}
