/*
 * Tracks which game characters are defined, unlocked and owned, and which one the player is using,
 * in static dictionaries keyed by character name. Unlocking and acquiring write new records into
 * the unlocked and owned maps, and buying first spends the definition's deul token cost.
 * setCurrentCharacter picks the active record, falls back to "Pooli", and loads the matching
 * prefab from Resources by its cleaned name. The query methods compare the definition, unlocked
 * and owned maps to build filtered or ordered lists. The dictionaries must be assigned, and for
 * the name lists a current character set, before those methods run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public static class CharacterInventory
{
	/// <summary>
	/// Content item describing one character; unlocking it also records it in the unlocked
	/// dictionary.
	/// </summary>
	[System.Serializable]
	public class CharacterDefinition : ContentItem
	{
		public CharacterDefinition()
		{
		}

		public override Type inventory_type { get { return typeof(CharacterInventory); } }
		public override InventoryEnumType inventory_enum_type { get { return InventoryEnumType.Character; } }

		public ObscuredString special_name;
		public ObscuredString special_description;

		public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }

		/// <summary>
		/// Runs the base unlock first, then adds or replaces this character's record in
		/// unlocked_characters, stamped with the current UTC time.
		/// </summary>
		public override void unlock()
		{
			base.unlock();

			CharacterInventory.unlockCharacter(name);
		}
	}


	/// <summary>
	/// Record of when a character was unlocked, stored as the value in unlocked_characters under
	/// the same name.
	/// </summary>
	[System.Serializable]
	public class UnlockedCharacter
	{
		public ObscuredString name;
		public ALTARIODateTime unlock_datetime;

		public UnlockedCharacter()
		{
		}

		public UnlockedCharacter(ObscuredString character_name, ALTARIODateTime character_unlock_datetime)
		{
			if (name == "Giuseppe")
				FashionItemInventory.unlockFashionItem("Mafia Hat");

			name = character_name;
			unlock_datetime = character_unlock_datetime;
		}

		public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }
	}


	/// <summary>
	/// Record of when a character was acquired; setCurrentCharacter also creates unstored ones for
	/// demo characters.
	/// </summary>
	[System.Serializable]
	public class OwnedCharacter
	{
		public OwnedCharacter()
		{
		}

		public OwnedCharacter(ObscuredString character_name, ALTARIODateTime character_acquisition_datetime)
		{
			if (name == "Giuseppe")
			{
				FashionItemInventory.unlockFashionItem("Mafia Hat");
				FashionItemInventory.acquireFashionItem("Mafia Hat");
			}

			name = character_name;
			acquisition_datetime = character_acquisition_datetime;
		}

		public ObscuredString name;
		public ALTARIODateTime acquisition_datetime;

		public ObscuredString clean_name { get { return PlayerDatabaseUtils.cleanString(name); } }
	}

	/// <summary>
	/// "Pooli" is the sole default owned name, and setCurrentCharacter reads it from
	/// owned_characters as its fallback.
	/// </summary>
	public static readonly ObscuredString[] DEFAULT_UNLOCKED_CHARACTER_NAMES =
	new ObscuredString[] {"Pooli", "Gondalf", "Bob"};
	public static readonly ObscuredString[] DEFAULT_OWNED_CHARACTER_NAMES =
	new ObscuredString[] {"Pooli"};
	/// <summary>
	/// Unlike the dictionaries below, this one is created at load; the others stay null until
	/// assigned, and any method here that reads them throws before then.
	/// </summary>
	public static Dictionary<ObscuredString, List<ObscuredString>> character_lines = new Dictionary<ObscuredString, List<ObscuredString>>();

	public static Dictionary<ObscuredString, CharacterDefinition> character_definitions;
	public static Dictionary<ObscuredString, UnlockedCharacter> unlocked_characters;
	public static Dictionary<ObscuredString, OwnedCharacter> owned_characters;
	public static OwnedCharacter current_owned_character; //stores the current character
	public static GameObject current_owned_character_prefab; //the currently loaded character


	/// <summary>
	/// Builds a new dictionary on each read, with the same keys and each definition upcast to
	/// ContentItem, so changes to the result do not touch character_definitions.
	/// </summary>
	public static Dictionary<ObscuredString, ContentItem> character_definitions_as_content_items
	{
		get
		{
			return character_definitions.ToDictionary(
			k => (ObscuredString)k.Key,
			v => (ContentItem)v.Value);
		}
	}

	//returns a new list
	public static List<ObscuredString> usable_character_names { get { return getUsableCharacterNames(); } }


	public static ObscuredBool character_definitions_are_downloaded;
	public static ObscuredBool unlocked_characters_are_downloaded;
	public static ObscuredBool owned_characters_are_downloaded;
	public static ObscuredBool loading_is_complete;


	// functions for unlocking, buying, and acquiring characters
	public static void unlockCharacter(ObscuredString name)
	{
		if (name == "Giuseppe")
		{
			FashionItemInventory.unlockFashionItem("Mafia Hat");
		}
		
		UnlockedCharacter new_unlocked_character = new UnlockedCharacter(name, (ALTARIODateTime)DateTime.UtcNow);
		// Indexer assignment replaces an existing record, so unlocking the same name twice resets
		// its unlock time to now instead of throwing.
		unlocked_characters[name] = new_unlocked_character;
	}

	public static void buyCharacter(ObscuredString name)
	{
		if (name == "Giuseppe")
		{
			FashionItemInventory.unlockFashionItem("Mafia Hat");
			FashionItemInventory.acquireFashionItem("Mafia Hat");
		}
		// Throws KeyNotFoundException if the name has no definition; the cost is taken before
		// acquireCharacter adds the owned record.
		Account.removeDeulTokens(character_definitions[name].deul_token_cost);
		acquireCharacter(name);
	}

	public static void acquireCharacter(ObscuredString name)
	{
		if (name == "Giuseppe")
		{
			FashionItemInventory.unlockFashionItem("Mafia Hat");
			FashionItemInventory.acquireFashionItem("Mafia Hat");
		}
		OwnedCharacter new_owned_character = new OwnedCharacter(name, (ALTARIODateTime)DateTime.UtcNow);
		// As with unlocking, acquiring an already owned name overwrites its record and acquisition
		// time.
		owned_characters[name] = new_owned_character;
	}


	/// <summary>
	/// Owned characters take priority over demo ones; a null or unknown name falls through to the
	/// "Pooli" default.
	/// </summary>
	public static void setCurrentCharacter(ObscuredString character_name)
	{
		ObscuredBool set_success = true;

		if (character_name == null)
		{
			set_success = false;
		}
		//account for locked characters
		else if (owned_characters.ContainsKey(character_name))
		{
			current_owned_character = owned_characters[character_name];
		}
		else if (DemoItemInventory.demo_characters.ContainsKey(character_name))
		{
			// A demo character gets a fresh record stamped now, which is not added to
			// owned_characters.
			current_owned_character = new OwnedCharacter(character_name, (ALTARIODateTime)DateTime.UtcNow);
		}
		else
		{
			set_success = false;
		}

		if (!set_success)
		{
			Debug.Log("Player does not own \"" + character_name + "\" character. Defaulting to \"Pooli\"");
			// Needs "Pooli" in owned_characters, otherwise this lookup throws.
			current_owned_character = owned_characters["Pooli"];;
		}

		// The prefab is found by the cleaned name; a missing resource, or one that is not a
		// GameObject, leaves it null.
		current_owned_character_prefab = Resources.Load(current_owned_character.clean_name) as GameObject;
	}


	/// <summary>
	/// Locked means defined but absent from unlocked_characters.
	/// </summary>
	public static List<CharacterDefinition> getLockedCharacterDefinitions()
	{
		return character_definitions.
			Where(key_value_pair => !unlocked_characters.ContainsKey(key_value_pair.Key)).
				Select(key_value_pair => key_value_pair.Value).ToList();
	}

	public static List<CharacterDefinition> getUnownedCharacterDefinitions()
	{
		return character_definitions.
			Where(key_value_pair => !owned_characters.ContainsKey(key_value_pair.Key)).
				Select(key_value_pair => key_value_pair.Value).ToList();
	}

	/// <summary>
	/// Unlocked but not yet owned, i.e. the characters the player could buy.
	/// </summary>
	public static List<CharacterDefinition> getUnlockedAndPurchasableCharactersDefinitions()
	{
		return character_definitions.
			Where(key_value_pair => unlocked_characters.ContainsKey(key_value_pair.Key) && !owned_characters.ContainsKey(key_value_pair.Key)).
				Select(key_value_pair => key_value_pair.Value).ToList();
	}


	public static CharacterDefinition[] getCharacterDefinitionOrder()
	{
		CharacterDefinition[] char_definitions = new CharacterDefinition[character_definitions.Count];
		ObscuredInt current_index = 0;
		// Sorted ascending by sort_order cast to int; OrderBy is stable, so equal values keep
		// dictionary enumeration order. Example: sort orders 3, 1, 2 give the definitions in the
		// order 1, 2, 3.
		foreach(var character_def_KVP in character_definitions.OrderBy(x => (int)x.Value.sort_order))
		{
			char_definitions[current_index] = character_def_KVP.Value;
			current_index++;
		}
		return char_definitions;
	}

	/// <summary>
	/// Walks the definitions in sort order and copies each owned one into the next free slot.
	/// Example: order A, B, C with B and C owned gives [B, C].
	/// </summary>
	public static OwnedCharacter[] getSortedOwnedCharacters()
	{
		CharacterDefinition[] character_definition_order = getCharacterDefinitionOrder();

		OwnedCharacter[] owned_chars = new OwnedCharacter[owned_characters.Count];
		ObscuredInt current_index = 0;
		for (ObscuredInt i = 0; i < character_definition_order.Length; i++)
		{
			ObscuredString cleanName = character_definition_order[i].name;
			if(owned_characters.ContainsKey(cleanName))
			{
				owned_chars[current_index] = owned_characters[cleanName];
				current_index++;
			}
		}
		return owned_chars;
	}

	public static List<ObscuredString> getSurvivalCharacterNames()
	{
		List<ObscuredString> survivalCharacterNames = new List<ObscuredString>();
		// Add the names of all defined characters except the current one and "Pooli".
		foreach (KeyValuePair<ObscuredString, CharacterDefinition> entry in character_definitions)
		{
			// The current character is excluded by raw name while "Pooli" is checked against the
			// cleaned name; the list holds cleaned names. Needs current_owned_character set.
			if (entry.Value.name != current_owned_character.name && entry.Value.clean_name != "Pooli")
			{
				survivalCharacterNames.Add(entry.Value.clean_name);
			}
		}
		return survivalCharacterNames;
	}

	public static List<ObscuredString> getOwnedCharactersNames()
	{
		List<ObscuredString> ownedCharacterNames = new List<ObscuredString>();
		// Add the names of the owned characters except the current one and "Pooli".
		foreach (KeyValuePair<ObscuredString, OwnedCharacter> entry in owned_characters)
		{
			if (entry.Value.name != current_owned_character.name && entry.Value.clean_name != "Pooli")
			{
				ownedCharacterNames.Add(entry.Value.clean_name);
			}
		}

		return ownedCharacterNames;
	}
	public static List<ObscuredString> getUnlockedCharactersNames()
	{
		List<ObscuredString> unlockedCharacterNames = new List<ObscuredString>();
		// Add the names of the unlocked characters except the current one.
		foreach (KeyValuePair<ObscuredString, UnlockedCharacter> entry in unlocked_characters)
		{
			// Only the current character is skipped here, so "Pooli" stays in the list.
			if (entry.Value.name != current_owned_character.name)
			{
				unlockedCharacterNames.Add(entry.Value.clean_name);
			}
		}
		return unlockedCharacterNames;
	}

	public static List<ObscuredString> getUnlockedCharacterNamesNotAccountSelected()
	{
		List<ObscuredString> unlockedCharacterNames = new List<ObscuredString>();
		// Add the names of the unlocked characters except the current one.
		foreach (KeyValuePair<ObscuredString, UnlockedCharacter> entry in unlocked_characters)
		{
			if (entry.Value.name != current_owned_character.name && entry.Value.clean_name != current_owned_character.clean_name)
			{
				unlockedCharacterNames.Add(entry.Value.clean_name);
			}
		}
		return unlockedCharacterNames;
	}

	public static List<ObscuredString> getUsableCharacterNames()
	{
		// Owned names come first, then demo names; a name in both appears twice, since nothing
		// removes duplicates.
		List<ObscuredString> usable_character_names = new List<ObscuredString>(owned_characters.Keys);
		usable_character_names.AddRange(new List<ObscuredString>(DemoItemInventory.demo_characters.Keys));

		return usable_character_names;
	}
}
