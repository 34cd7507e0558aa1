/*
 * Weapon adds aiming, recoil, ammo and projectile spawning to HandheldItem, keeping most values in
 * ObscuredTypes from the anti-cheat library. Awake parents muzzle smoke and flash-light copies
 * under the launch point. Start sets ammo by game mode and, for character-held weapons, scales
 * bullet force, fire rate and ground-collision fire chance from skills. Each Update counts down
 * firerate_timer and calls aim, which moves the weapon toward goal_position and calls fire once
 * the draw ends and the timer has expired. fire rejects jammed or empty shots, spawns projectiles
 * through instantiateProjectile and takes one round; last-round projectiles raise
 * onWeaponRunOutOfAmmo when they expire or break.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Weapon : HandheldItem 
{
    protected GameObject explosive_projectile_trigger_prefab;

    /// <summary>
    /// Filled in Awake from the GameObject name, passed through cleanString and then decleanString.
    /// getRagdollShotReward compares it against exact names, so any other result gets the default
    /// reward.
    /// </summary>
    private ObscuredString weapon_name = string.Empty;
    private ObscuredInt projectiles_list_amount;
    [SerializeField]
    protected AudioClip fire_sound;
    [SerializeField]
    protected AudioClip reload_sound;
    [HideInInspector]
    public delegate void CallbackAfterJammed();
    [HideInInspector]
    public CallbackAfterJammed callback;

    [HideInInspector]
    public List<GameObject> active_projectiles = new List<GameObject>();
    /// <summary>
    /// Replaced by a new list at the start of each fire, then filled with the colliders of that
    /// shot's projectiles only.
    /// </summary>
    private List<Collider2D> new_projectiles_colliders = new List<Collider2D>();

    [SerializeField]
    protected ObscuredInt amount_of_projectiles_per_shot = 1; //1 for handgun, 2 for shotgun
    [SerializeField]
    protected ObscuredFloat fire_after_ground_collision_chance = 0.1f;
    [SerializeField]
    protected ObscuredFloat launch_point_offset = 0f;
    public ObscuredInt max_ammo_count = 6 ;
    /// <summary>
    /// Set in Start: 999999999 in JunkShooting mode, otherwise max_ammo_count. Update holds it at
    /// 99 while a GiftBox breakable exists.
    /// </summary>
    public ObscuredInt current_ammo_count;
    /// <summary>
    /// Counted down by Update every frame. aim only calls fire while this is below zero and then
    /// resets it to fire_rate, so after a long idle the next shot goes out as soon as aiming
    /// finishes.
    /// </summary>
    public ObscuredFloat firerate_timer;
    /// <summary>
    /// Spread in degrees on either side of the weapon's z rotation. Any nonzero value also switches
    /// the force direction to the projectile's own rotation.
    /// </summary>
    public ObscuredFloat projectiles_spread_angle;
    [HideInInspector]
    public ObscuredBool has_weapon_jammed = false;
	public ObscuredBool is_good_aim_point;
    /// <summary>
    /// For non-player weapons, the jam roll only runs while this is false and then sets it, so the
    /// first roll's result is kept for later shots.
    /// </summary>
    public ObscuredBool jam_check_is_done;
    /// <summary>
    /// When set, projectiles are drawn on the Character sorting layer.
    /// </summary>
    public ObscuredBool here_is_johnny;
    public ObscuredBool has_explosive_ammo = false;
    public ObscuredBool has_razor_ammo = false;
    public ObscuredBool has_ricochet_ammo = false;
    protected ObscuredFloat ai_automatic_weapon_shooting_timer_reset = 0.01f;
    protected ObscuredFloat ai_automatic_weapon_shooting_timer;
    /// <summary>
    /// Speed of the object named Truck, refreshed each Update and added to every projectile's
    /// force. It keeps its last value when no Truck exists.
    /// </summary>
    ObscuredFloat truck_speed;

    GameObject muzzle_flash_light_prefab;
    GameObject muzzle_flash_light;

	GameObject muzzle_smoke_particles_prefab;
	GameObject muzzle_smoke_particles;

    /// <summary>
    /// Set by Throwable. It suppresses muzzle smoke and flash in fire and makes
    /// instantiateProjectile configure the spawned Breakable.
    /// </summary>
    protected ObscuredBool is_throwable;
    GameObject gift_gaming_breakable;
    /// <summary>
    /// True from Awake and cleared the first time fire meets a jammed weapon, so
    /// characterHasJammedWeapon runs at most once per weapon instance.
    /// </summary>
    private ObscuredBool hackety_hack_hack_bool;

    /// <summary>
    /// adjustBulletSpeed maps skill onto this 350 to 980 force range, a span of 630.
    /// </summary>
    const float MINIMUM_BULLET_FORCE = 350f;
    const float MAXIMUM_BULLET_FORCE = 980f;
    /// <summary>
    /// Ground-collision fire chance at zero luck; luck scales it down linearly.
    /// </summary>
    const float MAXIMUM_FIRE_AFTER_GROUND_COLLISION_CHANCE = 0.1f;

    public override void Awake()
    {
		base.Awake();
        hackety_hack_hack_bool = true;

        weapon_name = PlayerDatabaseUtils.cleanString(gameObject.name);
        weapon_name = PlayerDatabaseUtils.decleanString(weapon_name);
        ai_automatic_weapon_shooting_timer = ai_automatic_weapon_shooting_timer_reset;
        explosive_projectile_trigger_prefab = Resources.Load("ExplosiveProjectileTriggerObject") as GameObject;
        is_good_aim_point = true;
        muzzle_smoke_particles_prefab = Resources.Load<GameObject>("GunSmoke");
        // The smoke and flash copies are children of the launch point so they follow the muzzle.
        // Local z values of -8 and -9 set their depth relative to it.
        muzzle_smoke_particles = Instantiate(muzzle_smoke_particles_prefab, launch_point_game_object.transform);
        muzzle_smoke_particles.transform.localPosition = new Vector3(0,0,-8);

        muzzle_flash_light_prefab = Resources.Load<GameObject>("GunFlashLight");
        muzzle_flash_light = Instantiate(muzzle_flash_light_prefab, launch_point_game_object.transform);
        muzzle_flash_light.transform.localPosition = new Vector3(0,0,-9);
        // The flash starts hidden. fire turns it on and the next Update turns it off again, so it
        // shows for about one frame, unless is_good_aim_point is false and Update returns first.
        muzzle_flash_light.SetActive(false);
    }

    public override void Start()
    {
        base.Start();
        if(GameManager.current_game_mode_type == GameMode.GameModeType.JunkShooting)
        {
            current_ammo_count = 999999999;
        }
        else
        {
            current_ammo_count = max_ammo_count;
        }
        
        // Weapons without a character skip skill scaling, so force, fire_rate and the
        // ground-collision chance keep their prior values.
        if(!doesnt_require_character)
        {
            // Both scalings are fed the character's fire_rate skill, current against max.
            adjustBulletSpeed(character_script.character_info.skill_sheet.fire_rate.current_value, character_script.character_info.skill_sheet.fire_rate.max_value);
            adjustFireRate(character_script.maximum_fire_rate_duration, character_script.minimum_fire_rate_duration, character_script.character_info.skill_sheet.fire_rate.current_value, character_script.character_info.skill_sheet.fire_rate.max_value);
            adjustFireAfterGroundCollisionChance();   
        }

        // Scans the Breakables present at Start; if several names contain "GiftBox", the last one
        // found is kept. While that object exists, Update refills ammo to 99 and clears jams every
        // frame.
        foreach(Breakable breakable in FindObjectsOfType<Breakable>())
        {
            if(breakable.name.Contains("GiftBox"))
            {
                gift_gaming_breakable = breakable.gameObject;
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if(gift_gaming_breakable != null)
        {
            current_ammo_count = 99;
            has_weapon_jammed = false;
        }

        if(!doesnt_require_character)
        {
            if(!character_script.is_dead)
            {
                // Moves both aim endpoints by the character's movement this frame, so the lerps in
                // aim and recoil track a moving character. This stops once the character is dead.
                initial_position += character_script.delta_position;
                goal_position += (Vector2)character_script.delta_position;   
            }
        }

        firerate_timer -= Time.deltaTime;

        // With a bad aim point, the rest of the frame is skipped: no flash reset, aim, recoil,
        // bullet flag, z pin or truck speed read.
        if(!is_good_aim_point)
        {
            return;
        }    

        muzzle_flash_light.SetActive(false);

        // Aiming and recoil only run while the character is alive and still holding the item; this
        // is the only path from Update to fire.
        if(!doesnt_require_character && !character_script.has_lost_handheld_item && !character_script.is_dead)
        {
            aim();
            recoil();
        }

        if(active_projectiles.Count == 0)
        {
            active_bullets_exist = false;
        }
        else
        {
            active_bullets_exist = true;
        }
        // Pins the weapon's z to 0.15 every frame, after aim and recoil may have moved it.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0.15f);
        if((GameObject.Find("Truck")))
        {
            truck_speed = GameObject.Find("Truck").GetComponent<Rigidbody2D>().velocity.magnitude;
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public override void OnCollisionEnter2D(Collision2D collision_2d)
    {
        base.OnCollisionEnter2D(collision_2d);
    }

    public override void OnTriggerEnter2D(Collider2D collider_2d)
    {
        base.OnTriggerEnter2D(collider_2d);
    }

    /// <summary>
    /// Maps skill share linearly to force: force = 350 + 630 × current/max. Both skill values are
    /// converted to float first, so the division keeps fractions. Example: skill 5 of 10 gives 350
    /// + 315 = 665.
    /// </summary>
    protected virtual void adjustBulletSpeed(ObscuredInt the_bullet_speed_skill, ObscuredInt the_maximum_bullet_speed_skill)
    {
        force = MINIMUM_BULLET_FORCE;
        ObscuredFloat current_bullet_speed_skill = the_bullet_speed_skill;
        ObscuredFloat maximum_bullet_speed_skill = the_maximum_bullet_speed_skill;

        ObscuredFloat current_bullet_speed_skill_percentage = current_bullet_speed_skill/maximum_bullet_speed_skill;

        ObscuredFloat bullet_force_range =  MAXIMUM_BULLET_FORCE - MINIMUM_BULLET_FORCE;

        force = (float)force + (float)bullet_force_range * (float)current_bullet_speed_skill_percentage;
    }

    /// <summary>
    /// Higher skill shortens the interval linearly from the maximum duration toward the minimum:
    /// fire_rate = max − (max − min) × skill/maxSkill. Example: durations 1.0 and 0.2 with skill 3
    /// of 4 give 1.0 − 0.8 × 0.75 = 0.4 s between shots.
    /// </summary>
    protected virtual void adjustFireRate(ObscuredFloat the_maximum_fire_rate_duration, ObscuredFloat the_minimum_fire_rate_duration, ObscuredInt the_fire_rate_skill, ObscuredInt the_maximum_fire_rate_skill)
    {
        fire_rate = the_maximum_fire_rate_duration;

        ObscuredFloat current_fire_rate_skill = the_fire_rate_skill;
        ObscuredFloat maximum_fire_rate_skill = the_maximum_fire_rate_skill;

        ObscuredFloat current_fire_rate_skill_percentage = current_fire_rate_skill/maximum_fire_rate_skill;

        ObscuredFloat fire_rate_range  =  the_maximum_fire_rate_duration - the_minimum_fire_rate_duration;

        fire_rate = (float)fire_rate - (float)fire_rate_range * (float)current_fire_rate_skill_percentage;
    }

    /// <summary>
    /// Luck of 0.99 or more removes the chance entirely. Below that, the chance is 0.1 × (1 −
    /// luck); for example, luck 0.5 gives 0.05.
    /// </summary>
    protected virtual void adjustFireAfterGroundCollisionChance()
    {
        if(SkillInventory.luck_skill_percentage_filled >= 0.99f)
        {
            fire_after_ground_collision_chance = 0f;
            return;
        }
        fire_after_ground_collision_chance = MAXIMUM_FIRE_AFTER_GROUND_COLLISION_CHANCE;

        fire_after_ground_collision_chance = (float)fire_after_ground_collision_chance - (float)fire_after_ground_collision_chance * (float)SkillInventory.luck_skill_percentage_filled;
    }

    protected virtual void spawnProjectileWaste()
    {
        // Does nothing without a waste prefab; otherwise spawns one unrotated at the waste spawn
        // point.
        if(projectile_waste_prefab)
        {
            ObscuredVector3 projectile_waste_position = projectile_waste_spawn_point_game_object.transform.position;
            GameObject projectile_waste_object = Instantiate(projectile_waste_prefab, projectile_waste_position, Quaternion.identity);
        }
    }

    public virtual void fire()
    {
        // Character-held weapons pass through the jam and ammo gate below. Weapons without a
        // character skip it and always spawn projectiles.
        if(!doesnt_require_character)
        {
            character_script.pulled_the_trigger = true;
            if(!is_player_item && !jam_check_is_done)
            {
                // Random.Range over floats includes both ends. The weapon jams when the roll is at
                // or below calculated_chance_of_jamming, so a chance of 0.2 jams on any roll from
                // 0 to 0.2.
                ObscuredFloat chance_of_jamming = Random.Range(0f, 1f);
                jam_check_is_done = true;

                has_weapon_jammed = chance_of_jamming <= character_script.calculated_chance_of_jamming;
                Debug.Log("has_weapon_jammed = " + has_weapon_jammed);
                if(GameManager.current_game_mode_type == GameMode.GameModeType.Survival)
                {
                    if(has_weapon_jammed)
                    {
                        AchievementInventory.acquireAchievement("Survival Enemy Weapon Jammed");
                    }
                }
            }
            // A rejected shot spawns nothing and keeps the ammo count. aim still resets
            // firerate_timer after this returns, so the failed click uses up a full interval.
            if(has_weapon_jammed || current_ammo_count <= 0)
            {
                AudioManager.instance.playSound(gameObject, jammed_sound);
                // Player weapons mark the check done here on their first rejected shot, since the
                // jam roll above only runs for non-player weapons.
                if(!jam_check_is_done && character_script.is_player)
                {
                    jam_check_is_done = true;
                }

                if (hackety_hack_hack_bool && has_weapon_jammed)
                {
                    hackety_hack_hack_bool = false;
                    character_script.characterHasJammedWeapon();
                }

                if (callback != null)
                {
                    callback();
                }

                return;
            }
        }
        new_projectiles_colliders = new List<Collider2D>();
        // Spawns amount_of_projectiles_per_shot from each launch point. For example, 2 per shot
        // with an additional launch point gives 4 projectiles, while ammo still drops by one.
        for(int i = 0; i < amount_of_projectiles_per_shot; i++)
        {
            instantiateProjectile(i, launch_point_game_object);
            if(additional_launch_point_game_object != null)
            {
                instantiateProjectile(i, additional_launch_point_game_object);
            }
        }

        if(!is_throwable)
        {
            muzzle_smoke_particles.GetComponent<ParticleSystem>().Play();
        }

        if(GetComponent<Animator>())
        {
           GetComponent<Animator>().Play("Shooting", 0, 0);
        }

        AudioManager.instance.playSound(gameObject, fire_sound);
        instantiateParticleEffects();

        if(!doesnt_require_character)
        {
            if(!is_throwable)
            {
                muzzle_flash_light.SetActive(true);
            }
            beginRecoil();
        }
        

        // After an AI automatic weapon's first shot, draw duration and fire interval both become
        // 0.05 s, so later shots follow quickly.
        if(!doesnt_require_character && !character_script.is_player && is_automatic)
        {
            calculated_draw_duration = 0.05f;
            fire_rate = 0.05f;
        }

        // Taken after spawning, so instantiateProjectile sees the pre-shot count when it tests for
        // the last round.
        current_ammo_count -= 1;
    }

    protected void instantiateProjectile(int index, GameObject launch_point_object)
    {
        // The spawn point is the launch point plus a random jitter. The cast through Vector2 drops
        // any z from the offset, so the launch point's depth is kept.
        GameObject projectile_object = Instantiate(projectile_prefab, launch_point_object.transform.position + (Vector3)(Vector2)getLaunchPointOffset(), transform.rotation);
        // Ammo modifiers, tracking, ownership and the last-round hook only apply when the prefab
        // has a Projectile component.
        if(projectile_object.GetComponent<Projectile>())
        {
            if(has_explosive_ammo)
            {
                makeProjectileExplosive(projectile_object);
            }
            if(has_razor_ammo)
            {
                makeProjectileRazor(projectile_object);
            }
            if(has_ricochet_ammo)
            {
                makeProjectileRicochet(projectile_object);
            }

            new_projectiles_colliders.Add(projectile_object.GetComponent<Collider2D>());
            active_projectiles.Add(projectile_object);
            // Also registered in the global GameMode list; removeFromActiveProjectiles only clears
            // this weapon's own list.
            GameMode.active_projectiles.Add(projectile_object);
            if(is_player_item)
            {
                projectile_object.GetComponent<Projectile>().is_player_projectile = true;
            }
            projectile_object.GetComponent<Projectile>().setWeapon(this);
            if(here_is_johnny)
            {
                projectile_object.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
                projectile_object.GetComponent<SpriteRenderer>().sortingLayerID = 19;
            }

            // The count is still the pre-shot value here, so 1 means this is the last round. Every
            // projectile of that shot subscribes, so onWeaponRunOutOfAmmo can be raised once per
            // projectile.
            if(current_ammo_count <= 1)
            {
                projectile_object.GetComponent<Projectile>().onProjectileExpire += onLastBulletExpired;
            }
        }

        projectile_object.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + Random.Range(-projectiles_spread_angle, projectiles_spread_angle));
        // The applied force is force plus truck_speed, for example 665 + 5 = 670. With spread it
        // pushes along the projectile's rotated right; without spread it uses the launch point's
        // right and falls back to a child Rigidbody2D when the root has none.
        if(projectiles_spread_angle != 0)
        {
            projectile_object.GetComponent<Rigidbody2D>().AddForce(projectile_object.transform.TransformDirection(Vector2.right) * ((float)force + (float)truck_speed));
        }
        else
        {
            if(projectile_object.GetComponent<Rigidbody2D>())
            {
                projectile_object.GetComponent<Rigidbody2D>().AddForce(launch_point_object.transform.TransformDirection(Vector2.right) * ((float)force + (float)truck_speed));
            }   
            else if(projectile_object.GetComponentInChildren<Rigidbody2D>())
            {
                projectile_object.GetComponentInChildren<Rigidbody2D>().AddForce(launch_point_object.transform.TransformDirection(Vector2.right) * ((float)force + (float)truck_speed));
            }
        }

        if(is_throwable)
        {
            // Thrown Breakables receive the character's info. For the last round, their breaking
            // signals running out of ammo.
            projectile_object.GetComponent<Breakable>().setCharacterInfo(character_script.character_info);
            if(current_ammo_count <= 1)
            {
                projectile_object.GetComponent<Breakable>().onBreakableBroken += onHackDelegateforThrowableBreakablesPleaseMakeThisBetterRobAndIxmelix;
            }
        }

        // The force direction was already computed, so this reset changes only the projectile's
        // facing, not its spread.
        projectile_object.transform.rotation = launch_point_object.transform.rotation;
        GameManager.fire_weapon_date_time = System.DateTime.Now;
    }

    public ObscuredVector2 getLaunchPointOffset()
    {
        // Each axis is drawn independently and uniformly between minus and plus
        // launch_point_offset, so the offset lies inside a square.
        return new Vector2(Random.Range(-launch_point_offset, launch_point_offset), Random.Range(-launch_point_offset, launch_point_offset));
    }

    public void reload()
    {
        current_ammo_count = max_ammo_count;
    }

    /// <summary>
    /// Called from Update each frame while aiming, using current_aim_time/calculated_draw_duration
    /// as the lerp factor, clamped by Lerp at 1. For example, a 0.3 s draw reaches the goal after
    /// about 18 frames at 60 fps.
    /// </summary>
    public virtual void aim()
    {
        if(!is_aiming)
        {
            return;
        }

        current_aim_time += Time.deltaTime;
        Debug.DrawLine(launch_point_game_object.transform.position, aim_point_object.transform.position, Color.red);
        transform.position = Vector3.Lerp(initial_position, goal_position, current_aim_time/calculated_draw_duration);
        transform.rotation = Quaternion.Lerp(initial_rotation, goal_rotation, current_aim_time/calculated_draw_duration);

        // Aiming ends once the draw completes, but a shot is only taken if firerate_timer has run
        // out; otherwise this draw ends without firing.
        if(current_aim_time/calculated_draw_duration >= 1f)
        {
            is_aiming = false;
            if(firerate_timer < 0)
            {
                fire();
                firerate_timer = fire_rate;
            }
        }
    }

    /// <summary>
    /// Runs each Update until is_recoil_done. Each frame starts from the weapon's current pose, so
    /// the motion toward goal_position eases in rather than moving at a constant rate.
    /// </summary>
    protected void recoil()
    {
        if(is_recoil_done)
        {
            return;
        }

        current_recoil_time += Time.deltaTime;

        old_recoil_rotation = transform.rotation;
        old_recoil_position = transform.position;

        Vector3 diff = (aim_point_object.transform.position) - (launch_point_game_object.transform.position);
        diff.Normalize();
 
        // The target rotation points from the launch point to the aim point; for example, an aim
        // point straight above gives Atan2(1, 0) = 90 degrees.
        ObscuredQuaternion rot_z = Quaternion.Euler(0f, 0f, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);

        transform.position = Vector3.Lerp(old_recoil_position, goal_position, current_recoil_time/recoil_duration);
        transform.rotation = Quaternion.Lerp(old_recoil_rotation, rot_z, current_recoil_time/recoil_duration);

        if(current_recoil_time/recoil_duration >= 1)
        {
            is_recoil_done = true;
        }
    }

    public void makeProjectileExplosive(GameObject projectile)
    {
        projectile.GetComponent<Projectile>().is_explosive = true;
    }
    public void makeProjectileRazor(GameObject projectile)
    {
        projectile.GetComponent<Projectile>().is_razor = true;
    }
    public void makeProjectileRicochet(GameObject projectile)
    {
        projectile.GetComponent<Projectile>().is_ricochetable = true;
    }

    /// <summary>
    /// Affects only projectiles spawned after this call; those already flying keep their settings.
    /// </summary>
    public void equipExplosiveRounds()
    {
        has_explosive_ammo = true;
    }

	//animation function
	public void spawnProjectileWaste_AnimEvent()
    {
        // Spawns a second casing when there is an additional launch point, with both placed at the
        // same waste spawn point.
        spawnProjectileWaste();
        if(additional_launch_point_game_object != null)
        {
            spawnProjectileWaste();
        }
    }

    public void playReloadSound_AnimEvent()
    {
        AudioManager.instance.playSound(gameObject, reload_sound);
    }

    public void removeFromActiveProjectiles(GameObject projectile_to_remove)
    {
        // Removing a projectile that is not in the list does nothing.
        if(active_projectiles.Contains(projectile_to_remove))
        {
            active_projectiles.Remove(projectile_to_remove);
        }
    }

    public ObscuredInt getRemainingProjectiles()
    {
        // Returns the number of projectiles per shot, not the rounds left in the weapon.
        return amount_of_projectiles_per_shot;
    }

    public void setPlayerAmmoCount()
    {
        // Takes the skill-based ammo count of the player's currently owned weapon from
        // WeaponInventory, then fills the weapon to it.
        max_ammo_count = WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name].skill_based_ammo_count;
        current_ammo_count = max_ammo_count;
    }

    /// <summary>
    /// Subscribed to the last round's projectiles. Its arguments are ignored, and it only forwards
    /// to onWeaponRunOutOfAmmo when that has listeners.
    /// </summary>
    void onLastBulletExpired(GameObject projectile_object, GameObject colliding_object)
    {
        if(onWeaponRunOutOfAmmo != null)
        {
            onWeaponRunOutOfAmmo();
        }
    }

    void onHackDelegateforThrowableBreakablesPleaseMakeThisBetterRobAndIxmelix(Breakable.BreakableBreak the_breakable_break)
    {
        // Same forwarding for the last round's thrown Breakables, subscribed through
        // onBreakableBroken.
        if(onWeaponRunOutOfAmmo != null)
        {
            onWeaponRunOutOfAmmo();
        }
    }

    public ObscuredInt getRagdollShotReward()
    {
        // Uses an exact, case-sensitive match on weapon_name; for example, "Bottle" earns 10, and
        // any unlisted name earns 1.
        switch (weapon_name)
        {
            case "Grasshopper":
                return 2;

            case "S L-58":
                return 3;

            case "Bottle":
                return 10;

            case "Samuel Jr":
                return 7;

            case "Clock 24":
                return 5;

            case "K E K-9":
                return 3;

            case "Alfred":
                return 6;

            case "Wastepewser":
                return 15;

            case "Deanchester":
                return 1;

            case "W19":
                return 2;

            case "Rocket Launcher":
                return 5;

            case "Sandy Eagle":
                return 4;

            default:
                return 1;
                
        }
    }
}
