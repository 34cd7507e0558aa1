/*
 * Drives a body with a constant force along a direction chosen from the scene name, and at random
 * intervals pushes it upward at an offset point.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TruckMotor : MonoBehaviour
{
    public float speed = 150f;
    public float jump_force = 1000f;
    public float rocks_on_the_road_max_frequency;
    private float rocks_on_the_road_frequency;
    
    public Vector2 direction;

    private void Awake()
    {
        // The interval is uniform in [0, rocks_on_the_road_max_frequency] seconds; a maximum of 0
        // gives a push on every physics step.
        rocks_on_the_road_frequency = UnityEngine.Random.Range(0f, rocks_on_the_road_max_frequency);
        if (SceneManager.GetActiveScene().name == "TruckNight")
        {
            direction = Vector2.left;
        }
        else
        {
            direction = Vector2.right;
        }
        // Starts the body at 50 units per second before the force adds speed.
        GetComponent<Rigidbody2D>().velocity = direction * 50f;
    }

    private void FixedUpdate()
    {
        rocks_on_the_road_frequency -= Time.fixedDeltaTime;
        GetComponent<Rigidbody2D>().AddForce(direction * speed);
        if(rocks_on_the_road_frequency <= 0f)
        {
            // The point sits 7.4 right of and 2.5 below the transform in world space, not mirrored
            // with direction, so the push also turns the body.
            GetComponent<Rigidbody2D>().AddForceAtPosition(Vector2.up * jump_force, new Vector2(transform.position.x + 7.4f, transform.position.y - 2.5f));
            rocks_on_the_road_frequency = UnityEngine.Random.Range(0f, rocks_on_the_road_max_frequency);
        }
    }
}
