/*
 * Base behaviour for an item held by a character. Awake keeps the starting fire rate and gathers
 * the rigid bodies. Start links the item to its parent character's IK hands and arm bones, mirrors
 * it, hangs it below the back shoulder and works out draw duration and aim spread from the
 * character's skill sheet. Each LateUpdate measures the item's velocity and moves the character's
 * hands onto its grab points. beginAim computes an aim goal on a circle around the back shoulder
 * for subclasses to blend toward. beginAim, beginRecoil and hideHandheldItem rely on fields that
 * Start sets, so Start must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using CodeStage.AntiCheat.ObscuredTypes;

/* HandheldItem (destroyable)
    This base class is for all weapons that may be held
    onto a character.
*/ 
public class HandheldItem : MonoBehaviour {

// ** Variables ** //
    const float MINIMUM_ACCURACY_CHANGE = 0;
    /// <summary>
    /// The aim spread in degrees at zero accuracy skill; adjustAccuracy subtracts a share of it
    /// that grows with skill.
    /// </summary>
    const float MAXIMUM_ACCURACY_CHANGE = 4;

    // Audio clips.
    public AudioClip collision_sound;
    public AudioClip jammed_sound;

    // Sprite renderers.
    protected SpriteRenderer[] sprite_renderers;

    // Rigidbody2Ds.
    protected Rigidbody2D rigid_body_2d;
    /// <summary>
    /// Filled in Awake with every Rigidbody2D on this object and its children.
    /// </summary>
    public    Rigidbody2D[] rigid_bodies_2d;

    // Particle effects.
    protected List<GameObject> particle_effects;

    // IK points from character.
    protected GameObject back_shoulder;
    protected GameObject back_wrist;
    protected GameObject front_wrist;
    protected GameObject ik_back_hand;
    protected GameObject ik_front_hand;

    // Aim point.
    protected GameObject aim_point_object;

    // Other vars.
    protected ObscuredVector2     positional_velocity;
    /// <summary>
    /// Holds the position from the last LateUpdate, so velocity is measured over exactly one frame.
    /// </summary>
    protected ObscuredVector3     previous_position;
    protected Vector2             initial_position;
    /// <summary>
    /// goal_position and goal_rotation are the pose beginAim wants the item to reach; subclasses
    /// blend toward them.
    /// </summary>
    protected ObscuredVector3     goal_position;
    protected ObscuredQuaternion  goal_rotation;
    protected ObscuredVector3     old_recoil_position;
    protected Quaternion          initial_rotation;
    protected ObscuredQuaternion  old_recoil_rotation;
    /// <summary>
    /// Distance from the back shoulder at which the item is held; set by setupRadius and used for
    /// the resting pose and the aim goal.
    /// </summary>
    protected ObscuredFloat       radius;
    protected ObscuredFloat       aim_duration;

    /// <summary>
    /// Reset to 0 by beginAim; subclasses advance it while blending toward the aim goal.
    /// </summary>
    public ObscuredFloat current_aim_time;

    /// <summary>
    /// Guards hideHandheldItem and showHandheldItem so each one acts only when the state actually
    /// changes.
    /// </summary>
    protected ObscuredBool is_hidden;


    // Game objects that exist in hierarchy as children.
    [SerializeField] protected GameObject[] particle_effect_prefabs;
    [SerializeField] protected GameObject   close_grab_point_game_object;
    [SerializeField] protected GameObject   far_grab_point_game_object;

    [SerializeField] public GameObject   launch_point_game_object;
    [SerializeField] public GameObject   additional_launch_point_game_object;

    [SerializeField] protected GameObject   projectile_waste_spawn_point_game_object;

    // Game objects in Resources folder.
    [SerializeField] protected GameObject   projectile_prefab;
    [SerializeField] protected GameObject   projectile_waste_prefab;


    // Ints externally-made.
    public ObscuredFloat force;

    /// <summary>
    /// Copied from fire_rate in Awake, so the base rate can be restored after fire_rate is changed.
    /// </summary>
    [HideInInspector] public ObscuredFloat original_fire_rate;
                      public ObscuredFloat fire_rate;

