/*
 * Holds the table that maps a level to the experience needed to reach it, and looks entries up for
 * ExperienceManager. setExperienceRequirementDefinitions must supply the table before any lookup.
 * A missing level key throws KeyNotFoundException.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public static class ExperienceRequirementInformation {

    public static Dictionary<ObscuredInt, ObscuredInt> experience_requirement_definitions;

    public static ObscuredBool experience_requirement_definitions_are_downloaded;

    public static ObscuredBool loading_is_complete;


    public static void setExperienceRequirementDefinitions(Dictionary<ObscuredInt, ObscuredInt> the_experience_requirement_definitions)
    {
        experience_requirement_definitions = the_experience_requirement_definitions;
    }

    public static ObscuredInt getRequiredExperience(ObscuredInt level, bool is_for_loot_crate_points = false)
    {

        if (is_for_loot_crate_points)
        {
            return experience_requirement_definitions[level];
        }

        // Once ExperienceManager.player_level reaches SkillInventory.getMaxLevel(), level requests
        // return 0, whatever level is asked for; the loot crate flag above skips this check.
        if ((int)ExperienceManager.player_level >= (int)SkillInventory.getMaxLevel())
        {
            return 0;
        }

        return experience_requirement_definitions[level];
    }
}
