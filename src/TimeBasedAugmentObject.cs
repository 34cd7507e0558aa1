/*
 * Destroys the augment's object once time_limit seconds have passed since activation_datetime,
 * checked every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;


#pragma warning disable 1633 // Disable unrecognized pragma warning.


public class TimeBasedAugmentObject : AugmentObject
{
    /// <summary>
    /// Records the highest whole second of elapsed time seen so far.
    /// </summary>
    private ObscuredInt previous_seconds_DEBUG;
    public ObscuredFloat time_limit = 30;


    public override void Awake()
    {
        base.Awake();
        previous_seconds_DEBUG = 0;
    }
    
    
    // Update is called once per frame
    public override void Update()
    {
        // Elapsed seconds between the current UTC time and activation_datetime, recomputed each
        // frame.
        ObscuredFloat seconds_between = (float)PlayerDatabaseUtils.getSecondsBetweenDateTimes(System.DateTime.UtcNow, this.activation_datetime);

        if ((int)seconds_between > previous_seconds_DEBUG)
        {
            previous_seconds_DEBUG = (ObscuredInt)(int)seconds_between;
        }

        // With the default of 30, the object is destroyed on the first frame that has 30 or more
        // seconds elapsed.
        if (seconds_between >= time_limit)
        {
            Destroy(gameObject);
        }
    }
}
