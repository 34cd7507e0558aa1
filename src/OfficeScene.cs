using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class OfficeClock : MonoBehaviour
{

    /// <summary>
    /// One hour is 360 / 12 = 30 degrees of dial. Angles are negated so hands turn clockwise about
    /// Z.
    /// </summary>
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
            // Analog mode uses fractional totals so hands sweep smoothly. At 3:30, TotalHours is
            // 3.5, giving -105 degrees.
            TimeSpan timespan = DateTime.Now.TimeOfDay;
            hours.localRotation = Quaternion.Euler(0f, 0f, (float)timespan.TotalHours * -hours_to_degrees);
            minutes.localRotation = Quaternion.Euler(0f, 0f, (float)timespan.TotalMinutes * -minutes_to_degrees);
            // The seconds hand is optional; the hour and minute hands must be assigned.
            if (seconds)
            {
                seconds.localRotation = Quaternion.Euler(0f, 0f, (float)timespan.TotalSeconds * -seconds_to_degrees);
            }
        }
        else
        {
            // Discrete mode snaps each hand to whole units. At 3:30 the hour hand sits at -90
            // degrees until 4:00.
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

public class OfficeScene : GameModeScene
{

	[SerializeField]
    private AudioClip music_track;

    [SerializeField]
    private GameObject ferrari;
    private ObscuredFloat ferrari_hit_slow_motion_timer = 2f;
    public ObscuredBool hit_by_ferrari;
    private ObscuredBool slow_motion_event_complete;

    private void Awake()
    {
        AudioManager.instance.changeMusic(music_track);
        // Range(0, 2) returns 0 or 1, so the car appears in about half of the loads.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            ferrari.SetActive(true);
        }
    }

    private void Update()
    {
        if (hit_by_ferrari)
        {
            // This runs every frame while hit_by_ferrari is set, so the achievement call repeats.
            AchievementInventory.acquireAchievement("Survival Dubai Ferrari Hit Character");
            // The slow-motion event is guarded to fire once per scene, and only when a TimeManager
            // exists.
            if (TimeManager.instance && !slow_motion_event_complete)
            {
                TimeManager.instance.ChangeTimeScale(0.1f, 2f, 100f, 50f, this.ToString() + " ferrari hit slow motion event");
                slow_motion_event_complete = true;
            }
        }
    }
}
