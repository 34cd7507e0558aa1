/*
 * Attaches itself to the main camera and walks one randomly chosen silhouette across the view at a
 * time. getSilhouetteReady picks a direction and a silhouette, places it at the edge of the side
 * it walks away from, and activates it. Update moves the chosen silhouette a fixed step each frame
 * and makes a new choice whenever the timer runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SilhouetteMoving : MonoBehaviour {
    [SerializeField]
    List<Transform> silhouettes = new List<Transform>();
    GameObject chosen_silhouette;
    public ObscuredFloat silhouettes_walking_speed = (0.15f);
    public ObscuredFloat timer = (3.5f);
    ObscuredFloat time;
    ObscuredFloat sign;

    ////////////////////////////////////////////////////////////////////////////////
    // INITIALIZATION //////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start() {
        transform.SetParent(Camera.main.transform);
        // A z of 1 places it one unit in front of the camera along the camera's forward axis.
        transform.localPosition = new Vector3(0, 0, 1);
        getSilhouetteReady();
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Update is called once per frame
    void Update() {
        // When timeScale is 0, this falls through to the reset branch, which makes a new choice
        // every frame.
        if (time > 0 && Time.timeScale > 0) {
            time -= Time.deltaTime;
        }
        else {
            time = timer;
            getSilhouetteReady();
        }
        // sign is either 1 or −1. Positive walks right with a positive x scale; negative flips the
        // sprite and walks left.
        if (sign >= 0) {
            if (chosen_silhouette.transform.localScale.x < 0) {
                chosen_silhouette.transform.localScale = new Vector2(chosen_silhouette.transform.localScale.x * -1, chosen_silhouette.transform.localScale.y);
            }
            // The step is applied per frame, not scaled by deltaTime, so 0.15 units at 60 fps is 9
            // units per second.
            chosen_silhouette.transform.localPosition += new Vector3(silhouettes_walking_speed, 0);
        }
        else {
            if (chosen_silhouette.transform.localScale.x > 0) {
                chosen_silhouette.transform.localScale = new Vector2(chosen_silhouette.transform.localScale.x * -1, chosen_silhouette.transform.localScale.y);
            }
            chosen_silhouette.transform.localPosition -= new Vector3(silhouettes_walking_speed, 0);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // CUSTOM FUNCTIONS ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    void getSilhouetteReady() {
        // Mathf.Sign returns 1 for zero and positive values and −1 otherwise, so the direction is
        // a coin flip.
        sign = Mathf.Sign(Random.Range(-1f, 1f));
        chosen_silhouette = silhouettes[Random.Range(0, silhouettes.Count)].gameObject;
        // Starts on the side opposite its walk: sign 1 starts at x = −14 and walks right, and −1
        // starts at x = 14 and walks left. y is fixed at −5 in the parent's local space.
        chosen_silhouette.transform.localPosition = new Vector2(-14 * sign, -5);
        chosen_silhouette.SetActive(true);
    }
}
