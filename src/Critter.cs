/*
 * Base behavior for a small creature. Each frame it either walks straight left or right, or glides
 * toward a random point inside the object named CritterBounds and picks a new point on arrival.
 * The animator flag and sprite flip follow horizontal velocity, and the critter destroys itself
 * once no camera renders it. Subclasses can override Awake, Update, the trigger hooks and the
 * point picker.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Critter : MonoBehaviour
{
    [SerializeField] protected AudioClip death_sound;
    [SerializeField] protected ObscuredFloat moving_speed = 5.0f;
    [SerializeField] protected ObscuredBool is_movable = true;
    [SerializeField] protected ObscuredBool does_move_randomly = true;
    [SerializeField] protected ObscuredFloat smooth_time = 0.5f;
    [SerializeField] protected ObscuredBool blood_on_death = true;
    [SerializeField] private SpriteRenderer sprite_renderer;
    [SerializeField] protected ObscuredBool is_randomly_sized = false;

    /// <summary>
    /// Speed before random resizing, so the resized speed is computed from the configured value.
    /// </summary>
    protected ObscuredFloat max_moving_speed;

    protected enum MovingDirection { Left, Right };
    [SerializeField] protected MovingDirection direction;

    protected Vector2 velocity = Vector2.zero;
    protected ObscuredVector2 chosen_position;

    [SerializeField] protected GameObject blood_prefab;
    protected GameObject bounds_game_object;
    protected Bounds bounds;

    /// <summary>
    /// Initialization
    /// </summary>
    protected virtual void Awake()
    {
        // Bounds are looked up only in random mode, so CritterBounds must exist only then.
        if(does_move_randomly)
        {
            bounds_game_object = GameObject.Find("CritterBounds");
            bounds = bounds_game_object.GetComponent<SpriteRenderer>().bounds;

            chosen_position = getRandomPointInBounds();
        }

        max_moving_speed = moving_speed;

        if (is_randomly_sized)
        {
            // Picks a uniform scale between half and all of the current x scale, and speed is then
            // divided by it: with speed 5, a result of 0.5 gives 10 and a result of 1.5 gives
            // about 3.33.
            float random_size = Random.Range(transform.localScale.x / 2, transform.localScale.x);
            transform.localScale = new Vector2(random_size, random_size);

            ObscuredFloat new_speed = max_moving_speed / transform.localScale.x;
            moving_speed = new_speed;
        }
    }

    /// <summary>
    /// Update loop
    /// </summary>
    protected virtual void Update()
    {
        // Attributes
        transform.Find("Animation").GetComponent<Animator>().SetBool("moveable", is_movable);

        if (is_movable)
        {
            // Simple going to right or left autopilot
            if (!does_move_randomly)
            {
                if (direction == MovingDirection.Right)
                {
                    transform.position += Vector3.right * moving_speed * Time.deltaTime;
                    transform.Find("Animation").GetComponent<SpriteRenderer>().flipX = false;
                }

                else
                {
                    transform.position += Vector3.left * moving_speed * Time.deltaTime;
                    transform.Find("Animation").GetComponent<SpriteRenderer>().flipX = true;
                }
            }

            // More advanced auto-pilot
            else
            {
                // Unity's Vector3 inequality uses a small tolerance, so SmoothDamp's slow final
                // approach still counts as arrival and a new target is chosen.
                if (transform.position != new Vector3(chosen_position.x, chosen_position.y))
                {
                    transform.position = Vector2.SmoothDamp(transform.position, chosen_position, ref velocity, smooth_time, moving_speed, Time.deltaTime);
                }

                else
                {
                    chosen_position = getRandomPointInBounds();
                }

                // The 0.25 dead zone keeps the animator idle and the flip unchanged while the
                // critter is nearly still, overriding the flag set at the top of Update.
                if (velocity.x > 0.25f)
                {
                    transform.Find("Animation").GetComponent<Animator>().SetBool("moveable", true);
                    transform.Find("Animation").GetComponent<SpriteRenderer>().flipX = false;
                }

                else if (velocity.x < -0.25f)
                {
                    transform.Find("Animation").GetComponent<Animator>().SetBool("moveable", true);
                    transform.Find("Animation").GetComponent<SpriteRenderer>().flipX = true;
                }

                else
                {
                    transform.Find("Animation").GetComponent<Animator>().SetBool("moveable", false);
                }
            }
        }
    }

    /// <summary>
    /// Fires when no camera, including the editor scene view, renders the sprite.
    /// </summary>
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Left empty so subclasses can react to triggers.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collider_2d)
    {

    }

    protected virtual void OnTriggerStay2D(Collider2D collider_2d)
    {

    }

    protected virtual void OnTriggerExit2D(Collider2D collider_2d)
    {

    }

    // Randomly moving position inside of bounds
    protected virtual ObscuredVector2 getRandomPointInBounds()
    {
        // Bounds are re-read on each call, so moving or resizing the bounds object takes effect.
        // The range is centered on that object's position, not on the bounds center.
        bounds = bounds_game_object.GetComponent<SpriteRenderer>().bounds;

        ObscuredFloat x = Random.Range(bounds_game_object.transform.position.x - bounds.extents.x, bounds_game_object.transform.position.x + bounds.extents.x);
        ObscuredFloat y = Random.Range(bounds_game_object.transform.position.y - bounds.extents.y, bounds_game_object.transform.position.y + bounds.extents.y);

        return new Vector2(x, y);
    }
}
