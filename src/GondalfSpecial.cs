/*
 * While the time-based special is active, Update drops a bottle every bottle_spawn_timer_reset
 * seconds from a random point above the right half of the screen. Each bottle is pushed along
 * fall_direction with drop_force and ignores collisions with its own side. startSpecial and
 * stopSpecial wrap the base calls and start or stop the first two child particle systems to match
 * the resulting state.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GondalfSpecial : CharacterSpecial
{
	[SerializeField]
	GameObject bottle_projectile_prefab;
	[SerializeField]
	Vector2 fall_direction;
	[SerializeField]
	ObscuredFloat drop_force;
    [SerializeField]
	ObscuredFloat bottle_spawn_timer_reset = 0.3f;

	ObscuredFloat bottle_spawn_timer;

    ParticleSystem[] particles;

    /// <summary>
    /// The particle systems are cached in Awake, which runs before Start. The indices used below
    /// need at least two child systems.
    /// </summary>
    void Awake()
    {
        particles = GetComponentsInChildren<ParticleSystem>();
    }

	public override void Update()
	{
        base.Update();

		if (is_using_special && is_special_time_based)
        {
            bottle_spawn_timer -= Time.deltaTime;
            if (is_special_time_based && bottle_spawn_timer <= 0 )
            {
                bottle_spawn_timer = bottle_spawn_timer_reset;

                // x runs from the screen centre to 50 pixels past the right edge, and y is 50
                // pixels above the top. On a 1920x1080 screen, integer Random.Range gives x from
                // 960 to 1969 and y is 1130.
                ObscuredVector3 position = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(Screen.width / 2, Screen.width + 50), Screen.height + 50, 0));
                position = new Vector3(position.x, position.y, 0);

                GameObject projectile = (GameObject)Instantiate(bottle_projectile_prefab, position, Quaternion.identity);
                projectile.GetComponentInChildren<Rigidbody2D>().AddForce(fall_direction.normalized * drop_force);
                projectile.GetComponentInChildren<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-50f, 50f));

                if (GetComponent<BaseCharacter>().is_player == true)
                {
                    projectile.GetComponent<Breakable>().ignore_collision_with_player = true;
                }
                else
                {
                    projectile.GetComponent<Breakable>().ignore_collision_with_ai = true;
                }
            }
		}
    }

    public override void startSpecial()
    {
        base.startSpecial();

        // This is true when the base call started the special or when it was already running.
        if (is_using_special == true)
        {
            particles[0].Play();
            particles[1].Play();
        }
    }

    public override void stopSpecial()
    {
        base.stopSpecial();

        if (is_using_special == false)
        {
            particles[0].Stop();
            particles[1].Stop();
        }
    }
}