    // Ints from variables table.
    [SerializeField] protected ObscuredFloat min_recoil_force;
    [SerializeField] protected ObscuredFloat max_recoil_force;
    [SerializeField] protected ObscuredFloat min_recoil_angle;
    [SerializeField] protected ObscuredFloat max_recoil_angle;
    [SerializeField] protected ObscuredFloat recoil_duration;
                     /// <summary>
                     /// Reset to 0 by beginRecoil.
                     /// </summary>
                     protected ObscuredFloat current_recoil_time; 


    // Bools externally-made.
    [HideInInspector] public ObscuredBool is_mirrored;
    [HideInInspector] public ObscuredBool active_bullets_exist;


    // Bools internally-made. 
    protected ObscuredBool is_recoil_done = true;
    [HideInInspector] public ObscuredBool is_aiming  = false;
    /// <summary>
    /// When false, Start hides the item, and turnOnIKs enables the front hand only while aiming.
    /// </summary>
    public ObscuredBool is_player_item = false;


    // Other object reference variables.
    // "character_script" is disabled when the character/enemy becomes disarmed.
    public Character_ShootingType character_script;

    public ObscuredBool is_two_handed;
    public ObscuredBool is_automatic;
    public ObscuredBool doesnt_require_character;


    // Skilled vars.
    [HideInInspector] public ObscuredFloat calculated_draw_duration;
    /// <summary>
    /// Degrees of random spread added to the aim angle in beginAim, from adjustAccuracy.
    /// </summary>
    [HideInInspector] public ObscuredFloat calculated_accuracy_change;

    /// <summary>
    /// Draw durations at zero skill and at full skill. For players this runs from 0.25 s down to 0
    /// s.
    /// </summary>
    protected ObscuredFloat player_minimum_skilled_draw_duration = 0.25f;
    protected ObscuredFloat player_maximum_skilled_draw_duration = 0.0f;

    /// <summary>
    /// For AI characters the draw duration runs from 1.0 s at zero skill down to 0.2 s at full
    /// skill.
    /// </summary>
    protected ObscuredFloat ai_minimum_skilled_draw_duration = 1.0f;
    protected ObscuredFloat ai_maximum_skilled_draw_duration = 0.2f;

    // Miscellaneous.
    private ObscuredInt amount_of_collision_sounds_played;

    // Delegates (functions variables)
    public delegate void WeaponRunOutOfAmmo();
    /// <summary>
    /// Delegate field that callers can assign to be told when the weapon runs out of ammo.
    /// </summary>
    public WeaponRunOutOfAmmo onWeaponRunOutOfAmmo;

    // Event handlers (function variables before the iceage)
    public static event handheldItemAppeared itemAppeared;
    /// <summary>
    /// Signature for the static itemAppeared event. Because the event is static, one subscriber
    /// hears about every item.
    /// </summary>
    public delegate void handheldItemAppeared(HandheldItem source, System.EventArgs args);

// ** Functions ** //  
    public virtual void Awake() {
        // This is needed for powerups.
        original_fire_rate = fire_rate;

        // GetComponentsInChildren also returns a Rigidbody2D on this object itself.
        rigid_bodies_2d = GetComponentsInChildren<Rigidbody2D>();
    }
    
