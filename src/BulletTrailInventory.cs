/*
 * Tracks bullet trails at three levels in static dictionaries keyed by name: the catalogue of
 * definitions, trails the player has unlocked, and trails the player owns, plus the currently
 * selected trail and its loaded prefab. Unlocking a definition only adds an unlocked record, while
 * buyBulletTrail charges the token cost and then adds an owned record. setCurrentBulletTrail
 * accepts owned trails, demo trails from DemoItemInventory, or the literal "None", and loads the
 * prefab from Resources by cleaned name. The remaining queries filter or sort definitions by
 * comparing keys across the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class BulletTrailInventory {
	public static Dictionary<ObscuredString, BulletTrailDefinition> bullet_trail_definitions = new Dictionary<ObscuredString, BulletTrailDefinition>();
	
	public static Dictionary<ObscuredString, ContentItem> bullet_trail_definitions_as_content_items
	{
		get
		{
			// Builds a fresh dictionary on every access, so adding or removing keys in the result
			// does not affect bullet_trail_definitions.
			return (from k in BulletTrailInventory.bullet_trail_definitions
					select k).ToDictionary(k => k.Key, v => v.Value as ContentItem);
		}
	}
		
	public static Dictionary<ObscuredString, UnlockedBulletTrail> unlocked_bullet_trails = new Dictionary<ObscuredString, UnlockedBulletTrail>();
	
	public static readonly ObscuredString[] DEFAULT_UNLOCKED_BULLET_TRAIL_NAMES = new ObscuredString[] {
	};
	
	public static Dictionary<ObscuredString, OwnedBulletTrail> owned_bullet_trails = new Dictionary<ObscuredString, OwnedBulletTrail>();
	public static OwnedBulletTrail current_owned_bullet_trail;
	public static GameObject current_bullet_trail_prefab;
	
	public static readonly ObscuredString[] DEFAULT_OWNED_BULLET_TRAIL_NAMES = new ObscuredString[] {
	};
	
	public static ObscuredBool bullet_trail_definitions_are_downloaded = false;
	public static ObscuredBool unlocked_bullet_trails_are_downloaded = false;
	public static ObscuredBool owned_bullet_trails_are_downloaded = false;
	public static ObscuredBool loading_is_complete = false;
	
	[Serializable]
	public class BulletTrailDefinition : ContentItem {
		public BulletTrailDefinition ()
		{
		}
		
		public override System.Type inventory_type {
			get {
				return typeof(BulletTrailInventory);
			}
		}
		
		public override ContentItem.InventoryEnumType inventory_enum_type {
			get {
				return ContentItem.InventoryEnumType.BulletTrail;
			}
		}
		
		public ObscuredString clean_name {
			get {
				return PlayerDatabaseUtils.cleanString(name);
			}
		}
		
		public ObscuredString preview_image_file_name
		{
			get
			{
				return getPreviewImageFileName();
			}
		}
		
		public Sprite preview_sprite
		{
			get
			{
				// Loads from Resources on each access with no caching; Unity returns null when no
				// sprite exists at that path.
				return Resources.Load<Sprite>(preview_image_file_name);
			}
		}
		
		public override void unlock ()
		{
			base.unlock();
			
			// Records an unlocked entry only; ownership comes from buyBulletTrail or
			// acquireBulletTrail.
			BulletTrailInventory.unlockBulletTrail(name);
		}
	}
	
	[Serializable]
	public class UnlockedBulletTrail {
		public ObscuredString name;
		public ALTARIODateTime unlock_datetime;
		
		public UnlockedBulletTrail()
		{
		}
		
		public UnlockedBulletTrail(ObscuredString bullet_trail_name, ALTARIODateTime bullet_trail_unlock_datetime)
		{
			name = bullet_trail_name;
			unlock_datetime = bullet_trail_unlock_datetime;
		}
		
		public ObscuredString clean_name {
			get {
				return PlayerDatabaseUtils.cleanString(name);
			}
		}
	}
	
	[Serializable]
	public class OwnedBulletTrail {
		public ObscuredString name;
		public ALTARIODateTime acquisition_datetime;
		
		public OwnedBulletTrail()
		{
		}
		
		public OwnedBulletTrail(ObscuredString bullet_trail_name, ALTARIODateTime bullet_trail_acquisition_datetime)
		{
			name = bullet_trail_name;
			acquisition_datetime = bullet_trail_acquisition_datetime;
		}
		
		public ObscuredString clean_name {
			get {
				return PlayerDatabaseUtils.cleanString(name);
			}
		}
	}
	
	public static void unlockBulletTrail(ObscuredString name)
	{
		UnlockedBulletTrail unlocked_bullet_trail = new UnlockedBulletTrail(name, (ALTARIODateTime)DateTime.UtcNow);
		
		unlocked_bullet_trails[name] = unlocked_bullet_trail;
	}
	
	public static void buyBulletTrail(ObscuredString name)
	{
		// The definition lookup is evaluated first, so an unknown name throws KeyNotFoundException
		// before any tokens are removed; tokens are deducted before the owned record is added.
		Account.removeDeulTokens(bullet_trail_definitions[name].deul_token_cost);
		
		acquireBulletTrail(name);
	}
	
	public static void acquireBulletTrail(ObscuredString name)
	{
		OwnedBulletTrail owned_bullet_trail = new OwnedBulletTrail(name, (ALTARIODateTime)DateTime.UtcNow);
		
		owned_bullet_trails[name] = owned_bullet_trail;
	}
	
	public static void setCurrentBulletTrail(ObscuredString bullet_trail_name)
	{
		// The literal "None" clears both the selection and the prefab without any lookup.
		if (bullet_trail_name == "None")
		{
			current_owned_bullet_trail = null;
			current_bullet_trail_prefab = null;
			
			return;
		}
		
		ObscuredBool player_can_use_bullet_trail = true;
		
		if (bullet_trail_name == null)
		{
			// A null name is rejected here rather than used as a dictionary key, which would
			// throw.
			player_can_use_bullet_trail = false;
		}
		else if (owned_bullet_trails.ContainsKey(bullet_trail_name))
		{
			current_owned_bullet_trail = owned_bullet_trails[bullet_trail_name];
		}
		else if (DemoItemInventory.demo_bullet_trails.ContainsKey(bullet_trail_name))
		{
			// A demo trail gets a temporary owned record held only as the current selection, never
			// added to owned_bullet_trails.
			current_owned_bullet_trail = new OwnedBulletTrail(bullet_trail_name, (ALTARIODateTime)DateTime.UtcNow);
		}
		else
		{
			player_can_use_bullet_trail = false;
		}
		
		// On rejection the previous selection and prefab are kept unchanged.
		if (!player_can_use_bullet_trail)
		{
			Debug.Log("Player does not own \"" + (string)bullet_trail_name + "\" bullet trail and isn't demoing it. Ignoring the set request.");
			
			return;
		}
		
		// Uses the cleaned name as a Resources path; if nothing loads or the asset is not a
		// GameObject, the prefab becomes null while the selection stays set.
		current_bullet_trail_prefab = Resources.Load(current_owned_bullet_trail.clean_name) as GameObject;
	}
	
	public static List<BulletTrailDefinition> getLockedBulletTrailDefinitions()
	{
		return (from key_value_pair in bullet_trail_definitions
				where !unlocked_bullet_trails.ContainsKey(key_value_pair.Key)
				select key_value_pair.Value
		       ).ToList();
	}
	
	public static List<BulletTrailDefinition> getUnownedBulletTrailDefinitions()
	{
		return (from key_value_pair in bullet_trail_definitions
				where !owned_bullet_trails.ContainsKey(key_value_pair.Key)
				select key_value_pair.Value
		       ).ToList();
	}
	
	public static List<BulletTrailDefinition> getUnlockedAndPurchasableBulletTrailsDefinitions()
	{
		return (from key_value_pair in bullet_trail_definitions
				where unlocked_bullet_trails.ContainsKey(key_value_pair.Key) && !owned_bullet_trails.ContainsKey(key_value_pair.Key)
				select key_value_pair.Value
		       ).ToList();
	}
	
	public static BulletTrailDefinition[] getBulletTrailDefinitionOrder()
	{
		BulletTrailDefinition[] ret = new BulletTrailDefinition[bullet_trail_definitions.Count];
		int j = 0;
		// OrderBy is stable, so definitions with equal sort_order keep the dictionary's
		// enumeration order.
		foreach(KeyValuePair<ObscuredString, BulletTrailDefinition> kvp in bullet_trail_definitions.OrderBy(x => (int)x.Value.sort_order))
		{
			ret[j] = kvp.Value;
			
			++j;
		}
		return ret;
	}
	
	public static OwnedBulletTrail[] getOwnedBulletTrailSortOrders()
	{
		BulletTrailDefinition[] bullet_trail_definition_order = getBulletTrailDefinitionOrder();
		
		// Sized by the owned count but filled only for owned names that have a definition, in
		// definition order; for example, three owned trails with only two defined leave the last
		// slot null.
		OwnedBulletTrail[] owned_bullet_trail_order = new OwnedBulletTrail[owned_bullet_trails.Count];
		
		int j = 0;
		
		for (int i = 0; i < bullet_trail_definition_order.Length; ++i)
		{
			ObscuredString bullet_trail_name = bullet_trail_definition_order[i].name;
			
			if (owned_bullet_trails.ContainsKey(bullet_trail_name))
			{
				owned_bullet_trail_order[j] = owned_bullet_trails[bullet_trail_name];
				++j;
			}
		}
		
		return owned_bullet_trail_order;
	}
	
	public static List<ObscuredString> getUsableBulletTrailNames()
	{
		List<ObscuredString> usable_bullet_trail_names = new List<ObscuredString>(owned_bullet_trails.Keys);
		
		// Appends demo names without removing duplicates, so a trail that is both owned and demoed
		// appears twice.
		usable_bullet_trail_names.AddRange(new List<ObscuredString>(DemoItemInventory.demo_bullet_trails.Keys));
		
		return usable_bullet_trail_names;
	}
	
	public static List<ObscuredString> usable_bullet_trail_names
	{
		get
		{
			// Rebuilds the list on each read.
			return getUsableBulletTrailNames();
		}
	}
}
