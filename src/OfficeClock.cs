/*
 * Sets three clock hands to the device's local time every frame by rotating them about z,
 * clockwise because the angles are negated. With analog set, the hands sweep smoothly from
 * fractional totals; otherwise each hand jumps to its whole hour, minute or second.
 */
using System;
using UnityEngine;

public class OfficeClock : MonoBehaviour
{

    protected const float hours_to_degrees = 30f;
    protected const float minutes_to_degrees = 6f;
    protected const float seconds_to_degrees = 6f;

    public Transform hours;
    public Transform minutes;
    public Transform seconds;

    public bool analog;

    private void Update()
    {
        if (analog)
        {
            TimeSpan timespan = DateTime.Now.TimeOfDay;
            // TotalHours 14.5 gives -435°, which is the same as -75°, the half-past-two position.
            hours.localRotation = Quaternion.Euler(0f, 0f, (float)timespan.TotalHours * -hours_to_degrees);
            minutes.localRotation = Quaternion.Euler(0f, 0f, (float)timespan.TotalMinutes * -minutes_to_degrees);
            // The seconds hand is optional; the hours and minutes hands must be assigned.
            if (seconds)
            {
                seconds.localRotation = Quaternion.Euler(0f, 0f, (float)timespan.TotalSeconds * -seconds_to_degrees);
            }
        }
        else
        {
            DateTime time = DateTime.Now;
            hours.localRotation = Quaternion.Euler(0f, 0f, time.Hour * -hours_to_degrees);
            minutes.localRotation = Quaternion.Euler(0f, 0f, time.Minute * -minutes_to_degrees);
            if (seconds)
            {
                seconds.localRotation = Quaternion.Euler(0f, 0f, time.Second * -seconds_to_degrees);
            }
        }
    }
}
