/*
 * Calls controlsUpdate every frame to test whether the b key is held; double_tap_ready starts
 * false in Awake.
 */
using UnityEngine;

public class DoubleTap : MonoBehaviour
{
    private bool has_recently_tapped;
    private float double_tap_timer_duration;
    private bool double_tap_ready;

    public float double_tap_timer_window = 0.5f;

    void Awake()
    {
        double_tap_ready = false;
    }

    void Start()
    {
    }

    private void Update()
    {
        controlsUpdate();
    }

    private void controlsUpdate()
    {
        if (Input.GetKey("b"))
        {

        }
    }

}
