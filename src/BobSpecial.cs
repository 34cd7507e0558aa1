/*
 * Stomp special: shifts the main camera up 3 units, then goes through every Rigidbody2D in the
 * scene. It damages breakables by 1 and kills non-player characters, and throws each hit body
 * upward with a random sideways push and spin.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BobSpecial : CharacterSpecial
{
	[SerializeField]
	private ObscuredFloat force = 650f;
	
	public void stomp()
	{
		Camera.main.transform.position += new Vector3(0f, 3f, 0f);
		
		// A character has several rigidbodies, so die is called once per bone;
		// AI_SurvivalGameMode.die ignores every call after the first.
		foreach(Rigidbody2D the_rigidbody in FindObjectsOfType<Rigidbody2D>())
		{
			if(the_rigidbody.transform.root.GetComponent<Breakable>())
			{
				the_rigidbody.transform.root.GetComponent<Breakable>().takeDamage(1, null);
				the_rigidbody.AddForce(new Vector2(Random.Range(-force / 2, force / 2), force));
				the_rigidbody.AddTorque(Random.Range(-50, 50));
			}
			
			if(the_rigidbody.transform.root.GetComponent<BaseCharacter>()
			   && !the_rigidbody.transform.root.GetComponent<BaseCharacter>().is_player)
			{
				the_rigidbody.transform.root.GetComponent<BaseCharacter>().die(BaseCharacter.CauseOfDeath.KilledByExplosion);
				the_rigidbody.AddForce(new Vector2(Random.Range(-force / 2, force / 2), force));
				the_rigidbody.AddTorque(Random.Range(-50, 50));
			}
		}
	}
}
