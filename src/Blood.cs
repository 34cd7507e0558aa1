/*
 * Makes the blood for one hit, but only when blood_settings is "Enabled", "Show" or empty. Start
 * picks an amount between litres_min and litres_max, finds the BloodDrop template and adds a
 * random "Wound" sprite to the parent. Update spawns one drop per frame and subtracts one each
 * time. When the amount is no longer positive, it destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Blood : MonoBehaviour
{
	// Blood held by the character.
	GameObject bloodDrop;
		
	// Blood dropped by the character.
	GameObject[] bloodDrops;
	
	// Your blood particle here.
	public Sprite[] bloodSplats;
	
	public Sprite[] fleshWounds;
	
	// Character's blood.
	float litres_current;
	
	public float litres_min;
	public float litres_max;
	
	public bool explosive_bullet_hit;

	void Start ()
	{
		if (GameData.blood_settings == "Enabled" || GameData.blood_settings == "Show" || GameData.blood_settings == string.Empty)
		{	
			// Generates a litres between the values of min & max.
			litres_current = Random.Range(litres_min, litres_max);
			bloodDrop = GameObject.Find("BloodDrop");
			
			// The wound copies the parent's rotation, position and scale only when a parent
			// exists. Its sorting order is the parent's plus one, so it draws above the parent.
			// This needs the parent to have a SpriteRenderer.
			GameObject wounds = new GameObject("Wound");
			wounds.transform.parent = transform.parent;
			if (transform.parent) wounds.transform.rotation = transform.parent.transform.rotation;
			if (transform.parent) wounds.transform.position = transform.parent.transform.position;
			if (transform.parent) wounds.transform.localScale = transform.parent.transform.localScale;
			
			wounds.AddComponent(typeof(SpriteRenderer) as System.Type);
			wounds.GetComponent<SpriteRenderer>().sprite = fleshWounds[Random.Range(0, fleshWounds.Length)];
			
			if (transform.parent) wounds.GetComponent<SpriteRenderer>().sortingLayerName = wounds.transform.parent.GetComponent<SpriteRenderer>().sortingLayerName;
			
			if (transform.parent) wounds.GetComponent<SpriteRenderer>().sortingOrder = wounds.transform.parent.GetComponent<SpriteRenderer>().sortingOrder+1;
			
			// versus matierial update
			if (SceneManager.GetActiveScene().name == "Versus")
			{
				wounds.GetComponent<SpriteRenderer>().material = GameObject.Find("P_Bullet").GetComponent<SpriteRenderer>().material;
				
				// Turning off the template's trail in a bulbshot Versus match means every clone
				// made from it starts without a trail.
				if (GameObject.Find("VersusController").GetComponent<Versus>().bulbshot) bloodDrop.GetComponent<TrailRenderer>().enabled = false;
			}
		}
	}
	
	IEnumerator Wait()
	{
		yield return new WaitForEndOfFrame();
	}
	
	void Update ()
	{
		if (GameData.blood_settings == "Enabled" || GameData.blood_settings == "Show" || GameData.blood_settings == string.Empty)
		{	
			// Need to drop bloodDrops
			if (litres_current > 0f)
			{
				// One unit is spent per frame while the amount is above zero. For example, 5.5
				// gives drops at 5.5, 4.5, 3.5, 2.5, 1.5 and 0.5, which is 6 frames.
				litres_current--;
				
				// Instantiate blood particle.
				GameObject fireworkSplat = Instantiate(bloodDrop, transform.position, transform.rotation);
				
				fireworkSplat.GetComponent<SpriteRenderer>().sortingLayerName = "Blood";
				
				// Each clone is made non-kinematic so the impulse below moves it.
				fireworkSplat.GetComponent<Rigidbody2D>().isKinematic = false;
				
				// An explosive hit doubles the drop's size and thickens its trail. It also widens
				// the impulse to ±8 on both axes, compared with -3..3 horizontally and -1..4
				// vertically.
				if (!explosive_bullet_hit)
				{	
					fireworkSplat.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-3.0f, 3f), Random.Range(-1f, 4f)), ForceMode2D.Impulse);
				}
				else
				{
					fireworkSplat.transform.localScale = new Vector3(2f,2f,2f);
					fireworkSplat.GetComponent<TrailRenderer>().startWidth = 0.2f;
					fireworkSplat.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-8f, 8f), Random.Range(-8f, 8f)), ForceMode2D.Impulse);
				}
				
				StartCoroutine(Wait());
			}
			else // Need to stop dropping bloodDrops.
			{
				// Cleared before the object is destroyed.
				explosive_bullet_hit = false;
				Destroy(gameObject);
			}
		}
	}
}
