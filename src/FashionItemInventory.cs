/*
 * Keeps the player's fashion item state in static dictionaries keyed by item name: the catalogue
 * of definitions, the unlocked items and the owned items. Unlocking a definition records an unlock
 * entry, and buying deducts tokens and then records ownership. The query methods compare the
 * catalogue against the unlocked and owned dictionaries to list locked, unowned or purchasable
 * items. setCurrentFashionItem chooses what the current character wears, accepting an owned, demo
 * or default item, and loads its prefab from Resources by cleaned name. The three dictionaries
 * start null, so they must be assigned before any method here runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;


public static class FashionItemInventory
{
    public static readonly ObscuredString[] DEFAULT_UNLOCKED_FASHION_ITEM_NAMES = new ObscuredString[]{
    };

    public static readonly ObscuredString[] DEFAULT_OWNED_FASHION_ITEM_NAMES = new ObscuredString[]{
    };

    /// <summary>
    /// Maps character names to their starting fashion item; "None" is the same string
    /// setCurrentFashionItem treats as clearing the slot.
    /// </summary>
    public static readonly Dictionary<ObscuredString, ObscuredString> DEFAULT_CHARACTER_FASHION_ITEMS = new Dictionary<ObscuredString, ObscuredString>(){
        {"Bob", "None"},
        {"Butch", "None"},
        {"Chuck", "Army Helmet"},
        {"Dave", "None"},
        {"Drake", "None"},
        {"Gilza", "None"},
        {"Giuseppe", "Mafia Hat"},
        {"Gondalf", "Bottle Academy Hat"},
        {"Jessica", "Threadbare Top Hat"},
        {"Johnny", "Cap"},
        {"Pooli", "None"},
        {"Sergei", "None"},
        {"Smith", "Agent Sunglasses"}
    };

    [System.Serializable]
    public class FashionItemDefinition : ContentItem
    {
        public override Type inventory_type{get{return typeof(FashionItemInventory);}}

        public override InventoryEnumType inventory_enum_type{get{return InventoryEnumType.FashionItem;}}

	    public ObscuredString clean_name{get{ return PlayerDatabaseUtils.cleanString(this.name);}}

		/// <summary>
		/// Runs the base unlock first, then records the item in unlocked_fashion_items under its
		/// raw name, not clean_name.
		/// </summary>
		public override void unlock()
		{
			base.unlock();

			FashionItemInventory.unlockFashionItem(this.name);
		}
    }

    [System.Serializable]
    public class UnlockedFashionItem
    {
		public ObscuredString name;
		public ALTARIODateTime unlock_datetime;

		public UnlockedFashionItem(){}

     	public UnlockedFashionItem(ObscuredString fashion_item_name, ALTARIODateTime fashion_item_datetime)
     	{
     		this.name = fashion_item_name;
			this.unlock_datetime = fashion_item_datetime;
     	}

     	public ObscuredString clean_name{get{ return PlayerDatabaseUtils.cleanString(this.name);}}
    }

    [System.Serializable]
    public class OwnedFashionItem
    {
		public ObscuredString name;
		public ALTARIODateTime acquisition_datetime;

		public OwnedFashionItem(){}

     	public OwnedFashionItem(ObscuredString fashion_item_name, ALTARIODateTime fashion_item_acquisition_datetime)
     	{
     		this.name = fashion_item_name;
			this.acquisition_datetime = fashion_item_acquisition_datetime;
     	}

     	public ObscuredString clean_name{get{ return PlayerDatabaseUtils.cleanString(this.name);}}
    }

    /// <summary>
    /// The query methods look up the unlocked and owned dictionaries with these keys, so all three
    /// must use the same item names.
    /// </summary>
    public static Dictionary<ObscuredString, FashionItemDefinition> fashion_item_definitions;
	public static Dictionary<ObscuredString, UnlockedFashionItem> unlocked_fashion_items;
	public static Dictionary<ObscuredString, OwnedFashionItem> owned_fashion_items;

	/// <summary>
	/// Both are set by setCurrentFashionItem and are null when nothing is worn.
	/// </summary>
	public static OwnedFashionItem current_owned_fashion_item = null;
	public static GameObject current_fashion_item_prefab = null;

	public static void unlockFashionItem(ObscuredString name)
	{
		UnlockedFashionItem unlocked_fashion_item = new UnlockedFashionItem(name, (ALTARIODateTime)DateTime.UtcNow);
		// The indexer replaces any earlier entry, so unlocking twice only refreshes the timestamp.
		unlocked_fashion_items[name] = unlocked_fashion_item;
	}

	public static void buyFashionItem(ObscuredString name)
	{
		// The definition lookup throws KeyNotFoundException for an unknown name before any tokens
		// are removed; tokens are taken before ownership is recorded.
		Account.removeDeulTokens(fashion_item_definitions[name].deul_token_cost);
		acquireFashionItem(name);
	}

	public static void acquireFashionItem(ObscuredString name)
	{
		OwnedFashionItem owned_fashion_item = new OwnedFashionItem(name, (ALTARIODateTime)DateTime.UtcNow);
		// Overwrites an existing entry, so acquiring an owned item again resets its acquisition
		// time.
		owned_fashion_items[name] = owned_fashion_item;
	}

	public static void setCurrentFashionItem(ObscuredString fashion_item_name)
	{
		// "None" clears both the item and its prefab without any ownership check.
		if (fashion_item_name == (ObscuredString)"None")
		{
			current_owned_fashion_item = null;
			current_fashion_item_prefab = null;
		}
		else
		{
			ObscuredBool owned_or_demoed_item = true;

			if (fashion_item_name == null)
			{
				owned_or_demoed_item = false;
			}
			else if (owned_fashion_items.ContainsKey(fashion_item_name))
			{
				current_owned_fashion_item = owned_fashion_items[fashion_item_name];
			}
			else if (DemoItemInventory.demo_fashion_items.ContainsKey(fashion_item_name) || DEFAULT_CHARACTER_FASHION_ITEMS[CharacterInventory.current_owned_character.name] == fashion_item_name)
			{
				// Demo and default items get a fresh OwnedFashionItem that is not added to
				// owned_fashion_items. The default check indexes by the current character's name
				// and throws if that character has no entry in DEFAULT_CHARACTER_FASHION_ITEMS.
				current_owned_fashion_item = new OwnedFashionItem(fashion_item_name, (ALTARIODateTime)DateTime.UtcNow);
			}
			else
			{
				owned_or_demoed_item = false;
			}

			// A rejected name returns early, leaving the previous item and prefab in place.
			if ((bool)owned_or_demoed_item == false)
			{
				Debug.Log("Player does not own \""+(string)fashion_item_name+"\" fashion item, is not a default item, and isn't demoing it. Ignoring the set request.");
				return;
			}

            // Resources.Load gives null when no asset exists at the cleaned name, and the as cast
            // gives null for a non-GameObject asset, so the prefab can be null while the item is
            // set.
            current_fashion_item_prefab = Resources.Load(current_owned_fashion_item.clean_name) as GameObject;
		}
	}

	public static List<FashionItemDefinition> getLockedFashionItemDefinitions()
	{
        // "Mafia Hat" is always left out, even while it is locked.
        return fashion_item_definitions.Where(key_value_pair => unlocked_fashion_items.ContainsKey(key_value_pair.Key) == false &&
                                                                key_value_pair.Key != "Mafia Hat"
                ).Select(key_value_pair => key_value_pair.Value).ToList();
	}

	public static List<FashionItemDefinition> getUnownedFashionItemDefinitions()
	{
        return fashion_item_definitions.Where(key_value_pair => owned_fashion_items.ContainsKey(key_value_pair.Key) == false
                ).Select(key_value_pair => key_value_pair.Value).ToList();
	}

	public static List<FashionItemDefinition> getUnlockedAndPurchasableFashionItemsDefinitions()
	{
        return fashion_item_definitions.Where(key_value_pair => unlocked_fashion_items.ContainsKey(key_value_pair.Key) == true &&
                                                                owned_fashion_items.ContainsKey(key_value_pair.Key) == false
                ).Select(key_value_pair => key_value_pair.Value).ToList();
	}

	public static Dictionary<ObscuredString, ContentItem> fashion_item_definitions_as_content_items
	{
		get
		{
			// Builds a new dictionary on each access, so adding or removing entries in the result
			// does not change fashion_item_definitions.
			return fashion_item_definitions.ToDictionary(k => k.Key, v => (ContentItem)v.Value);
		}
	}

	public static FashionItemDefinition[] getFashionItemDefinitionOrder()
	{
		FashionItemDefinition[] ordered_array = new FashionItemDefinition[fashion_item_definitions.Count];
		ObscuredInt index = 0;

		// OrderBy is a stable sort, so definitions with equal sort_order keep the dictionary's
		// enumeration order.
		foreach(KeyValuePair<ObscuredString, FashionItemDefinition> kvp in fashion_item_definitions.OrderBy(x => x.Value.sort_order))
		{
			ordered_array[index] = kvp.Value;
			index++;
		}

		return ordered_array;
	}

	public static OwnedFashionItem[] getSortedOwnedFashionItems()
	{
		FashionItemDefinition[] ordered_fashion_item_definition_array = getFashionItemDefinitionOrder();

		// Sized to the owned count; owned names with no definition are never placed, so with 3
		// owned and 2 defined the result is [a, b, null].
		OwnedFashionItem[] ordered_fashion_item_array = new OwnedFashionItem[owned_fashion_items.Count];

		ObscuredInt ordered_fashion_item_array_index = 0;
		for (ObscuredInt i = 0; i < ordered_fashion_item_definition_array.Length; i++)
		{
			// Uses the definition's name field rather than its dictionary key, so the two must
			// match.
			ObscuredString stat_definition_name = ordered_fashion_item_definition_array[i].name;
			if (owned_fashion_items.ContainsKey(stat_definition_name))
			{
				ordered_fashion_item_array[ordered_fashion_item_array_index] = owned_fashion_items[stat_definition_name];
				ordered_fashion_item_array_index++;
			}
		}

		return ordered_fashion_item_array;
	}

	public static List<ObscuredString> usable_fashion_item_names
	{
		get
		{
			return getUsableFashionItemNames();
		}
	}

	public static List<ObscuredString> getUsableFashionItemNames()
	{
		// Owned names come first, then demo names; a name both owned and demoed appears twice, and
		// character defaults are not included.
		List<ObscuredString> usable_fashion_item_names = new List<ObscuredString>(owned_fashion_items.Keys);
		usable_fashion_item_names.AddRange(new List<ObscuredString>(DemoItemInventory.demo_fashion_items.Keys));

		return usable_fashion_item_names;
	}

	/// <summary>
	/// These flags start false; nothing in this class reads or writes them.
	/// </summary>
	public static ObscuredBool fashion_item_definitions_are_downloaded = false;
	public static ObscuredBool unlocked_fashion_items_are_downloaded = false;
	public static ObscuredBool owned_fashion_items_are_downloaded = false;

	public static ObscuredBool loading_is_complete = false;
}
