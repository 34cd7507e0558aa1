/*
 * Awards fame when a token touches the floor or touches the player outside the "Ragdoll" scene. It
 * adds its own fame value to both counters, plays the Fame animation if that object exists, plays
 * the Coin sound, spawns particles and destroys itself. If a player bullet hits it instead, it
 * unlocks achievement 44 and awards a fixed 25.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Token : MonoBehaviour {
	public int fame;
	public GameObject token_particles;

	void OnTriggerEnter2D (Collider2D coll) 
	{	
		
		if (coll.tag == "Floor" || (coll.tag == "Player" && SceneManager.GetActiveScene().name != "Ragdoll")) 
		{
			if (GameObject.Find ("Fame"))
				GameObject.Find ("Fame").GetComponent<Animator> ().Play ("GotFame");
			GameObject.Find ("Coin").GetComponent<AudioSource>().Play ();
			Instantiate (token_particles, transform.position, transform.rotation);
			GameData.fame_tokens += fame;
			GameData.fame_earned += fame;
			Destroy (gameObject);
		}	
		if (coll.tag == "P_Bullet") 
		{
			GameData.UnlockAchievement (44);
			GameData.fame_tokens += 25;
			GameData.fame_earned += 25;
			if (GameObject.Find ("Fame"))
				GameObject.Find ("Fame").GetComponent<Animator> ().Play ("GotFame");

			GameObject.Find ("Coin").GetComponent<AudioSource>().Play ();
			Instantiate (token_particles, transform.position, transform.rotation);
			Destroy (gameObject);
		}
	}
}
