/*
 * Drives a fired bullet. It swaps in the player's owned trail, can home in on a target, and in
 * junk-shooting mode triggers slow motion when it passes close to nearly broken junk. On hitting a
 * character it can spawn gore and kills the victim through that character's own death path. Ground
 * hits leave a flattened bullet hole, and the trail length is zeroed off screen and restored from
 * trail_time when the bullet is visible again.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Bullet : Projectile, RecyclableInterface {

	//--------------------------------------------------------------------------

	[SerializeField]
	protected GameObject flesh_wound_prefab;
	[SerializeField]
	protected GameObject generic_bullet_hole_prefab;

	/// <summary>
	/// Original TrailRenderer time read in Start, so OnBecameVisible can undo the zeroing done in
	/// OnBecameInvisible.
	/// </summary>
	protected ObscuredFloat trail_time;

	private TrailRenderer default_bullet_trail;
	[SerializeField] private AudioClip rocket_incoming_sound;

	//--------------------------------------------------------------------------

	//  Homing Bullet Vars
	public GameObject target_to_follow_and_kill;
	/// <summary>
	/// Speed used for the homing velocity; LateUpdate overwrites the rigidbody velocity with it
	/// every frame while a target is set.
	/// </summary>
	public ObscuredFloat follow_speed;

	/// <summary>
	/// Keeps one bullet from spawning more than one survival duel token, even if it touches several
	/// limbs.
	/// </summary>
	public ObscuredBool has_collided = false;

	//--------------------------------------------------------------------------
	// Unity interface

	override public void Awake(){
		base.Awake();
	}

	override public void Start () {
		base.Start();

		default_bullet_trail = GetComponent<TrailRenderer>();

		// A homing target marks a rocket-like shot, so its incoming sound is played from the
		// bullet.
		if(target_to_follow_and_kill != null){
			AudioManager.instance.playSound( gameObject, rocket_incoming_sound, true, true );
		}

		if(default_bullet_trail != null){
			trail_time = GetComponent<TrailRenderer>().time;
		}
		if(BulletTrailInventory.current_owned_bullet_trail != null){

			Character_ShootingType character = null;

			// getCharacterOwner can throw for a bullet fired without a weapon; the warning is
			// logged, character stays null and the default trail is kept.
			try{
				character = getCharacterOwner();
			}
			catch{
				Debug.LogWarning("I'm a bullet that was shot without weapon");
			}

			// Only the player's bullets get the owned trail: the default trail is hidden, the
			// prefab is parented at the bullet's origin with unit scale, and trail_effects becomes
			// a one-element array holding it.
			if(character != null && (bool) character.is_player == true){
				
				default_bullet_trail.enabled = false;

				GameObject trail = (GameObject) GameObject.Instantiate(BulletTrailInventory.current_bullet_trail_prefab, transform);
				trail.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				trail.transform.localPosition = Vector3.zero;

				trail_effects = new GameObject[1];

				trail_effects[0] = trail;
			}
		}

	}

	override public void FixedUpdate(){
		base.FixedUpdate();
	}

	override public void Update () {
		
		base.Update();
	}

	override public void LateUpdate()
	{
		base.LateUpdate(); 

		// Every breakable in the scene is checked each frame. The raycast along the bullet's local
		// right axis finds the junk it is heading straight at, and that piece is excluded so that
		// only near misses count.
		if(GameManager.game_mode != null && GameManager.game_mode.GAME_MODE_TYPE == GameMode.GameModeType.JunkShooting)
		{
			BreakableHealthState[] breakables = FindObjectsOfType<BreakableHealthState>();
			Collider2D nearest_junk = Physics2D.Raycast(transform.position, transform.TransformDirection(Vector2.right), Mathf.Infinity, 1 << LayerMask.NameToLayer("Breakable")).collider;

			for(int i = 0; i < breakables.Length; ++i)
			{
				// A breakable qualifies when its health is below 2, it is not the one straight
				// ahead, it lies more than 0.5 and less than 2.0 units away, and both it and the
				// bullet are on screen. For example, health 1 at 1.2 units qualifies, while the
				// same breakable at 0.3 units does not.
				if(breakables[i].health < 2 && breakables[i].GetComponent<Collider2D>() != nearest_junk && Vector2.Distance(breakables[i].transform.position, transform.position) > 0.5f && Vector2.Distance(breakables[i].transform.position, transform.position) < 2.0f && TimeManager.instance && breakables[i].GetComponent<Renderer>().isVisible && GetComponent<Renderer>().isVisible)
				{
					TimeManager.instance.already_was_used_in_game_mode_round = false;
					TimeManager.instance.ChangeTimeScale(0.1f, 1.0f, 50.0f, 45.0f, this.ToString() + " bullet near breakable slow motion event");
				}
			}
		}

		if(target_to_follow_and_kill != null )
		{
			GetComponent<Rigidbody2D>().velocity = (target_to_follow_and_kill.transform.position - transform.position).normalized * follow_speed;

			// LookRotation with forward on the z axis points local up at the target, and Slerp
			// with t of 1 returns that rotation unchanged. Adding 90 degrees on z then turns local
			// right, the bullet's forward, onto the target.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, (target_to_follow_and_kill.transform.position - transform.position)), 1.0f);
			transform.eulerAngles = new Vector3(0.0f, 0.0f, transform.eulerAngles.z + 90.0f);
		}
	}

	/// <summary>
	/// A zero trail time stops the trail from drawing while off screen; OnBecameVisible restores
	/// the stored length.
	/// </summary>
	override public void OnBecameInvisible(){
		if(GetComponent<TrailRenderer>()){
			GetComponent<TrailRenderer>().time = 0;
		}
		base.OnBecameInvisible();
	}

	override public void OnBecameVisible(){
		if(GetComponent<TrailRenderer>()){
			GetComponent<TrailRenderer>().time = trail_time;
		}
		base.OnBecameVisible();
	}

	override public void OnEnable(){
		base.OnEnable();
	}

	override public void OnDisable(){
		base.OnDisable();
	}

	//--------------------------------------------------------------------------
	// Projectile interface

	override public void collideWithCharacter(GameObject character_game_object)
	{
		base.collideWithCharacter(character_game_object);

		// Hits on anything under a root whose name contains "Truck" stop after the base handling,
		// with no gore and no death.
		if(character_game_object.transform.root.name.Contains("Truck")){
			return;
		}

		// Nothing below changes this value, so every victim is recorded as shot in the torso.
		ObscuredString limb_that_was_shot = "Torso";

		if(flesh_wound_prefab){

			Vector2 limb_position = new Vector2(character_game_object.transform.position.x, character_game_object.transform.position.y);

			// Gore spawns only with the "Insane" gore setting. It is parented to the hit body part
			// and moved to that part's x and y.
			if(DeviceData.gore_setting == "Insane")
			{
				GameObject gore = (GameObject)GameObject.Instantiate (flesh_wound_prefab, transform.position, transform.rotation);
				gore.transform.SetParent(character_game_object.transform);
				gore.transform.position = limb_position;

				// The wound copies the sorting layer of the matching body sprite, found by name
				// under the root, and draws one order above it; for example, a KneeBack hit uses
				// LegBack. Transform.Find with a plain name searches only the root's direct
				// children, and part names outside these groups keep the prefab's sorting.
				if(character_game_object.GetComponentInParent<BaseCharacter>())
				{
					if(character_game_object.name == "Head")
					{
						gore.GetComponent<SpriteRenderer>().sortingLayerName = character_game_object.transform.root.Find("Head").GetComponent<Anima2D.SpriteMeshInstance>().sortingLayerName;
						gore.GetComponent<SpriteRenderer>().sortingOrder = character_game_object.transform.root.Find("Head").GetComponent<Anima2D.SpriteMeshInstance>().sortingOrder + 1;
					}
					else if( character_game_object.name == "Pelvis" ||
						character_game_object.name == "Torso" ||
						character_game_object.name == "Spine1" ||
						character_game_object.name == "Spine2" ||
						character_game_object.name == "Spine3" ||
						character_game_object.name == "Spine4" ||
						character_game_object.name == "Spine5" ||
						character_game_object.name == "Neck")
					{
						gore.GetComponent<SpriteRenderer>().sortingLayerName = character_game_object.transform.root.Find("Torso").GetComponent<Anima2D.SpriteMeshInstance>().sortingLayerName;
						gore.GetComponent<SpriteRenderer>().sortingOrder = character_game_object.transform.root.Find("Torso").GetComponent<Anima2D.SpriteMeshInstance>().sortingOrder + 1;
					}
					else if(character_game_object.name == "HipBack" || character_game_object.name == "KneeBack" || character_game_object.name == "AnkleBack")
					{
						gore.GetComponent<SpriteRenderer>().sortingLayerName = character_game_object.transform.root.Find("LegBack").GetComponent<Anima2D.SpriteMeshInstance>().sortingLayerName;
						gore.GetComponent<SpriteRenderer>().sortingOrder = character_game_object.transform.root.Find("LegBack").GetComponent<Anima2D.SpriteMeshInstance>().sortingOrder + 1;
					}
					else if(character_game_object.name == "HipFront" || character_game_object.name == "KneeFront" || character_game_object.name == "AnkleFront")
					{
						gore.GetComponent<SpriteRenderer>().sortingLayerName = character_game_object.transform.root.Find("LegFront").GetComponent<Anima2D.SpriteMeshInstance>().sortingLayerName;
						gore.GetComponent<SpriteRenderer>().sortingOrder = character_game_object.transform.root.Find("LegFront").GetComponent<Anima2D.SpriteMeshInstance>().sortingOrder + 1;
					}
					else if(character_game_object.name == "ShoulderBack" || character_game_object.name == "ElbowBack" || character_game_object.name == "WristBack")
					{
						gore.GetComponent<SpriteRenderer>().sortingLayerName = character_game_object.transform.root.Find("ArmBack").GetComponent<Anima2D.SpriteMeshInstance>().sortingLayerName;
						gore.GetComponent<SpriteRenderer>().sortingOrder = character_game_object.transform.root.Find("ArmBack").GetComponent<Anima2D.SpriteMeshInstance>().sortingOrder + 1;
					}
					else if(character_game_object.name == "ShoulderFront" || character_game_object.name == "ElbowFront" || character_game_object.name == "WristFront")
					{
						gore.GetComponent<SpriteRenderer>().sortingLayerName = character_game_object.transform.root.Find("ArmFront").GetComponent<Anima2D.SpriteMeshInstance>().sortingLayerName;
						gore.GetComponent<SpriteRenderer>().sortingOrder = character_game_object.transform.root.Find("ArmFront").GetComponent<Anima2D.SpriteMeshInstance>().sortingOrder + 1;
					}
				}
			}
		}

		if(character_game_object.GetComponentInParent<BaseCharacter>())
		{
			BaseCharacter character_that_got_shot = character_game_object.GetComponentInParent<BaseCharacter>();
			character_that_got_shot.was_shot = true;
			character_that_got_shot.limb_that_was_shot = limb_that_was_shot;

			// With a weapon, a ProjectileDeath is built from the shooter's and the victim's info,
			// the UTC time, the cleaned weapon name and "N/A". It goes to dieByProjectile when the
			// victim has Character_ShootingType.
			if(	weapon != null) 
			{
				BaseCharacter.ProjectileDeath projectile_death = new BaseCharacter.ProjectileDeath(weapon.character_script.character_info, 
					character_game_object.transform.root.GetComponent<BaseCharacter>().character_info, 
					System.DateTime.UtcNow, 
					PlayerDatabaseUtils.cleanString(weapon.name, true, true), 
					"N/A");

				//--------------------------------------------------------------------------
				// Spawn a duel token if the target was killed with a projectile.
				AI_SurvivalGameMode survival_game_mode = character_game_object.transform.root.GetComponent<AI_SurvivalGameMode>();

				// Only the first qualifying hit spawns the token, placed at the bullet's position
				// and tied to the killing weapon's name.
				if(survival_game_mode != null && !has_collided)
				{
					has_collided = true;
					survival_game_mode.spawnDeulTokenForRagdollShot(projectile_death.killer.weapon_name, new Vector2(gameObject.transform.position.x, gameObject.transform.position.y));
				}
				//--------------------------------------------------------------------------

				if(character_that_got_shot.gameObject.GetComponent<Character_ShootingType>()){
					character_that_got_shot.gameObject.GetComponent<Character_ShootingType>().dieByProjectile(projectile_death);
				}
				else{
					character_that_got_shot.die(BaseCharacter.CauseOfDeath.KilledByProjectile);
				}
			}
			else
			{
				// Uses the Character_ShootingType death when the character carries one.
				if(character_that_got_shot.GetComponent<Character_ShootingType>()){
					// With no weapon, the kill is reported as an explosion.
					character_that_got_shot.GetComponent<Character_ShootingType>().die(BaseCharacter.CauseOfDeath.KilledByExplosion);
				}
				else{
					character_that_got_shot.die(BaseCharacter.CauseOfDeath.KilledByExplosion);
				}
			}
		}
	}

	override public void collideWithBreakable(GameObject breakable_game_object)
	{
		base.collideWithBreakable(breakable_game_object);
	}

	override public void collideGenerically(GameObject game_object)
	{
		base.collideGenerically(game_object);

		// Holes are made only on objects whose name contains "Ground"; any other hit gets just the
		// base handling.
		if(generic_bullet_hole_prefab){

			ObscuredVector3 position = (ObscuredVector3)transform.position;

			GameObject bullet_hole;

			if(game_object.name.Contains("Ground")){
				bullet_hole = (GameObject)GameObject.Instantiate(generic_bullet_hole_prefab, (Vector3)position, Quaternion.identity, game_object.transform);
				// The height is divided by 3 so the hole lies flat; for example, a local scale of
				// 1 by 1 becomes 1 by about 0.33.
				bullet_hole.transform.localScale = new Vector2(bullet_hole.transform.localScale.x, bullet_hole.transform.localScale.y/3);
				bullet_hole.transform.rotation = game_object.transform.rotation;
			}
		}
	}
	//--------------------------------------------------------------------------
	// Triggers
	override public void OnTriggerEnter2D(Collider2D collider_2d)
	{
		base.OnTriggerEnter2D(collider_2d);
	}

	override public void OnTriggerExit2D(Collider2D collider_2d)
	{
		base.OnTriggerExit2D(collider_2d);
	}

	/// <summary>
	/// Required by RecyclableInterface; nothing is reset here on reuse, and Shutdown releases
	/// nothing.
	/// </summary>
	public void Restart(){

	}

	public void Shutdown(){

	}
}
