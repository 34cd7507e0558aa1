/*
 * Holds the player's statistics as static state: one dictionary of statistic definitions and four
 * dictionaries of owned values, split by value kind. Each dictionary is keyed by statistic name.
 * Each owned class pairs a name with a value of a single type, so a given statistic's value sits
 * in whichever dictionary matches that type. Three flags record loading progress and start false.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//STATIC CLASSES
public static class StatisticInventory
{
	/// <summary>
	/// Each member has an explicit value, so the stored numbers stay fixed even if members are
	/// reordered. There is one member for each owned-value dictionary below.
	/// </summary>
	public enum StatisticType
	{
		Datetime = 100,
		Float = 200,
		Integer = 300,
		String = 400
	}
	
	/// <summary>
	/// Definitions describe a statistic and its value kind but hold no value; the player's values
	/// live in the four dictionaries that follow.
	/// </summary>
	public static Dictionary<ObscuredString, StatisticDefinition> statistic_definitions = new Dictionary<ObscuredString, StatisticDefinition>();
	public static Dictionary<ObscuredString, OwnedDatetimeStatistic> owned_datetime_statistics = new Dictionary<ObscuredString, OwnedDatetimeStatistic>();
	public static Dictionary<ObscuredString, OwnedFloatStatistic> owned_float_statistics = new Dictionary<ObscuredString, OwnedFloatStatistic>();
	public static Dictionary<ObscuredString, OwnedIntegerStatistic> owned_integer_statistics = new Dictionary<ObscuredString, OwnedIntegerStatistic>();
	public static Dictionary<ObscuredString, OwnedStringStatistic> owned_string_statistics = new Dictionary<ObscuredString, OwnedStringStatistic>();
	
	public static ObscuredBool statistic_definitions_are_downloaded = false;
	public static ObscuredBool owned_statistics_are_downloaded = false;
	/// <summary>
	/// Nothing in this class reads these flags, so callers must check them before trusting the
	/// dictionaries.
	/// </summary>
	public static ObscuredBool loading_is_complete = false;
	
	[Serializable]
	public class StatisticDefinition
	{
		public ObscuredString name;
		public ObscuredString description;
		public ObscuredInt sort_order;
		/// <summary>
		/// This field is a plain enum, not an obscured type like the other fields.
		/// </summary>
		public StatisticType type;
		
		/// <summary>
		/// The cleaned name is derived on each read through PlayerDatabaseUtils.
		/// </summary>
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
	}
	
	[Serializable]
	public class OwnedDatetimeStatistic
	{
		public ObscuredString name;
		/// <summary>
		/// This value is held as ALTARIODateTime rather than an obscured type, unlike the values in
		/// the other owned classes.
		/// </summary>
		public ALTARIODateTime value;
		
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
		
		/// <summary>
		/// An empty constructor allows creation first and assignment of name and value later.
		/// </summary>
		public OwnedDatetimeStatistic(){}
		
		public OwnedDatetimeStatistic
		(
			ObscuredString statistic_name,
			ALTARIODateTime statistic_value
		)
		{
			name = statistic_name;
			value = statistic_value;
		}
	}
	
	[Serializable]
	public class OwnedFloatStatistic
	{
		public ObscuredString name;
		/// <summary>
		/// The float value is kept obscured in memory like the name.
		/// </summary>
		public ObscuredFloat value;
		
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
		
		public OwnedFloatStatistic(){}
		
		public OwnedFloatStatistic
		(
			ObscuredString statistic_name,
			ObscuredFloat statistic_value
		)
		{
			name = statistic_name;
			value = statistic_value;
		}
	}
	
	[Serializable]
	public class OwnedIntegerStatistic
	{
		public ObscuredString name;
		/// <summary>
		/// The integer value is kept obscured in memory.
		/// </summary>
		public ObscuredInt value;
		
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
		
		public OwnedIntegerStatistic(){}
		
		public OwnedIntegerStatistic
		(
			ObscuredString statistic_name,
			ObscuredInt statistic_value
		)
		{
			name = statistic_name;
			value = statistic_value;
		}
	}
	
	[Serializable]
	public class OwnedStringStatistic
	{
		public ObscuredString name;
		/// <summary>
		/// Both the name and the string value are obscured.
		/// </summary>
		public ObscuredString value;
		
		public ObscuredString clean_name { get{ return PlayerDatabaseUtils.cleanString(name); } }
		
		public OwnedStringStatistic(){}
		
		public OwnedStringStatistic
		(
			ObscuredString statistic_name,
			ObscuredString statistic_value
		)
		{
			name = statistic_name;
			value = statistic_value;
		}
	}
}
