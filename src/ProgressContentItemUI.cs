/*
 * Holds the display data for one content item: a System.Type, name, description, ownership flag,
 * and the sprite of the Image on the same object. fillWithContentItemInfo overwrites all of them
 * in one call; until then the placeholder name and description remain and is_owned is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressContentItemUI : MonoBehaviour
{
    public System.Type type;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString content_item_name = "MISSINGNO";
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString content_item_description = "Avoid catching at all costs.";
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool is_owned = false;

    public void Start() { }

    public void objectSelect_Button() { }

    public void fillWithContentItemInfo(System.Type type, CodeStage.AntiCheat.ObscuredTypes.ObscuredString _content_item_name, CodeStage.AntiCheat.ObscuredTypes.ObscuredString _content_item_description, Sprite _content_item_sprite, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _is_owned)
    { 
        this.type = type;
        content_item_name = _content_item_name;
        content_item_description = _content_item_description;
        // The sprite is not kept in a field; this needs an Image component on the same object.
        GetComponent<Image>().sprite = _content_item_sprite;
        is_owned = _is_owned;
    }
}
