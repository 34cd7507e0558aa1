/*
 * A bottle that tints itself randomly and shatters on impact. A player bullet hit bumps the saved
 * bottle counters and awards fame scaled by the shared static combo in Rules, which then grows; a
 * floor hit resets that combo, and hitting the player kills and ragdolls them. Every collision
 * except with a shard leaves five bottle-tinted shards and destroys the bottle.
 */
using UnityEngine;

public class Break : MonoBehaviour {
	Color bottle_color;
	int bottle_combo;
	public Rules rules;
	public Player player;
	public GameObject shards;
	public AudioSource glassbreak;
	void Start () 
	{
		// Blue stays at 0.5 or above and alpha between 0.8 and 1, so a bottle is never faint.
		bottle_color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0.5f, 1f), Random.Range(0.8f, 1f));
		transform.GetComponent<SpriteRenderer>().color = bottle_color;
	}
	void OnCollisionEnter2D(Collision2D coll)
	{
        glassbreak.Play();
        if (coll.transform.tag == "P_Bullet")
		{
			// GetInt without a default gives 0 for a missing key, so the first smashed bottle
			// stores 1; GameData mirrors the saved value.
			PlayerPrefs.SetInt("Bottles", PlayerPrefs.GetInt("Bottles") + 1);
			GameData.bottles = PlayerPrefs.GetInt("Bottles", 0);
			PlayerPrefs.SetInt("MaxBottles", PlayerPrefs.GetInt("MaxBottles") + 1);
			GameData.max_bottles = PlayerPrefs.GetInt("MaxBottles", 0);
			// first hundred
			if(PlayerPrefs.GetInt("Bottles") >= 100)
			{
                if (FindObjectOfType<Rules>())
                {
                    FindObjectOfType<Rules>().hitHundredBottles = true;
                }
			}
			glassbreak.Play();
			rules.smashedBottle = true;
			// Fame is granted combo times at combo each: with a combo of 3 that is three calls of
			// 3.
			for(int i = 0;i < Rules.bottle_combo;i++)
			{
				rules.FameGainLoss(transform.position, Rules.bottle_combo, true);
			}
			Rules.bottle_combo++;
			Destroy(gameObject);			
		}
		if(coll.transform.tag == "Floor")
		{
			Rules.bottle_combo = 1;
			Destroy(gameObject);
		}
		if(coll.transform.tag == "Player" || coll.transform.tag == "P_Arm")
		{
			rules.bottleKill = true;
			player.LoseGun();
			player.Dead = true;
			player.GoRagdoll();
            coll.gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(
                new Vector2(Random.Range(-50f, -5f), 0f),
                transform.position, 
                ForceMode2D.Impulse);
            Destroy(gameObject);
		}
		if(coll.transform.tag != "Shard")
		{
			for(int i = 0;i < 5;i++)	
			{
				GameObject shard = Instantiate(shards, transform.position + new Vector3 ((Random.Range(Random.Range(-2f,2f), Random.Range(-2f,2f))), 1, 0), transform.rotation);		
				shard.GetComponent<Rigidbody2D>().isKinematic = false;
				shard.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(Random.Range(-5f,5f), Random.Range(-5f,5f)), transform.position, ForceMode2D.Impulse);
				shard.GetComponent<SpriteRenderer>().color = bottle_color;
				shard.AddComponent<FadeAndDestroy>();
			}
			if(coll.collider != null)
			{
				Destroy(gameObject);
			}
		}
		if(coll.collider.gameObject != null && coll.collider.tag == "P_Bullet")
		{
			Destroy(coll.collider.gameObject);
		}
	}
}
