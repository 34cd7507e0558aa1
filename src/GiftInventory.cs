/*
 * Tracks gift definitions and owned gifts in static dictionaries keyed by gift name. Unlocking a
 * GiftDefinition grants ownership directly through acquireGift, with no separate unlocked state,
 * and getUnownedGiftDefinitions lists catalogue entries not yet owned. getRandomGiftPrefab picks
 * one owned gift uniformly and loads its prefab from Resources by cleaned name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;


public static class GiftInventory
{
    public static readonly ObscuredString[] DEFAULT_OWNED_GIFT_NAMES = new ObscuredString[]{
        "Gun Replica Gift",
        "White Flag"
    };

    public static Dictionary<ObscuredString, GiftDefinition> gift_definitions;
	public static Dictionary<ObscuredString, OwnedGift> owned_gifts;

    [System.Serializable]
    public class GiftDefinition : ContentItem
    {
        public override Type inventory_type{get{return typeof(GiftInventory);}}

        public override InventoryEnumType inventory_enum_type{get{return InventoryEnumType.Gift;}}

	    public ObscuredString clean_name{get{ return PlayerDatabaseUtils.cleanString(this.name);}}

		public override void unlock()
		{
			base.unlock();

			GiftInventory.acquireGift(this.name);
		}
    }

    [System.Serializable]
    public class OwnedGift
    {
		public ObscuredString name;
		public ALTARIODateTime acquisition_datetime;

		public OwnedGift(){}

     	public OwnedGift(ObscuredString gift_name, ALTARIODateTime gift_acquisition_datetime)
     	{
     		this.name = gift_name;
			this.acquisition_datetime = gift_acquisition_datetime;
     	}

     	public ObscuredString clean_name{get{ return PlayerDatabaseUtils.cleanString(this.name);}}
    }

	public static void acquireGift(ObscuredString name)
	{
		OwnedGift owned_gift = new OwnedGift(name, (ALTARIODateTime)DateTime.UtcNow);
		// Overwrites any earlier entry, so re-acquiring a gift only updates its acquisition time.
		owned_gifts[name] = owned_gift;
	}

	public static List<GiftDefinition> getUnownedGiftDefinitions()
	{
        return gift_definitions.Where(key_value_pair => owned_gifts.ContainsKey(key_value_pair.Key) == false
                ).Select(key_value_pair => key_value_pair.Value).ToList();
	}

    public static GameObject getRandomGiftPrefab()
    {
        List<OwnedGift> ownedGifts = owned_gifts.Values.ToList();
        // The integer Random.Range excludes the max, giving 0 to Count-1; with no owned gifts it
        // returns 0 and the indexing below throws.
        int index = UnityEngine.Random.Range(0, ownedGifts.Count);
        // Gives null when no GameObject exists at the cleaned name.
        GameObject gift_prefab = Resources.Load(ownedGifts[index].clean_name) as GameObject;
        
        return gift_prefab;
    }

	public static ObscuredBool gift_definitions_are_downloaded = false;
	public static ObscuredBool owned_gifts_are_downloaded = false;

	public static ObscuredBool loading_is_complete = false;
}
