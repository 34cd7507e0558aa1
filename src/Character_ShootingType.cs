/*
 * Base behaviour for a character that carries a weapon or other handheld item. Start builds the
 * item from the prefab stored on the HandheldItem_HACK component, places it at the back wrist
 * under the character and hooks its out-of-ammo event to this character's delegate. The die
 * variants record the time of death once. Then, unless the item is already gone, they either fling
 * it away through loseHandheldItem or pin it to the back wrist with a FixedJoint2D, with even
 * odds. The jam chance is recomputed from the luck skill on each read, and the Unity, collision,
 * heal and damage overrides only pass through to BaseCharacter.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Character_ShootingType : BaseCharacter {
    //####################### Delegates
    public delegate void CharacterStartAimDelegate();
    public delegate void CharacterDisarmedDelegate(GameObject weapon_disarmed_object);
    public delegate void CharacterRunOutOfAmmoDelegate();
    public delegate void CharacterHasJammedWeaponDelegate();

    //####################### Instance Variables
    // Unity Variables
    [HideInInspector]
    public HandheldItem handheld_item_script;
    [HideInInspector]
    public GameObject handheld_item;
    /// <summary>
    /// Hides the inherited field of the same name; Start fills this copy with the instance ID.
    /// </summary>
    new protected ObscuredInt self_instance_id;
    [HideInInspector] public ObscuredBool has_lost_handheld_item;
    [HideInInspector]
    public ObscuredBool has_fired;
    protected ObscuredBool is_spraying;
    /// <summary>
    /// Set once the death handling has dropped or pinned the item, so later death calls skip that
    /// step.
    /// </summary>
    private ObscuredBool weapon_parented_to_wrist_or_lost;

    public ObscuredBool pulled_the_trigger;

    public ObscuredFloat minimum_fire_rate_duration;
    public ObscuredFloat maximum_fire_rate_duration;

    /// <summary>
    /// Guard so that death_date_time keeps the first recorded moment of death.
    /// </summary>
    [HideInInspector] public ObscuredBool has_recorded_death_time;
    [HideInInspector] public DateTime death_date_time;
    [HideInInspector] public ObscuredBool has_recorded_draw_weapon_time;
    [HideInInspector] public DateTime draw_weapon_date_time;

    public ObscuredVector3 aim_point;

    //####################### Public Delegates
    public CharacterStartAimDelegate            onCharacterStartAim;
    public CharacterDisarmedDelegate            onCharacterDisarmed;
    public CharacterRunOutOfAmmoDelegate        onCharacterRunOutOfAmmo;
    public CharacterHasJammedWeaponDelegate     onCharacterHasJammedWeapon;

    //####################### Protected Variables
    protected ObscuredBool has_aimed_yet;

    /// <summary>
    /// Jam chance bounds for this class; a subclass that overrides calculateChanceOfJamming may use
    /// its own.
    /// </summary>
    private ObscuredFloat maximum_chance_of_jamming = 0.1f;
    private ObscuredFloat minimum_chance_of_jamming = 0.01f;

    /// <summary>
    /// Calls the virtual method on each read, so the value follows the current luck skill and any
    /// subclass override.
    /// </summary>
    public ObscuredFloat calculated_chance_of_jamming{
        get{ return this.calculateChanceOfJamming(); }
    }

    //####################### Unity Methods
    public override void Awake() {

        base.Awake();
        
        has_aimed_yet           = false;
    }

	public override void Start() {
        base.Start();
        // Records the head's x scale as its normal size after base.Start has run.
        this.normal_head_size       = (ObscuredFloat)this.head.transform.localScale.x;
        
        has_lost_handheld_item = false;
        has_fired = false;

        // Requires a HandheldItem_HACK component on this object; the item spawns at the back wrist
        // with no rotation and is then parented to the character.
        handheld_item               = Instantiate(this.GetComponent<HandheldItem_HACK>().handheld_item_prefab, back_wrist.transform.position, Quaternion.identity) as GameObject;

		handheld_item.transform.SetParent(this.transform);
		
		// DestroyImmediate removes the New_HandheldItem component at once instead of at the end of
		// the frame, so it is already gone when the HandheldItem component is fetched and enabled
		// below.
		DestroyImmediate(handheld_item.GetComponent<New_HandheldItem>());
        handheld_item_script        = handheld_item.GetComponent<HandheldItem>();
        handheld_item_script.enabled = true;

        self_instance_id            = GetInstanceID();

        is_spraying                 = false;

        // Out-of-ammo events from the item are forwarded through onRunOutOfAmmo to
        // onCharacterRunOutOfAmmo.
        handheld_item_script.onWeaponRunOutOfAmmo   += this.onRunOutOfAmmo;
	}

    public override void FixedUpdate() {
        base.FixedUpdate();
    }

    public override void Update() {
        base.Update();
    }

    public override void LateUpdate() {
        base.LateUpdate();
    }

    public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part){
        base.handleCollisionEnter2D(collision_2d, this_collision_part);
    }

    public override void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part){
        base.handleTriggerEnter2D(collider_2d, this_collider_part);
    }

    public override void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part){
        base.handleCollisionStay2D(collision_2d, this_collision_part);
    }

    public override void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part){
        base.handleTriggerStay2D(collider_2d, this_collider_part);
    }
    
    public override void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part){
        base.handleCollisionExit2D(collision_2d, this_collision_part);
    }

    public override void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part){
        base.handleTriggerExit2D(collider_2d, this_collider_part);
    }



    public override void healDamage(ObscuredInt amount_to_heal){
        base.healDamage(amount_to_heal);
    }    

    public override void takeDamage(ObscuredInt damage){
        base.takeDamage(damage);
    }

    //#### Dying Methods
    public override void die(BaseCharacter.CauseOfDeath cause_of_death){ 
        if(this.is_dead) // Can try and die more than once (I think)
            return;
        
        // The time is recorded here before base.die; dieByProjectile records it after.
        if(!this.has_recorded_death_time){
            has_recorded_death_time = true;
            death_date_time         = DateTime.Now;
        }

        base.die(cause_of_death);
        
        // Skipped if the item was already lost. On a roll of 0 the item is flung away. Otherwise
        // it is unparented, pinned to the back wrist's rigidbody with a FixedJoint2D (re-enabling
        // one if present) and made non-kinematic, so it dangles from the hand.
        if(!(bool)has_lost_handheld_item && !(bool)weapon_parented_to_wrist_or_lost ){
            if(UnityEngine.Random.Range(0, 2) == 0){
                this.loseHandheldItem();
            }else if(!(bool)weapon_parented_to_wrist_or_lost){
                // The back-hand IK is only deactivated here, not destroyed; loseHandheldItem
                // destroys the IK of both hands if it is called later.
                this.ik_back_hand.SetActive(false);

                this.handheld_item.transform.SetParent(null);
                if(!handheld_item_script.gameObject.GetComponent<FixedJoint2D>()){
                    handheld_item_script.gameObject.AddComponent<FixedJoint2D>();
                }
                else
                    handheld_item_script.gameObject.GetComponent<FixedJoint2D>().enabled = true;

                handheld_item_script.gameObject.GetComponent<FixedJoint2D>().connectedBody = this.back_wrist.GetComponent<Rigidbody2D>();
                handheld_item_script.gameObject.GetComponent<FixedJoint2D>().autoConfigureConnectedAnchor = true;
                handheld_item_script.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            }

            // Set in both branches, so no later death call touches the item again.
            weapon_parented_to_wrist_or_lost = true;
        }
    }

    /// <summary>
    /// Calls BaseCharacter's die directly, skipping the override above, then raises the
    /// projectile-death event and repeats the time and item handling itself.
    /// </summary>
    public virtual void dieByProjectile(BaseCharacter.ProjectileDeath the_death){
        if(this.is_dead) // Can try and die more than once (I think)
            return;

        base.die(the_death);

        EventManager.characterDiedByProjectile(the_death);

        if(!this.has_recorded_death_time){
            has_recorded_death_time = true;
            death_date_time         = DateTime.Now;
        }
        
        
        if(!(bool)has_lost_handheld_item && !(bool)weapon_parented_to_wrist_or_lost ){
            if(UnityEngine.Random.Range(0, 2) == 0){
                this.loseHandheldItem();
            }else if(!(bool)weapon_parented_to_wrist_or_lost){
                this.ik_back_hand.SetActive(false);

                this.handheld_item.transform.SetParent(null);
                if(!handheld_item_script.gameObject.GetComponent<FixedJoint2D>()){
                    handheld_item_script.gameObject.AddComponent<FixedJoint2D>();
                }
                else
                    handheld_item_script.gameObject.GetComponent<FixedJoint2D>().enabled = true;

                handheld_item_script.gameObject.GetComponent<FixedJoint2D>().connectedBody = this.back_wrist.GetComponent<Rigidbody2D>();
                handheld_item_script.gameObject.GetComponent<FixedJoint2D>().autoConfigureConnectedAnchor = true;
                handheld_item_script.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            }

            weapon_parented_to_wrist_or_lost = true;
        }
    }

    public virtual void dieByBreakable(BaseCharacter.BreakableDeath the_death){
        if(this.is_dead) // Can try and die more than once (I think)
            return;
        
        // Goes through the virtual die, which in this class already records the time and handles
        // the item. The steps below then find their flags set and do nothing; they act only if an
        // override of die leaves those flags unset.
        this.die(the_death);

        if(!this.has_recorded_death_time){
            has_recorded_death_time = true;
            death_date_time         = DateTime.Now;
        }
        
        if(!(bool)has_lost_handheld_item && !(bool)weapon_parented_to_wrist_or_lost ){
            if(UnityEngine.Random.Range(0, 2) == 0){
                this.loseHandheldItem();
            }else if(!(bool)weapon_parented_to_wrist_or_lost){
                this.ik_back_hand.SetActive(false);

                this.handheld_item.transform.SetParent(null);
                if(!handheld_item_script.gameObject.GetComponent<FixedJoint2D>()){
                    handheld_item_script.gameObject.AddComponent<FixedJoint2D>();
                }
                else
                    handheld_item_script.gameObject.GetComponent<FixedJoint2D>().enabled = true;

                handheld_item_script.gameObject.GetComponent<FixedJoint2D>().connectedBody = this.back_wrist.GetComponent<Rigidbody2D>();
                handheld_item_script.gameObject.GetComponent<FixedJoint2D>().autoConfigureConnectedAnchor = true;
                handheld_item_script.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            }

            weapon_parented_to_wrist_or_lost = true;
        }
    }

    //####################### Instance Methods
    #region HandheldItem Methods
    protected virtual ObscuredFloat calculateChanceOfJamming(){
        ObscuredFloat chance = 0.0f;

        chance = minimum_chance_of_jamming;
        ObscuredFloat max_range = maximum_chance_of_jamming - minimum_chance_of_jamming;
        chance += max_range * (ObscuredFloat)SkillInventory.luck_skill_percentage_filled;
        
        return chance;
    }

    protected virtual ObscuredVector3 getAimPoint(){
        // Logs an error and returns the default vector, so each subclass that needs an aim point
        // must override it.
        Debug.LogError("Sub classed Character_ShootingType is using base getAimPoint. Please override it and don't use the base. (Character_ShootingType:getAimPoint)");
        return default(ObscuredVector3);
    }

    /// <summary>
    /// Drops the item first, then detaches it, then reports the item's object to listeners.
    /// </summary>
    public virtual void becomeDisarmed(){
        this.loseHandheldItem();
        this.handheld_item_script.detachFromCharacter();

        if(onCharacterDisarmed != null)
            this.onCharacterDisarmed(handheld_item_script.gameObject);
    }

    public virtual void loseHandheldItem(){
        // The IK hands are destroyed on every call, even when the item was already lost, because
        // this runs before the guard.
        if(this.ik_back_hand != null)
            Destroy(ik_back_hand);

        if(this.ik_front_hand != null)
            Destroy(ik_front_hand);

        if((bool)has_lost_handheld_item)
            return;
        
        // Unparents the item and disables any wrist joint that die may have added, so the item
        // falls freely.
        handheld_item.transform.SetParent(null);

        if(handheld_item.GetComponent<FixedJoint2D>())
            handheld_item.GetComponent<FixedJoint2D>().enabled = false;
        
        Rigidbody2D handheld_item_rigidbody = handheld_item.GetComponent<Rigidbody2D>();
        handheld_item_rigidbody.isKinematic = false;

        
        // Random push of -500 to 500 sideways and 0 to 500 upward, plus a spin of up to 500 either
        // way.
        handheld_item_rigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-500.0f, 500.0f), UnityEngine.Random.Range(0.0f, 500.0f)));
        handheld_item_rigidbody.AddTorque(UnityEngine.Random.Range(-500.0f, 500.0f));

        // Making the back arm's rigidbodies non-kinematic lets the empty arm fall limp; the front
        // arm is freed as well only for a two-handed item.
        foreach(Rigidbody2D rigidbody in this.back_shoulder.GetComponentsInChildren<Rigidbody2D>())
            rigidbody.isKinematic = false;

        if(handheld_item_script.is_two_handed){
            foreach(Rigidbody2D rigidbody in this.front_shoulder.GetComponentsInChildren<Rigidbody2D>())
                rigidbody.isKinematic = false;            
        }
        
        this.fixVisuallyBrokenBones();

        // Set last, so a repeat call only repeats the IK cleanup above.
        has_lost_handheld_item = true;
    }
    #endregion HandheldItem Methods

    public void onRunOutOfAmmo(){
        if(this.onCharacterRunOutOfAmmo != null)
            this.onCharacterRunOutOfAmmo();
    }

    public virtual void reload(){
        // Reloading is delegated to the item's Weapon component, which the item must carry.
        handheld_item.GetComponent<Weapon>().reload();
    }

    /// <summary>
    /// Lets a weapon report a jam; onCharacterHasJammedWeapon is raised only when a listener is
    /// attached.
    /// </summary>
    public virtual void characterHasJammedWeapon(){
        if(this.onCharacterHasJammedWeapon != null)
            this.onCharacterHasJammedWeapon();
    }
}
