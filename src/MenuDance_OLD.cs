/*
 * Animates a menu character each frame while the registration canvas is hidden: it pushes the
 * head's Rigidbody2D toward the carrot, can sweep the carrot back and forth, and lets the mouse
 * drag the head. dance_timer counts down and restarts from dance_timer_reset. The push happens
 * only in the last Repeats seconds of each cycle and only while the head is below the height Posi.
 * For accounts of type Cheater, the hair is hidden, the head turns black and nothing else runs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MenuDance_OLD : MonoBehaviour
{
    public GameObject registration_canvas;
    public GameObject hair;
    public GameObject head;
    public GameObject carrot;

    public ObscuredFloat dance_timer;
    public ObscuredFloat Posi;
    public ObscuredFloat Repeats;
    public ObscuredFloat dance_timer_reset;
    public ObscuredFloat minimum_vertical_force;
    public ObscuredFloat maximum_vertical_force;

    public ObscuredBool follow;
    public ObscuredBool MoveLeft;
    public ObscuredBool MoveRight;
    public ObscuredBool Grab;

    private Color original_hair_color;
    private Color original_head_color;

    private void Start()
    {
        hair = GameObject.Find("Hair");
        head = GameObject.Find("Head");
        carrot = GameObject.Find("Carrot");
        // These colours are captured once and reapplied every frame while the canvas is hidden,
        // which undoes the Cheater tinting if the account type changes.
        original_hair_color = hair.GetComponent<SpriteRenderer>().color;
        original_head_color = head.GetComponent<SpriteRenderer>().color;
    }

    void Update()
    {
        if (Account.account_type == "Cheater")
        {
            hair.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            head.GetComponent<SpriteRenderer>().color = Color.black;
        }
        else
        {
            if (!registration_canvas.activeSelf)
            {
                hair.GetComponent<SpriteRenderer>().color = original_hair_color;
                head.GetComponent<SpriteRenderer>().color = original_head_color;

                dance_timer -= Time.deltaTime;

                // Example: with dance_timer_reset 3 and Repeats 1, the timer runs from 3 down to
                // 0, and pushes happen only while it is in (0,1].
                if (dance_timer > 0 && dance_timer <= Repeats)
                {
                    if (head.transform.position.y < Posi)
                    {
                        // The horizontal push grows with the head's distance from the carrot, and
                        // the vertical push is random between the two force limits. Both are
                        // scaled by 60 * deltaTime, so the gain per second stays about the same at
                        // any frame rate.
                        head.GetComponent<Rigidbody2D>().velocity += (new Vector2(carrot.transform.position.x - head.transform.position.x, Random.Range(minimum_vertical_force, maximum_vertical_force)) * 60 * Time.deltaTime);
                    }
                }

                if (dance_timer <= 0)
                {
                    dance_timer = dance_timer_reset;
                }

                if (follow)
                {
                    // The direction flips only past x = -5 or 5; if both flags start false and the
                    // carrot lies between those limits, it never moves.
                    if (carrot.transform.position.x <= -5)
                    {
                        MoveRight = true; 
                        MoveLeft = false;
                    }
                    else if (carrot.transform.position.x >= 5)
                    {
                        MoveRight = false;
                        MoveLeft = true;
                    }

                    if (MoveRight)
                    {
                        carrot.transform.position += new Vector3((0.5f) * Time.deltaTime, 0, 0);
                    }
                    else if (MoveLeft)
                    {
                        carrot.transform.position -= new Vector3((0.5f) * Time.deltaTime, 0, 0);
                    }
                }

                // A grab starts with a press within 1 unit of the head and lasts until the button
                // is released, even if the cursor moves away.
                if (Vector2.Distance(head.transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < 1 && Input.GetMouseButton(0))
                {
                    Grab = true;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    Grab = false;
                }
                if (Grab)
                {
                    // With the timer at zero, the next frame it drops below zero, so the push is
                    // skipped and the timer is reset; no dance push runs while dragging.
                    dance_timer = 0;
                    Rigidbody2D Head = head.GetComponent<Rigidbody2D>();
                    Head.velocity += (new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - head.transform.position.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y - head.transform.position.y) * 1000 * Time.deltaTime);
                }
            }
        }
    }
}
