/*
 * Holds the display data for one loot crate's contents as a list of ContentItemUI entries, each
 * with a name, description, sprite and inventory type for LootCrateContentUI to show.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LootCrate {

    public List<ContentItemUI> content_item_uis = new List<ContentItemUI>();

    public LootCrate()
    {
    }

    /// <summary>
    /// Keeps the given list itself, not a copy.
    /// </summary>
    public LootCrate(List<ContentItemUI> crate_content_uis)
    {
        content_item_uis = crate_content_uis;
    }

    public class ContentItemUI
    {
        public ObscuredString name;
        public ObscuredString description;
        public Sprite sprite;
        public ContentItem.InventoryEnumType type;

        public ContentItemUI(ObscuredString _name, ObscuredString _description, Sprite _sprite, ContentItem.InventoryEnumType _type)
        {
            name = _name;
            description = _description;
            sprite = _sprite;
            type = _type;
        }
    }
}
