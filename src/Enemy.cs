/*
 * A duel opponent driven frame by frame from Update. After a random first pause it picks a target
 * height on the player, rolls whether it is innocent or armed, turns its shoulder toward the
 * player, and after a second pause fires, misfires or does nothing. LoseGun and GoRagdoll, called
 * from outside, swap the arm to an empty hand and may drop a pistol clone, and Dead makes Update
 * score the kill once. The FirstEnemy, SecondEnemy and ThirdEnemy flags in Rules choose which
 * block of sprites is used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Enemy : MonoBehaviour {
	public Rules Rules;
	public Player Player;
	public GameObject FallOffPart, Body, Shoulder, Arm, BulletSpawner, Chamber, Muzzle, Bullet, Shell;
	public bool DecisionMade, ShotMade, Misfired, Innocent, GunLost, Dead, GotRagdollParts, Calculated, CalculatedGunLost, EnemyFound, firstdecisionmade = false;
	/// <summary>
	/// The two Choose values are integer rolls from 0 to 99 set in Start and compared later against
	/// luck-shifted thresholds.
	/// </summary>
	public float PlayerTop, PlayerBottom, AimingSpeed, WhereToShootY, FirstPauseFrom, FirstPauseTo, FirstPause, SecondPause, ChooseIfInnocent, ChooseIfMisfire;
	private Vector3 WhereToShoot;
	private Quaternion WhereToRotate;
	/// <summary>
	/// Sprites come in blocks of six per enemy, at offsets 0, 6 and 12: slot 0 is set for a
	/// shooter, slot 1 after the gun is lost, slot 2 on the dropped pistol and slots 3 to 5 for an
	/// innocent.
	/// </summary>
	public Sprite[] Heads, Sprites;
	public Rigidbody2D[] Ragdoll;
	void Start()
	{
		// Higher difficulty shortens the wait before firing and speeds aiming: difficulty 2 halves
		// SecondPause and adds 4.5 to AimingSpeed.
		SecondPause /= GameData.difficulty;
		AimingSpeed += GameData.difficulty + 2.5f;
		FirstPause = Random.Range(FirstPauseFrom, FirstPauseTo);
		ChooseIfInnocent = Random.Range(0, 100);
		ChooseIfMisfire = Random.Range(0, 100);
	}
	void LateUpdate()
	{
		// Running after Update, this turns a shooter arm back into the empty hand each frame once
		// the gun is lost, so a late decision in Update cannot rearm the enemy.
		if(GunLost)
		{
			if(Arm.GetComponent<SpriteRenderer>().sprite == Sprites[0] || Arm.GetComponent<SpriteRenderer>().sprite == Sprites[6] || Arm.GetComponent<SpriteRenderer>().sprite == Sprites[12])
			{
				if(Rules.FirstEnemy && Arm.GetComponent<SpriteRenderer>().sprite != Sprites[1] || Rules.SecondEnemy && Arm.GetComponent<SpriteRenderer>().sprite != Sprites[7] || 
					Rules.ThirdEnemy && Arm.GetComponent<SpriteRenderer>().sprite != Sprites[13]) 
				{
					if(Rules.FirstEnemy)
					{
						Arm.GetComponent<SpriteRenderer>().sprite = Sprites[1];
					}
					if(Rules.SecondEnemy)
					{
						Arm.GetComponent<SpriteRenderer>().sprite = Sprites[7];
					}
					if(Rules.ThirdEnemy)
					{
						Arm.GetComponent<SpriteRenderer>().sprite = Sprites[13];
					}
				}
			}
		}
	}
	void Update()
	{
		// In the Versus scene the parts are looked up by name every frame; elsewhere only once.
		if(SceneManager.GetActiveScene().name == "Versus" || !EnemyFound)
		{
			Body = GameObject.Find("Enemy");
			Shoulder = GameObject.Find("E_Shoulder");
			Arm = GameObject.Find("E_Arm3");
			BulletSpawner = GameObject.Find("E_Spawner");
			Chamber = GameObject.Find("E_Chamber");
			Muzzle = GameObject.Find("E_Muzzle");

			EnemyFound = true;
		}
		// The aim band runs from PlayerBottom below the bottom of Head (6) to PlayerTop above the
		// top of Head, using renderer bounds.
		Vector3 PlayerHead = new Vector3(GameObject.Find("Head").transform.position.x, GameObject.Find("Head").transform.position.y 
                                         + GameObject.Find("Head").GetComponent<Renderer>().bounds.size.y/2.0f 
                                         + PlayerTop, 0f);
		Vector3 PlayerBody = new Vector3(GameObject.Find("Head (6)").transform.position.x, GameObject.Find("Head (6)").transform.position.y 
                                         - GameObject.Find("Head (6)").GetComponent<Renderer>().bounds.size.y/2.0f 
                                         - PlayerBottom, 0f);
		FirstPause -= Time.deltaTime;
		// The decision happens once, on the first frame the first pause has run out.
		if(!DecisionMade && FirstPause <= 0)
		{
			// Only the height is fixed here; the x coordinate follows the player's body every
			// frame.
			WhereToShootY = Random.Range(PlayerBody.y, PlayerHead.y);
			DecisionMade = true;
			// With luck_augment 0, rolls 0 to 9 make the enemy innocent, a 10% chance;
			// Random.Range(3,6) then picks slot 3, 4 or 5 of the block. If several enemy flags are
			// set, the last block wins.
			if(ChooseIfInnocent < 10 + GameData.luck_augment)
			{
				Innocent = true;
				if(Rules.FirstEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(3,6)];
				}
				if(Rules.SecondEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(9,12)];
				}
				if(Rules.ThirdEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(15,18)];
				}
			}
			else 
			{
				Innocent = false;
				if(Rules.FirstEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[0];
				}
				if(Rules.SecondEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[6];
				}
				if(Rules.ThirdEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[12];
				}
			}			
		}
		WhereToShoot = new Vector3(Player.Body.transform.position.x, WhereToShootY, 0);
		if(DecisionMade && !Dead)
		{
			firstdecisionmade = true;
			// The shoulder eases toward the target at AimingSpeed, then keeps only its z and w
			// components so it turns in the 2D plane.
			WhereToRotate = Quaternion.LookRotation(WhereToShoot - Shoulder.transform.position);
			Shoulder.transform.rotation = Quaternion.Slerp(Shoulder.transform.rotation, WhereToRotate, AimingSpeed * Time.deltaTime);
			Shoulder.transform.rotation = new Quaternion(0.0f, 0.0f, Shoulder.transform.rotation.z, Shoulder.transform.rotation.w);
			// The second pause counts down only while the shoulder is within about 90 degrees of
			// the target.
			if(Quaternion.Angle(Shoulder.transform.rotation, WhereToRotate) <= 90.1f)
			{
				SecondPause -= Time.deltaTime;
				// ShotMade is set even for an innocent or disarmed enemy, so each enemy gets one
				// chance to act.
				if(SecondPause <= 0 && !ShotMade)
				{
					if(!Innocent) 
					{
						if(!GunLost) 
						{
							// With luck_augment 0, rolls 0 to 89 fire and 90 to 99 misfire; luck 5
							// lowers the cut to 85, making a misfire 15% likely.
							if(ChooseIfMisfire < 90 - GameData.luck_augment)
							{
								GameObject instantiatedshell = Instantiate(Shell, Chamber.transform.position, Shoulder.transform.rotation) as GameObject;
								instantiatedshell.GetComponent<Rigidbody2D>().isKinematic = false;
								instantiatedshell.GetComponent<Rigidbody2D>().AddForce(new Vector3(Random.Range(-1f,1f), 
                                                                                                   Random.Range(3f,6f)), 
                                                                                       ForceMode2D.Impulse);
								instantiatedshell.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-0.6f,0.6f), ForceMode2D.Impulse);
								instantiatedshell.AddComponent<FadeAndDestroy>();
								// The bullet takes the shoulder rotation, which E_Bullet turns
								// into its flight direction once enabled.
								GameObject instantiatedbullet = Instantiate(Bullet, BulletSpawner.transform.position, Shoulder.transform.rotation) as GameObject;
								instantiatedbullet.GetComponent<Rigidbody2D>().isKinematic = false;
								instantiatedbullet.GetComponent<E_Bullet>().enabled = true;
								Muzzle.GetComponent<Animator>().Play("Muzzle");
								Rules.Shot.Play();
							}
							else 
							{
								Misfired = true;
								Rules.Misfire.Play();
							}
						}
					}
					ShotMade = true;
				}
			}
		}
		// Calculated makes the kill count once: an innocent costs 150 fame at the player's last
		// bullet position and plays the fade and boo, while an armed kill adds a point and 100
		// fame.
		if(Dead)
		{
			if(Innocent)
			{
				if(!Calculated) 
				{
					GameData.kills++;
					GameData.innocents_died++;
					Rules.FameGainLoss(Rules.bulletLastPosition, 150, false);
					Calculated = true;
					Rules.Fade.SetActive(true);
					Rules.Fade.GetComponent<Animator>().Play("Innocent_Died");
					GameObject.Find("Boo").GetComponent<AudioSource>().Play();
				}
			}			
			else if(!Innocent && !Calculated)
			{
				GameData.score++;
				GameData.kills++;
				Rules.FameGainLoss(Rules.bulletLastPosition, 100, true);
				Calculated = true;
			}
		}
	}
	public void LoseGun()
	{
		// Setting ShotMade cancels any shot still pending in Update.
		GunLost = true;
		ShotMade = true;
		// Only an arm still showing a shooter sprite drops a gun; the clone copies the arm with
		// its children, takes the pistol sprite and E_Pistol tag, loses its hinge and muzzle
		// flash, and is tossed with a random spin.
		if(Arm.GetComponent<SpriteRenderer>().sprite == Sprites[0] || Arm.GetComponent<SpriteRenderer>().sprite == Sprites[6] || Arm.GetComponent<SpriteRenderer>().sprite == Sprites[12]) 
		{
			if(Rules.FirstEnemy)
			{
				Arm.GetComponent<SpriteRenderer>().sprite = Sprites[1];
			}
			if(Rules.SecondEnemy)
			{
				Arm.GetComponent<SpriteRenderer>().sprite = Sprites[7];
			}
			if(Rules.ThirdEnemy)
			{
				Arm.GetComponent<SpriteRenderer>().sprite = Sprites[13];
			}
			GameObject instantiatedgun = Instantiate(Arm, Arm.transform.position, Arm.transform.rotation) as GameObject;
			instantiatedgun.transform.tag = "E_Pistol";
			if(Rules.FirstEnemy)
			{
				instantiatedgun.GetComponent<SpriteRenderer>().sprite = Sprites[2];
			}
			if(Rules.SecondEnemy)
			{
				instantiatedgun.GetComponent<SpriteRenderer>().sprite = Sprites[8];
			}
			if(Rules.ThirdEnemy)
			{
				instantiatedgun.GetComponent<SpriteRenderer>().sprite = Sprites[14];
			}
			instantiatedgun.GetComponent<HingeJoint2D>().enabled = false;
			instantiatedgun.GetComponent<Rigidbody2D>().isKinematic = false;
			foreach(Transform child in instantiatedgun.GetComponentsInChildren<Transform>())
			{
				if(child != null && child.name == "E_Muzzle") child.gameObject.SetActive(false);
			}
			if(GameObject.Find("E_Arm3")) GameObject.Find("E_Arm3").GetComponent<Rigidbody2D>().isKinematic = false;
			if(GameObject.Find("E_Arm2")) GameObject.Find("E_Arm2").GetComponent<Rigidbody2D>().isKinematic = false;
			if(GameObject.Find("E_Arm1")) GameObject.Find("E_Arm1").GetComponent<Rigidbody2D>().isKinematic = false;
			instantiatedgun.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f,4f), Random.Range(0f,6f)), ForceMode2D.Impulse);
			instantiatedgun.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-5f, 5f), ForceMode2D.Impulse);			
		}
		// The bonus of 2 points and 50 fame is paid at most once, and only if the enemy is still
		// alive.
		if(!CalculatedGunLost && GunLost)
		{
			if(!Dead)
			{
				GameData.score += 2;
				Rules.FameGainLoss(Rules.bulletLastPosition, 50, true);
			}
			CalculatedGunLost = true;
		}
	}
	public void GoRagdoll()
	{
		// Setting Dead lets the next Update score the kill.
		Dead = true;
		// Random.Range(0,2) gives 0 or 1, so the fall-off part comes loose half the time, and only
		// while the first listed enemy is active.
		if(Random.Range (0,2) == 0 && Rules.Enemies[0].gameObject != null && Rules.Enemies[0].gameObject.activeSelf)
		{
			GameObject.Find("E_Head").GetComponent<SpriteRenderer>().sprite = Heads[0];
			FallOffPart.transform.SetParent(null);
			FallOffPart.GetComponent<Rigidbody2D>().gameObject.SetActive(true);
			FallOffPart.GetComponent<Rigidbody2D>().isKinematic = false;
			FallOffPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-2f,2f), Random.Range(0f,2f)), ForceMode2D.Impulse);
			FallOffPart.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-3f, 3f), ForceMode2D.Impulse);
			FallOffPart.transform.tag = "E_Glasses";
			Rules.glassesOff = true;
		}
		// A one-in-three chance drops the gun much as LoseGun does; CalculatedGunLost is set first
		// so no disarm bonus follows.
		if(Random.Range (0,3) == 0)
		{
			CalculatedGunLost = true;
			if(Arm.GetComponent<SpriteRenderer>().sprite == Sprites[0] || Arm.GetComponent<SpriteRenderer>().sprite == Sprites[6] || Arm.GetComponent<SpriteRenderer>().sprite == Sprites[12])
			{
				if(Rules.FirstEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[1];
				}
				if(Rules.SecondEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[7];
				}
				if(Rules.ThirdEnemy)
				{
					Arm.GetComponent<SpriteRenderer>().sprite = Sprites[13];
				}
				GameObject instantiatedgun = Instantiate(Arm, Arm.transform.position, Arm.transform.rotation) as GameObject;
				instantiatedgun.transform.tag = "E_Pistol";
				if(Rules.FirstEnemy)
				{
					instantiatedgun.GetComponent<SpriteRenderer>().sprite = Sprites[2];
				}
				if(Rules.SecondEnemy)
				{
					instantiatedgun.GetComponent<SpriteRenderer>().sprite = Sprites[8];
				}
				if(Rules.ThirdEnemy)
				{
					instantiatedgun.GetComponent<SpriteRenderer>().sprite = Sprites[14];
				}
				instantiatedgun.GetComponent<HingeJoint2D>().enabled = false;
				instantiatedgun.GetComponent<Rigidbody2D>().isKinematic = false;
				foreach(Transform child in instantiatedgun.GetComponentsInChildren<Transform>())
				{
					if(child != null && child.name == "E_Muzzle")  child.gameObject.SetActive(false);
				}
				instantiatedgun.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-4f,4f), Random.Range(0f,6f)), ForceMode2D.Impulse);
				instantiatedgun.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-5f, 5f), ForceMode2D.Impulse);
			}
		}
		// The rigidbodies under Body, including Body's own if it has one, are gathered once and
		// all made dynamic.
		if(!GotRagdollParts)
		{
			Ragdoll = Body.GetComponentsInChildren<Rigidbody2D>();
			GotRagdollParts = true;
        }
        foreach (Rigidbody2D r in Ragdoll)
        {
            if (r != null && r.GetComponent<Rigidbody2D>() != null)
            {
                r.GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }
    }
}
