/*
 * Cycles the main camera through a list of rotations, easing toward the current one for
 * rotation_timer_reset seconds before advancing, and wrapping to the first after the last. At
 * Start it also picks a random point inside a sprite's bounds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class StartScreenCamera : MonoBehaviour
{
    //Bounds
    [SerializeField]
    protected GameObject bounds_game_object;
    protected new Bounds bounds;

    //Move
    protected ObscuredFloat max_moving_speed;

    //Smooth Pan
    [SerializeField]
    protected ObscuredFloat smooth_time = 0.5f;
    [SerializeField]
    protected ObscuredFloat moving_speed = 5f;
    protected Vector3 velocity;
    protected ObscuredVector3 chosen_position;

    //Rotation
    [SerializeField]
    protected List<Quaternion> rotations;
    [SerializeField]
    protected ObscuredFloat rotation_speed;
    [SerializeField]
    protected ObscuredFloat rotation_timer_reset;
    protected List<Quaternion>.Enumerator rotations_enumerator;
    protected ObscuredFloat rotation_timer;

    private void Awake()
    {
        SuperLogger.Log("StartScreenCamera Awake");
        // The enumerator is not positioned yet; because rotation_timer starts at 0, the first
        // Update takes the else branch and MoveNext lands it on the first rotation.
        rotations_enumerator = rotations.GetEnumerator();
    }

    private void Start()
    {
        SuperLogger.Log("StartScreenCamera Start");
        chosen_position = getRandomPointInBounds();
    }

    private void Update()
    {
        rotation_timer -= Time.deltaTime;
        if (rotation_timer > 0f)
        {
            // Lerping by deltaTime times rotation_speed covers a fixed share of the remaining
            // angle each frame, e.g. 0.02 s × 5 = 10%, so the turn slows near its target.
            Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, rotations_enumerator.Current, Time.deltaTime * rotation_speed);
        }
        else
        {
            rotation_timer = rotation_timer_reset;
            // Quaternion == is approximate, so an earlier entry equal to the last one also
            // restarts the cycle; an empty list throws on index -1.
            if (rotations[rotations.Count - 1] == rotations_enumerator.Current)
            {
                rotations_enumerator.Dispose();
                rotations_enumerator = rotations.GetEnumerator();
                rotations_enumerator.MoveNext();
            }
            else
            {
                rotations_enumerator.MoveNext();
            }
        }
    }

    protected virtual ObscuredVector3 getRandomPointInBounds()
    {
        bounds = bounds_game_object.GetComponent<SpriteRenderer>().bounds;
        // The range is centred on the object's transform position using the sprite's half-size,
        // e.g. position (0, 0) and extents (4, 2) give x in [-4, 4] and y in [-2, 2].
        ObscuredFloat x = Random.Range(bounds_game_object.transform.position.x - bounds.extents.x, bounds_game_object.transform.position.x + bounds.extents.x);
        ObscuredFloat y = Random.Range(bounds_game_object.transform.position.y - bounds.extents.y, bounds_game_object.transform.position.y + bounds.extents.y);
        ObscuredFloat z = -10f;
        return new Vector3(x, y, z); 
    }
}
