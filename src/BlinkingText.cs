/*
 * Blinks a target object on a repeating countdown of timer_reset seconds.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class BlinkingText : MonoBehaviour {

    protected ObscuredFloat timer;

    [SerializeField] protected GameObject blinking_text_game_object;
    [SerializeField] protected ObscuredFloat timer_reset;

    // Update is called once per frame
    void Update () {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            blinking_text_game_object.SetActive(true);
            timer = timer_reset;
        }
        else if (timer < ((float)timer_reset/3))
        {
            blinking_text_game_object.SetActive(false);
        }
    }
}
