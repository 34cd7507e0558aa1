/*
 * Runs a two-player duel on one screen: a random countdown keeps the lamp flickering, and a click
 * or touch right of the camera's centre aims and fires Player 1's pistol, while one left of it
 * does the same for Player 2. Update drives the lamp, the bullet-proximity slow motion, the
 * end-of-duel scene reload and Player 1's input; LateUpdate reads Player 2's input and then clears
 * the per-finger flags. Firing before the countdown ends sets a misfire flag instead of spawning a
 * bullet, and nothing in this class clears it, so that player fires no bullet for the rest of the
 * scene. The public ragdoll methods mark a player dead, which stops that player's input and starts
 * the countdown to a new duel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using EventSystems = UnityEngine.EventSystems;

public class Versus : MonoBehaviour {

	public AudioSource click;
	public AudioSource reload;
	public AudioSource misfire;
	public AudioSource shot;
	/// <summary>
	/// Black overlay sprite: during the countdown its alpha is one minus the bulb's alpha, after
	/// the countdown it is clear, and once the bulb is destroyed it is fully opaque.
	/// </summary>
	public GameObject bulbLight;
	public GameObject fade;
	public GameObject bulb;
	public GameObject p1;
	public GameObject p1_Shoulder;
	public GameObject p1_pistol;
	public GameObject p1_Muzzle;
	public GameObject p1_Chamber;
	public GameObject p1_Spawner;
	public GameObject p1_Bullet;
	public GameObject p1_Shell;
	public GameObject p2;
	public GameObject p2_Shoulder;
	public GameObject p2_pistol;
	public GameObject p2_Muzzle;
	public GameObject p2_Chamber;
	public GameObject p2_Spawner;
	public GameObject p2_Bullet;
	public GameObject p2_Shell;
	/// <summary>
	/// Bullet speed in world units per second, applied along the spawned bullet's local right for
	/// Player 1 and local left for Player 2.
	/// </summary>
	public float bulletVelocity = 150f;
	/// <summary>
	/// Set in Update only when exactly one player's shot flag is true; if both or neither are set,
	/// both values keep what they held before.
	/// </summary>
	public bool p1_ShotFirst;
	public bool p2_ShotFirst;
	public bool p1_canContinueShooting;
	public bool p2_canContinueShooting;
	public bool firstBusy = false;
	public bool secondBusy = false;
	/// <summary>
	/// While this is true, no bullet pair can start slow motion, because the proximity test in
	/// Update fails for every pair.
	/// </summary>
	public bool bulletsMet;
	public bool p1_Dead;
	public bool p1_Misfire;
	/// <summary>
	/// On desktop this is set only when a bullet actually fires. On mobile it is set as soon as a
	/// touch begins on this player's side, even for a misfire or an out-of-range aim, and it is
	/// cleared when that finger lifts, so each finger press is one attempt.
	/// </summary>
	public bool p1_ShotMade;
	public bool p1_GunLost;
	public bool p2_Dead;
	public bool p2_Misfire;
	public bool p2_ShotMade;
	public bool p2_GunLost;
	public bool bulbshot = false;
	/// <summary>
	/// These four flags record which touch slot (0 or 1) made each player's latest attempt, so
	/// LateUpdate knows which finger's release re-arms that player.
	/// </summary>
	public bool p2UsesTouch1;
	public bool p2UsesTouch2;
	public bool p1UsesTouch1;
	public bool p1UsesTouch2;
	public int p1_Score;
	public int p2_Score;
	/// <summary>
	/// Last touch aim angle in radians, measured the same way as the desktop angle for that player.
	/// </summary>
	public float p1_point;
	public float p2_point;
	public float p2_angle1;
	public float p2_angle2;
	/// <summary>
	/// Seconds until the lamp comes on, drawn between 1 and 5 in Awake and reduced every frame by
	/// scaled time. While it is above zero, any accepted shot becomes a misfire.
	/// </summary>
	public float timer;
	/// <summary>
	/// Counts down every frame. Firing resets it to the matching Reset value, and no input is read
	/// for that player until it reaches zero. For example, with a Reset of 0.5 a shot blocks the
	/// next one for half a second of scaled time.
	/// </summary>
	public float p1_ReloadTimer;
	public float p1_ReloadTimerReset;
	public float p2_ReloadTimer;
	public float p2_ReloadTimerReset;
	/// <summary>
	/// Starts from the Inspector value and counts down only after the duel has ended. At zero it is
	/// set to 3000 so the reload request goes out once rather than every frame.
	/// </summary>
	public float newDuelTimer;
	public Sprite p1_armed;
	public Sprite p1_arm;
	public Sprite p1_gun;
	public Sprite p2_armed;
	public Sprite p2_arm;
	public Sprite p2_gun;
	/// <summary>
	/// Both tagged bullet lists are rebuilt every frame, so bullets spawned or destroyed since the
	/// last frame are included.
	/// </summary>
	private GameObject[] P_Bullets;
	private GameObject[] E_Bullets;
	private UnityEngine.UI.Text[] Texts;

	/// <summary>
	/// Shows the stored versus scores in the two score texts, plays the fade and reload effects,
	/// and draws the random countdown that sets when the lamp lights.
	/// </summary>
	void Awake(){
		GameObject.Find ("Score").GetComponent<UnityEngine.UI.Text> ().text = GameData.player1_versus_score.ToString ();
		GameObject.Find ("Score2").GetComponent<UnityEngine.UI.Text> ().text = GameData.player2_versus_score.ToString ();
		fade.SetActive (true);
		fade.GetComponent<Animator> ().Play ("Fade_Outro");
		reload.Play ();
		timer = Random.Range (1f, 5f);
	}

	/// <summary>
	/// Sends one custom analytics event with the player's nickname and unlocks achievement 27 each
	/// time the scene starts.
	/// </summary>
	void Start () {
		string eventName = "Game Mode";

		Dictionary<string, object> eventValues = new Dictionary<string, object>();
		eventValues.Add("Versus", GameData.nickname + " plays versus.");

		Analytics.CustomEvent(eventName, eventValues);
		GameData.UnlockAchievement (27);
	}

	void Update () {

		// While the flag stays true, this runs every frame and turns off the trail on both bullet
		// objects, which are also the templates that Instantiate copies below.
		if(bulbshot == true){
			GameData.UnlockAchievement (30);
			p1_Bullet.GetComponent <TrailRenderer> ().enabled = false;
			p2_Bullet.GetComponent <TrailRenderer> ().enabled = false;
		}

		// Both shot flags are compared here at the start of the next frame, because Player 2's
		// flag is only set in LateUpdate. If both players fire in the same frame, both flags are
		// true and neither branch runs.
		if(p1_ShotMade == true && p2_ShotMade == false){
			p1_ShotFirst = true;
			p2_ShotFirst = false;
		}else if(p2_ShotMade == true && p1_ShotMade == false){
			p2_ShotFirst = true;
			p1_ShotFirst = false;
		}

		// During the countdown the bulb alpha gets a new random value from 0 to 0.5 every frame.
		// The intensity of 0 written here is overwritten below by a random value from 0.1 to 1, so
		// that later write decides the flicker.
		if(timer > 0){
			if(bulb != null){
				bulb.GetComponent<SpriteRenderer> ().color = new Color (bulb.GetComponent<SpriteRenderer> ().color.r, bulb.GetComponent<SpriteRenderer> ().color.g, bulb.GetComponent<SpriteRenderer> ().color.b, Random.Range (0f, 0.5f));
			}
			
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().intensity = 0;
			}
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().range = 50;
			}
		}else if(timer <= 0){
			if(bulb != null){
				bulb.GetComponent<SpriteRenderer> ().color = new Color (bulb.GetComponent<SpriteRenderer> ().color.r, bulb.GetComponent<SpriteRenderer> ().color.g, bulb.GetComponent<SpriteRenderer> ().color.b, 1);
			}
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().intensity = 2;
			}
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().range = 150;
			}
		}

		if(timer > 0){
			bulbLight.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 1);
			// The first write sets the overlay alpha to 1, so the result is one minus the bulb's
			// alpha: a bulb at 0.3 gives an overlay at 0.7.
			bulbLight.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, bulbLight.GetComponent<SpriteRenderer> ().color.a - bulb.GetComponent<SpriteRenderer> ().color.a);
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().intensity = Random.Range (0.1f, 1f);
			}
		}else{
			bulbLight.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 0);
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().intensity = 2;
			}
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().range = 150;
			}
		}

		// This runs after both lamp branches, so once the bulb object is destroyed it overrides
		// them with darkness every frame.
		if(bulb == null){
			bulbLight.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 1);
			if(GameObject.Find ("Lightb")){
				GameObject.Find ("Lightb").GetComponent<Light>().intensity = 0;
			}
		}

		// Escape plays the click, requests level 3 from the loading screen and stores "False"
		// under the tutorial key, the same steps Quit performs.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			click.Play ();
			GameObject.Find ("LoadingScreen").SendMessage ("LoadLevel", 3); 
			PlayerPrefs.SetString ("VersusTutorialShown", "False");
		} 

		P_Bullets = GameObject.FindGameObjectsWithTag ("P_Bullet");
		E_Bullets = GameObject.FindGameObjectsWithTag ("E_Bullet");

		// The flag starts false each frame, so slow motion lasts only while some opposing pair is
		// within 4 units of each other.
		bool bulletsClose = false;
		foreach (GameObject pObject in P_Bullets ) {
			foreach (GameObject eObject in E_Bullets ) {
				// Any close pair of opposing bullets slows time; once no pair is close, a slowed
				// time scale returns to normal.
				if(bulletsMet == false && Vector3.Distance(pObject.transform.position, eObject.transform.position) <= 4f){
					bulletsClose = true;
				}
			}
		}
		// A time scale of 0.02 runs the game at one fiftieth of normal speed. Only that exact
		// value is reset to 1, so a time scale set to anything else is left unchanged.
		if (bulletsClose) {
			Time.timeScale = 0.02f;
		} else if (Time.timeScale == 0.02f) {
			Time.timeScale = 1f;
		}

		if (p1_Dead == true || p2_Dead == true || (p1_Misfire == true && p2_Misfire == true) || (p1_GunLost == true && p2_GunLost == true)) { // if this is the end of either duel
			// The countdown uses scaled time, so slow motion stretches the delay before the next
			// duel loads.
			newDuelTimer -= Time.deltaTime;
			if (newDuelTimer <= 0) {
				newDuelTimer = 3000f;
				GameObject.Find ("LoadingScreen").SendMessage ("LoadLevel", 5); // new duel
			}
		}

		// All three timers fall below zero and keep falling. The checks only compare them with
		// zero, so the negative values have no further effect.
		timer -= Time.deltaTime;
		p1_ReloadTimer -= Time.deltaTime;
		p2_ReloadTimer -= Time.deltaTime;

		if (p1_Dead == false && p1_GunLost == false && p1_ReloadTimer <= 0) { // if Player 1 is not dead nor lost his gun
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) { // if the platform is standalone or in-editor
				if (Input.GetMouseButtonDown(0) && !EventSystems.EventSystem.current.IsPointerOverGameObject () ) {
					if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x > Camera.main.transform.position.x) {
						// Atan2 gives the angle from the shoulder to the cursor in radians. The
						// lower bound of -1.7 is about -97 degrees. A click outside the range is
						// ignored entirely, without a misfire.
						float angle = Mathf.Atan2 ( Camera.main.ScreenToWorldPoint(Input.mousePosition).y - p1_Shoulder.transform.position.y, Camera.main.ScreenToWorldPoint(Input.mousePosition).x - p1_Shoulder.transform.position.x ) * 1f;
						if (angle >= -1.7f && angle <= 0.48f) {
							// Radians to degrees: an angle of 0.48 becomes about 27.5 degrees.
							p1_Shoulder.transform.eulerAngles = new Vector3 (0, 0, angle * Mathf.Rad2Deg);
							// An early click only sets the misfire flag. Because the flag then
							// stays true, the branch below never spawns a bullet, and every later
							// accepted click plays the misfire sound again.
							if (timer > 0) {
								p1_Misfire = true;
							} else if (!p1_Misfire && p1_ReloadTimer <= 0) {
								p1_ReloadTimer = p1_ReloadTimerReset;
								shot.Play (); 
								p1_ShotMade = true;
								// The bullet takes the shoulder's rotation, so its local right
								// points along the aim. With the shoulder at 0 degrees and the
								// default speed, the velocity is (150, 0).
								GameObject instBullet = Instantiate (p1_Bullet, p1_Spawner.transform.position, p1_Shoulder.transform.rotation) as GameObject;
								instBullet.transform.SetParent ( GameObject.Find ("Objects").transform );
								// Turning kinematic off lets physics move the bullet and the
								// shell. Without this, the velocity and impulses set below would
								// have no effect.
								instBullet.GetComponent<Rigidbody2D> ().isKinematic = false;
								instBullet.GetComponent<Rigidbody2D> ().velocity = instBullet.transform.TransformDirection (Vector3.right * bulletVelocity);
								// The spent shell gets a random impulse of -1 to 1 sideways and 3
								// to 6 upward, plus a small random spin, so each ejection looks
								// different.
								GameObject instShell = Instantiate (p1_Shell, p1_Chamber.transform.position, p1_Chamber.transform.rotation) as GameObject;
								instShell.transform.SetParent ( GameObject.Find ("Objects").transform );
								instShell.GetComponent<Rigidbody2D> ().isKinematic = false;
								instShell.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (Random.Range (-1f, 1f), Random.Range (3f, 6f), 0), ForceMode2D.Impulse); 
								instShell.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-0.6f, 0.6f), ForceMode2D.Impulse);
								p1_Muzzle.GetComponent<Animator> ().Play ("Muzzle");
							}

							if (p1_Misfire == true) {
								misfire.Play ();
							}
						}
					}
				}
			
			}
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player) { // if the platform is somehow mobile
				// While this player's earlier touch is still held, new touches on this side are
				// ignored until LateUpdate clears the flag.
				if (p1_ShotMade == false) {
					if (Input.touchCount > 0 && EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId) == false && Input.GetTouch (0).phase == TouchPhase.Began && Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x > Camera.main.transform.position.x) { // if the first touch just began on this player's side and not over the UI
						p1_ShotMade = true;
						p1UsesTouch1 = true;
						// The flag is set before the range check, so a touch at an out-of-range
						// angle still uses up that finger's press.
						p1_point = Mathf.Atan2 (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y - p1_Shoulder.transform.position.y, Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x - p1_Shoulder.transform.position.x) * 1f;
						if (p1_point >= -1.7f && p1_point <= 0.48f) {
							p1_Shoulder.transform.eulerAngles = new Vector3 (0, 0, p1_point * Mathf.Rad2Deg);
							if (timer > 0) {
								p1_Misfire = true;
							} else if (!p1_Misfire && p1_ReloadTimer <= 0) {
								p1_ReloadTimer = p1_ReloadTimerReset;
								shot.Play ();
								GameObject instBullet = Instantiate (p1_Bullet, p1_Spawner.transform.position, p1_Shoulder.transform.rotation) as GameObject;
								instBullet.transform.SetParent (GameObject.Find ("Objects").transform);
								instBullet.GetComponent<Rigidbody2D> ().isKinematic = false;
								instBullet.GetComponent<Rigidbody2D> ().velocity = instBullet.transform.TransformDirection (Vector3.right * bulletVelocity);
								GameObject instShell = Instantiate (p1_Shell, p1_Chamber.transform.position, p1_Chamber.transform.rotation) as GameObject;
								instShell.transform.SetParent (GameObject.Find ("Objects").transform);
								instShell.GetComponent<Rigidbody2D> ().isKinematic = false;
								instShell.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (Random.Range (-1f, 1f), Random.Range (3f, 6f), 0), ForceMode2D.Impulse); 
								instShell.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-0.6f, 0.6f), ForceMode2D.Impulse);
								p1_Muzzle.GetComponent<Animator> ().Play ("Muzzle");
							}

							if (p1_Misfire == true) {
								misfire.Play ();
							}
						}
					}else if (Input.touchCount > 1 && EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (1).fingerId) == false && Input.GetTouch (1).phase == TouchPhase.Began) { // if there are at least 2 touches and the second one just began not over the UI
						if (Camera.main.ScreenToWorldPoint (Input.GetTouch (1).position).x > Camera.main.transform.position.x) {
							p1_ShotMade = true;
							p1UsesTouch2 = true;
							p1_point = Mathf.Atan2 (Camera.main.ScreenToWorldPoint (Input.GetTouch (1).position).y - p1_Shoulder.transform.position.y, Camera.main.ScreenToWorldPoint (Input.GetTouch (1).position).x - p1_Shoulder.transform.position.x) * 1f;
							if (p1_point >= -1.7f && p1_point <= 0.48f) {
								p1_Shoulder.transform.eulerAngles = new Vector3 (0, 0, p1_point * Mathf.Rad2Deg);
								if (timer > 0) {
									p1_Misfire = true;
								} else if (!p1_Misfire && p1_ReloadTimer <= 0) {
									p1_ReloadTimer = p1_ReloadTimerReset;
									shot.Play ();
									GameObject instBullet = Instantiate (p1_Bullet, p1_Spawner.transform.position, p1_Shoulder.transform.rotation) as GameObject;
									instBullet.transform.SetParent (GameObject.Find ("Objects").transform);
									instBullet.GetComponent<Rigidbody2D> ().isKinematic = false;
									instBullet.GetComponent<Rigidbody2D> ().velocity = instBullet.transform.TransformDirection (Vector3.right * bulletVelocity);
									GameObject instShell = Instantiate (p1_Shell, p1_Chamber.transform.position, p1_Chamber.transform.rotation) as GameObject;
									instShell.transform.SetParent (GameObject.Find ("Objects").transform);
									instShell.GetComponent<Rigidbody2D> ().isKinematic = false;
									instShell.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (Random.Range (-1f, 1f), Random.Range (3f, 6f), 0), ForceMode2D.Impulse); 
									instShell.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-0.6f, 0.6f), ForceMode2D.Impulse);
									p1_Muzzle.GetComponent<Animator> ().Play ("Muzzle");
								}

								if (p1_Misfire == true) {
									misfire.Play ();
								}
							}
						}
					}
				}
			}
		}
	}

		/// <summary>
		/// Unity calls LateUpdate after every Update in the frame, so Player 2's input is read
		/// after Player 1's and after this frame's timer decrements.
		/// </summary>
		void LateUpdate(){
		if (p2_Dead == false && p2_GunLost == false && p2_ReloadTimer <= 0) { // if Player 2 is not dead nor lost his gun
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) { // if the platform is standalone or in-editor
				if (Input.GetMouseButtonDown(0) && !EventSystems.EventSystem.current.IsPointerOverGameObject () ) {
					// Player 2 owns the left half of the view, the mirror of Player 1's side.
					if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x < Camera.main.transform.position.x) {
						// The vector is taken from the cursor to the shoulder, the reverse of
						// Player 1's, so aiming straight left gives atan2(0, positive) = 0. The
						// range of -0.7 to 0.6 is about -40 to 34 degrees.
						float angle = Mathf.Atan2 (p2_Shoulder.transform.position.y - Camera.main.ScreenToWorldPoint(Input.mousePosition).y, p2_Shoulder.transform.position.x - Camera.main.ScreenToWorldPoint(Input.mousePosition).x) * 1f;
						if (angle >= -0.7f && angle <= 0.6f) {
							p2_Shoulder.transform.eulerAngles = new Vector3 (0, 0, angle * Mathf.Rad2Deg);
							if (timer > 0) {
								p2_Misfire = true;
							} else if (!p2_Misfire && p2_ReloadTimer <= 0) {
								p2_ReloadTimer = p2_ReloadTimerReset;
								shot.Play (); 
								p2_ShotMade = true;
								GameObject instBullet = Instantiate (p2_Bullet, p2_Spawner.transform.position, p2_Shoulder.transform.rotation) as GameObject;
								instBullet.transform.SetParent ( GameObject.Find ("Objects").transform );
								instBullet.GetComponent<Rigidbody2D> ().isKinematic = false;
								// Vector3.left matches the reversed angle above, so the bullet
								// travels out of the muzzle toward Player 1.
								instBullet.GetComponent<Rigidbody2D> ().velocity = instBullet.transform.TransformDirection (Vector3.left * bulletVelocity);
								GameObject instShell = Instantiate (p2_Shell, p2_Chamber.transform.position, p2_Chamber.transform.rotation) as GameObject;
								instShell.transform.SetParent ( GameObject.Find ("Objects").transform );
								instShell.GetComponent<Rigidbody2D> ().isKinematic = false;
								instShell.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (Random.Range (-1f, 1f), Random.Range (3f, 6f), 0), ForceMode2D.Impulse); 
								instShell.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-0.6f, 0.6f), ForceMode2D.Impulse);
								p2_Muzzle.GetComponent<Animator> ().Play ("Muzzle");
							}

							if (p2_Misfire == true) {
								misfire.Play ();
							}
						}
					}
				}
			}
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player) { // if the platform is somehow mobile
				if (p2_ShotMade == false) {
					if (Input.touchCount > 0 && EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId) == false && Input.GetTouch (0).phase == TouchPhase.Began && Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x < Camera.main.transform.position.x) { // if the first touch just began on this player's side and not over the UI
						p2_ShotMade = true;
						p2UsesTouch1 = true;
						p2_point = Mathf.Atan2 (p2_Shoulder.transform.position.y - Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y, p2_Shoulder.transform.position.x - Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x) * 1f;
						if (p2_point >= -0.7f && p2_point <= 0.6f) {
							p2_Shoulder.transform.eulerAngles = new Vector3 (0, 0, p2_point * Mathf.Rad2Deg);
							if (timer > 0) {
								p2_Misfire = true;
							} else if (!p2_Misfire && p2_ReloadTimer <= 0) {
								p2_ReloadTimer = p2_ReloadTimerReset;
								shot.Play ();
								GameObject instBullet = Instantiate (p2_Bullet, p2_Spawner.transform.position, p2_Shoulder.transform.rotation) as GameObject;
								instBullet.transform.SetParent (GameObject.Find ("Objects").transform);
								instBullet.GetComponent<Rigidbody2D> ().isKinematic = false;
								instBullet.GetComponent<Rigidbody2D> ().velocity = instBullet.transform.TransformDirection (Vector3.left * bulletVelocity);
								GameObject instShell = Instantiate (p2_Shell, p2_Chamber.transform.position, p2_Chamber.transform.rotation) as GameObject;
								instShell.transform.SetParent (GameObject.Find ("Objects").transform);
								instShell.GetComponent<Rigidbody2D> ().isKinematic = false;
								instShell.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (Random.Range (-1f, 1f), Random.Range (3f, 6f), 0), ForceMode2D.Impulse); 
								instShell.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-0.6f, 0.6f), ForceMode2D.Impulse);
								p2_Muzzle.GetComponent<Animator> ().Play ("Muzzle");
							}

							if (p2_Misfire == true) {
								misfire.Play ();
							}
						}
					}else if (Input.touchCount > 1 && EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (1).fingerId) == false && Input.GetTouch (1).phase == TouchPhase.Began) { // if there are at least 2 touches and the second one just began not over the UI
						if (Camera.main.ScreenToWorldPoint (Input.GetTouch (1).position).x < Camera.main.transform.position.x) {
							p2_ShotMade = true;
							p2UsesTouch2 = true;
							p2_point = Mathf.Atan2 (p2_Shoulder.transform.position.y - Camera.main.ScreenToWorldPoint (Input.GetTouch (1).position).y, p2_Shoulder.transform.position.x - Camera.main.ScreenToWorldPoint (Input.GetTouch (1).position).x) * 1f;
							if (p2_point >= -0.7f && p2_point <= 0.6f) {
								p2_Shoulder.transform.eulerAngles = new Vector3 (0, 0, p2_point * Mathf.Rad2Deg);
								if (timer > 0) {
									p2_Misfire = true;
								} else if (!p2_Misfire && p2_ReloadTimer <= 0) {
									p2_ReloadTimer = p2_ReloadTimerReset;
									shot.Play ();
									GameObject instBullet = Instantiate (p2_Bullet, p2_Spawner.transform.position, p2_Shoulder.transform.rotation) as GameObject;
									instBullet.transform.SetParent (GameObject.Find ("Objects").transform);
									instBullet.GetComponent<Rigidbody2D> ().isKinematic = false;
									instBullet.GetComponent<Rigidbody2D> ().velocity = instBullet.transform.TransformDirection (Vector3.left * bulletVelocity);
									GameObject instShell = Instantiate (p2_Shell, p2_Chamber.transform.position, p2_Chamber.transform.rotation) as GameObject;
									instShell.transform.SetParent (GameObject.Find ("Objects").transform);
									instShell.GetComponent<Rigidbody2D> ().isKinematic = false;
									instShell.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (Random.Range (-1f, 1f), Random.Range (3f, 6f), 0), ForceMode2D.Impulse); 
									instShell.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (-0.6f, 0.6f), ForceMode2D.Impulse);
									p2_Muzzle.GetComponent<Animator> ().Play ("Muzzle");
								}

								if (p2_Misfire == true) {
									misfire.Play ();
								}
							}
						}
					}
				}
			}
		}

		// When the finger that made this player's last attempt ends or is cancelled, the player is
		// re-armed for a new touch.
		if (p1UsesTouch1 == true) {
			if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
				p1UsesTouch1 = false;
				p1_ShotMade = false;
			}
		}
		if (p1UsesTouch2 == true && Input.touchCount > 1) {
			if (Input.GetTouch (1).phase == TouchPhase.Ended || Input.GetTouch (1).phase == TouchPhase.Canceled) {
				p1UsesTouch2 = false;
				p1_ShotMade = false;
			}
		}
		if (p2UsesTouch1 == true) {
			if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
				p2UsesTouch1 = false;
				p2_ShotMade = false;
			}
		}
		if (p2UsesTouch2 == true && Input.touchCount > 1) {
			if (Input.GetTouch (1).phase == TouchPhase.Ended || Input.GetTouch (1).phase == TouchPhase.Canceled) {
				p2UsesTouch2 = false;
				p2_ShotMade = false;
			}
		}
		// On mobile, whenever no finger is down, all six per-touch flags are reset, so the next
		// touch on either side can start an attempt.
		if (Input.touchCount == 0 && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)) {
			p1_ShotMade = false;
			p1UsesTouch1 = false;
			p1UsesTouch2 = false;
			p2_ShotMade = false;
			p2UsesTouch1 = false;
			p2UsesTouch2 = false;
		}
	}

	/// <summary>
	/// Marks Player 1 dead, which stops that player's input and starts the new-duel countdown. It
	/// also makes every Rigidbody2D on p1 and its active children dynamic, so the body falls under
	/// physics.
	/// </summary>
	public void p1_Ragdoll(){
		p1_Dead = true;
		Rigidbody2D[] p1Child = p1.GetComponentsInChildren <Rigidbody2D> ();
		for(int i = 0; i < p1Child.Length; i++ ){
			p1Child[i].GetComponent<Rigidbody2D>().isKinematic = false;
		
		}
	}

	/// <summary>
	/// Mirror of p1_Ragdoll for Player 2.
	/// </summary>
	public void p2_Ragdoll(){
		p2_Dead = true;
		Rigidbody2D[] p2Child = p2.GetComponentsInChildren <Rigidbody2D> ();
		for(int i = 0; i < p2Child.Length; i++ ){
			p2Child[i].GetComponent<Rigidbody2D>().isKinematic = false;

		}
	}

	/// <summary>
	/// Plays the click, stores "False" under the tutorial key and requests level 3 from the loading
	/// screen.
	/// </summary>
	public void Quit(){
		click.Play ();
		PlayerPrefs.SetString ("VersusTutorialShown", "False");
		GameObject.Find ("LoadingScreen").SendMessage ("LoadLevel", 3); 

	}
}
