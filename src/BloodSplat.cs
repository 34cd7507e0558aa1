/*
 * Handles a blood drop's first collision. If the other object is tagged "Floor", it places a
 * random splat sprite from the Blood component on "BloodController" under "Objects" and plays the
 * "Splat" sound. In Versus the splat takes the P_Bullet material.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BloodSplat : MonoBehaviour
{
	// declaration
	Blood blood;
	
	void Start ()
	{
		// Start needs a "BloodController" object with a Blood component to exist.
		blood = GameObject.Find("BloodController").GetComponent<Blood>();
		GetComponent<TrailRenderer>().sortingLayerName = "Blood";
	}

	void OnCollisionEnter2D(Collision2D coll)
	{	
		if (coll.gameObject.tag == "Floor")
		{
			GameObject blood_splat = new GameObject("BloodSplat");
			blood_splat.transform.SetParent(GameObject.Find("Objects").transform);

			blood_splat.transform.position = transform.position;
			
			blood_splat.AddComponent(typeof(SpriteRenderer) as System.Type);
			blood_splat.GetComponent<SpriteRenderer>().sprite = blood.bloodSplats[Random.Range(0, blood.bloodSplats.Length)];
			blood_splat.GetComponent<SpriteRenderer>().sortingLayerName = "Blood";
			
			if (SceneManager.GetActiveScene().name == "Versus")
			{
				blood_splat.GetComponent<SpriteRenderer>().material = GameObject.Find("P_Bullet").GetComponent<SpriteRenderer>().material;
			}
			
			
			GameObject.Find("Splat").GetComponent<AudioSource>().Play();
		}
		
		// Runs on every collision, floor or not, so a drop never bounces.
		Destroy(gameObject);
	}
}
