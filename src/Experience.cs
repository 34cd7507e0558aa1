/*
 * Defines the experience reward amounts for survival events and the Earning record passed to
 * experience listeners. An Earning pairs an amount with the time it was earned, and
 * ExperienceManager.experienceEarned rewrites its amount in place.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class Experience {

    #region Enumerations

    /// <summary>
    /// PlayerCollectedDeulToken and PlayerBrokeBreakable both equal 1, so a value of 1 cannot be
    /// mapped back to a single event name.
    /// </summary>
    public enum SurvivalEventExperienceAmount
    {
        PlayerCollectedDeulToken = 1,
        PlayerBrokeBreakable = 1,
        PlayerKilledEnemy = 30,
        PlayerWin = 10,
        PlayerDisarmedEnemy = 8,
        PlayerShotProjectile = 5
    };
    #endregion

    public Experience()
    {

    }


    #region Classes

    public class Earning
    {
        public ObscuredInt experience_amount;
        public DateTime earned_datetime;
        public Earning(ObscuredInt the_experience_amount, DateTime the_earned_datetime)
        {
            experience_amount = the_experience_amount;
            earned_datetime = the_earned_datetime;
        }

        public override string ToString()
        {

            if (experience_amount == null)
                return "empty earning";
            return "Earning Value: " + experience_amount + ", Collected On: " + earned_datetime;

        }
    }

    #endregion

}
