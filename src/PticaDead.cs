/*
 * Handles bullet hits on the owl: the first hit grants experience and fame, plays a sound, sets
 * the death animation and hands the body to physics, while every hit pushes it along with the
 * bullet.
 */
using UnityEngine;

public class PticaDead : MonoBehaviour
{
	bool played;
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.collider.tag == "P_Bullet" || coll.collider.tag == "E_Bullet")
		{
			GameData.UnlockAchievement(ACH.KILL_LIGHTNING_OWL);
			if (!played)
			{
				// Level 4 gives 100 / 2 = 50 experience.
				GameData.experience += 100 / (GameData.level / 2f);
				var rule = GameObject.Find("Rules").GetComponent<Rules>();
				rule.FameGainLoss(transform.position, 250, true);
				GameObject.Find("Chip").GetComponent<AudioSource>().Play();
				GameObject.Find("PTICA").GetComponent<Animator>().SetBool("dead", true);
				GetComponent<Rigidbody2D>().isKinematic = false;
				coll.collider.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-150f, 150f));
				played = true;
			}
			// Runs on every bullet hit, so repeated hits keep knocking the falling body.
			GetComponent<Rigidbody2D>().velocity = coll.collider.GetComponent<Rigidbody2D>().velocity / 2;
		}
	}
}
