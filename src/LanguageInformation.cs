/*
 * Keeps the table of language definitions, keyed by name. setLanguageDefinitions rebuilds that
 * table from a downloaded array and does not touch the two flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public static class LanguageInformation
{
	[Serializable]
	public class LanguageDefinition
	{
		public ObscuredString name;
		public ObscuredInt sort_order;

		public LanguageDefinition()
		{
		}

		/// <summary>
		/// The name after PlayerDatabaseUtils.cleanString, computed again on each read.
		/// </summary>
		public ObscuredString clean_name
		{
			get
			{
				return(PlayerDatabaseUtils.cleanString(this.name));
			}
		}
	}
	
	public static Dictionary<ObscuredString, LanguageDefinition> language_definitions 		= null;
	
	public static ObscuredBool language_definitions_are_downloaded							= false;
	
	public static ObscuredBool loading_is_complete 											= false;
	
	public static void setLanguageDefinitions(LanguageDefinition[] the_language_definitions)
	{
		// A new dictionary replaces the old one, so earlier definitions are dropped. When two
		// entries share a name, the later one wins.
		language_definitions = new Dictionary<ObscuredString, LanguageDefinition>();
		foreach(LanguageDefinition language_definition in the_language_definitions)
		{
			// Any definition named exactly "Portuguese" is left out of the table.
			if(language_definition.name != "Portuguese")
			{
				language_definitions[language_definition.name] = language_definition;
			}
		}
		
		return;
	}
}
