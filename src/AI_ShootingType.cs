/*
 * Drives a computer-controlled shooter. Awake and instantiateHandheldItem fill its skill sheet
 * from the current survival difficulty values. Start picks a personal aim delay and may grant a
 * number of extra shots at a dead target. Update counts that delay down and, when it expires with
 * ammo loaded, places a random aim point on the targeted player and begins aiming. Innocent
 * characters swap their weapon for a random gift instead of shooting. For other characters, dying
 * and being shot while already dead both spawn tokens, and the count for a shot is chosen by the
 * name of the weapon that fired.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using TeamUtility.IO;

public class AI_ShootingType : New_Character_ShootingType {
	//###################### Instance Variables:
    protected const         float               MINIMUM_AI_FIRE_RATE_DURATION        = 0.2f;
    protected const         float               MAXIMUM_AI_FIRE_RATE_DURATION        = 1.0f;

    /// <summary>
    /// Countdown used between shots for automatic weapons; in Update it replaces both the saved
    /// delay and the dead-body delay.
    /// </summary>
    protected const         float               AI_AUTOMATIC_WEAPON_TIMER           = 0.1f;

    protected const         float               AI_MINIMUM_SKILLED_DRAW_DURATION    = 1.0f;
    protected const         float               AI_MAXIMUM_SKILLED_DRAW_DURATION    = 0.2f;

    /// <summary>
    /// Jam chance range used by calculateChanceOfJamming: 0.01 with no luck, rising to 0.1 as the
    /// luck fraction reaches one.
    /// </summary>
    protected const         float               MAXIMUM_CHANCE_OF_JAMMING           = 0.1f;
    protected const         float               MINIMUM_CHANCE_OF_JAMMING           = 0.01f;

    /// <summary>
    /// Shots still allowed at a target that is already dead; chosen in Start and decremented on
    /// every shot Update fires, whether the target is dead or alive.
    /// </summary>
    protected     ObscuredInt   additional_shots_after_player_kill;

    protected List<New_BaseCharacter> player_scripts;
    /// <summary>
    /// Range for the random aim delay chosen once in Start; that value is kept in
    /// saved_aim_countdown_timer and restored after each shot at a living target.
    /// </summary>
    public    ObscuredFloat aim_countdown_timer_min          = 0.5f;
	public    ObscuredFloat aim_countdown_timer_max          = 2.5f;
    /// <summary>
    /// Widens the vertical aim band in createAimPoint by this amount below the target's ankle and
    /// above its head.
    /// </summary>
    public    ObscuredFloat base_aim_variance                = 0.5f;
    
    /// <summary>
    /// Range of the shorter random delay used between shots once the target is dead.
    /// </summary>
    public    ObscuredFloat aim_at_dead_body_timer_min       = 0.1f;
    public    ObscuredFloat aim_at_dead_body_timer_max       = 0.4f;

    /// <summary>
    /// Player this character aims at; Update and createAimPoint read it without a null check, so it
    /// has to be assigned before Update reaches a shot.
    /// </summary>
    public    New_BaseCharacter targeted_player_script;

    public    ObscuredFloat saved_aim_countdown_timer;
    public    ObscuredFloat aim_countdown_timer;
    //###################### Dictionary(Of Stuff)
    private static  Dictionary<string, int> ars;

    //###################### Unity Methods
	public AI_ShootingType() {}
    public override void Awake(){
        // Set before base.Awake, so the fire rate bounds are already in place while the base Awake
        // runs.
        this.minimum_fire_rate_duration = (float)AI_ShootingType.MINIMUM_AI_FIRE_RATE_DURATION;
        this.maximum_fire_rate_duration = (float)AI_ShootingType.MAXIMUM_AI_FIRE_RATE_DURATION;

        base.Awake();

        // The skill values are written after base.Awake, so they replace anything set there; each
        // skill gets a max of 1000 and its current value from the survival difficulty settings,
        // while ammo capacity is pinned at 0 out of 1.
        this.character_info.skill_sheet.fire_rate.current_value             = SurvivalDifficultyModifierInformation.current_ai_fire_rate_skill;
        this.character_info.skill_sheet.fire_rate.max_value                 = (ObscuredInt)1000;

        this.character_info.skill_sheet.ammo_capacity.max_value             = (ObscuredInt)1;
        this.character_info.skill_sheet.ammo_capacity.current_value         = (ObscuredInt)0;

        this.character_info.skill_sheet.accuracy.max_value                  = (ObscuredInt)1000;
        this.character_info.skill_sheet.accuracy.current_value              = SurvivalDifficultyModifierInformation.current_ai_accuracy_skill;
    
        this.character_info.skill_sheet.projectile_speed.current_value      = SurvivalDifficultyModifierInformation.current_ai_bullet_speed_skill;
        this.character_info.skill_sheet.projectile_speed.max_value          = (ObscuredInt)1000;

        this.character_info.skill_sheet.weapon_draw_speed.current_value    = SurvivalDifficultyModifierInformation.current_ai_draw_speed_skill;
        this.character_info.skill_sheet.weapon_draw_speed.max_value        = (ObscuredInt)1000;
    }

    public override void Start(){
        CharacterManager.new_ai_characters.Add(this);

        base.Start();

        ObscuredInt random = UnityEngine.Random.Range(0, CharacterManager.new_player_characters.Count);

        // Both timers start from the same random delay; the saved copy is the value restored after
        // each shot at a living target. With the defaults 0.5 and 2.5, a roll of 1.2 means the
        // first shot starts about 1.2 s after Update begins running.
        this.aim_countdown_timer = this.saved_aim_countdown_timer = UnityEngine.Random.Range(this.aim_countdown_timer_min, this.aim_countdown_timer_max);
                
        // Half the time an armed character gets extra shots at a dead target; the int Random.Range
        // excludes its upper bound, so a 6-round weapon gives 0 to 5 extra shots.
        if(this.handheld_item.GetComponent<New_Weapon>() && UnityEngine.Random.Range(0, +2) == 0)
            this.additional_shots_after_player_kill = UnityEngine.Random.Range(0, +(this.handheld_item.GetComponent<New_Weapon>().max_ammo_count));

        // The component starts disabled, so its Update does not run until it is enabled again.
        this.enabled = false;

        
        // Spawns death tokens through enemyDeath when the death event fires.
        this.onDeath += this.enemyDeath;
    }

    public override void Update(){
        base.Update();

        // In testing mode the character only signals its first aim and, if innocent, takes a gift,
        // then returns every frame without ever shooting.
        if(BuildSafetyVerifier.isTesting()){
            if(this.has_aimed_yet){ return; } // once
            
            this.has_aimed_yet = true;

            if(this.onStartAim != null)
                this.onStartAim();


            if(this.is_innocent)
                this.replaceWeaponWithGift();
            
            return;
        }

        // Bones follow the weapon's IK only after the first aim and only while the weapon is still
        // held.
        if(!this.has_lost_handheld_item && this.has_aimed_yet && this.handheld_item_script != null)
            this.handheld_item_script.moveCharacterIKAndBones();

        // The timer keeps falling below zero while the shot conditions fail, so the check below
        // repeats every frame until a shot happens.
        this.aim_countdown_timer -= Time.deltaTime;
		if(!this.has_lost_handheld_item && this.aim_countdown_timer <= 0.0f && this.handheld_item.GetComponent<New_Weapon>() && ((ObscuredInt)this.handheld_item.GetComponent<New_Weapon>().current_ammo_count > 0)){
            // Returns without resetting the timer. Because shots at a living target also use up
            // the extra-shot counter, a character given 2 extra shots that fires twice before the
            // kill has none left afterwards and stops here.
            if((this.targeted_player_script.is_dead && this.additional_shots_after_player_kill < 1) || this.handheld_item_script.is_aiming)
                return;
            
            this.additional_shots_after_player_kill--;
            
            // A gift swapped in here has not run Start (no aim objects yet), so it aims next frame.
            if(this.is_innocent && !(this.handheld_item_script is New_Gift)){
                this.replaceWeaponWithGift();
                return;
            }
            
            this.createAimPoint();
            
            // onStartAim fires only on the first aim; has_aimed_yet also enables the per-frame IK
            // update above.
            if(!this.has_aimed_yet){
                if(this.onStartAim != null)
                    this.onStartAim();
                
                this.has_aimed_yet = true;
            }

            // After a kill the next delay is a short random one, 0.1 to 0.4 s by default, instead
            // of the saved delay.
            if(this.targeted_player_script.is_dead){
                ObscuredFloat time = UnityEngine.Random.Range(this.aim_at_dead_body_timer_min, this.aim_at_dead_body_timer_max);
                this.aim_countdown_timer = time; 
            }else{
                this.aim_countdown_timer = this.saved_aim_countdown_timer;
            }
            
            // Automatic weapons override either delay with the fixed 0.1 s timer.
            if(this.handheld_item_script.is_automatic){
                this.aim_countdown_timer = AI_ShootingType.AI_AUTOMATIC_WEAPON_TIMER;
            }
        }
    }

    public override void instantiateHandheldItem(GameObject handheld_item_to_instansiate, ObscuredBool for_display = default(ObscuredBool)){
        base.instantiateHandheldItem(handheld_item_to_instansiate, for_display);

        // After the base creates the item, its draw speed is set from the AI duration bounds and
        // the draw skill values written in Awake.
        this.adjustDrawSpeed(AI_ShootingType.AI_MINIMUM_SKILLED_DRAW_DURATION, AI_ShootingType.AI_MAXIMUM_SKILLED_DRAW_DURATION, this.character_info.skill_sheet.weapon_draw_speed.current_value, this.character_info.skill_sheet.weapon_draw_speed.max_value);
    }

    //###################### Instance Methods
    protected override void createAimPoint(){
        // Leaves an aim already in progress unchanged.
        if(this.handheld_item_script.is_aiming)
            return;
        
        Vector3 head_position 	= (Vector3)this.targeted_player_script.limbs[New_BaseCharacter.LimbType.Head].transform.position;
        Vector3 target_position = (Vector3)this.targeted_player_script.limbs[New_BaseCharacter.LimbType.BackAnkle].transform.position;
        
		// The aim height is uniform between ankle minus variance and head plus variance, so shots
		// can go above or below the body. For example, ankle y 0, head y 2 and variance 0.5 give a
		// height from -0.5 to 2.5, with x taken from the head and z fixed at 0.
		ObscuredFloat random_foot_position = UnityEngine.Random.Range(target_position.y - base_aim_variance, head_position.y + base_aim_variance);

        this.handheld_item_script.aim_point_object.transform.position = new Vector3(head_position.x, (float)random_foot_position, 0.0f);
        this.turnOnIKs();
        this.handheld_item_script.beginAim();
    }

    public override void loseHandheldItem(){
        base.loseHandheldItem();

        this.aim_countdown_timer = 0.0f;

        AchievementInventory.acquireAchievement("Survival Enemy Weapon Lost");
    }

    public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part){
        New_Projectile projectile = collision_2d.gameObject.GetComponent<New_Projectile>();

        // Only a body that is already dead, not innocent and hit by a projectile drops tokens, and
        // this happens before the base handler runs.
        if(this.is_dead && projectile && !this.is_innocent){
            this.spawnDeulTokenForRagdollShot(projectile.damage_info.who_created_me.weapon_name, (Vector2)this_collision_part.transform.position);
        }

        base.handleCollisionEnter2D(collision_2d, this_collision_part);
    }

    /// <summary>
    /// Spawns tokens where a dead body was hit, with the count chosen by the firing weapon's name;
    /// a hit from "SL-58" yields 3, and any unlisted name yields 1 with its own burst vectors.
    /// </summary>
    public void spawnDeulTokenForRagdollShot(ObscuredString weapon_name, ObscuredVector2 collision_point){
        // The hit point goes in the argument slot that enemyDeath fills with the character's
        // position, so tokens appear at the part that was hit.
        ObscuredVector2 relative_force = collision_point;
        
        ObscuredVector2 random_directional_burst_min = new Vector2(3.0f, 12.0f);
        ObscuredVector2 random_directional_burst_max = new Vector2(3.0f, 10.0f);

        switch((string)weapon_name){
        case "Grasshopper":{
            DeulTokenManager.spawnDeulToken(2, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "SL-58":{
            DeulTokenManager.spawnDeulToken(3, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "Bottle":{
            DeulTokenManager.spawnDeulToken(10, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "SamuelJr":{
            DeulTokenManager.spawnDeulToken(7, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "Clock24":{
            DeulTokenManager.spawnDeulToken(5, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "KEK-9":{
            DeulTokenManager.spawnDeulToken(3, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "Alfred":{
            DeulTokenManager.spawnDeulToken(6, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "Wastepewser":{
            DeulTokenManager.spawnDeulToken(15, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "Deanchester":{
            DeulTokenManager.spawnDeulToken(1, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "W19":{
            DeulTokenManager.spawnDeulToken(2, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "RocketLauncher":{
            DeulTokenManager.spawnDeulToken(5, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        case "SandyEagle":{
            DeulTokenManager.spawnDeulToken(4, relative_force, random_directional_burst_min, random_directional_burst_max, false);
            break;
        }

        default:
            DeulTokenManager.spawnDeulToken(1, relative_force, new Vector2(3.0f, 4.0f), new Vector2(-3.0f, 2.0f), false);
            break;
        }
    }

    /// <summary>
    /// Same formula as the base class but with this class's constants: minimum plus the luck
    /// fraction times the 0.09 range, so a fraction of 0.5 gives 0.01 + 0.045 = 0.055.
    /// </summary>
    protected override ObscuredFloat calculateChanceOfJamming(){
        ObscuredFloat chance = 0.0f;

        chance = MINIMUM_CHANCE_OF_JAMMING;
        ObscuredFloat max_range = MAXIMUM_CHANCE_OF_JAMMING - MINIMUM_CHANCE_OF_JAMMING;
        chance += max_range * (ObscuredFloat)SkillInventory.luck_skill_percentage_filled;

        return chance;
    }
	
    //###################### Utility Methods
    public void replaceWeaponWithGift(){
        // Swaps only when an item is held and it is not already a gift, so calls while a gift is
        // held do nothing.
        if(this.handheld_item_script && !(this.handheld_item_script is New_Gift))
            this.instantiateHandheldItem(GiftInventory.getRandomGiftPrefab());
    }

    public void enemyDeath(New_BaseCharacter.HealthModifyingInfo health_modification_info){
        // Innocent characters drop nothing; others spawn 45 tokens at their position, with burst
        // bounds taken from the inherited deul_token force fields.
        if(!this.is_innocent){
            DeulTokenManager.spawnDeulToken(45, new Vector2(this.transform.position.x, this.transform.position.y), new Vector2((float)deul_token_random_x_force, (float)deul_token_max_y_force), new Vector2(-(float)deul_token_random_x_force, (float)deul_token_min_y_force), false);
        }
    }
}
