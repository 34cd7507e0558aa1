/*
 * Tracks weapon definitions and which weapons the player has unlocked and owns, each as a static
 * dictionary keyed by weapon name. Buying charges the definition's token cost and then records
 * ownership. Unlocking records the name with the current UTC time. setCurrentWeapon picks the
 * equipped weapon from owned weapons or demo weapons and loads its prefab, falling back to "Sandy
 * Eagle". The dictionaries start null, so they must be filled before any method here is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;

public static class WeaponInventory
{
	/// <summary>
	/// Both default lists hold the single weapon that setCurrentWeapon also uses as its fallback.
	/// </summary>
	public static readonly ObscuredString[] DEFAULT_UNLOCKED_WEAPON_NAMES = {
		/* Standard Weapons */
		"Sandy Eagle"
	};

	public static readonly ObscuredString[] DEFAULT_OWNED_WEAPON_NAMES = {
		/* Standard Weapons */
		"Sandy Eagle"
	};

	[Serializable]
	public class WeaponDefinition : ContentItem
	{
		public ObscuredString 	ammo_name;
		public ObscuredString 	ammo_description;

		public ObscuredInt		base_ammo_count;
		public ObscuredInt 		max_ammo_count;
		public ObscuredFloat	knockback_force;

		public WeaponDefinition()
		{
		}

		public ObscuredInt skill_based_ammo_count
		{
			get
			{
				return(this.calculateSkillBasedAmmoCount());
			}
		}

		public override Type inventory_type
		{
			get
			{
				return(typeof(WeaponInventory));
			}
		}

		public override ContentItem.InventoryEnumType inventory_enum_type
		{
			get
			{
				return(ContentItem.InventoryEnumType.Weapon);
			}
		}

		public ObscuredString clean_name
		{
			get
			{
				return(PlayerDatabaseUtils.cleanString(this.name));
			}
		}

		/// <summary>
		/// After the base unlock, the weapon is recorded in unlocked_weapons. Unlocking it again
		/// overwrites the timestamp.
		/// </summary>
		public override void unlock()
		{
			base.unlock();
			WeaponInventory.unlockWeapon(this.name);
		}

		/// <summary>
		/// The skill value scales the gap between base and max ammo, and the result is truncated
		/// toward zero. With base 10, max 30 and a value of 0.53, the extra ammo is 20 × 0.53 =
		/// 10.6, truncated to 10, which gives 20.
		/// </summary>
		private ObscuredInt calculateSkillBasedAmmoCount()
		{
			ObscuredFloat skill_percentage = SkillInventory.calculatePercentageOfSkillOwned("Ammo Capacity");

			ObscuredFloat extra_ammo_count = (ObscuredFloat)(float)((int)max_ammo_count - (int)base_ammo_count);
			extra_ammo_count = (float)extra_ammo_count * (float)skill_percentage;

			ObscuredInt ammo_count = (ObscuredInt)((int)(float)extra_ammo_count + (int)base_ammo_count);
			return(ammo_count);
		}
	}

	[Serializable]
	public class UnlockedWeapon
	{
		public ObscuredString name;
		public ALTARIODateTime unlock_datetime;

		public UnlockedWeapon()
		{
		}

		public UnlockedWeapon(ObscuredString weapon_name, ALTARIODateTime weapon_unlock_datetime)
		{
			this.name = weapon_name;
			this.unlock_datetime = weapon_unlock_datetime;
		}

		public ObscuredString clean_name
		{
			get
			{
				return(PlayerDatabaseUtils.cleanString(this.name));
			}
		}
	}

	[Serializable]
	public class OwnedWeapon
	{
		public ObscuredString name;
		public ALTARIODateTime acquisition_datetime;

		public OwnedWeapon()
		{
		}

		public OwnedWeapon(ObscuredString weapon_name, ALTARIODateTime weapon_acquisition_datetime)
		{
			this.name = weapon_name;
			this.acquisition_datetime = weapon_acquisition_datetime;
		}

		public ObscuredString clean_name
		{
			get
			{
				return(PlayerDatabaseUtils.cleanString(this.name));
			}
		}
	}
	
	/// <summary>
	/// Each read builds a new dictionary with the values upcast to ContentItem. It throws if
	/// weapon_definitions is still null.
	/// </summary>
	public static Dictionary<ObscuredString, ContentItem> 	weapon_definitions_as_content_items 					{ get { return(weapon_definitions.ToDictionary(k => k.Key, v => (ContentItem)v.Value)); } }
	public static Dictionary<ObscuredString, WeaponDefinition> 	weapon_definitions 										= null;
	public static Dictionary<ObscuredString, UnlockedWeapon> 	unlocked_weapons 										= null;
	public static Dictionary<ObscuredString, OwnedWeapon> 		owned_weapons 											= null;
	public static OwnedWeapon									current_owned_weapon 									= null;
	public static GameObject 									current_owned_weapon_prefab 							= null;

	/// <summary>
	/// Recomputed on every read, so changes to owned or demo weapons show up at once.
	/// </summary>
	public static List<ObscuredString> 							usable_weapon_names			{ get { return(WeaponInventory.getUsableWeaponNames()); } }
	
	public static ObscuredBool weapon_definitions_are_downloaded						= false;
	public static ObscuredBool unlocked_weapons_are_downloaded							= false;
	public static ObscuredBool owned_weapons_are_downloaded								= false;
	public static ObscuredBool loading_is_complete 										= false;
	
	public static void unlockWeapon(ObscuredString name)
	{
		// The entry is stored even if the name has no definition. An existing entry is replaced.
		UnlockedWeapon unlocked_weapon = new UnlockedWeapon(name, (ALTARIODateTime)DateTime.UtcNow);
		WeaponInventory.unlocked_weapons[name] = unlocked_weapon;

		return;
	}
	
	public static void buyWeapon(ObscuredString name)
	{
		// The dictionary lookup throws KeyNotFoundException for an unknown name before any tokens
		// are removed.
		Account.removeDeulTokens((ObscuredInt)WeaponInventory.weapon_definitions[name].deul_token_cost);
		WeaponInventory.acquireWeapon(name);
		
		return;
	}
	
	public static void acquireWeapon(ObscuredString name)
	{
		OwnedWeapon owned_weapon = new OwnedWeapon(name, (ALTARIODateTime)DateTime.UtcNow);
		WeaponInventory.owned_weapons[name] = owned_weapon;

		return;
	}
	
	public static void setCurrentWeapon(ObscuredString weapon_name)
	{
		// The flag stays true only when an owned or demo weapon was found. A false value triggers
		// the fallback.
		ObscuredBool player_should_default_to_sandy_eagle = (ObscuredBool)true;
		if(weapon_name == null)
		{
			player_should_default_to_sandy_eagle = (ObscuredBool)false;
		}
		else if(WeaponInventory.owned_weapons.ContainsKey(weapon_name))
		{
			WeaponInventory.current_owned_weapon = WeaponInventory.owned_weapons[weapon_name];
		}
		else if(DemoItemInventory.demo_weapons.ContainsKey(weapon_name))
		{
			// Demo weapons get a temporary OwnedWeapon that is not added to owned_weapons.
			WeaponInventory.current_owned_weapon = new WeaponInventory.OwnedWeapon(weapon_name, (ALTARIODateTime)DateTime.UtcNow);
		}
		else
		{
			player_should_default_to_sandy_eagle = (ObscuredBool)false;
		}

		if(!(bool)player_should_default_to_sandy_eagle)
		{
			Debug.Log("Player does not own \"" + (string)weapon_name + "\" weapon. Defaulting to \"Sandy Eagle\"");
			// This needs "Sandy Eagle" to be in owned_weapons. Otherwise the indexer throws.
			WeaponInventory.current_owned_weapon = owned_weapons["Sandy Eagle"];
		}
		
		// The prefab is loaded from Resources by the cleaned name. If nothing matches, the field
		// becomes null.
		WeaponInventory.current_owned_weapon_prefab = Resources.Load(current_owned_weapon.clean_name) as GameObject;
		
		return;
	}
	
	public static List<WeaponDefinition> getLockedWeaponDefinitions()
	{
		List<WeaponDefinition> r_locked_weapon_definitions = WeaponInventory.weapon_definitions.Where(key_value_pair => !WeaponInventory.unlocked_weapons.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
		return(r_locked_weapon_definitions);
	}
	
	public static List<WeaponDefinition> getUnownedWeaponDefinitions()
	{
		List<WeaponDefinition> r_unowned_weapon_definitions = WeaponInventory.weapon_definitions.Where(key_value_pair => !WeaponInventory.owned_weapons.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
		return(r_unowned_weapon_definitions);
	}
	
	/// <summary>
	/// These are weapons that are unlocked but not yet owned.
	/// </summary>
	public static List<WeaponDefinition> getUnlockedAndPurchasableWeaponsDefinitions()
	{
		List<WeaponDefinition> r_unlocked_and_purchasable_weapon_definitions = WeaponInventory.weapon_definitions.Where(key_value_pair => WeaponInventory.unlocked_weapons.ContainsKey(key_value_pair.Key) && !WeaponInventory.owned_weapons.ContainsKey(key_value_pair.Key)).Select(key_value_pair => key_value_pair.Value).ToList();
		return(r_unlocked_and_purchasable_weapon_definitions);
	}
	
	public static WeaponDefinition[] getWeaponDefinitionOrder()
	{
		WeaponDefinition[] weapon_definition_order = new WeaponDefinition[WeaponInventory.weapon_definitions.Count];
		ObscuredInt index = (ObscuredInt)0;
		// OrderBy is stable, so definitions with equal sort_order keep the dictionary's
		// enumeration order.
		foreach(KeyValuePair <ObscuredString, WeaponDefinition> weapon_definition in WeaponInventory.weapon_definitions.OrderBy(x => (int)x.Value.sort_order))
		{
			weapon_definition_order[(int)index] = weapon_definition.Value;
			index++;
		}
		
		return(weapon_definition_order);
	}
	
	/// <summary>
	/// Returns owned weapons in definition sort order. The array is sized to the number of owned
	/// weapons, so any owned name without a definition leaves a null slot at the end. For example,
	/// with 3 owned weapons and 2 of them defined, the last slot stays null.
	/// </summary>
	public static OwnedWeapon[] getOwnedWeaponSortOrders()
	{
		WeaponDefinition[] weapon_definition_order = WeaponInventory.getWeaponDefinitionOrder();
		OwnedWeapon[] owned_weapon_sort_orders = new OwnedWeapon[WeaponInventory.owned_weapons.Count];
		ObscuredInt owned_weapon_count = (ObscuredInt)0;
		for(ObscuredInt i = (ObscuredInt)0; (int)i < weapon_definition_order.Length; i++)
		{
			ObscuredString weapon_name = weapon_definition_order[(int)i].name;
			if(WeaponInventory.owned_weapons.ContainsKey(weapon_name))
			{
				owned_weapon_sort_orders[(int)owned_weapon_count] = WeaponInventory.owned_weapons[weapon_name];
				owned_weapon_count++;
			}
		}
		
		return(owned_weapon_sort_orders);
	}
	
	public static List<ObscuredString> getUsableWeaponNames()
	{
		// Owned names come first, then demo names. A weapon that is both owned and a demo weapon
		// appears twice.
		List<ObscuredString> usable_weapon_names = new List<ObscuredString>(WeaponInventory.owned_weapons.Keys);
		usable_weapon_names.AddRange(new List<ObscuredString>(DemoItemInventory.demo_weapons.Keys));
		
		return(usable_weapon_names);
	}
}
