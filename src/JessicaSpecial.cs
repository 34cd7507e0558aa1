/*
 * Finds an AI survival opponent, puts a rabbit at its position, rotation and parent, and
 * deactivates the opponent. If a game mode exists and the first player is alive, it declares a
 * player win.
 */
using UnityEngine;

public class JessicaSpecial : CharacterSpecial
{
    [SerializeField]
    GameObject rabbit_prefab;

	public void turnEnemyIntoRabbit()
	{
		if (FindObjectOfType<AI_SurvivalGameMode>())
		{
			GameObject enemy = FindObjectOfType<AI_SurvivalGameMode>().gameObject;
			
			// Exchange the enemy for the rabbit.
			GameObject rabbit = Instantiate(rabbit_prefab, enemy.transform.position, enemy.transform.rotation) as GameObject;

            if (enemy.transform.parent != null)
            {
                rabbit.transform.SetParent(enemy.transform.parent);
            }

            enemy.gameObject.SetActive(false);
            
            if (GameManager.game_mode != null && GameMode.player_scripts[0].is_dead == false)
            GameManager.game_mode.playerWin();
		}
	}
}
