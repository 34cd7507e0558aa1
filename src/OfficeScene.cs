/*
 * Sets the level music and gives the Ferrari object a one-in-two chance to appear. Once
 * hit_by_ferrari is set from outside, it grants an achievement and starts a single slow-motion
 * event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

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
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            ferrari.SetActive(true);
        }
    }

    private void Update()
    {
        if (hit_by_ferrari)
        {
            // Runs on every frame while hit_by_ferrari stays true, not just once.
            AchievementInventory.acquireAchievement("Survival Dubai Ferrari Hit Character");
            if (TimeManager.instance && !slow_motion_event_complete)
            {
                TimeManager.instance.ChangeTimeScale(0.1f, 2f, 100f, 50f, this.ToString() + " ferrari hit slow motion event");
                // Marking the event done limits the time-scale change to one call; while
                // TimeManager.instance is missing, nothing is marked and the call is retried each
                // frame.
                slow_motion_event_complete = true;
            }
        }
    }
}
