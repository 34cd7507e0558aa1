/*
 * Holds the player's skill data in two static dictionaries, both keyed by skill name: server-side
 * skill definitions with their point caps, and the points the player owns in each skill. The
 * helpers here read both dictionaries together to derive fill ratios, the level cap and unspent
 * points, and to build character skill sheets. Every lookup by name indexes both dictionaries
 * directly, so the named skills must be present in each before any helper is called. Values use
 * the anti-cheat library's obscured types, which keep them encoded in memory.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//STATIC CLASSES
public static class SkillInventory
{
	public const string SKILL_FIRE_RATE_NAME = "Fire Rate";
	public const string SKILL_AMMO_CAPACITY_NAME = "Ammo Capacity";
	public const string SKILL_ACCURACY_NAME = "Accuracy";
	public const string SKILL_PROJECTILE_SPEED_NAME = "Projectile Speed";
	public const string SKILL_WEAPON_DRAW_SPEED_NAME = "Weapon Draw Speed";
	public const string SKILL_PROJECTILE_KNOCKBACK_FORCE_NAME = "Projectile Knockback Force";
	public const string SKILL_SPECIAL_CHARGE_RATE_NAME = "Special Charge Rate";
	public const string SKILL_LUCK_NAME = "Luck";
	public const string SKILL_ADRENALINE_NAME = "Adrenaline";
	
	/// <summary>
	/// Definitions keyed by skill name, giving each skill's maximum points; the helpers below
	/// divide by or sum these caps.
	/// </summary>
	public static Dictionary<ObscuredString, SkillDefinition> skill_definitions = new Dictionary<ObscuredString, SkillDefinition>();
	/// <summary>
	/// Points the player has put into each skill, keyed by the same names as the definitions so the
	/// two can be paired.
	/// </summary>
	public static Dictionary<ObscuredString, OwnedSkill> owned_skills = new Dictionary<ObscuredString, OwnedSkill>();
	
	/// <summary>
	/// These readiness flags all start false, and none of the helpers here check them, so callers
	/// must confirm loading before reading the dictionaries.
	/// </summary>
	public static ObscuredBool skill_definitions_are_downloaded = false;
	public static ObscuredBool owned_skills_are_downloaded = false;
	public static ObscuredBool loading_is_complete = false;
	
	
	/// <summary>
	/// Recomputed on every read rather than cached, so it always reflects the current dictionaries.
	/// </summary>
	public static ObscuredFloat luck_skill_percentage_filled
	{
		get { return calculateLuckPercentage(); }
	}
	
	public static ObscuredInt total_skill_points_available
	{
		get { return calculateTotalSkillPointsAvailable(); }
	}
	
	/// <summary>
	/// Returns a fraction from 0 to 1, not a percent: for example, 3 owned points of a 10-point cap
	/// gives 0.3. A missing "Luck" entry in either dictionary throws, and a zero cap yields
	/// Infinity, or NaN when current points are also 0.
	/// </summary>
	public static ObscuredFloat calculateLuckPercentage()
	{
		ObscuredFloat luck_percentage = (((float)owned_skills[SKILL_LUCK_NAME].current_points) / ((float)skill_definitions[SKILL_LUCK_NAME].max_points));
		
		return luck_percentage;
	}
	
	/// <summary>
	/// This is the same ratio as the luck calculation for any skill name, with the same throw on a
	/// missing key and the same division by a zero cap.
	/// </summary>
	public static ObscuredFloat calculatePercentageOfSkillOwned(ObscuredString name_of_skill)
	{
		ObscuredFloat owned_percentage = (((float)owned_skills[name_of_skill].current_points) / ((float)skill_definitions[name_of_skill].max_points));
		
		return owned_percentage;
	}
	
	/// <summary>
	/// Sums every definition's cap, so the highest level is the one at which every skill can be
	/// maxed. An empty dictionary returns 0.
	/// </summary>
	public static ObscuredInt getMaxLevel()
	{
		ObscuredInt max_level = 0;
		
		foreach(KeyValuePair<ObscuredString, SkillDefinition> skill_definition in skill_definitions)
		{
			max_level += skill_definition.Value.max_points;
		}
		
		return max_level;
	}
	
	/// <summary>
	/// The level grants one point each, so unspent points equal the level minus the points already
	/// placed. For example, level 12 with 4 and 3 points owned gives 5. The result goes negative if
	/// owned points exceed the level.
	/// </summary>
	public static ObscuredInt calculateTotalSkillPointsAvailable()
	{
		ObscuredInt total_skill_points_available = 0;
		ObscuredInt player_level = 0;
		
		player_level = ExperienceManager.player_level;
		
		// The local accumulates points already spent across all owned skills, despite its name.
		foreach(KeyValuePair<ObscuredString, OwnedSkill> owned_skill in owned_skills)
		{
			total_skill_points_available += owned_skill.Value.current_points;
		}
		
		player_level -= total_skill_points_available;
		
		return player_level;
	}
	
	/// <summary>
	/// Fills only the five weapon stats, each pairing the skill's cap with its owned points.
	/// Knockback, special charge, luck and adrenaline are not included, and any of the five names
	/// missing from either dictionary throws.
	/// </summary>
	public static BaseCharacter.CharacterSkillSheet getCharacterSkillSheet()
	{
		BaseCharacter.CharacterSkillSheet character_skill_sheet = new BaseCharacter.CharacterSkillSheet
		{
			fire_rate = new BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_FIRE_RATE_NAME].max_points, owned_skills[SKILL_FIRE_RATE_NAME].current_points),
			ammo_capacity = new BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_AMMO_CAPACITY_NAME].max_points, owned_skills[SKILL_AMMO_CAPACITY_NAME].current_points),
			accuracy = new BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_ACCURACY_NAME].max_points, owned_skills[SKILL_ACCURACY_NAME].current_points),
			projectile_speed = new BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_PROJECTILE_SPEED_NAME].max_points, owned_skills[SKILL_PROJECTILE_SPEED_NAME].current_points),
			weapon_draw_speed = new BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_WEAPON_DRAW_SPEED_NAME].max_points, owned_skills[SKILL_WEAPON_DRAW_SPEED_NAME].current_points)
		};
		
		return character_skill_sheet;
	}
	
	/// <summary>
	/// Builds the same five cap-and-points pairs as the method above, but in the New_BaseCharacter
	/// sheet type.
	/// </summary>
	public static New_BaseCharacter.CharacterSkillSheet getNewCharacterSkillSheet()
	{
		New_BaseCharacter.CharacterSkillSheet character_skill_sheet = new New_BaseCharacter.CharacterSkillSheet
		{
			fire_rate = new New_BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_FIRE_RATE_NAME].max_points, owned_skills[SKILL_FIRE_RATE_NAME].current_points),
			ammo_capacity = new New_BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_AMMO_CAPACITY_NAME].max_points, owned_skills[SKILL_AMMO_CAPACITY_NAME].current_points),
			accuracy = new New_BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_ACCURACY_NAME].max_points, owned_skills[SKILL_ACCURACY_NAME].current_points),
			projectile_speed = new New_BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_PROJECTILE_SPEED_NAME].max_points, owned_skills[SKILL_PROJECTILE_SPEED_NAME].current_points),
			weapon_draw_speed = new New_BaseCharacter.CharacterSkillStat(skill_definitions[SKILL_WEAPON_DRAW_SPEED_NAME].max_points, owned_skills[SKILL_WEAPON_DRAW_SPEED_NAME].current_points)
		};
		
		return character_skill_sheet;
	}
	
	[Serializable]
	public class SkillDefinition
	{
		public ObscuredString name;
		public ObscuredString description;
		public ObscuredInt max_points;
		public ObscuredInt sort_order;
		
		/// <summary>
		/// The name is cleaned through PlayerDatabaseUtils on every read; the stored name is left
		/// unchanged.
		/// </summary>
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
	}
	
	[Serializable]
	public class OwnedSkill
	{
		public ObscuredString name;
		public ObscuredInt current_points;
		
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
		
		/// <summary>
		/// The parameterless constructor allows an instance to be created first and have its fields
		/// filled afterwards.
		/// </summary>
		public OwnedSkill(){}
		
		public OwnedSkill(ObscuredString skill_name, ObscuredInt skill_current_points)
		{
			name = skill_name;
			current_points = skill_current_points;
		}
	}
}
