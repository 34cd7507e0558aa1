/*
 * Moves an object sideways at a constant rate and, on a repeating countdown, lets it fire one
 * volley at a character it overlaps. Update drives both the movement and the countdown. When the
 * countdown runs out, Update restarts it, clears the volley flag and plays the attached clip.
 * OnTriggerStay2D reads the same countdown and flag, so a volley can fire only between the Update
 * that takes the countdown to zero or below and the next Update that resets it. A volley spawns a
 * projectile at a random subset of the character's bones.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GangsterCar : MonoBehaviour {
    [SerializeField]
    ObscuredFloat speed;
    [SerializeField]
    ObscuredFloat hit_chance;
    [SerializeField]
    ObscuredFloat timer;
    ObscuredFloat time;
    bool volley_fired;
    [SerializeField]
    GameObject projectile;
    AudioSource audio_source;
    AudioClip audio_clip;

    ////////////////////////////////////////////////////////////////////////////////
    // INITIALIZATION //////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start() {
        audio_source = GetComponent<AudioSource>();
        audio_clip = audio_source.clip;
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Update is called once per frame
    void Update() {
        // speed is world units per second along x, and multiplying by deltaTime keeps it
        // independent of frame rate: speed 2 with 0.02 s frames moves 0.04 units per frame.
        transform.position += new Vector3(speed, 0, 0) * Time.deltaTime;
        if (time > 0) {
            time -= Time.deltaTime;
        }
        else {
            // This reset runs in the first Update that finds the countdown at or below zero, which
            // closes the firing window that OnTriggerStay2D checks.
            time = timer;
            // Clearing the flag re-arms the volley for the next time the countdown runs out.
            volley_fired = false;
            audio_source.PlayOneShot(audio_clip);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // COLLISION EVENTS ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    private void OnTriggerStay2D(Collider2D collision) {
        // All four must hold: the countdown has expired, no volley has fired this cycle, the
        // collider has an AI_SurvivalGameMode in a parent, and it is on the "Character" layer.
        if (time <= 0 && !volley_fired && collision.GetComponentInParent<AI_SurvivalGameMode>() != null && collision.gameObject.layer == LayerMask.NameToLayer("Character")) {
            // Set before spawning, so further trigger callbacks in the same cycle do nothing.
            volley_fired = true;
            foreach (Rigidbody2D bone in collision.GetComponentInParent<BaseCharacter>().bones) {
                // Random.value lies between 0 and 1, so hit_chance acts as a per-bone probability:
                // 0.25 gives each bone about a one-in-four chance of receiving a projectile.
                if (Random.value < hit_chance) {
                    Instantiate(projectile, bone.transform.position, Quaternion.identity);
                }
            }
        }
    }
}
