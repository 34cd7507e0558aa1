/*
 * Animates a menu scene with three behaviours run each frame: a head body that periodically hops
 * toward a carrot, a carrot that patrols sideways, and pointer or touch dragging of the head. The
 * head and carrot are found by the object names "Head" and "Carrot" on every use. Dragging resets
 * the hop timer, so hopping restarts a full cycle after release.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
public class MenuDance : MonoBehaviour
{
    public float DanceTimer;
    public float Posi;
    public float Repeats;
    public float DanceTimerReset;
    public float Min;
    public float Max;
    public bool follow;
    public bool MoveLeft;
    public bool MoveRight;
    public bool Grab;
    void Update()
    {
        //carrot dance
        DanceTimer -= Time.deltaTime;
        // Pushes happen only in the last Repeats seconds of each countdown; e.g. DanceTimerReset 3
        // and Repeats 1 give 2 idle seconds and then 1 second of pushes.
        if (DanceTimer > 0 && DanceTimer <= Repeats)
        {
            // Pushes stop once the head rises to Posi, which caps hop height.
            if (GameObject.Find("Head").transform.position.y < Posi)
            {
                // Horizontal push is proportional to the carrot's offset, vertical push is random
                // between Min and Max, and both are scaled per second by deltaTime.
                GameObject.Find("Head").GetComponent<Rigidbody2D>().velocity += new Vector2(GameObject.Find("Carrot").transform.position.x - GameObject.Find("Head").transform.position.x, Random.Range(Min, Max)) * 60f * Time.deltaTime;
            }
        }
        if (DanceTimer <= 0)
        {
            DanceTimer = DanceTimerReset;
        }
        // Between the bounds neither flag changes, so the carrot keeps its direction, and it stays
        // still until a bound or the inspector sets a flag.
        if (follow == true)
        {
            //------------ carrot move side to side -----------
            if (GameObject.Find("Carrot").transform.position.x <= -7)
            {
                MoveRight = true;
                MoveLeft = false;
            }
            else if (GameObject.Find("Carrot").transform.position.x >= 1f)
            {
                MoveRight = false;
                MoveLeft = true;
            }
            if (MoveRight == true)
            {
                // At 0.5 units per second, crossing from -7 to 1 takes 16 seconds.
                GameObject.Find("Carrot").transform.position = GameObject.Find("Carrot").transform.position + new Vector3(0.5f * Time.deltaTime, 0);
            }
            else if (MoveLeft == true)
            {
                GameObject.Find("Carrot").transform.position = GameObject.Find("Carrot").transform.position - new Vector3(0.5f * Time.deltaTime, 0);
            }

        }

        //grab code------------------
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Only starting the grab needs the head within 1 world unit; once set, Grab stays true
            // while the button is held, even if the head drifts away.
            if (Vector2.Distance(GameObject.Find("Head").transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < 1f && Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                Grab = true;
                GameData.UnlockAchievement(0);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Grab = false;
            }
            if (Grab == true)
            {
                // Keeping the timer at 0 stops hops during the drag; the next frame's decrement
                // makes it negative, so it resets.
                DanceTimer = 0;
                //move head toward pointer
                GameObject.Find("Head").GetComponent<Rigidbody2D>().velocity += new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - GameObject.Find("Head").transform.position.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y - GameObject.Find("Head").transform.position.y) * 1000 * Time.deltaTime;
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
        {
            // With no touches nothing runs, and Grab keeps its value.
            if (Input.touchCount > 0)
            {
                // Only the first touch is tracked.
                if (Vector2.Distance(GameObject.Find("Head").transform.position, Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)) < 1f && (Input.GetTouch(0).phase == TouchPhase.Began|| Input.GetTouch(0).phase == TouchPhase.Moved|| Input.GetTouch(0).phase == TouchPhase.Stationary) && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Grab = true;
                    GameData.UnlockAchievement(0);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // Only the Ended phase clears Grab.
                    Grab = false;
                }
                if (Grab == true)
                {
                    DanceTimer = 0;
                    //move head toward touch
                    GameObject.Find("Head").GetComponent<Rigidbody2D>().velocity += new Vector2(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x - GameObject.Find("Head").transform.position.x, Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).y - GameObject.Find("Head").transform.position.y) * 1000 * Time.deltaTime;
                }
            }
        }
    }
}