    /// <summary>
    /// The first statement needs a BaseCharacter on this object or an ancestor, even when
    /// doesnt_require_character is true. The rest of the order matters: the character and bones are
    /// fetched before mirror, setupRadius and the IK calls that use them.
    /// </summary>
    public virtual void Start() {
        // Used in inventory.
        GetComponentInParent<BaseCharacter>().character_info.weapon_name = PlayerDatabaseUtils.cleanString(gameObject.name);


        // In this section, things that need to be seperated.
        if(doesnt_require_character == false) {
            // Searches this object and then its ancestors for the shooting character.
            character_script = GetComponentInParent<Character_ShootingType>();
            ik_back_hand     = character_script.ik_back_hand;
            ik_front_hand    = character_script.ik_front_hand;
        }

        // Region: Seperate from Character
        // Get sprite renderer.
        sprite_renderers = GetComponentsInChildren<SpriteRenderer>();

        // Get rigid body 2D.
        rigid_body_2d = GetComponent<Rigidbody2D>();

        // Say that bullets in clip exist.
        active_bullets_exist = true;

        // If this has no launch point, set the launch point to this.
        if(launch_point_game_object == null){
            // Fallback so instantiateParticleEffects always has a spawn point.
            launch_point_game_object = gameObject;
        }

        // Event triggers.
        onItemAppeared();

        // IK points from character.
        if (doesnt_require_character == false) {
            back_shoulder = character_script.back_shoulder;
            back_wrist    = character_script.back_wrist;
            front_wrist   = character_script.front_wrist;
        }
        
        if (doesnt_require_character == false) {
            // Flips the item once if the character already faces the mirrored way.
            mirror();
        }

        // Instantiate particle effect list.
        particle_effects = new List<GameObject>();

        // Other vars.
        is_aiming        = false;

        // initial_position is a Vector2, so the z value is dropped here.
        initial_position = transform.position;
        goal_position    = transform.position;

        if (doesnt_require_character == false) {
            // Must come before the positioning below, which subtracts radius.
            setupRadius();

            // A z angle of 270 points the item straight down, and the next line places it radius
            // units below the back shoulder, so it hangs at the character's side.
            transform.eulerAngles = new Vector3(0, 0, 270);
            transform.position    = new Vector2(back_shoulder.transform.position.x,
                                                back_shoulder.transform.position.y - radius);


            // Create aim points.
            aim_point_object = new GameObject(name + "Aim");
            // Parented to the pelvis so the aim point moves with the character.
            aim_point_object.transform.SetParent(character_script.pelvis.transform);

            // IKs are enabled first so that moveCharacterIKAndBones, which checks activeSelf,
            // moves the hands at once.
            turnOnIKs();
            moveCharacterIKAndBones();

            // Make weapon invisible that isn't the player's.
            if (is_player_item == false) {
                // Items that are not the player's stay hidden until beginAim calls
                // showHandheldItem.
                hideHandheldItem();
            }
        	

            /*
            ENEMIES:
            Very low draw speed: 1 second;
            Very high draw speed: 0.2;

            PLAYERS:
            Very low draw speed: 0.25 seconds?;
            Very high draw speed: 0;
            */


            if(character_script.is_player) {
                // Draw duration
                adjustDrawSpeed(player_minimum_skilled_draw_duration,
                                player_maximum_skilled_draw_duration,
                                character_script.character_info.skill_sheet.weapon_draw_speed.current_value,
                                character_script.character_info.skill_sheet.weapon_draw_speed.max_value);

            } else {
                // Draw duration
                adjustDrawSpeed(ai_minimum_skilled_draw_duration,
                                ai_maximum_skilled_draw_duration,
                                character_script.character_info.skill_sheet.weapon_draw_speed.current_value,
                                character_script.character_info.skill_sheet.weapon_draw_speed.max_value);

            }

            // Accuracy
            adjustAccuracy(character_script.character_info.skill_sheet.accuracy.current_value,
                           character_script.character_info.skill_sheet.accuracy.max_value);
        }

    }
    
    /// <summary>
    /// Empty virtual hook for subclasses.
    /// </summary>
    public virtual void Update() {
    	
    }

    /// <summary>
    /// Empty virtual hook for subclasses.
    /// </summary>
    public virtual void FixedUpdate() {


    }    
    

    public virtual void LateUpdate() {
        // Runs after every Update in the frame, so the hand positions set here come from the
        // item's pose for this frame.
        if (doesnt_require_character == false) {


            /* Calculate velocity. */
            ObscuredFloat velocity_x = ((float) transform.position.x -  previous_position.x) / Time.deltaTime;
            ObscuredFloat velocity_y = ((float) transform.position.y -  previous_position.y) / Time.deltaTime;

            positional_velocity = new Vector2(velocity_x, velocity_y);

            // Saved for the next frame's velocity.
            previous_position = transform.position;


            /* Move the hands. */
            if (character_script.has_lost_handheld_item == false) {
                // Skipped once the character has lost the item, so the hands stop following it.
                moveCharacterIKAndBones();
            }
        }
    }
    
