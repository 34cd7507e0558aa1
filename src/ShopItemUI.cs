/*
 * Drives one tile in the shop grid. fillUIWithShopItem or fillUIWithIAPItem copies an item's data
 * into the tile and loads its sprite from Resources. A tap calls shopItemSelect_Button, which
 * toggles selection on the parent ShopUI. Tapping the selected tile deselects it. Otherwise the
 * previous selection is cleared, this tile is recorded as selected, localized text is pushed for
 * content items, the sprite and price are set, and the tile is scaled up. Start captures the
 * original scale that revertToOriginalScale restores.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

public class ShopItemUI : MonoBehaviour {

	protected ShopUI shop_ui;
	protected Image icon_sprite_image;
	/// <summary>
	/// Captured in Start and restored by revertToOriginalScale.
	/// </summary>
	protected ObscuredVector3 original_scale;

	public ContentItem content_item;
	public IAPItem iap_item;

	public Sprite main_sprite;
	public ObscuredString item_name;
	public ObscuredString item_description;
	public ObscuredInt deul_token_cost;
	public ObscuredDecimal real_money_cost;
	
	void Awake () {
		// The Image is cached here because both fill methods write its sprite.
		icon_sprite_image = GetComponent<Image>();
	}

	void Start () {
		// The parent ShopUI is cached here, and shopItemSelect_Button uses it for every selection
		// step.
		shop_ui = GetComponentInParent<ShopUI>();
		original_scale = transform.localScale;
	}
	
	public void shopItemSelect_Button () {
		
		// A second tap on the selected tile deselects it and returns, so price, image and scale
		// are not applied again.
		if(shop_ui.selected_shop_item == this.gameObject){
			shop_ui.deselectShopItem();	
			return; //get out of here if they deselect the shop item.
		}
		
		if(shop_ui.selected_shop_item != null){
			shop_ui.deselectShopItem();
		}
		
		shop_ui.selected_shop_item = this.gameObject;
		
		// Text fields are only updated when a content item is set. fillUIWithIAPItem does not
		// assign content_item, so the image, price and scale below still run.
		if(content_item != null){

			// Each type branch below picks its own pair of localization keys. It passes the
			// content item's name as the lookup and this tile's stored name or description as the
			// third argument.
			ObscuredString name_string = string.Empty;
			ObscuredString description_string = string.Empty;
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Achievement){
				name_string = Localizer.getLocalizedString("AchievementNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("AchievementDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Augment){

				AugmentInventory.AugmentDefinition augment_def_temp = null;
				
				// This is a linear scan using a substring match, so "Speed" would match
				// "SpeedBoost". If several entries match, the last one enumerated wins.
				foreach(KeyValuePair<ObscuredString,AugmentInventory.AugmentDefinition> entry in AugmentInventory.augment_definitions){
					
					if(entry.Value.name.ToString().Contains(content_item.name)){

						augment_def_temp = entry.Value;
					}
				}

				AugmentInventory.AugmentTypeDefinition new_augment_definition = null;
				
				// The type definition is matched by equal description text, and the last match
				// wins.
				foreach(KeyValuePair<ObscuredString,AugmentInventory.AugmentTypeDefinition> entry in AugmentInventory.augment_type_definitions){
					
					if(augment_def_temp.description == entry.Value.description){
						new_augment_definition = entry.Value;
					}
				}

				// For example, a total of 5 with type Rounds gives " (5 Rounds)".
				ObscuredString expiration_amount_total = " (" + augment_def_temp.expiration_amount_total + " " + augment_def_temp.expiration_type_enum + ")";
				
				//labels for translations must match
				expiration_amount_total = expiration_amount_total.ToString().Replace("Rounds","поединков");
				expiration_amount_total = expiration_amount_total.ToString().Replace("Runs","сессий");
				expiration_amount_total = expiration_amount_total.ToString().Replace("Time","секунд");
				
				// For US English only the name is used. For Russian the translated expiration
				// suffix is appended. Any other language leaves name_string empty from its
				// initialization.
				if(Localizer.current_language_name == "US English"){
					name_string = Localizer.getLocalizedString("AugmentTypeNameText",new_augment_definition.name,item_name);
				} else if(Localizer.current_language_name == "Russian"){
					name_string = Localizer.getLocalizedString("AugmentTypeNameText",new_augment_definition.name,item_name) + expiration_amount_total;
						
				}

				description_string = Localizer.getLocalizedString("AugmentTypeDescriptionText",new_augment_definition.name,item_description);

			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Breakable){
				
				name_string = Localizer.getLocalizedString("BreakableNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("BreakableDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.BulletTrail){
				
				name_string = Localizer.getLocalizedString("BulletTrailNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("BulletTrailDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Character){
				
				name_string = Localizer.getLocalizedString("CharacterNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("CharacterDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.FashionItem){
				
				name_string =Localizer.getLocalizedString("FashionItemNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("FashionItemDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Gift){
				
				name_string = Localizer.getLocalizedString("GiftNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("GiftDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Minigame){
				
				name_string =  Localizer.getLocalizedString("MinigameNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("MinigameDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Scene){
				
				name_string = Localizer.getLocalizedString("SceneNameText",content_item.name,item_name);
				description_string = Localizer.getLocalizedString("SceneDescriptionText",content_item.name,item_description);
			}
			
			if(content_item.inventory_enum_type == ContentItem.InventoryEnumType.Weapon){
				
				name_string = Localizer.getLocalizedString("WeaponNameText",content_item.name,item_name);
				description_string =Localizer.getLocalizedString("WeaponDescriptionText",content_item.name,item_description);
			}
			
			shop_ui.setTextFields(name_string,description_string,deul_token_cost.ToString());

		}
		
		shop_ui.setImage(main_sprite);
		
		// The price is taken from deul_token_cost, whether the tile holds a content item or an IAP
		// item.
		shop_ui.selected_shop_item_price = deul_token_cost;
		
		ObscuredFloat scale = shop_ui.selected_scale;	
		// The ShopUI's selected_scale is applied the same on all three axes.
		transform.localScale = new Vector3((float)scale,(float)scale,(float)scale);
		
		// This is called last, after the text, image, price and scale are set.
		shop_ui.selectShopItem();
	}
	
	public void revertToOriginalScale () {
		transform.localScale = original_scale;
	}
	
	public void fillUIWithShopItem (ContentItem shop_item) {
		content_item = shop_item;
		item_name = shop_item.name;
		item_description = shop_item.description;
		deul_token_cost = shop_item.deul_token_cost;
		
		// The path is resolved under a Resources folder, and Resources.Load returns null if no
		// sprite is found there.
		icon_sprite_image.sprite = Resources.Load<Sprite>(shop_item.preview_image_file_name);
		main_sprite = Resources.Load<Sprite>(shop_item.preview_image_file_name);
	}
	
	public void fillUIWithIAPItem (IAPItem iap_item) {
		this.iap_item = iap_item;
		item_name = iap_item.item_name;
		item_description = iap_item.description;
		// The IAP price is cast to decimal before it is stored in the obscured field.
		real_money_cost = (decimal)iap_item.price;
		icon_sprite_image.sprite = Resources.Load<Sprite>(iap_item.icon);
		main_sprite = Resources.Load< Sprite >(iap_item.icon);

	}
}
