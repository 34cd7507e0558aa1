/*
 * Spawns a car that either drives sideways at a fixed speed with its music playing or sits parked
 * at a random x. LateUpdate then wraps it between x = -200 and 200, so a moving car loops across
 * the scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class Ferrari : MonoBehaviour
{
    private Rigidbody2D body;
    [SerializeField]
    private AudioClip ferrari_music;
    private ObscuredVector2 fixed_frame_velocity;
    [SerializeField]
    private ObscuredFloat start_velocity = 150f;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        // Random.Range(0, 2) on ints yields 0 or 1, so the factor is -1 or 1 and the sprite faces
        // either way with equal odds.
        transform.localScale = new Vector3(transform.localScale.x * (UnityEngine.Random.Range(0, 2) * 2 - 1), transform.localScale.y, transform.localScale.z);
        //Moving
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            // Direction follows the facing chosen above: a positive x scale drives left, and a
            // flipped one drives right.
            if (transform.localScale.x > 0)
            {
                body.velocity = new Vector2(-start_velocity, 0f);
            }
            else
            {
                body.velocity = new Vector2(start_velocity, 0f);
            }

            AudioManager.instance.playSoundAfterPreviousOnePlayed(gameObject, ferrari_music, true, true);
        }
        //Parked at a random position
        else
        {
            ObscuredFloat off_screen_x_position = 0f;
            //Spawn to left
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                // Float Random.Range includes both ends, so x = 15 can come from either branch.
                off_screen_x_position = UnityEngine.Random.Range(-80f, 15f);
            }
            //Spawn to right
            else
            {
                off_screen_x_position = UnityEngine.Random.Range(15f, 80f);
            }
            transform.position = new Vector3(off_screen_x_position, transform.position.y, transform.position.z);
        }
    }

    private void LateUpdate()
    {
        if (transform.position.x < -200f)
        {
            // Assigning a Vector2 to a position sets z to 0.
            transform.position = new Vector2(200f, transform.position.y);
        }
        else if (transform.position.x > 200f)
        {
            transform.position = new Vector2(-200f, transform.position.y);
        }
    }
}