    public virtual void OnCollisionEnter2D(Collision2D collision_2d) {
        // At most three collision sounds play over this component's life; the counter is never
        // reset.
        if(amount_of_collision_sounds_played < 3) {
            AudioManager.instance.playSound(gameObject, collision_sound, true, true);
            amount_of_collision_sounds_played++;
        }
        if(doesnt_require_character == false) {
            // Matched by GameObject name, so only objects named exactly "Projectile" knock the
            // item from the character.
            if(collision_2d.gameObject.name == "Projectile") {
                character_script.loseHandheldItem();
            }
        }
    }
    
    public virtual void OnTriggerEnter2D(Collider2D collider_2d) {
        
    }

    /// <summary>
    /// The spread falls linearly with skill. For skill 3 of 4 the fraction is 0.75, so the change
    /// is 4 - 4 × 0.75 = 1 degree. Full skill gives 0 and zero skill gives 4.
    /// </summary>
    protected virtual void adjustAccuracy(ObscuredInt the_accuracy_skill, ObscuredInt the_maximum_accuracy_skill) {
        // Begin with the maximum.
        calculated_accuracy_change = MAXIMUM_ACCURACY_CHANGE;

        // Skill calculation.
        ObscuredFloat acc  = (int)the_accuracy_skill;
        ObscuredFloat m_acc = (int)the_maximum_accuracy_skill;

        ObscuredFloat skill_fraction  = acc / m_acc;
        
        ObscuredFloat max_min_variance = MAXIMUM_ACCURACY_CHANGE;
        calculated_accuracy_change -= max_min_variance * skill_fraction;
    }

