/*
 * Runs the bottle-throwing mode. Update counts a timer down and, when it expires, clones a bottle
 * at this object's position with a random size, mass, impulse and spin, then picks a new delay of
 * 0.5 to 2 seconds. LateUpdate finds bullets and bottles by tag and sets time scale to 0.05 while
 * any pair is within 5 units. After the player dies, Update holds time at 0.5 until slowmotimer
 * runs out, then raises time back toward normal speed and shows the repeat canvas once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ThrowingBottles : MonoBehaviour {
	public Player player;
	public Rules rules;
	public GameObject quit_button;
	public GameObject repeat_canvas;
	public AudioSource swosh;
	public GameObject bottleToClone;
	GameObject[] bullets;
	GameObject[] bottles;
	public float throwTimer;
	public float slowmotimer;
	public float resettimer;
	bool level_change_happened;
	bool everyplayshown;

	void Start () 
	{
		Analytics.CustomEvent ("Game Mode", new Dictionary<string, object> {{ "Bottles", GameData.nickname + " plays bottles." }});
		// deltaTime is scaled, so at a time scale of 0.5 this one unit of death slow motion lasts
		// about two real seconds.
		slowmotimer = 1;
		quit_button.SetActive (false);
	}
	void LateUpdate () 
	{
		bullets = GameObject.FindGameObjectsWithTag ("P_Bullet");
		bottles = GameObject.FindGameObjectsWithTag ("Bottle");

		if (GameData.pause == false) {
			bool near = false;
			foreach (GameObject bullet in bullets) {
				foreach (GameObject bottle in bottles) {
					// Any near pair slows time; once no pair is near, the slow motion ends.
					if (Vector3.Distance(bullet.transform.position, bottle.transform.position) <= 5) {
						near = true;
					}
				}
			}
			if (near) {
				Time.timeScale = 0.05f;
			} else if (Time.timeScale == 0.05f || (bullets.Length > 0 && bottles.Length > 0 && Time.timeScale < 1)) {
				Time.timeScale = 1;
			}
		}
	}
	void Update () 
	{
		rules.Fame.text = GameData.fame_tokens.ToString();
		throwTimer -= Time.deltaTime;
		if (throwTimer <= 0) {
			swosh.Play ();
			GameObject clone = Instantiate (bottleToClone, transform.position, transform.rotation);
			// The int overload of Random.Range excludes 4, so x is 1, 2 or 3, while y is a float
			// from 1 to 1.5.
			clone.transform.localScale = new Vector3 (Random.Range (1, 4), (Random.Range (1f, 1.5f)), 1);
			// An x of 1 gets mass 3, and an x of 2 or 3 gets mass 3.5.
			if (clone.transform.localScale.x == 1)
				clone.GetComponent<Rigidbody2D> ().mass = 3;
			else if (clone.transform.localScale.x >= 2f)
				clone.GetComponent<Rigidbody2D> ().mass = 3.5f;
			
			clone.GetComponent<Rigidbody2D> ().isKinematic = false;
			// The negative x range throws the bottle left, and the positive y range throws it
			// upward.
			clone.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (Random.Range (-110f, -220f), Random.Range (70f, 140f)), ForceMode2D.Impulse);
			clone.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-10f, 10f), ForceMode2D.Impulse);
			throwTimer = Random.Range (.5f, 2f);
		}
		if (player.Dead == true && slowmotimer > 0 && GameData.pause == false) {
			slowmotimer -= Time.deltaTime;
			Time.timeScale = 0.5f;
		} else if (slowmotimer <= 0 && GameData.pause == false && Time.timeScale < 1) {
			Time.timeScale += 2 * Time.deltaTime;
		}

		if (slowmotimer <= 0) {
			resettimer -= Time.deltaTime;
			// The flag makes sure the repeat canvas is activated only once.
			if (level_change_happened == false) {
				repeat_canvas.SetActive (true);
				level_change_happened = true;
			}
		}
	}
	public void QuitToMenu() 
	{
		GameObject.Find("LoadingScreen").SendMessage("LoadLevel", 3);
	}
	public void Restart() 
	{
	    GameObject.Find("LoadingScreen").SendMessage("LoadLevel", 6);
	}
}
