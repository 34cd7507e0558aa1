/*
 * Launches breakable junk from a spawner for the junk shooting mode and scores what projectiles
 * break. Start fills the prefab lists from the owned breakables and goes back to the main menu
 * when none qualify as small junk. Each frame a countdown runs. When it expires, a random small
 * prefab is spawned at a randomly raised or lowered height and given a launch vector whose range
 * depends on that height. Break and health-change events from each piece feed the token rewards,
 * the broken count and the multiplier held by the current JunkShootingGameMode.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class JunkLauncher : MonoBehaviour {	
	protected const float CHANCE_OF_LARGE_JUNK = 0f; // DISABLED

	protected JunkShootingGameMode junk_shooting_game_mode_script;

	/// <summary>
	/// Whole-unit offset from original_position.y, chosen by repositionSpawner and read by
	/// getLaunchVector to pick the launch ranges.
	/// </summary>
	protected ObscuredInt y_value_change;
	protected ObscuredVector3 original_position;
	protected ObscuredFloat timer;

	/// <summary>
	/// A name on this list makes the piece big whatever its prefab's is_big flag says, unless the
	/// name is also banned.
	/// </summary>
	protected List<ObscuredString> list_of_big_breakable_names = new List<ObscuredString>();
	/// <summary>
	/// Owned breakables with these names are left out of both prefab lists.
	/// </summary>
	protected List<ObscuredString> banned_breakables = new List<ObscuredString>();

	protected List<GameObject> breakables_prefabs = new List<GameObject>();
	protected List<GameObject> big_breakable_prefabs = new List<GameObject>();

	protected ObscuredFloat launch_force = 20f;
	protected ObscuredInt max_y_reposition = 4;
	protected ObscuredFloat timer_max = 2.5f;
	protected ObscuredFloat timer_min = 0.5f;

	// Use this for initialization
	void Start () {
		fillPrefabLists();
		junk_shooting_game_mode_script = GameManager.game_mode as JunkShootingGameMode;

		// launchSmallJunk picks by index from breakables_prefabs, and indexing an empty list would
		// throw, so the mode is reset and the main menu loaded instead.
		if (breakables_prefabs.Count < 1) {
			GameManager.changeGameModeType(GameMode.GameModeType.None);
			ALTARIOSceneManager.LoadScene("NewMainMenu");
		}

		original_position = transform.position;
		// The first launch waits the full timer_max of 2.5 s; later waits are drawn between
		// timer_min and timer_max.
		timer = timer_max;
	}
	
	// Update is called once per frame
	void Update () {
		timerUpdate();
	}

	void timerUpdate() {
		// Counts down by frame time. The launch happens on the first frame the timer is at or
		// below zero, and any leftover negative time is dropped when the timer is redrawn.
		if (timer > 0) {
			timer = timer - Time.deltaTime;
		} else {
			// Time to Launch
			timer = UnityEngine.Random.Range(timer_min, timer_max);
			launchSmallJunk();
		}
	}

	void repositionSpawner() {
		// The integer Range excludes its max, so with max_y_reposition at 4 the offset is one of
		// -2, -1, 0, 1, 2 or 3.
		y_value_change = UnityEngine.Random.Range(-2, max_y_reposition);
		ObscuredVector3 new_position = new Vector3(original_position.x, original_position.y + (int)y_value_change, original_position.z);
		transform.position = new_position;
	}

	void launchJunk() {
		repositionSpawner();

		ObscuredFloat large_junk_value = UnityEngine.Random.Range(0f, 1f);
		if (large_junk_value < CHANCE_OF_LARGE_JUNK && big_breakable_prefabs.Count > 0) {
			launchBigJunk();
		} else {
			launchSmallJunk();
		}


	}

	void launchSmallJunk() {
		repositionSpawner();

		ObscuredInt rand_index = UnityEngine.Random.Range(0, breakables_prefabs.Count);
		GameObject breakable = Instantiate(breakables_prefabs[rand_index], transform.position, transform.rotation) as GameObject;

		breakable.GetComponent<Breakable>().onBreakableBroken += onBreakableBroken;
		breakable.GetComponent<Breakable>().onBreakableHealthStateChange += onBreakableHealthStateChange;

		// Every Rigidbody2D under the piece has its gravity divided by three, so multi-part junk
		// falls at a third of its prefab gravity.
		foreach (Rigidbody2D rb2d in breakable.GetComponentsInChildren<Rigidbody2D>()) {
			rb2d.gravityScale /= 3;
		}

		// The vector depends on y_value_change, so it must be taken after repositionSpawner has
		// run above.
		ObscuredVector2 random_launch_vector = getLaunchVector();
		breakable.AddComponent<JunkShootingBreakable>();
		breakable.GetComponent<JunkShootingBreakable>().launchBreakable(random_launch_vector);
	}

	void onBreakableBroken(Breakable.BreakableBreak the_breakable_break) {
		// Only breaks caused by an object tagged Projectile pay out, and a null damaging object
		// skips this. The reward is 4 times the multiplier: 4 at a multiplier of 1 and 16 at the
		// cap of 4. It is spawned at the break point and added to the run total.
		if ( the_breakable_break.damaging_object != null && the_breakable_break.damaging_object.tag == "Projectile") {
			DeulTokenManager.spawnDeulToken(4 * junk_shooting_game_mode_script.score_multiplier, the_breakable_break.location_of_break, new ObscuredVector2(3f, 4f), new ObscuredVector2(-3f, 2f));
			junk_shooting_game_mode_script.increaseObjectsBroken();

			GameManager.game_mode.total_deul_tokens_earned_this_run += 4 * junk_shooting_game_mode_script.score_multiplier;
		}
	}

	void onBreakableHealthStateChange(Breakable the_breakable) {
		// Unsubscribing first means the lethal damage below cannot call this handler again for the
		// same piece. The first health change therefore destroys the piece outright and raises the
		// multiplier by one.
		the_breakable.onBreakableHealthStateChange -= onBreakableHealthStateChange;
		the_breakable.takeDamage(100000, new GameObject());

		junk_shooting_game_mode_script.increaseMultiplier();
	}

	void launchBigJunk() {
		ObscuredInt rand_index = UnityEngine.Random.Range(0, big_breakable_prefabs.Count);
		GameObject breakable = Instantiate(big_breakable_prefabs[rand_index], transform.position, transform.rotation) as GameObject;

		ObscuredVector2 random_launch_vector = getLaunchVector();
		breakable.AddComponent<JunkShootingBreakable>();
		breakable.GetComponent<JunkShootingBreakable>().launchBreakable(random_launch_vector);
	}

	ObscuredVector2 getLaunchVector() {
		ObscuredVector2 return_vector;

		ObscuredFloat distance_from_character;
		ObscuredFloat width_distance;

		// Low spawn offsets get a short, upward-leaning range, and high ones a wider range that
		// can point downward. The default covers any offset outside -2 to 3.
		switch ((int)y_value_change) {
		case -2: 
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-3f, -2f);
			distance_from_character = UnityEngine.Random.Range(0f, 1.6f);
			break;
		case -1:
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-5f, -4f);
			distance_from_character = UnityEngine.Random.Range(0f, 1.4f);
			break;
		case 0:
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-5f, -4f);
			distance_from_character = UnityEngine.Random.Range(-0.5f, 1.2f);
			break;
		case 1:
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-6f, -5f);
			distance_from_character = UnityEngine.Random.Range(-1.2f, 1f);
			break;
		case 2:
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-6f, -5f);
			distance_from_character = UnityEngine.Random.Range(-1.4f, 0.8f);
			break;
		case 3:
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-6f, -5f);
			distance_from_character = UnityEngine.Random.Range(-1.8f, 0.62f);
			break;
		default:
			launch_force = UnityEngine.Random.Range(10f, 15f);
			width_distance = UnityEngine.Random.Range(-6f, -5f);
			distance_from_character = UnityEngine.Random.Range(-1.8f, 0.5f);
			break;
		}
		return_vector = new Vector2(width_distance, distance_from_character);

		// Only the direction of the drawn pair is kept, and its length becomes the force. Example:
		// (-4.5, 0.6) normalizes to about (-0.991, 0.132), and at a force of 12 gives about
		// (-11.9, 1.59).
		ObscuredVector2 final_vector = (((Vector2)return_vector).normalized * (float)launch_force);

		return final_vector;
	}

	void fillPrefabLists() {

		list_of_big_breakable_names.Add("Computer");
		list_of_big_breakable_names.Add("Old TV");
		list_of_big_breakable_names.Add("Toilet");
		list_of_big_breakable_names.Add("Wood Crate");
		list_of_big_breakable_names.Add("Metal Crate");
		list_of_big_breakable_names.Add("Street Barrier");
		list_of_big_breakable_names.Add("Tower Viewer");

		banned_breakables.Add("Pile Of Leaves");
		banned_breakables.Add("British Phone Booth");
		banned_breakables.Add("Phone Booth");
		banned_breakables.Add("Anubis Statue");
		banned_breakables.Add("Newspaper Dispenser");
		banned_breakables.Add("Ornamental Lamp");
		banned_breakables.Add("Bank Pylon");

		// Search for all owned breakables
		foreach(KeyValuePair<ObscuredString, BreakableInventory.OwnedBreakable> owned_breakable in BreakableInventory.owned_breakables)
		{
			// Prefabs are looked up by clean_name under Resources/Breakables, while the ban and
			// big-name checks compare the plain name.
			GameObject new_breakable_prefab = Resources.Load<GameObject>("Breakables/Breakable" + (string)owned_breakable.Value.clean_name);

			ObscuredBool found_in_ban_list = false;
			foreach (ObscuredString breakable_name in banned_breakables) {
				if (breakable_name == owned_breakable.Value.name) {
					found_in_ban_list = true;
				}
			}

			if (!found_in_ban_list) {
				// A piece is big if its name is on the big list or its Breakable component has
				// is_big set. Every other piece that isn't banned becomes small junk.
				if (list_of_big_breakable_names.Contains(owned_breakable.Value.name) || (new_breakable_prefab.GetComponent<Breakable>() && new_breakable_prefab.GetComponent<Breakable>().is_big)) {
					big_breakable_prefabs.Add(new_breakable_prefab);
				} else {
					breakables_prefabs.Add(new_breakable_prefab);
				}
			}
			
		}
	}
}