    /// <summary>
    /// The null check covers the case where nothing has subscribed, in which the event is null.
    /// </summary>
    protected virtual void onItemAppeared() {
        // If their are things that listen for this event happening.
        if(itemAppeared != null) {
            // Trigger!
            itemAppeared(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Interpolates linearly from the_minimum_draw_speed at zero skill toward
    /// the_maximum_draw_speed at full skill. For a player with skill 5 of 10: 0.25 + (0 − 0.25) ×
    /// 0.5 = 0.125 s. For AI with the same skill: 1.0 + (0.2 − 1.0) × 0.5 = 0.6 s.
    /// </summary>
    protected virtual void adjustDrawSpeed(ObscuredFloat the_minimum_draw_speed,
                                           ObscuredFloat the_maximum_draw_speed,
                                           ObscuredInt the_draw_speed_skill,
                                           ObscuredInt the_maximum_draw_speed_skill) {
        // Begin with the minimum.
        calculated_draw_duration = the_minimum_draw_speed;

        // Skill calculation.
        ObscuredFloat ds   = (int)the_draw_speed_skill;
        ObscuredFloat m_ds = (int)the_maximum_draw_speed_skill;

        ObscuredFloat skill_fraction  = ds / m_ds;
        ObscuredFloat max_min_variance = (the_maximum_draw_speed - the_minimum_draw_speed);
        calculated_draw_duration += max_min_variance * skill_fraction;
    }

    protected virtual void moveCharacterIKAndBones() {


        // Region: Separate from base.
        if (is_hidden == false && character_script.is_dead == false && ik_back_hand.activeSelf && far_grab_point_game_object != null) {
            // Set the character IK's to this weapon's two hands.
            ik_back_hand.transform.position    = far_grab_point_game_object.transform.position;
            if(is_mirrored == false) {
                // Gives the hand the item's own z rotation so the wrist lines up with the item.
                ik_back_hand.transform.localEulerAngles  = new Vector3(ik_back_hand.transform.localEulerAngles.x,
                                                                       ik_back_hand.transform.localEulerAngles.y,
                                                                       transform.localEulerAngles.z);
            } else {
                                // When mirrored, the angle is reflected as 180 − z: for example,
                                // 30 becomes 150, matching the item flipped by mirror.
                                ik_back_hand.transform.localEulerAngles  = new Vector3(ik_back_hand.transform.localEulerAngles.x,
                                                                       ik_back_hand.transform.localEulerAngles.y,
                                                                       (transform.localEulerAngles.z * -1 + 180));
            }


            // The front hand is placed only on two-handed items whose front IK turnOnIKs has
            // enabled.
            if (ik_front_hand.activeSelf && close_grab_point_game_object != null) {
                ik_front_hand.transform.position    = close_grab_point_game_object.transform.position;
                if(is_mirrored == false) {
                    ik_front_hand.transform.localEulerAngles = new Vector3(ik_front_hand.transform.localEulerAngles.x,
                                                                           ik_front_hand.transform.localEulerAngles.y,
                                                                           transform.localEulerAngles.z);
                } else {
                    ik_front_hand.transform.localEulerAngles = new Vector3(ik_front_hand.transform.localEulerAngles.x,
                                                                           ik_front_hand.transform.localEulerAngles.y,
                                                                           (transform.localEulerAngles.z * -1 + 180));
                }
            }
        }
    }

    /// <summary>
    /// The offset is applied with Translate in the item's local space. x is drawn between −min/100
    /// and −max/100, pushing the item backwards, and y between min/100 and max/100. For a force
    /// range of 5 to 10, x lies in −0.1..−0.05. The item then rotates around the close grab point,
    /// or the far one if there is none, with the angle negated when mirrored. Without a character,
    /// only the timer and flag are reset.
    /// </summary>
    public virtual void beginRecoil() {
        current_recoil_time = 0;


        if (character_script) {
            // Move in a random direction for recoil, but not if
            // the player was hit.
            if(character_script.has_lost_handheld_item == false) {
                transform.Translate(new Vector2(Random.Range(-min_recoil_force / 100, -max_recoil_force / 100),
                                                Random.Range(min_recoil_force / 100, max_recoil_force / 100)));

                if (is_mirrored == false) {
                    if (close_grab_point_game_object) {
                        transform.RotateAround(close_grab_point_game_object.transform.position, 
                                               Vector3.forward,
                                               Random.Range(min_recoil_angle, max_recoil_angle));
                    } else {
                        transform.RotateAround(far_grab_point_game_object.transform.position, 
                                               Vector3.forward,
                                               Random.Range(min_recoil_angle, max_recoil_angle));
                    }
                } else {
                    if(close_grab_point_game_object) {
                        transform.RotateAround(close_grab_point_game_object.transform.position,
                                               Vector3.forward,
                                               Random.Range(min_recoil_angle * -1, max_recoil_angle * -1));
                    } else {
                        transform.RotateAround(far_grab_point_game_object.transform.position,
                                               Vector3.forward,
                                               Random.Range(min_recoil_angle * -1, max_recoil_angle * -1));
                    }
                }
            }


        }

        // Marks that a recoil is in progress.
        is_recoil_done      = false;
    }

    /// <summary>
    /// Calls made while already aiming are ignored, so the start pose and goal are not recomputed
    /// mid-draw.
    /// </summary>
    public virtual void beginAim() {
        if (is_aiming == false) {
            is_aiming = true;
            current_aim_time = 0;

            initial_position = transform.position;
            initial_rotation = transform.rotation;

            // Reads the target point from the shooting character and moves the aim point object
            // onto it.
            aim_point_object.transform.position = character_script.gameObject.GetComponent<Character_ShootingType>().aim_point;


            // Atan2 gives the angle from the shoulder to the target; for a target up and to the
            // right in equal amounts it is 45 degrees.
            Vector3 defection_direction  = aim_point_object.transform.position - back_shoulder.transform.position;
            ObscuredFloat  desired_angle = Mathf.Atan2(defection_direction.y,
                                                 defection_direction.x) * Mathf.Rad2Deg;


            // Get aim goal.
            goal_position   = back_shoulder.transform.position + (Quaternion.AngleAxis(desired_angle, Vector3.forward) * Vector3.right) * radius;


            // The spread is added after goal_position is fixed, so only the rotation varies. With
            // a change of 1, the angle moves by up to ±1 degree.
            ObscuredFloat random_variance = Random.Range(-calculated_accuracy_change, calculated_accuracy_change);
            desired_angle += random_variance;
            
            goal_rotation = Quaternion.Euler(0, 0, desired_angle);

            // Present it.
            showHandheldItem();

            // Turn on IK
            turnOnIKs();
        }
    }

    /// <summary>
    /// With both grab points cleared, moveCharacterIKAndBones stops moving the hands and the IK
    /// toggles skip them.
    /// </summary>
    public virtual void detachFromCharacter() {
        far_grab_point_game_object = null;
        close_grab_point_game_object = null;
    }

    public void hideHandheldItem() {
        if (is_hidden == false) {
            // Colliders are looked up on each call, while sprite renderers come from the array
            // cached in Start.
            Collider2D[] colliders_2d = GetComponentsInChildren<Collider2D>();

            foreach(Collider2D collider_2d in colliders_2d) {
                collider_2d.enabled = false;
            }

            foreach(SpriteRenderer sprite_renderer in sprite_renderers) {
                sprite_renderer.enabled = false;
            }

            is_hidden = true;
        }
    }

    public void showHandheldItem() {
        if (is_hidden) {
            Collider2D[] colliders_2d = GetComponentsInChildren<Collider2D>();

            foreach (Collider2D collider_2d in colliders_2d) {
                collider_2d.enabled = true;
            }

            foreach (SpriteRenderer sprite_renderer in sprite_renderers) {
                sprite_renderer.enabled = true;
            }

            is_hidden = false;
        }
    }

    /// <summary>
    /// Radius is the shoulder-to-wrist distance plus 0.2; a distance of 0.8 gives 1.0, and a
    /// two-handed item divides that by 5 to get 0.2. Without a far grab point an error is logged
    /// and radius and is_two_handed are left as they were.
    /// </summary>
    public void setupRadius() {
        // Get radius.
        if (far_grab_point_game_object != null) {
            radius = Vector2.Distance(back_shoulder.transform.position, 
                                      back_wrist.transform.position) + 0.2f;
        } else {
            Debug.LogError("far_grab_point_game_object is not set on projectile launcher prefab. (Weapon:Start)");
            return;
        }


        if (close_grab_point_game_object != null) {
            is_two_handed = true;
            radius /= 5;
        }
    }

    /// <summary>
    /// The back hand needs a far grab point. The front hand also needs a close grab point and is
    /// enabled only for the player's item or while aiming.
    /// </summary>
    public void turnOnIKs() {

        if (ik_back_hand != null && far_grab_point_game_object != null) {
            ik_back_hand.SetActive(true);
        }
        
        if (ik_front_hand != null) {

            if (is_player_item || is_aiming) {
                if (close_grab_point_game_object != null) {
                    ik_front_hand.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Each hand is disabled only if the grab point it would hold exists.
    /// </summary>
    public void turnOffIKs() {
        if (ik_back_hand != null && far_grab_point_game_object != null) {
            ik_back_hand.SetActive(false);
        }

        if (ik_front_hand != null && close_grab_point_game_object != null) {
            ik_front_hand.SetActive(false);
        }
    }

    /// <summary>
    /// Each prefab spawns once at the launch point with the item's rotation, and again at the
    /// additional point with that point's rotation if one is set. Two prefabs and an additional
    /// point give four instances, all kept in particle_effects.
    /// </summary>
    protected virtual void instantiateParticleEffects() {
        ObscuredInt i;
        GameObject the_particle_effect;

        Vector3 launch_position            = launch_point_game_object.transform.position;
        Vector3 additional_launch_position = Vector3.zero;

        if(additional_launch_point_game_object != null) {
            additional_launch_position = additional_launch_point_game_object.transform.position;
        }

        for (i = 0; i < particle_effect_prefabs.Length; i++) {
            the_particle_effect = Instantiate(particle_effect_prefabs[i], 
                                              launch_position, 
                                              transform.rotation);

            particle_effects.Add(the_particle_effect);

            if (additional_launch_point_game_object != null) {
                the_particle_effect = Instantiate(particle_effect_prefabs[i],
                                                  additional_launch_position,
                                                  additional_launch_point_game_object.transform.rotation);

                particle_effects.Add(the_particle_effect);
            }
        }
    }

    /// <summary>
    /// Negating the local y scale flips the item across its own x axis. is_mirrored is only ever
    /// set to true here, and the IK and recoil code read it.
    /// </summary>
    protected virtual void mirror() {
        if(character_script.is_mirrored == true) {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * -1, transform.localScale.z);

            is_mirrored = true;
        }
    }
}
