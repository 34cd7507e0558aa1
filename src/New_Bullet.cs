/*
 * Bullet for the New_Projectile system. It removes itself when player characters are registered;
 * otherwise it sets up the owned trail for player shots, homes on an optional target, triggers
 * junk-shooting slow motion near weak breakables, and leaves holes on ground collisions. The trail
 * length is stored in Start and restored when the bullet becomes visible.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class New_Bullet : New_Projectile
{
	[SerializeField] protected GameObject flesh_wound_prefab;
	[SerializeField] protected GameObject generic_bullet_hole_prefab;
	[SerializeField] protected AudioClip rocket_incoming_sound;

	protected ObscuredFloat trail_time;
	protected TrailRenderer default_bullet_trail;

	public GameObject target_to_follow_and_kill;
	public ObscuredFloat follow_speed;

	public void Start()
	{
		// When CharacterManager.player_characters has any entry, only this component is removed,
		// not the GameObject, and none of the setup below runs.
		if(CharacterManager.player_characters.Count > 0)
		{
			DestroyImmediate(this);
			return;
		}

		default_bullet_trail = GetComponent<TrailRenderer>();

		if(target_to_follow_and_kill != null)
		{
			AudioManager.instance.playSound( gameObject, rocket_incoming_sound, true, true );
		}

		if(default_bullet_trail != null)
		{
			trail_time = GetComponent<TrailRenderer>().time;
		}

		// The custom trail goes only to bullets whose creator, as recorded in damage_info, carries
		// New_Player_ShootingType. This needs who_created_me and its character_object to be set.
		if(BulletTrailInventory.current_owned_bullet_trail != null && damage_info.who_created_me.character_object.GetComponent<New_Player_ShootingType>() != null)
		{
			default_bullet_trail.enabled = false;

			GameObject trail = (GameObject) GameObject.Instantiate(BulletTrailInventory.current_bullet_trail_prefab, transform);
			trail.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			trail.transform.localPosition = Vector3.zero;

			trail_effects = new GameObject[1];
			trail_effects[0] = trail;
		}
	}

	public void LateUpdate()
	{
		base.LateUpdate(); 

		if(GameManager.game_mode != null && GameManager.game_mode.GAME_MODE_TYPE == GameMode.GameModeType.JunkShooting)
		{
			BreakableHealthState[] breakables = FindObjectsOfType<BreakableHealthState>();
			Collider2D nearest_junk = Physics2D.Raycast(transform.position, transform.TransformDirection(Vector2.right), Mathf.Infinity, 1 << LayerMask.NameToLayer("Breakable")).collider;

			foreach(BreakableHealthState breakable in breakables)
			{
				// A breakable qualifies when its health is below 2, it is not the junk straight
				// ahead along local right, it lies more than 0.5 and less than 2.0 units away, and
				// both it and the bullet are on screen.
				if(breakable.health < 2 && breakable.GetComponent<Collider2D>() != nearest_junk && Vector2.Distance(breakable.transform.position, transform.position) > 0.5f && Vector2.Distance(breakable.transform.position, transform.position) < 2.0f && TimeManager.instance && breakable.GetComponent<Renderer>().isVisible && GetComponent<Renderer>().isVisible)
				{
					TimeManager.instance.already_was_used_in_game_mode_round = false;
					TimeManager.instance.ChangeTimeScale(0.1f, 1.0f, 50.0f, 45.0f, this.ToString() + " bullet near breakable slow motion event");
				}
			}
		}

		if(target_to_follow_and_kill != null )
		{
			GetComponent<Rigidbody2D>().velocity = (target_to_follow_and_kill.transform.position - transform.position).normalized * follow_speed;

			// Points local up at the target; the extra 90 degrees on z then turns local right
			// toward it.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, (target_to_follow_and_kill.transform.position - transform.position)), 1.0f);
			transform.eulerAngles = new Vector3(0.0f, 0.0f, transform.eulerAngles.z + 90.0f);
		}
	}

	public override void OnBecameInvisible()
	{
		if(GetComponent<TrailRenderer>())
		{
			GetComponent<TrailRenderer>().time = 0;
		}
		base.OnBecameInvisible();
	}

	public override void OnBecameVisible()
	{
		if(GetComponent<TrailRenderer>())
		{
			GetComponent<TrailRenderer>().time = trail_time;
		}
		base.OnBecameVisible();
	}

	public override void OnCollisionEnter2D(Collision2D other)
	{
		base.OnCollisionEnter2D(other);

		// Truck hits are ignored after the base handling. Otherwise, hitting an object whose name
		// contains "Ground" leaves a hole parented to it, with its height cut to a third and its
		// rotation matched to the ground.
		if(other.transform.root.name.Contains("Truck")){
			return;
		}

		if(generic_bullet_hole_prefab && other.transform.name.Contains("Ground"))
		{
			GameObject bullet_hole = (GameObject)GameObject.Instantiate(generic_bullet_hole_prefab, transform.position, Quaternion.identity, other.transform.transform);
			bullet_hole.transform.localScale = new Vector2(bullet_hole.transform.localScale.x, bullet_hole.transform.localScale.y/3);
			bullet_hole.transform.rotation = other.transform.transform.rotation;
		}
	}
}
