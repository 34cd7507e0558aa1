/*
 * Base record for unlockable items: it stores a name, a description and a category, and builds
 * display data from them on demand. The category drives every branch, choosing both the Resources
 * path used to load a preview sprite and the localization keys used for the translated name and
 * description. Derived classes supply the category and the unlock behavior. Augments are read back
 * as AugmentInventory.AugmentDefinition to build their names.
 */
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Unity's serializer keeps public fields such as name, sort_order and unlock_weight, but not the
/// two auto-properties. The category therefore comes only from the constructor or a derived
/// override.
/// </summary>
[System.Serializable]
public class ContentItem
{
    /// <summary>
    /// Values are explicit, so members placed between neighbors, as AugmentSlot at 25 and
    /// DEULTokens at 55, leave the numbers of the others unchanged.
    /// </summary>
    public enum InventoryEnumType
    {
        None = 0,
        Achievement = 10,
        Augment = 20,
        AugmentSlot = 25,
        Breakable = 30,
        BulletTrail = 40,
        Character = 50,
        DEULTokens = 55,
        FashionItem = 60,
        Gift = 70,
        Minigame = 80,
        Scene = 90,
        Skill = 100,
        Statistic = 110,
        Weapon = 120
    }

    public ObscuredString name;
    public ObscuredString description;
    virtual public Type inventory_type { get; }

    //Properties
    virtual public InventoryEnumType inventory_enum_type { get; }

    public ObscuredInt sort_order;

    public ObscuredInt deul_token_cost = 0;

    public ObscuredInt unlock_weight;

    //Methods
    public ContentItem() { }

	public ContentItem(ObscuredString the_name, ObscuredString the_description, InventoryEnumType the_inventory_enum_type)
    {
        name = the_name;
		description = the_description;
        // Writes the get-only property's backing field. A derived class that overrides
        // inventory_enum_type returns its own value instead of this one.
        inventory_enum_type = the_inventory_enum_type;
    }

    public ObscuredString translated_name
    {
        get
        {
            return getTranslatedName();
        }
    }

    public ObscuredString translated_description
    {
        get
        {
            return getTranslatedDescription();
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
            // Loads from a Resources folder on every access, with no caching; Resources.Load
            // returns null when no sprite exists at the path.
            return Resources.Load<Sprite>(preview_image_file_name);
        }
    }

    public ObscuredString getPreviewImageFileName()
    {
        // The category name is joined to the cleaned item name with no separator. A Weapon whose
        // cleaned name is Revolver gives Snapshots/WeaponRevolver.
        ObscuredString image_path_prefix = "Snapshots/" + Enum.GetName(typeof(InventoryEnumType), inventory_enum_type);
        ObscuredString image_path_suffix = string.Empty;

        // Augments and minigames drop the Snapshots folder and take a suffix instead. An augment
        // cleaned to Speed loads SpeedAugmentImage from the Resources root, and a minigame loads
        // its name followed by Poster.
        if (inventory_enum_type == InventoryEnumType.Augment)
        {
            image_path_prefix = string.Empty;
            image_path_suffix = "AugmentImage";
        }

        if (inventory_enum_type == InventoryEnumType.Minigame)
        {
            image_path_prefix = string.Empty;
            image_path_suffix = "Poster";
        }

        return image_path_prefix + PlayerDatabaseUtils.cleanString(name) + image_path_suffix;
    }

    /// <summary>
    /// The base version does nothing, so calling unlock on a class that does not override it has no
    /// effect.
    /// </summary>
    virtual public void unlock()
    {
        //Note: Derived calls override this
    }

    protected ObscuredString getTranslatedName()
    {
        switch (inventory_enum_type)
        {
            case InventoryEnumType.Augment:
                {
                    // Any item of category Augment must be an AugmentInventory.AugmentDefinition;
                    // otherwise the as-cast yields null and the member access throws. With
                    // expiration_amount_total 3 and type Rounds, the suffix is " (3 Rounds)".
                    ObscuredString base_name = " (" + (this as AugmentInventory.AugmentDefinition).expiration_amount_total + " " + (this as AugmentInventory.AugmentDefinition).expiration_type_enum + ")";
                    // Only augment names check the language. For Russian, the English type words
                    // inside the suffix are swapped, so " (3 Rounds)" becomes " (3 поединков)".
                    // Any language other than these two makes the whole name "Invalid Language".
                    switch ((string)Localizer.current_language_name)
                    {
                        case "US English":
                            break;
                        case "Russian":
                            base_name = base_name.ToString().Replace("Rounds", "поединков");
                            base_name = base_name.ToString().Replace("Runs", "сессий");
                            base_name = base_name.ToString().Replace("Time", "секунд");
                            break;
                        default: // invalid name
                            return "Invalid Language";
                    }
                    return Localizer.getLocalizedString("AugmentTypeNameText", (this as AugmentInventory.AugmentDefinition).augment_type_definition.name, (this as AugmentInventory.AugmentDefinition).augment_type_definition.name) + base_name;
                }
            case InventoryEnumType.Breakable:
                return Localizer.getLocalizedString("BreakableNameText", name, name);
            case InventoryEnumType.BulletTrail:
                return Localizer.getLocalizedString("BulletTrailNameText", name, name);
            case InventoryEnumType.Character:
                return Localizer.getLocalizedString("CharacterNameText", name, name);
            case InventoryEnumType.FashionItem:
                return Localizer.getLocalizedString("FashionItemNameText", name, name);
            case InventoryEnumType.Gift:
                return Localizer.getLocalizedString("GiftNameText", name, name);
            case InventoryEnumType.Minigame:
                return Localizer.getLocalizedString("MinigameNameText", name, name);
            case InventoryEnumType.Scene:
                return Localizer.getLocalizedString("SceneNameText", name, name);
            case InventoryEnumType.Weapon:
                return Localizer.getLocalizedString("WeaponNameText", name, name);
            // Reached by None, Achievement, AugmentSlot, DEULTokens, Skill and Statistic, none of
            // which has a name key.
            default: // invalid name
                return "Invalid ContentItem";
        }
    }

    protected ObscuredString getTranslatedDescription()
    {
        switch (inventory_enum_type)
        {
            case InventoryEnumType.Augment:
                // Augments pass the augment type's name where other categories pass the item's own
                // name, and the same cast requirement as in getTranslatedName applies.
                return Localizer.getLocalizedString("AugmentTypeDescriptionText", (this as AugmentInventory.AugmentDefinition).augment_type_definition.name, description);
            case InventoryEnumType.Breakable:
                return Localizer.getLocalizedString("BreakableDescriptionText", name, description);
            case InventoryEnumType.BulletTrail:
                return Localizer.getLocalizedString("BulletTrailDescriptionText", name, description);
            case InventoryEnumType.Character:
                return Localizer.getLocalizedString("CharacterDescriptionText", name, description);
            case InventoryEnumType.FashionItem:
                return Localizer.getLocalizedString("FashionItemDescriptionText", name, description);
            case InventoryEnumType.Gift:
                return Localizer.getLocalizedString("GiftDescriptionText", name, description);
            case InventoryEnumType.Minigame:
                return Localizer.getLocalizedString("MinigameDescriptionText", name, description);
            case InventoryEnumType.Scene:
                return Localizer.getLocalizedString("SceneDescriptionText", name, description);
            case InventoryEnumType.Weapon:
                return Localizer.getLocalizedString("WeaponDescriptionText", name, description);
            // The same six categories as in the name switch land here and get the fixed text.
            default: // invalid name
                return "Invalid ContentItem";
        }
    }
}
