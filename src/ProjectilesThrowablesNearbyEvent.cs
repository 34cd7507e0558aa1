/*
 * Triggers slow motion when projectiles from two weapons come close to each other on screen. It
 * caches the Weapon components found in the scene and keeps re-scanning while fewer than two
 * exist. On each physics step it compares every active projectile of the first cached weapon with
 * every active projectile of the second. For each pair that is active, visible and within the set
 * distance, it asks TimeManager to change the time scale. Only the first two weapons found are
 * ever compared.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ProjectilesThrowablesNearbyEvent : MonoBehaviour {
    Weapon[] active_weapons_in_scene;
    [SerializeField]
    ObscuredFloat projectiles_distance_to_start_slow_motion = (1.5f);

    ////////////////////////////////////////////////////////////////////////////////
    // INITIALIZATION //////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start() {
        active_weapons_in_scene = FindObjectsOfType<Weapon>();
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Update is called once per frame
    void Update() {
        // Re-scanning each frame until two weapons exist picks up weapons created after Start.
        if (active_weapons_in_scene.Length < 2) {
            active_weapons_in_scene = FindObjectsOfType<Weapon>();
        }
    }

    void FixedUpdate() {
        if (TimeManager.instance != null && active_weapons_in_scene.Length >= 2) {
            foreach (GameObject projectile in active_weapons_in_scene[0].active_projectiles) {
                foreach (GameObject projectile2 in active_weapons_in_scene[1].active_projectiles) {
                    // Skips the case where the same object appears in both lists.
                    if (projectile != projectile2) {
                        ObscuredFloat distance = Vector2.Distance(projectile.GetComponent<Rigidbody2D>().position, projectile2.GetComponent<Rigidbody2D>().position);
                        if (projectile.activeSelf && projectile2.activeSelf && projectile.GetComponent<Renderer>().isVisible && projectile2.GetComponent<Renderer>().isVisible) {
                            // Distance is measured between the two Rigidbody2D positions. With the
                            // default of 1.5, a pair 1.2 units apart triggers the call and a pair
                            // 2 units apart does not. The call repeats on every physics step while
                            // such a pair stays close.
                            if (distance <= projectiles_distance_to_start_slow_motion) {
                                TimeManager.instance.ChangeTimeScale(0.03f, 2, 5000, 2, this + " bullets nearby each other slow motion event");
                            }
                        }
                    }
                }
            }
        }
    }
}
