/*
 * Tracks player level, progress toward the next level, total experience and loot crate points, and
 * applies incoming experience to them. experienceEarned applies the modifier, notifies listeners,
 * then calls addExperience. That call either fills levels through addExperienceWithoutModifier or,
 * from level 50, sends the amount to loot crate points. Leveling up and filling the 90000-point
 * crate bar both call earnUnlockCrate, which adds one crate to Account. initialize should run
 * first so that the level used for requirement lookups is the stored one.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class ExperienceManager
{

    public const int loot_crate_points_needed_for_crate = 90000;

    private static ObscuredInt _player_level;

    private static ObscuredInt _current_experience_toward_leveling;

    private static ObscuredInt _total_account_experience;

    private static ObscuredInt _current_loot_crate_points;

    private static ObscuredFloat _excess_experience_from_modifier;

    public static ObscuredFloat experience_modifier = 1.0f;


    #region Delegates

    public delegate void ExperienceEarnedDelegate(Experience.Earning earning);

    public static ExperienceEarnedDelegate onExperienceEarned;

    public delegate void PlayerLevelUpDelegate();

    public static PlayerLevelUpDelegate onPlayerLevelUp;

    public delegate void PlayerEarnedUnlockCrateDelegate();

    public static PlayerEarnedUnlockCrateDelegate onPlayerEarnedUnlockCrate;

    #endregion

    #region Properties

    public static ObscuredInt player_level
    {
        get
        {
            return _player_level;
        }
    }

    public static ObscuredInt current_experience_toward_leveling
    {
        get
        {
            return _current_experience_toward_leveling;
        }
    }

    public static ObscuredInt total_account_experience
    {
        get
        {
            return _total_account_experience;
        }
    }

    public static ObscuredInt current_loot_crate_points
    {
        get
        {
            return _current_loot_crate_points;
        }
    }

    public static ObscuredFloat excess_experience_from_modifier
    {
        get
        {
            return _excess_experience_from_modifier;
        }
    }

    public static ObscuredInt total_experience_to_level
    {
        get
        {
            return getTotalExperienceForLevel();
        }
    }

    #endregion

    /// <summary>
    /// The excess value is cast to int before being stored in the float field, so any fractional
    /// part is lost at load.
    /// </summary>
    public static void initialize(ObscuredInt the_player_level, ObscuredInt the_current_experience_toward_leveling, ObscuredInt the_total_account_experience, ObscuredInt the_excess_experience_from_modifier, ObscuredInt the_loot_crate_points)
    {
        _player_level = the_player_level;
        _current_experience_toward_leveling = the_current_experience_toward_leveling;
        _total_account_experience = the_total_account_experience;
        _excess_experience_from_modifier = (int)the_excess_experience_from_modifier;
        _current_loot_crate_points = the_loot_crate_points;


    }

    #region Methods

    public static void experienceEarned(Experience.Earning the_earning)
    {
        
        // The earning is modified in place before listeners see it; for example, 30 experience
        // with a modifier of 1.5 becomes 45.
        the_earning.experience_amount = (int)((int)the_earning.experience_amount * (float)experience_modifier); 

        if (onExperienceEarned != null)
        {
            onExperienceEarned(the_earning);
        }

        addExperience(the_earning.experience_amount);
    }

    private static ObscuredInt addExperience(ObscuredInt experience_amount)
    {


        // From level 50 on, experience no longer adds to level progress and goes only to loot
        // crate points.
        if (player_level >= 50)
        {
            addLootCratePoints(experience_amount);
            return 0;
        }

        ObscuredInt excess_experience_from_leveling_up = 0;

        if (experience_modifier < 1)
        {
            ObscuredInt experience_amount_earned = (int)((int)experience_amount * (float)experience_modifier);

            addExperienceWithoutModifier(experience_amount_earned);

            ObscuredInt excess_experience = (int)experience_amount - (int)experience_amount_earned;

            excess_experience_from_leveling_up = excess_experience;

            return excess_experience_from_leveling_up;
        }

        // With a modifier of 1.5 and an amount of 100, this records 50 and adds all 100 as
        // experience; the return value is that 50 truncated to an int.
        _excess_experience_from_modifier = (int)experience_amount * ((float)experience_modifier - 1);

        addExperienceWithoutModifier(experience_amount);

        excess_experience_from_leveling_up = (int)excess_experience_from_modifier;

        return excess_experience_from_leveling_up;
    }

    public static void addExperienceWithoutModifier(ObscuredInt experience_amount)
    {
        // The requirement is looked up for the level after the current one, so at level 3 this
        // uses the table entry for level 4.
        ObscuredInt experience_needed_to_level = (int)total_experience_to_level - (int)current_experience_toward_leveling;


        // Because the comparison is strict, an amount equal to what is still needed fills the bar
        // exactly without leveling; the next positive amount then triggers the level-up.
        if ((int)experience_amount > (int)experience_needed_to_level)
        {
            // Only the part that completes this level is added to the total here; the remainder is
            // added by the recursive call, so the total is not counted twice.
            _total_account_experience += experience_needed_to_level;

            ObscuredInt excess_experience = (int)experience_amount - (int)experience_needed_to_level;

            _current_experience_toward_leveling = 0;

            // For example, with 100 needed and 250 earned, the total grows by 100, the level rises
            // and grants a crate, and 150 carries into the next level.
            levelUp();

            // Once level 50 is reached mid-way, the leftover goes through addExperience, which
            // routes it to loot crate points.
            if (player_level >= 50)
            {
                addExperience(excess_experience);
                return;
            }

            addExperienceWithoutModifier(excess_experience);
        }
        else
        {
            _current_experience_toward_leveling += experience_amount;

            _total_account_experience += experience_amount;
        }



    }

    private static void addLootCratePoints(ObscuredInt loot_crate_points)
    {
        // For example, with 80000 points and 25000 added, 10000 are needed, so one crate is
        // earned, the bar resets, and the recursive call stores the remaining 15000.
        ObscuredInt loot_crate_points_needed = loot_crate_points_needed_for_crate - (int)_current_loot_crate_points;

        // The comparison is strict, so reaching exactly 90000 earns nothing until more points
        // arrive; a gain larger than a whole bar earns one crate per pass of the recursion.
        if ((int)loot_crate_points > (int)loot_crate_points_needed)
        {
            ObscuredInt excess_loot_crate_points_needed = (int)loot_crate_points - (int)loot_crate_points_needed;

            _current_loot_crate_points = 0;

            earnUnlockCrate();

            addLootCratePoints(excess_loot_crate_points_needed);

        }
        else
        {
            _current_loot_crate_points += (int)loot_crate_points;

        }
    }

    public static void levelUp()
    {
        _player_level += 1;

        // Every level gained also grants one crate, and the crate event fires before
        // onPlayerLevelUp.
        earnUnlockCrate();

        if (onPlayerLevelUp != null)
        {
            onPlayerLevelUp();
        }
    }

    public static void earnUnlockCrate()
    {
        Account.loot_crates += 1;

        if (onPlayerEarnedUnlockCrate != null)
        {
            onPlayerEarnedUnlockCrate();
        }
    }



    #endregion

    #region Get Experience

    public static ObscuredInt getTotalExperienceForLevel()
    {

        return ExperienceRequirementInformation.getRequiredExperience(player_level + 1);
    }





    #endregion

}
