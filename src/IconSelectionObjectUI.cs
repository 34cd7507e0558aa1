/*
 * Turns a button into a selectable icon. setContentItem stores an item, loads its sprite from
 * Resources by type and name, and adds a callback; a click passes the stored item to that
 * callback. IconSelectionUI only holds an item reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconSelectionObjectUI : MonoBehaviour
{
	public delegate void ButtonCallbackDelegate(ContentItem the_content_item);
	[HideInInspector]
	public ContentItem content_item;
	protected Button selection_button;
	public ButtonCallbackDelegate onButtonClicked;
	
    private void Awake()
    {
        selection_button = GetComponent<Button>();
        // Attached once in Awake and reads content_item at click time, so a later setContentItem
        // call changes what is passed.
        selection_button.onClick.AddListener(() => selection_Button());
    }

	private void selection_Button()
	{
		if (onButtonClicked != null)
			onButtonClicked(content_item);
	}

    public void setContentItem(ContentItem the_content_item, ButtonCallbackDelegate the_function_call)
    {
        content_item = the_content_item;
        
        switch (the_content_item.inventory_enum_type)
        {
            case ContentItem.InventoryEnumType.Character:
            {
                // The path is a type prefix plus clean_name. The item must be the matching
                // definition type, or the as-cast yields null and the member access throws.
                GetComponent<Image>().sprite = Resources.Load<Sprite>("Snapshots/Character" + (the_content_item as CharacterInventory.CharacterDefinition).clean_name);
                break;
            }
			case ContentItem.InventoryEnumType.Weapon:
            {
                GetComponent<Image>().sprite = Resources.Load<Sprite>("Snapshots/Weapon" + (the_content_item as WeaponInventory.WeaponDefinition).clean_name);
                break;
            }
			case ContentItem.InventoryEnumType.FashionItem:
            {
				// Items named "None" share one placeholder icon; a type not listed in the switch
				// keeps the current sprite.
				if (the_content_item.name == "None")
				{
                	GetComponent<Image>().sprite = Resources.Load<Sprite>("None_icon");
                }
				else
				{
					GetComponent<Image>().sprite = Resources.Load<Sprite>("Snapshots/FashionItem" + (the_content_item as FashionItemInventory.FashionItemDefinition).clean_name);
				}
                break;
            }
			case ContentItem.InventoryEnumType.BulletTrail:
			{
				if (the_content_item.name == "None")
				{
                	GetComponent<Image>().sprite = Resources.Load<Sprite>("None_icon");
                }
				else
				{
					GetComponent<Image>().sprite = Resources.Load<Sprite>("Snapshots/BulletTrail" + (the_content_item as BulletTrailInventory.BulletTrailDefinition).clean_name);
				}
				
				break;
			}
			default:
            {
                break;
            }
        }
        
        // Adds rather than replaces, so calling this twice on one icon makes each click run the
        // callback twice.
        onButtonClicked += the_function_call;
    }
}

public class IconSelectionUI
{
    public ContentItem content_item;
}
