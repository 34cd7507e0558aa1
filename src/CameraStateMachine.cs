/*
 * Moves a 2D camera according to a state set by the change methods: the static state keeps the
 * last position, one follow state tracks a single object and the other tracks the midpoint of two.
 * Each Update runs the current state's step to compute camera_move_position, clamps it to the min
 * and max x and y fields, then writes it to the transform. Both follow steps share current_speed
 * as SmoothDamp's velocity, so speed carries over when the state switches. They read
 * followed_objects, which the change methods fill.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class CameraStateMachine : GameModeScene
{
    public enum CameraState
    {
        Static = 1,
        FollowObject = 50,
        FollowTwoObjects = 100
    };

    [HideInInspector]
    public CameraState camera_state;

    protected Vector3 camera_move_position;
    protected List<GameObject> followed_objects = new List<GameObject>();
    protected ObscuredFloat smooth_speed = 0.02f;
    protected ObscuredFloat moving_speed = 2000f;
    protected Vector2 current_speed;

    public ObscuredFloat max_y_value = 10;
    public ObscuredFloat min_y_value = -1;
    public ObscuredFloat max_x_value;
    public ObscuredFloat min_x_value;

    void Awake()
    {
        camera_state = CameraState.Static;
        // Seeding from the placed position means the static state holds the camera where it
        // starts, still subject to clamping.
        camera_move_position = transform.position;
    }

    void Update()
    {
        switch (camera_state)
        {
            case CameraState.Static:
                staticStateUpdate();
                break;

            case CameraState.FollowObject:
                followObjectStateUpdate();
                break;

            case CameraState.FollowTwoObjects:
                followTwoObjectsStateUpdate();
                break;

            default:
                break;
        }
        // On each axis max is checked before min, so if min exceeds max the min wins; with max_y
        // 10, min_y -1 and y 12, the result is 10. max_x_value and min_x_value have no
        // initializer, so their inspector values set the horizontal range.
        if (camera_move_position.y > max_y_value)
        {
            camera_move_position.y = max_y_value;
        }
        if(camera_move_position.y < min_y_value)
        {
            camera_move_position.y = min_y_value;
        }
        if (camera_move_position.x > max_x_value)
        {
            camera_move_position.x = max_x_value;
        }
        if (camera_move_position.x < min_x_value)
        {
            camera_move_position.x = min_x_value;
        }
        transform.position = camera_move_position;
    }

    void staticStateUpdate()
    {

    }

    void followObjectStateUpdate()
    {
        // Needs changeToFollowObjectState to have filled followed_objects[0]. SmoothDamp works in
        // 2D here, so the result has z 0 and the next line puts the camera at z -10.
        camera_move_position = Vector2.SmoothDamp(transform.position, followed_objects[0].transform.position, ref current_speed, smooth_speed, moving_speed, Time.deltaTime);
        camera_move_position += new Vector3(0, 0, -10);
    }

    void followTwoObjectsStateUpdate()
    {
        // Averages the two objects' coordinates to get their midpoint; x values 2 and 6 give 4.
        // The maximum speed here is ten times moving_speed.
        ObscuredFloat x_position_avg = followed_objects[1].transform.position.x + followed_objects[0].transform.position.x;
        x_position_avg = x_position_avg / 2f;
        ObscuredFloat y_position_avg = followed_objects[1].transform.position.y + followed_objects[0].transform.position.y;
        y_position_avg = y_position_avg / 2f;
        Vector2 av_position = new Vector2(x_position_avg, y_position_avg);
        camera_move_position = Vector2.SmoothDamp(transform.position, av_position, ref current_speed, smooth_speed, moving_speed * 10f, Time.deltaTime);
        camera_move_position += new Vector3(0, 0, -10);
    }

    public void changeToStaticState()
    {

    }

    public void changeToFollowObjectState(GameObject object_to_follow)
    {
        // Clearing first leaves the new object as the only entry, at index 0.
        followed_objects.Clear();
        followed_objects.Add(object_to_follow);
        camera_state = CameraState.FollowObject;
    }

    public void changeToFollowTwoObjectsState(GameObject first_object_to_follow, GameObject second_object_to_follow)
    {
        followed_objects.Clear();
        followed_objects.Add(first_object_to_follow);
        followed_objects.Add(second_object_to_follow);
        camera_state = CameraState.FollowTwoObjects;
    }
}
