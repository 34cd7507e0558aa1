/*
 * Keeps the game's breakable catalogue and the player's owned breakables in two static
 * dictionaries keyed by name, and answers ownership queries by matching keys between them. A
 * definition's unlock runs the base content-item unlock and then records ownership through
 * acquireBreakable, so both dictionaries must use the same name keys for the queries to line up.
 * The download and loading flags are plain static state that nothing here reads or sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public static class BreakableInventory {
	public static Dictionary<ObscuredString, BreakableDefinition> breakable_definitions = new Dictionary<ObscuredString, BreakableDefinition>();
	
	public static Dictionary<ObscuredString, OwnedBreakable> owned_breakables = new Dictionary<ObscuredString, OwnedBreakable>();
	
	public static readonly ObscuredString[] DEFAULT_OWNED_BREAKABLE_NAMES = new ObscuredString[] {
		"Beer Bottle",
		"Soccer Ball",
		"Road Cone"
	};
	
	public static ObscuredBool breakable_definitions_are_downloaded = false;
	public static ObscuredBool owned_breakables_are_downloaded = false;
	public static ObscuredBool loading_is_complete = false;
	
	[Serializable]
	public class BreakableDefinition : ContentItem {
		public BreakableDefinition ()
		{
		}
		
		public override System.Type inventory_type {
			get {
				return typeof(BreakableInventory);
			}
		}
		
		public override ContentItem.InventoryEnumType inventory_enum_type {
			get {
				return ContentItem.InventoryEnumType.Breakable;
			}
		}
		
		public ObscuredString clean_name {
			get {
				return PlayerDatabaseUtils.cleanString(name);
			}
		}
		
		public override void unlock ()
		{
			base.unlock();
			
			BreakableInventory.acquireBreakable(name);
		}
	}
	
	[Serializable]
	public class OwnedBreakable {
		public ObscuredString name;
		public ALTARIODateTime acquisition_datetime;
		
		public OwnedBreakable()
		{
		}
		
		public OwnedBreakable(ObscuredString breakable_name, ALTARIODateTime breakable_acquisition_datetime)
		{
			name = breakable_name;
			acquisition_datetime = breakable_acquisition_datetime;
		}
		
		public ObscuredString clean_name {
			get {
				return PlayerDatabaseUtils.cleanString(name);
			}
		}
	}
	
	public static void acquireBreakable(ObscuredString name)
	{
		// Stamps the record with the current UTC time; assigning by key means a repeat acquisition
		// replaces the earlier entry and its timestamp rather than throwing on a duplicate.
		OwnedBreakable owned_breakable = new OwnedBreakable(name, (ALTARIODateTime)DateTime.UtcNow);
		
		owned_breakables[name] = owned_breakable;
	}
	
	public static List<BreakableDefinition> getUnownedBreakableDefinitions()
	{
		return (from key_value_pair in breakable_definitions
				where !owned_breakables.ContainsKey(key_value_pair.Key)
				select key_value_pair.Value).ToList();
	}
	
	public static List<ObscuredString> getOwnedBreakablesNames()
	{
		List<ObscuredString> owned_breakable_names = new List<ObscuredString>();
		
		// Iterates definitions rather than owned entries, so an owned name with no matching
		// definition is left out; each result is "Breakable" followed by whatever cleanString
		// returns for the definition's name.
		foreach (KeyValuePair<ObscuredString, BreakableDefinition> breakable_definition_key_value_pair in breakable_definitions)
		{
			if (owned_breakables.ContainsKey(breakable_definition_key_value_pair.Key))
			{
				owned_breakable_names.Add("Breakable" + (string)breakable_definition_key_value_pair.Value.clean_name);
			}
		}
		
		return owned_breakable_names;
	}
	
	public static List<ObscuredString> getAllBreakables()
	{
		List<ObscuredString> owned_breakable_names = new List<ObscuredString>();
		
		foreach (KeyValuePair<ObscuredString, BreakableDefinition> breakable_definition_key_value_pair in breakable_definitions)
		{
				// Adds an entry for every definition regardless of ownership, using the same
				// prefix format as getOwnedBreakablesNames.
				owned_breakable_names.Add("Breakable" + (string)breakable_definition_key_value_pair.Value.clean_name);
		}
		
		return owned_breakable_names;
	}
}
