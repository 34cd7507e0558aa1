using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the mean frame rate each update_interval seconds in the Text on this object.
/// </summary>
public class FramesCounter : MonoBehaviour
{
    public float update_interval = 0.5F;

    [SerializeField] private bool use_colors = false;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float time_left; // Left time for current interval

    // Setters
    private void Start()
    {
        time_left = update_interval;
    }

    // Loop
    private void Update()
    {
        time_left -= Time.deltaTime;
        // timeScale / deltaTime is per-frame FPS; at a time scale of 1 and deltaTime 0.02, that
        // adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (time_left <= 0.0)
        {
            // Display as a whole number with at least two digits
            float fps = accum / frames;
            // The format "00" pads to two digits, so 7.4 shows as "07".
            GetComponent<Text>().text = fps.ToString("00");

            // Colors
            if (use_colors)
            {
                // Below 10 is red, 10 to under 30 yellow, 30 or more green.
                if (fps < 10)
                {
                    GetComponent<Text>().color = Color.red;
                }

                else if (fps < 30)
                {
                    GetComponent<Text>().color = Color.yellow;
                }

                else
                {
                    GetComponent<Text>().color = Color.green;
                }
            }

            // Reset after each report, so every value covers only its own interval.
            time_left = update_interval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
