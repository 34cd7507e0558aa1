/*
 * An enemy bullet that flies along its own local left and reacts to what it hits by tag. Clashing
 * with a player bullet moves it to layer 13 and keeps it alive; otherwise hits disarm or ragdoll a
 * living player, spill blood, or mark the floor with a hole, then destroy it. On destruction it
 * leaves its camera-shifted position in Rules.
 */
using UnityEngine;

public class E_Bullet : MonoBehaviour {
	public Rules Rules;
	public Player Player;
	public Enemy Enemy;
	public Sprite[] Holes;
	public float speed;
	public GameObject blood;
	public bool hit_something, FirstHitIsPlayer = false, HitPlayerBullet = false;
	void Start()
	{
		blood = GameObject.Find("BloodController");
		// Local left is turned by the spawn rotation, which Enemy sets from its shoulder, so the
		// aim decides the direction.
		GetComponent<Rigidbody2D>().velocity = transform.TransformDirection(Vector3.left) * speed;
	}
	void Update()
	{
		// The trail hides in slow motion and after the first hit.
		if(Time.timeScale >= 0.9f)
		{
			if(!hit_something) GetComponent<TrailRenderer>().enabled = true;
			else GetComponent<TrailRenderer>().enabled = false;
		}
		else
		{
			GetComponent<TrailRenderer>().enabled = false;
		}
	}
	void OnCollisionEnter2D(Collision2D coll)
	{
		hit_something = true;
		if(coll.collider.tag == "P_Bullet")
		{
			HitPlayerBullet = true;
			Rules.BulletsCollideHappened = true;
			if(Rules.BulletsCollideHappened == true)
			{
				gameObject.layer = 13;
			}
            Rules.Ricochet.Play();
		}
		// Only an arm showing Sprites[0] holds a gun that can be knocked away.
		if(!Player.Dead && coll.collider.tag == "P_Arm" && Player.Arm.GetComponent<SpriteRenderer>().sprite == Player.Sprites[0])
		{
            Rules.Pistol.Play();
            Player.LoseGun();
		}		
		if(!Player.Dead && coll.collider.tag == "Player")
		{
			Player.GoRagdoll();
			coll.gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(
                new Vector2(
                    Random.Range(-50f, -5f), 
                    0f),
                transform.position, 
                ForceMode2D.Impulse);
		}
		// Unlike the ragdoll step, blood spawns on every player hit, even after death, and sticks
		// to the hit body.
		if(coll.collider.tag == "Player")
		{
			GameObject bulletcopy = Instantiate(blood, transform.position, coll.gameObject.transform.rotation) as GameObject;
			bulletcopy.transform.SetParent(coll.gameObject.transform);
			bulletcopy.GetComponent<Blood>().enabled = true;
            Rules.Flesh.Play();
		}
		if(coll.collider.tag == "Floor" && HitPlayerBullet == false)
		{
            Rules.FloorHit.Play();
            GameObject hole = new GameObject("Floor_Hole");
            hole.transform.position = transform.position;
            hole.transform.rotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            hole.AddComponent<SpriteRenderer>();
            hole.GetComponent<SpriteRenderer>().sprite = Holes[Random.Range(0, Holes.Length)];
            hole.GetComponent<SpriteRenderer>().sortingLayerName = "Blood";
        }
        // After a clash HitPlayerBullet stays true, so this method never destroys that bullet
        // again.
        if (HitPlayerBullet == false)
        {
            Destroy(gameObject);
        }
    }
	void OnDestroy()
	{
        if(Rules != null && Camera.main != null && transform.gameObject != null)
        {
            Rules.enemyBulletLastPosition = new Vector2(transform.position.x + Camera.main.transform.position.x, transform.position.y);
        }
    }
}
