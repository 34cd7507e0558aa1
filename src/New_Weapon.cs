/*
 * Drives a character's firearm. Awake loads the muzzle smoke and flash prefabs. Start fills the
 * ammo, poses the weapon at the back shoulder, and derives bullet force, fire rate and a
 * ground-fire chance from the character's skills. Each frame Update counts firerate_timer down,
 * hides the flash, and runs aim() and recoil(). Once aim() has moved the weapon onto its aim goal
 * and the timer has run out, it calls launchProjectile(), which checks jams and ammo, spawns
 * projectiles through instantiateProjectile(), starts recoil and spends one round. Values use the
 * anti-cheat library's obscured types, converted implicitly to and from plain ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine.Networking;

public abstract class New_Weapon : New_HandheldItem {

    protected GameObject explosive_projectile_trigger_prefab;
    /// <summary>
    /// Starts true so recoil() stays idle until beginRecoil() clears it after a shot.
    /// </summary>
    protected ObscuredBool is_recoil_done = true;
    private ObscuredString weapon_name = string.Empty;
    [SerializeField] protected AudioClip fire_sound;
    [SerializeField] protected AudioClip reload_sound;
    public ObscuredInt current_ammo_count;
    /// <summary>
    /// Counts down by Time.deltaTime in Update. aim() fires only once it is below zero, then
    /// reloads it with fire_rate.
    /// </summary>
    public ObscuredFloat firerate_timer;
    public ObscuredFloat projectiles_spread_angle;
    public ObscuredBool jam_check_is_done;
    public ObscuredBool here_is_johnny;

    protected ObscuredVector2 random_recoil_force_vector;
    protected ObscuredFloat random_recoil_angle;

    /// <summary>
    /// Rebuilt for every shot in launchProjectile and filled with the collider of each
    /// New_Projectile spawned in that shot.
    /// </summary>
    private List<Collider2D> new_projectiles_colliders = new List<Collider2D>();

    [SerializeField] protected ObscuredInt amount_of_projectiles_per_shot = 1;
    /// <summary>
    /// Overwritten in Start by adjustFireAfterGroundCollisionChance, which keeps it between 0 and
    /// MAXIMUM_FIRE_AFTER_GROUND_COLLISION_CHANCE.
    /// </summary>
    [SerializeField] protected ObscuredFloat fire_after_ground_collision_chance = 0.1f;
    const float MINIMUM_BULLET_FORCE = 350.0f;
    const float MAXIMUM_BULLET_FORCE = 980.0f;
    const float MAXIMUM_FIRE_AFTER_GROUND_COLLISION_CHANCE = 0.1f;
    [SerializeField] protected ObscuredFloat launch_point_offset = 0.0f;
    public ObscuredInt max_ammo_count = 6;
    [HideInInspector] public ObscuredBool has_weapon_jammed = false;
    public ObscuredBool has_explosive_ammo = false;
    public ObscuredBool has_razor_ammo = false;
    public ObscuredBool has_ricochet_ammo = false;
    public ObscuredBool has_infinite_ammo = false;
    protected ObscuredFloat ai_automatic_weapon_shooting_timer_reset = 0.01f;

    protected ObscuredFloat ai_automatic_weapon_shooting_timer;

    /// <summary>
    /// Speed of the object named "Truck", refreshed in Update and added to every projectile's
    /// launch force.
    /// </summary>
    protected ObscuredFloat truck_speed;

    protected GameObject muzzle_flash_light_prefab;
    protected GameObject muzzle_flash_light;

    protected GameObject muzzle_smoke_particles_prefab;
    protected GameObject muzzle_smoke_particles;

    private static Dictionary<string, int> ary;

    public ObscuredBool has_ammo{
        get{
            return hasAmmo();
        }
    }

    /// <summary>
    /// Every projectile spawned by instantiateProjectile is appended here.
    /// </summary>
    public List<GameObject> active_projectiles = new List<GameObject>();

    public override void Awake(){
        base.Awake();
        // weapon_name comes from the object name passed through cleanString and then
        // decleanString; getRagdollShotReward matches on the result.
        weapon_name = PlayerDatabaseUtils.cleanString(gameObject.name);
        weapon_name = PlayerDatabaseUtils.decleanString(weapon_name);
        ai_automatic_weapon_shooting_timer = ai_automatic_weapon_shooting_timer_reset;
        explosive_projectile_trigger_prefab = Resources.Load("ExplosiveProjectileTriggerObject") as GameObject;

        muzzle_smoke_particles_prefab = Resources.Load<GameObject>("GunSmoke");
        // If a prefab fails to load, its instance field stays null. Smoke and flash are parented
        // to the launch point so they follow the muzzle, and the light starts inactive until
        // launchProjectile switches it on.
        if(muzzle_smoke_particles_prefab){
            muzzle_smoke_particles = Instantiate(muzzle_smoke_particles_prefab, launch_point_game_object.transform);
            muzzle_smoke_particles.transform.localPosition = new Vector3(0, 0, -8);
        }

        muzzle_flash_light_prefab = Resources.Load<GameObject>("GunFlashLight");
        if(muzzle_flash_light_prefab){
            muzzle_flash_light = Instantiate(muzzle_flash_light_prefab, launch_point_game_object.transform);
            muzzle_flash_light.transform.localPosition = new Vector3(0, 0, -9);
            muzzle_flash_light.SetActive(false);
        }
    }

    public override void Start(){
        base.Start();
        // A weapon with no character, or whose character has input disabled, switches itself off,
        // so Update never runs for it.
        if(character_script == null || character_script.input_disabled){
            this.enabled = false;
            return;
        }
        // Infinite-ammo weapons show 99 rounds, and launchProjectile never decrements them.
        if(has_infinite_ammo){
            current_ammo_count = 99;
        } else {
            current_ammo_count = max_ammo_count;
        }
        is_aiming = false;
        initial_aim_goal_object.transform.position = transform.position;
        aim_goal_object.transform.position = transform.position;

        if(!doesnt_require_character){
            setUpRadius();

            // Rest pose before aiming: pointing straight down at 270 degrees and placed radius
            // units below the back shoulder.
            transform.eulerAngles = new Vector3(0, 0, 270);
            transform.position = new Vector2(character_script.limbs[New_BaseCharacter.LimbType.BackShoulder].transform.position.x, character_script.limbs[New_BaseCharacter.LimbType.BackShoulder].transform.position.y-radius);
            character_script.turnOnIKs();
            moveCharacterIKAndBones();

            // AI shooters start with the item hidden.
            if(character_script is AI_ShootingType){
                handheldItemEnableOrDisable(false);
            }

            // Players and AI use separate minimum and maximum draw durations, both scaled by the
            // same weapon_draw_speed skill.
            if(character_script is New_Player_ShootingType){
                character_script.adjustDrawSpeed(player_minimum_skilled_draw_duration, player_maximum_skilled_draw_duration, character_script.character_info.skill_sheet.weapon_draw_speed.current_value, character_script.character_info.skill_sheet.weapon_draw_speed.max_value);
            } else {
                character_script.adjustDrawSpeed(ai_minimum_skilled_draw_duration, ai_maximum_skilled_draw_duration, character_script.character_info.skill_sheet.weapon_draw_speed.current_value, character_script.character_info.skill_sheet.weapon_draw_speed.max_value);
            }
            character_script.adjustAccuracy();
            adjustBulletSpeed(character_script.character_info.skill_sheet.fire_rate.current_value, character_script.character_info.skill_sheet.fire_rate.max_value);
            adjustFireRate(character_script.maximum_fire_rate_duration, character_script.minimum_fire_rate_duration, character_script.character_info.skill_sheet.fire_rate.current_value, character_script.character_info.skill_sheet.fire_rate.max_value);
            adjustFireAfterGroundCollisionChance();
        }
    }

    public virtual void Update(){
        if(GetComponentInParent<New_BaseCharacter>() == null){
            this.enabled = false;
            return;
        }
        // Runs every frame, even while not aiming, so a weapon idle longer than fire_rate fires as
        // soon as its draw finishes.
        firerate_timer -= Time.deltaTime;

        // The flash is hidden at the start of each Update. launchProjectile, reached later through
        // aim(), turns it on, so it stays visible until the next frame's Update.
        if(muzzle_flash_light){
            muzzle_flash_light.SetActive(false);
        }

        if(!doesnt_require_character && !character_script.has_lost_handheld_item && !character_script.is_dead){
            aim();
            recoil();
        }

        // Pins z to 0.15 every frame, undoing any depth change from the lerps and recoil.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0.15f);

        // When no truck exists, truck_speed keeps its last value.
        if(GameObject.Find("Truck")){
            truck_speed = GameObject.Find("Truck").GetComponent<Rigidbody2D>().velocity.magnitude;
        }
    }

    /// <summary>
    /// force = 350 + 630 * skill / max, spanning MINIMUM_BULLET_FORCE at skill 0 to
    /// MAXIMUM_BULLET_FORCE at full skill; skill 5 of 10 gives 350 + 315 = 665. Start passes the
    /// fire_rate skill here.
    /// </summary>
    protected virtual void adjustBulletSpeed(ObscuredInt the_bullet_speed_skill, ObscuredInt the_maximum_bullet_speed_skill){
        force = MINIMUM_BULLET_FORCE;
        ObscuredFloat skill_speed_numerator = the_bullet_speed_skill;
        ObscuredFloat skill_speed_denominator = the_maximum_bullet_speed_skill;
        ObscuredFloat skill_speed_calculation_unit_of_speed = skill_speed_numerator/skill_speed_denominator;
        ObscuredFloat speed_skill_range = 630f;
        force += speed_skill_range*skill_speed_calculation_unit_of_speed;
    }

    /// <summary>
    /// Slides from the maximum duration down toward the minimum as skill rises. With durations 1.0
    /// and 0.2 and skill 3 of 4: fire_rate = 1.0 - 0.8 * 0.75 = 0.4 seconds between shots.
    /// </summary>
    protected virtual void adjustFireRate(ObscuredFloat the_maximum_fire_rate_duration, ObscuredFloat the_minimum_fire_rate_duration, ObscuredInt the_fire_rate_skill, ObscuredInt the_maximum_fire_rate_skill){
        fire_rate = the_maximum_fire_rate_duration;
        ObscuredFloat skill_rate_numerator = the_fire_rate_skill;
        ObscuredFloat skill_rate_denominator = the_maximum_fire_rate_skill;
        ObscuredFloat skill_rate_calculation_unit_of_speed = skill_rate_numerator/skill_rate_denominator;
        ObscuredFloat speed_skill_range = the_maximum_fire_rate_duration - the_minimum_fire_rate_duration;
        fire_rate -= speed_skill_range*skill_rate_calculation_unit_of_speed;
    }

    /// <summary>
    /// At luck 0.99 or more the chance is zero; otherwise it is 0.1 * (1 - luck), so luck 0.5 gives
    /// 0.05.
    /// </summary>
    protected virtual void adjustFireAfterGroundCollisionChance(){
        if(SkillInventory.luck_skill_percentage_filled >= 0.99){
            fire_after_ground_collision_chance = 0;
        } else {
            fire_after_ground_collision_chance = MAXIMUM_FIRE_AFTER_GROUND_COLLISION_CHANCE;
            fire_after_ground_collision_chance -= fire_after_ground_collision_chance * SkillInventory.luck_skill_percentage_filled;
        }
    }

    /// <summary>
    /// Spawns one waste object at the waste spawn point with no rotation; nothing happens without a
    /// prefab.
    /// </summary>
    protected virtual void spawnProjectileWaste(){
        if(projectile_waste_prefab){
            ObscuredVector3 calculated_projectile_waste_spawn_point = projectile_waste_spawn_point_game_object.transform.position;
            GameObject projectile_waste = GameObject.Instantiate(projectile_waste_prefab, calculated_projectile_waste_spawn_point, Quaternion.identity);
        }
    }

    public virtual void launchProjectile(){
        // Weapons flagged doesnt_require_character skip the jam and ammo checks entirely.
        if(!doesnt_require_character){
            // AI characters roll once while jam_check_is_done is false and jam when the roll is at
            // or below calculated_chance_of_jamming; later calls reuse that result while the flag
            // stays set. Players are never rolled here.
            if(!jam_check_is_done && character_script is AI_ShootingType){
                ObscuredFloat random_chance_of_jamming = UnityEngine.Random.Range(0f, 1f);
                jam_check_is_done = true;
                has_weapon_jammed = random_chance_of_jamming <= character_script.calculated_chance_of_jamming;
                Debug.Log("has_weapon_jammed = "+has_weapon_jammed);
            }
            // A jammed or empty weapon plays the jammed sound and returns before spawning
            // anything, so no round is spent. An empty weapon also raises onRunOutOfAmmo if it has
            // subscribers.
            if(has_weapon_jammed){
                AudioManager.instance.playSound(gameObject, jammed_sound, true, true);
                if(!jam_check_is_done && character_script is New_Player_ShootingType){
                    jam_check_is_done = true;
                }
                character_script.jamWeapon();
                return;
            } else if(current_ammo_count <= 0){
                AudioManager.instance.playSound(gameObject, jammed_sound, true, true);
                if(character_script.onRunOutOfAmmo != null){
                    character_script.onRunOutOfAmmo();
                }
                return;
            }
        }

        new_projectiles_colliders = new List<Collider2D>();
        // Each launch point gets amount_of_projectiles_per_shot projectiles, so a second launch
        // point doubles the count: 6 per shot becomes 12.
        for(int x = 0; x < amount_of_projectiles_per_shot; x++){
            instantiateProjectile(x, launch_point_game_object);
            if(additional_launch_point_game_object != null){
                instantiateProjectile(x, additional_launch_point_game_object);
            }
        }

        muzzle_smoke_particles.GetComponent<ParticleSystem>().Play();

        if(GetComponent<Animator>()){
            GetComponent<Animator>().Play("Shooting", 0, 0);
        }
        AudioManager.instance.playSound(gameObject, fire_sound, true, true);

        instantiateParticleEffects();

        if(!doesnt_require_character){
            if(!(this is New_Throwable)){
                muzzle_flash_light.SetActive(true);
            }
            beginRecoil();
        }

        // Non-player automatic weapons drop both draw duration and fire_rate to 0.05 seconds after
        // a shot, giving AI rapid follow-up fire.
        if(!(character_script is New_Player_ShootingType) && is_automatic){
            character_script.calculated_draw_duration = 0.05f;
            fire_rate = 0.05f;
        }

        // One round is spent per shot, however many projectiles were spawned.
        if(!has_infinite_ammo){
            current_ammo_count--;
        }

        // Raised as the last round leaves, separate from the empty check at the top that runs when
        // firing with nothing loaded.
        if(current_ammo_count <= 0){
            if(character_script.onRunOutOfAmmo != null){
                character_script.onRunOutOfAmmo();
            }
        }

        // Clearing is_aiming makes aim() return early until it is set again.
        is_aiming = false;
    }

    protected virtual GameObject instantiateProjectile(int index, GameObject launch_point_object){
        // Spawned at the launch point plus a random offset of up to launch_point_offset on each
        // axis, starting with the weapon's rotation.
        GameObject projectile = Instantiate(projectile_prefab, launch_point_object.transform.position + (Vector3) getLaunchPointOffset(), transform.rotation);
        projectile.AddComponent<VelocityTracker>();
        // Every projectile carries a fixed damage of 10, tagged as a projectile hit created by
        // this character.
        DamageInfo new_damage_info = projectile.AddComponent<DamageInfo>();
        new_damage_info.damage = 10;
        new_damage_info.cause = New_BaseCharacter.CauseOfHealthModificationType.Projectile;
        new_damage_info.who_created_me = character_script.character_info;

        // DestroyImmediate removes any Projectile component at once, rather than at the end of the
        // frame as Destroy would.
        DestroyImmediate(projectile.GetComponent<Projectile>());

        if(projectile.GetComponent<New_Projectile>()){
            projectile.GetComponent<New_Projectile>().damage_info = new_damage_info;
            projectile.GetComponent<New_Projectile>().knockback_force = force;

            if(has_explosive_ammo){
                makeProjectileExplosive(projectile);
            }
            if(has_razor_ammo){
                makeProjectileRazor(projectile);
            }
            if(has_ricochet_ammo){
                makeProjectileRicochet(projectile);
            }

            new_projectiles_colliders.Add(projectile.GetComponent<Collider2D>());

            if(here_is_johnny){
                projectile.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
                projectile.GetComponent<SpriteRenderer>().sortingLayerID = 19;
            }

            // launchProjectile decrements ammo only after spawning, so a count of 1 here means
            // this shot uses the last round and its projectiles report expiry to
            // onLastProjectileExpired. With infinite ammo the count stays 99, so this never
            // subscribes.
            if(current_ammo_count <= 1){
                projectile.GetComponent<New_Projectile>().onProjectileExpire += onLastProjectileExpired;
            }
        }

        // Spread: the z angle is the weapon's angle plus a uniform random value within plus or
        // minus projectiles_spread_angle.
        projectile.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + UnityEngine.Random.Range(-projectiles_spread_angle, projectiles_spread_angle));

        // With spread, force goes along the projectile's own rotated right axis. Without spread,
        // it goes along the launch point's right axis, falling back to a child Rigidbody2D. The
        // magnitude is force plus truck_speed, so shots from a moving truck gain its speed.
        if(projectiles_spread_angle != 0){
            projectile.GetComponent<Rigidbody2D>().AddForce(projectile.transform.TransformDirection(Vector2.right) * (force+truck_speed));
        } else if(projectile.GetComponent<Rigidbody2D>()){
            projectile.GetComponent<Rigidbody2D>().AddForce(launch_point_object.transform.TransformDirection(Vector2.right) * (force+truck_speed));
        } else if(projectile.GetComponentInChildren<Rigidbody2D>()){
            projectile.GetComponentInChildren<Rigidbody2D>().AddForce(launch_point_object.transform.TransformDirection(Vector2.right) * (force+truck_speed));
        }

        // Rotation is reset to the launch point after the force is applied, so the object faces
        // the barrel while its velocity keeps the spread direction.
        projectile.transform.rotation = launch_point_object.transform.rotation;
        GameManager.fire_weapon_date_time = DateTime.Now;
        active_projectiles.Add(projectile);
        return projectile;
    }

    /// <summary>
    /// Returns a random point in a square of half-width launch_point_offset; with the default of 0
    /// it is always zero.
    /// </summary>
    public ObscuredVector2 getLaunchPointOffset(){
        return new Vector2(UnityEngine.Random.Range(-launch_point_offset, launch_point_offset), UnityEngine.Random.Range(-launch_point_offset, launch_point_offset));
    }

    /// <summary>
    /// Same fill rule as Start: 99 for infinite ammo, otherwise max_ammo_count.
    /// </summary>
    public void restock(){
        if(has_infinite_ammo){
            current_ammo_count = 99;
        } else {
            current_ammo_count = max_ammo_count;
        }
    }

    /// <summary>
    /// t = current_aim_time / calculated_draw_duration moves the weapon from the initial pose to
    /// the aim goal, and Lerp clamps t at 1. With a 0.5 second draw the weapon is halfway after
    /// 0.25 seconds. Once t reaches 1 it holds on target and fires on the first frame
    /// firerate_timer is negative.
    /// </summary>
    public virtual void aim(){
        if(!is_aiming){
            return;
        }
        current_aim_time += Time.deltaTime;
        Debug.DrawLine(launch_point_game_object.transform.position, aim_point_object.transform.position, Color.red);
        transform.position = Vector3.Lerp(initial_aim_goal_object.transform.position, aim_goal_object.transform.position, current_aim_time/character_script.calculated_draw_duration);
        transform.rotation = Quaternion.Lerp(initial_aim_goal_object.transform.rotation, aim_goal_object.transform.rotation, current_aim_time/character_script.calculated_draw_duration);
        if((current_aim_time/character_script.calculated_draw_duration) >= 1.0f){
            if(firerate_timer < 0){
                firerate_timer = fire_rate;
                is_aiming = false;
                launchProjectile();
            }
        }
    }

    /// <summary>
    /// Kicks the weapon in local space by x between -min/100 and -max/100 and y between min/100 and
    /// max/100; forces 10 and 30 give x in [-0.3, -0.1]. It then rotates around the close grab
    /// point, or the far one if there is none, by a random recoil angle that is negated for
    /// mirrored characters.
    /// </summary>
    public virtual void beginRecoil(){
        current_recoil_time = 0;
        if(character_script && !character_script.has_lost_handheld_item){
	        transform.Translate(new Vector2(UnityEngine.Random.Range(-min_recoil_force/100, -max_recoil_force/100), UnityEngine.Random.Range(min_recoil_force/100, max_recoil_force/100)));
	        if(!character_script.is_mirrored){
		        if(close_grab_point_game_object){
		            	transform.RotateAround(close_grab_point_game_object.transform.position, Vector3.forward, UnityEngine.Random.Range(min_recoil_angle, max_recoil_angle));
		        } else {
		                transform.RotateAround(far_grab_point_game_object.transform.position, Vector3.forward, UnityEngine.Random.Range(min_recoil_angle, max_recoil_angle));
		        }
	        } else {
	        	if(close_grab_point_game_object){
		            	transform.RotateAround(close_grab_point_game_object.transform.position, Vector3.forward, UnityEngine.Random.Range(min_recoil_angle*-1, max_recoil_angle*-1));
		        } else {
		                transform.RotateAround(far_grab_point_game_object.transform.position, Vector3.forward, UnityEngine.Random.Range(min_recoil_angle*-1, max_recoil_angle*-1));
		        }
	        }
        }
        // Set even when no kick was applied, so recoil() still brings the weapon back to the aim
        // goal.
        is_recoil_done = false;
    }

    /// <summary>
    /// Each frame the start pose is first copied from the current transform, so the weapon covers
    /// fraction t of the remaining gap to the aim goal instead of following a fixed path. At t of 1
    /// or more it snaps exactly onto the aim goal and stops.
    /// </summary>
    protected void recoil(){
        if(is_recoil_done){
            return;
        }
        current_recoil_time += Time.deltaTime;
        initial_recoil_goal_object.transform.rotation = transform.rotation;
        initial_recoil_goal_object.transform.position = transform.position;
        if((current_recoil_time/recoil_duration) >= 1.0f){
            is_recoil_done = true;
            transform.position = aim_goal_object.transform.position;
            transform.rotation = aim_goal_object.transform.rotation;
        } else {
            transform.position = Vector3.Lerp(initial_recoil_goal_object.transform.position, aim_goal_object.transform.position, current_recoil_time/recoil_duration);
            transform.rotation = Quaternion.Lerp(initial_recoil_goal_object.transform.rotation, aim_goal_object.transform.rotation, current_recoil_time/recoil_duration);
        }
    }

    /// <summary>
    /// These three helpers set flags on New_Projectile; instantiateProjectile calls them only after
    /// confirming that component exists.
    /// </summary>
    public void makeProjectileExplosive(GameObject projectile){
        projectile.GetComponent<New_Projectile>().is_explosive = true;
    }

     public void makeProjectileRazor(GameObject projectile){
        projectile.GetComponent<New_Projectile>().is_razor = true;
    }

     public void makeProjectileRicochet(GameObject projectile){
        projectile.GetComponent<New_Projectile>().is_ricochetable = true;
    }

    public void equipExplosiveRounds(){
        has_explosive_ammo = true;
    }

    /// <summary>
    /// Spawns waste once, or twice when a second launch point exists.
    /// </summary>
    public void spawnProjectileWaste_AnimEvent(){
        spawnProjectileWaste();
        if(additional_launch_point_game_object != null){
            spawnProjectileWaste();
        }
    }

    public void playReloadSound_AnimEvent(){
        AudioManager.instance.playSound(gameObject, reload_sound, true, true);
    }

    /// <summary>
    /// Returns the per-shot projectile count, not current_ammo_count.
    /// </summary>
    public ObscuredInt getRemainingProjectiles(){
        return amount_of_projectiles_per_shot;
    }

    /// <summary>
    /// Matches the onProjectileExpire handler signature; both arguments are ignored.
    /// </summary>
    public void onLastProjectileExpired(GameObject projectile_object, GameObject colliding_object){
        character_script.runOutOfAmmo();
    }

    /// <summary>
    /// Keys are the name built in Awake; any name not listed gives 1.
    /// </summary>
    public ObscuredInt getRagdollShotReward(){
        switch((string)weapon_name) {
            case "Grasshopper": return 2;
            case "S L-58": return 3;
            case "Bottle": return 10;
            case "Samuel Jr": return 7;
            case "Clock 24": return 5;
            case "K E K-9": return 3;
            case "Alfred": return 6;
            case "Wastepewser": return 15;
            case "Deanchester": return 1;
            case "W19": return 2;
            case "Rocket Launcher": return 5;
            case "Sandy Eagle": return 4;
            default: return 1;
        }
    }

    /// <summary>
    /// Infinite ammo counts as having ammo whatever current_ammo_count holds.
    /// </summary>
    protected ObscuredBool hasAmmo(){
        return has_infinite_ammo || current_ammo_count > 0;
    }

}
