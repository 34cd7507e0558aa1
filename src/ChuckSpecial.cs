/*
 * Adds a timed rocket barrage to the base special. Once callAirStrike arms it, Update spawns one
 * rocket every rocket_spawn_timer_reset seconds just above the top centre of the screen until the
 * serialized rocket count runs out. Each rocket homes on the pelvis of the opposing character.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChuckSpecial : CharacterSpecial
{
	ObscuredBool is_special_started;
    [SerializeField]
    GameObject rocket_prefab;
	ObscuredFloat rocket_spawn_timer;

    [SerializeField]
    ObscuredInt amount_of_rockets_to_spawn;
    [SerializeField]
    ObscuredFloat rocket_spawn_timer_reset = 0.7f;

    [SerializeField]
    ObscuredFloat follow_speed = 35;

	public void callAirStrike()
	{
        is_special_started = true;
    }

    public override void Update()
	{
        base.Update();

        // rocket_spawn_timer starts at zero, so the first rocket spawns on the first frame after
        // arming. With the default reset of 0.7 and a count of 3, rockets appear at about 0, 0.7
        // and 1.4 seconds.
        if (is_special_started && amount_of_rockets_to_spawn > 0)
		{
			rocket_spawn_timer -= Time.deltaTime;
			
			if (rocket_spawn_timer <= 0)
			{
				rocket_spawn_timer = rocket_spawn_timer_reset;
				
				amount_of_rockets_to_spawn--;

                ObscuredVector3 position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height + 50, 0));
                // Flattens z to 0 so the rocket sits in the 2D plane instead of at the depth
                // ScreenToWorldPoint returns.
                position = new Vector3(position.x, position.y, 0);

                GameObject rocket = (GameObject)Instantiate(rocket_prefab, position, Quaternion.identity);

				if (GetComponent<BaseCharacter>().is_player)
					rocket.GetComponent<Bullet>().target_to_follow_and_kill = (GameManager.new_game_mode as NewSurvivalGameMode).current_active_enemy_script.GetComponent<BaseCharacter>().pelvis;

				else
                    rocket.GetComponent<Bullet>().target_to_follow_and_kill = (GameManager.new_game_mode as NewSurvivalGameMode).player_script.GetComponent<BaseCharacter>().pelvis;

				rocket.GetComponent<Bullet>().follow_speed = follow_speed;
			}
		}

		if (amount_of_rockets_to_spawn < 1)
			is_special_started = false;
    }
}
