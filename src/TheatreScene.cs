/*
 * Stages a puppet-fight intro. Awake builds four kinematic border bars that FixedUpdate keeps on
 * the screen edges, and from Start the main camera eases toward camera_lerp_position and
 * camera_zoom. Update attaches ropes once a player and an AI character both exist. It calls
 * activateFight when a camera target is reached, and 4.4 seconds after Start it stops the curtain
 * motors and starts the game mode. The game mode must be a PuppetMastersGameMode, because its
 * methods are called without a null check.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class TheatreScene : GameModeScene
{
    [SerializeField]
    private AudioClip music;

    protected GameObject border_top;
    protected GameObject border_right;
    protected GameObject border_bottom;
    protected GameObject border_left;

    protected BoxCollider2D border_top_collider;
    protected BoxCollider2D border_right_collider;
    protected BoxCollider2D border_bottom_collider;
    protected BoxCollider2D border_left_collider;

    protected Camera camera_main;

    /// <summary>
    /// Camera-to-target distance measured in Start; it divides both the position fraction and the
    /// zoom fraction.
    /// </summary>
    protected ObscuredFloat journey_length;
    protected ObscuredFloat start_time;

    /// <summary>
    /// Filled in Awake with every active SliderJoint2D in the scene, replacing any value set in the
    /// inspector.
    /// </summary>
    public SliderJoint2D[] curtains;
    protected ObscuredBool is_opening_curtain;

    protected PuppetMastersGameMode puppet_masters_game_mode;

    protected List<RopeController> rope_controllers = new List<RopeController>();
    /// <summary>
    /// Set after the ten ropes are spawned, so addRopes spawns them only once.
    /// </summary>
    protected ObscuredBool ropes_added;

    protected ObscuredBool is_camera_done_lerping = false;
    protected ObscuredBool is_camera_done_zooming = false;

    public ObscuredFloat camera_zoom = 5f;
    public ObscuredFloat camera_zoom_speed = 0.2f;
    public ObscuredVector3 camera_lerp_position;
    public ObscuredFloat camera_lerp_speed = 0.2f;

    public void Awake()
    {
        border_top = new GameObject("BorderTop");
        // Each bar is a BoxCollider2D on a kinematic Rigidbody2D, so forces never move it while it
        // still acts as a wall.
        border_top_collider = border_top.AddComponent<BoxCollider2D>();
        border_top.AddComponent<Rigidbody2D>();
        border_top.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        border_top.GetComponent<Rigidbody2D>().isKinematic = true;

        border_right = new GameObject("BorderRight");
        border_right_collider = border_right.AddComponent<BoxCollider2D>();
        border_right.AddComponent<Rigidbody2D>();
        border_right.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        border_right.GetComponent<Rigidbody2D>().isKinematic = true;

        border_bottom = new GameObject("BorderBottom");
        border_bottom_collider = border_bottom.AddComponent<BoxCollider2D>();
        border_bottom.AddComponent<Rigidbody2D>();
        border_bottom.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        border_bottom.GetComponent<Rigidbody2D>().isKinematic = true;

        border_left = new GameObject("BorderLeft");
        border_left_collider = border_left.AddComponent<BoxCollider2D>();
        border_left.AddComponent<Rigidbody2D>();
        border_left.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        border_left.GetComponent<Rigidbody2D>().isKinematic = true;

        curtains = FindObjectsOfType<SliderJoint2D>();
    }

    public void Start()
    {
        AudioManager.instance.changeMusic(music);

        // The as cast yields null for any other mode, and the later activateFight and
        // startGameMode calls would then throw.
        puppet_masters_game_mode = GameManager.game_mode as PuppetMastersGameMode;

        camera_main = Camera.main;

        start_time = Time.time;
        // journey_length divides the lerp fractions. It is kept above zero so a camera that
        // already sits at camera_lerp_position reaches its targets instead of producing NaN.
        journey_length = Mathf.Max(Vector3.Distance(camera_main.transform.position, camera_lerp_position), Mathf.Epsilon);

        is_opening_curtain = true;
    }

    public void Update()
    {
        addRopes();

        ObscuredFloat total_journey_time = Time.time - start_time;


        
        // Keeps running until both flags are set, so zooming continues after the position is
        // reached, and vice versa.
        if (!is_camera_done_lerping || !is_camera_done_zooming)
        {
            cameraZoomAndLerp();
        }

        if (total_journey_time > 4.4f)
        {
            // Called on every later frame, but stopCurtains acts only on its first call.
            stopCurtains();
        }
    }

    public void FixedUpdate()
    {
        resizeBorder();

        foreach (RopeController rope_controller in rope_controllers)
        {
            // Only x follows the limb; y and z keep their spawn values, so each anchor stays 15
            // units above where its limb started and slides sideways.
            rope_controller.transform.position = new Vector3(rope_controller.rope_end.transform.position.x, rope_controller.transform.position.y, rope_controller.transform.position.z);
        }
    }

    private void resizeBorder()
    {
        // These are the midpoints of the four screen edges converted to world space; Screen.width
        // / 2 is integer division, so odd sizes round down.
        border_top.transform.position = camera_main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, 0f));
        border_right.transform.position = camera_main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 0f));
        border_bottom.transform.position = camera_main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 0f));
        border_left.transform.position = camera_main.ScreenToWorldPoint(new Vector3(0f, Screen.height / 2, 0f));

        // Lengths use the pixel count directly as world units, so a 1920-pixel-wide screen gives a
        // 1920-unit bar, much longer than the visible edge.
        border_top_collider.size = new Vector2(Screen.width, 0.1f);
        border_right_collider.size = new Vector2(0.1f, Screen.height);
        border_bottom_collider.size = new Vector2(Screen.width, 0.1f);
        border_left_collider.size = new Vector2(0.1f, Screen.height);
    }

    private void cameraZoomAndLerp()
    {
        // The fraction t = elapsed × speed / journey_length grows over time while each Lerp starts
        // from the current value, so motion eases out and reaches the target once t hits 1. For
        // example, a distance of 10 and a speed of 0.2 reach t = 1 after 50 seconds.
        ObscuredFloat total_zoom_time = (Time.time - start_time) * camera_zoom_speed;
        ObscuredFloat total_lerp_time = (Time.time - start_time) * camera_lerp_speed;
        // Zoom shares the position distance as its divisor, so both speeds are relative to how far
        // the camera travels.
        camera_main.orthographicSize = Mathf.Lerp(camera_main.orthographicSize, camera_zoom, total_zoom_time / journey_length);
        // Takes the second Camera in the main camera's hierarchy and lerps it from the main
        // camera's new size, so its size falls between that size and camera_zoom; fewer than two
        // cameras there makes the index throw.
        camera_main.GetComponentsInChildren<Camera>()[1].orthographicSize = Mathf.Lerp(camera_main.orthographicSize, camera_zoom, total_zoom_time / journey_length);
        camera_main.transform.position = Vector3.Lerp(camera_main.transform.position, camera_lerp_position, total_lerp_time / journey_length);

        // Vector3 == tolerates tiny differences, while the size check below is an exact float
        // comparison.
        if (camera_main.transform.position == camera_lerp_position)
        {
            is_camera_done_lerping = true;
        }

        if (camera_main.orthographicSize == camera_zoom)
        {
            is_camera_done_zooming = true;
        }

        // Reached on every frame where one flag is set and the other is not yet, so activateFight
        // can run on several frames.
        if (is_camera_done_lerping || is_camera_done_zooming)
        {
            puppet_masters_game_mode.activateFight();
        }
    }

    /// <summary>
    /// Reverses each curtain motor: a stopped or backward motor becomes 2, and a forward one
    /// becomes -2.
    /// </summary>
    public void moveCurtains()
    {
        foreach (SliderJoint2D curtain in curtains)
        {
            JointMotor2D motor = curtain.motor;
            if (motor.motorSpeed <= 0f)
            {
                motor.motorSpeed = 2f;
                // JointMotor2D is a struct, so the modified copy must be assigned back to take
                // effect.
                curtain.motor = motor;
            }
            else
            {
                motor.motorSpeed = -2f;
                curtain.motor = motor;
            }
        }
    }

    private void stopCurtains()
    {
        if (is_opening_curtain)
        {
            is_opening_curtain = false;
            puppet_masters_game_mode.startGameMode();
            foreach (SliderJoint2D curtain in curtains)
            {
                JointMotor2D motor = curtain.motor;
                motor.motorSpeed = 0f;
                curtain.motor = motor;
            }
        }
    }

    private void addRopes()
    {
        // Polled every frame until both characters are found; the prefab is loaded from Resources
        // by the name "RopeController".
        if (!ropes_added && FindObjectOfType<Player_PuppetMastersGameMode>() && FindObjectOfType<AI_PuppetMastersGameMode>())
        {
            Player_PuppetMastersGameMode player = FindObjectOfType<Player_PuppetMastersGameMode>();
            GameObject rope = Resources.Load("RopeController") as GameObject;
            // Each rope spawns 15 units above its limb and gets that limb as its rope_end, which
            // FixedUpdate then tracks.
            ObscuredVector3 rope_offset = new Vector3(0f, 15f, 0f);

            GameObject head = Instantiate<GameObject>(rope, player.head.transform.position + rope_offset, Quaternion.identity);
            head.GetComponent<RopeController>().rope_end = player.head.transform;
            rope_controllers.Add(head.GetComponent<RopeController>());

            GameObject back_wrist = Instantiate<GameObject>(rope, player.back_wrist.transform.position + rope_offset, Quaternion.identity);
            back_wrist.GetComponent<RopeController>().rope_end = player.back_wrist.transform;
            rope_controllers.Add(back_wrist.GetComponent<RopeController>());

            GameObject front_wrist = Instantiate<GameObject>(rope, player.front_wrist.transform.position + rope_offset, Quaternion.identity);
            front_wrist.GetComponent<RopeController>().rope_end = player.front_wrist.transform;
            rope_controllers.Add(front_wrist.GetComponent<RopeController>());

            GameObject back_ankle = Instantiate<GameObject>(rope, player.back_ankle.transform.position + rope_offset, Quaternion.identity);
            back_ankle.GetComponent<RopeController>().rope_end = player.back_ankle.transform;
            rope_controllers.Add(back_ankle.GetComponent<RopeController>());

            GameObject front_ankle = Instantiate<GameObject>(rope, player.front_ankle.transform.position + rope_offset, Quaternion.identity);
            front_ankle.GetComponent<RopeController>().rope_end = player.front_ankle.transform;
            rope_controllers.Add(front_ankle.GetComponent<RopeController>());

            AI_PuppetMastersGameMode ai = FindObjectOfType<AI_PuppetMastersGameMode>();

            GameObject AI_head = Instantiate<GameObject>(rope, ai.head.transform.position + rope_offset, Quaternion.identity);
            AI_head.GetComponent<RopeController>().rope_end = ai.head.transform;
            rope_controllers.Add(AI_head.GetComponent<RopeController>());

            GameObject AI_back_wrist = Instantiate<GameObject>(rope, ai.back_wrist.transform.position + rope_offset, Quaternion.identity);
            AI_back_wrist.GetComponent<RopeController>().rope_end = ai.back_wrist.transform;
            rope_controllers.Add(AI_back_wrist.GetComponent<RopeController>());

            GameObject AI_front_wrist = Instantiate<GameObject>(rope, ai.front_wrist.transform.position + rope_offset, Quaternion.identity);
            AI_front_wrist.GetComponent<RopeController>().rope_end = ai.front_wrist.transform;
            rope_controllers.Add(AI_front_wrist.GetComponent<RopeController>());

            GameObject AI_back_ankle = Instantiate<GameObject>(rope, ai.back_ankle.transform.position + rope_offset, Quaternion.identity);
            AI_back_ankle.GetComponent<RopeController>().rope_end = ai.back_ankle.transform;
            rope_controllers.Add(AI_back_ankle.GetComponent<RopeController>());

            GameObject AI_front_ankle = Instantiate<GameObject>(rope, ai.front_ankle.transform.position + rope_offset, Quaternion.identity);
            AI_front_ankle.GetComponent<RopeController>().rope_end = ai.front_ankle.transform;
            rope_controllers.Add(AI_front_ankle.GetComponent<RopeController>());

            ropes_added = true;
        }
    }
}
