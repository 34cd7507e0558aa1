/*
 * On Start, shows only the child named FashionItem plus the owned item's clean_name, such as
 * FashionItemHat for clean_name Hat, and records its FashionItem component as the character's
 * equipped item. Other matching children, inactive ones included, are hidden, and all of them are
 * hidden when nothing is owned.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Player_FashionItemTemp : MonoBehaviour
{
    #region Variables - Protected
    protected New_BaseCharacter player_script;
    #endregion

    #region Unity Functions
    void Start()
    {
        player_script = GetComponent<New_BaseCharacter>();

        foreach (Transform child in GetComponentsInChildren<Transform>(true)) {
            // The object named exactly FashionItems is excluded by this test, so it is never
            // hidden here.
            if (child.name != "FashionItems" && child.name.Contains("FashionItem")) {
                if (FashionItemInventory.current_owned_fashion_item == null) {
                    child.gameObject.SetActive(false);
                }
                else {
                    if (child.name == "FashionItem" + FashionItemInventory.current_owned_fashion_item.clean_name) {
                        // The component is taken from this child, so only this character's
                        // item is used, even while the child is still inactive.
                        player_script.currently_equipped_fashion_item = child.GetComponent("FashionItem") as FashionItem;
                        child.gameObject.SetActive(true);
                    }
                    else {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    #endregion
}
