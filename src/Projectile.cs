using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Base of the older projectiles fired by Weapon (Bullet): sorts what it hits into characters,
/// breakables and everything else, bounces, homes, slices and explodes as its ammo flags say, and
/// reports to its weapon when it expires.
/// </summary>
public class Projectile : MonoBehaviour {

	protected Rigidbody2D rigid_body_2d;

	public ObscuredBool is_player_projectile = false;
	public ObscuredBool is_homing = false;
	public ObscuredBool is_explosive = false;
	public ObscuredBool is_razor = false;
	public ObscuredBool is_ricochetable = false;

	public ObscuredFloat explosive_force = 100;
	public ObscuredFloat time_to_disappear_when_off_screen = 3;

	protected ObscuredBool has_ricocheted = false;
	protected ObscuredBool is_off_screen = false;
	protected ObscuredBool has_expired = false;

	// Trails are detached on expiry so they can fade out after the projectile is gone.
	public GameObject[] trail_effects = new GameObject[0];

	[HideInInspector]
	public Weapon weapon;

	public delegate void ProjectileExpireDelegate(GameObject projectile_object, GameObject colliding_object);
	public ProjectileExpireDelegate onProjectileExpire;

	//--------------------------------------------------------------------------
	// Unity interface

	virtual public void Awake(){
		rigid_body_2d = GetComponent<Rigidbody2D>();
	}

	virtual public void Start(){

	}

	virtual public void FixedUpdate(){
		if(is_homing){
			homeOnNearestTarget();
		}
	}

	virtual public void Update(){
		if(is_off_screen){
			time_to_disappear_when_off_screen -= Time.deltaTime;

			if(time_to_disappear_when_off_screen < 0){
				expire(null);
			}
		}
	}

	virtual public void LateUpdate(){

	}

	virtual public void OnBecameInvisible(){
		is_off_screen = true;
	}

	virtual public void OnBecameVisible(){
		is_off_screen = false;
	}

	virtual public void OnEnable(){

	}

	virtual public void OnDisable(){

	}

	virtual public void OnCollisionEnter2D(Collision2D collision_2d){
		GameObject hit_game_object = collision_2d.gameObject;
		BaseCharacter hit_character = hit_game_object.GetComponentInParent<BaseCharacter>();

		// The shooter's own body is not hit.
		if(has_expired || (hit_character != null && weapon != null && hit_character == weapon.character_script)){
			return;
		}

		if(hit_character != null){
			collideWithCharacter(hit_game_object);

			// Razor and explosive rounds cut the ragdoll where they hit; the explosion also throws
			// its bones apart. This comes after collideWithCharacter so the shot is credited first.
			if(is_razor || is_explosive){
				hit_character.sliceRagdoll((Vector2)transform.position, is_explosive, explosive_force);
			}
		}
		else if(hit_game_object.GetComponentInParent<Breakable>() != null){
			collideWithBreakable(hit_game_object);
		}
		else{
			collideGenerically(hit_game_object);
		}

		// One bounce off the ground keeps the speed and mirrors the direction on the contact normal.
		if(is_ricochetable && !has_ricocheted && hit_game_object.name.Contains("Ground")){
			has_ricocheted = true;
			rigid_body_2d.velocity = Vector2.Reflect(rigid_body_2d.velocity, collision_2d.contacts[0].normal);
		}
		else{
			expire(hit_game_object);
		}
	}

	virtual public void OnTriggerEnter2D(Collider2D collider_2d){

	}

	virtual public void OnTriggerExit2D(Collider2D collider_2d){

	}

	//--------------------------------------------------------------------------
	// Projectile interface

	virtual public void collideWithCharacter(GameObject character_game_object){

	}

	virtual public void collideWithBreakable(GameObject breakable_game_object){

	}

	virtual public void collideGenerically(GameObject game_object){

	}

	public void setWeapon(Weapon the_weapon){
		weapon = the_weapon;
	}

	/// <summary>
	/// The character holding the weapon that fired this; throws when it was fired without a weapon.
	/// </summary>
	public Character_ShootingType getCharacterOwner(){
		return weapon.character_script;
	}

	/// <summary>
	/// Removes the projectile once: explodes if explosive, leaves the trails behind, takes it off
	/// the active projectile lists and tells onProjectileExpire what it hit (null when it flew
	/// off screen).
	/// </summary>
	protected void expire(GameObject colliding_object){
		if(has_expired){
			return;
		}
		has_expired = true;

		if(is_explosive){
			GameObject.Instantiate(Resources.Load("ExplosionParticles"), transform.position, transform.rotation);
		}

		foreach(GameObject trail in trail_effects){
			if(trail != null){
				trail.transform.parent = null;
			}
		}

		if(weapon != null){
			weapon.removeFromActiveProjectiles(gameObject);
		}
		GameMode.active_projectiles.Remove(gameObject);

		if(onProjectileExpire != null){
			onProjectileExpire(gameObject, colliding_object);
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Turns the flight, at unchanged speed, toward the nearest living character of the other side.
	/// </summary>
	protected void homeOnNearestTarget(){
		BaseCharacter nearest_target = null;
		float nearest_distance = Mathf.Infinity;

		foreach(BaseCharacter character in (bool)is_player_projectile ? CharacterManager.ai_characters : CharacterManager.player_characters){
			if(character == null || character.is_dead){
				continue;
			}
			Vector3 target_position = character.pelvis != null ? character.pelvis.transform.position : character.transform.position;
			float distance = Vector2.Distance(target_position, transform.position);
			if(distance < nearest_distance){
				nearest_distance = distance;
				nearest_target = character;
			}
		}

		if(nearest_target != null){
			Vector3 nearest_position = nearest_target.pelvis != null ? nearest_target.pelvis.transform.position : nearest_target.transform.position;
			Vector2 direction = ((Vector2)nearest_position - rigid_body_2d.position).normalized;
			rigid_body_2d.velocity = direction * rigid_body_2d.velocity.magnitude;
			rigid_body_2d.rotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		}
	}
}
