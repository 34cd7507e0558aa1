/*
 * On any collision the bulb scatters five clones of the scene's BulbShard object under Objects,
 * flings them and destroys itself; its destruction then marks the Versus bulb as shot.
 */
using UnityEngine;

public class BulbBreak : MonoBehaviour {
    public Versus versus;
	void OnCollisionEnter2D()
	{
		for(int i=0;i<5;i++)
		{
			GameObject bulb_shard = Instantiate(GameObject.Find("BulbShard"), transform.position + new Vector3 ((Random.Range(Random.Range(-5f,5f), Random.Range(-5f,5f))),1,0), transform.rotation) as GameObject;
			bulb_shard.transform.SetParent(GameObject.Find("Objects").transform);
			bulb_shard.GetComponent<Rigidbody2D>().isKinematic = false;
			bulb_shard.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(Random.Range(-10f,10f), Random.Range(-10f,10f)), transform.position, ForceMode2D.Impulse);
			bulb_shard.AddComponent<FadeAndDestroy>();
			// This runs inside the loop, so the break sound restarts once per shard.
			GameObject.Find("Break").GetComponent<AudioSource>().Play();
		}
		Destroy(gameObject);
	}
    void OnDestroy()
    {
        versus.bulbshot = true;
    }
}
