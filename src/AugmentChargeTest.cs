/*
 * Drives a charge-meter display for the serialized augment selection slots. Start resets each
 * slot's RawImage material cutoff and draws five radial divider marks around it. While touch 0 is
 * down on a slot's selected button, Update raises that slot's percentage by one per frame up to
 * 100 and writes the matching cutoff into a new copy of the material.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class AugmentChargeTest : MonoBehaviour 
{
    [SerializeField] protected GameObject[] slots = new GameObject[6];
    [SerializeField] protected ObscuredFloat[] percentages = new ObscuredFloat[6];
	void Start () {
        for(ObscuredInt x = 0; x < slots.Length; x++)
        {
            // Lerp with t = 0 returns the start value, so every cutoff begins at 1.
            slots[x].GetComponent<RawImage>().material.SetFloat("_Cutoff", Mathf.Lerp(1, 0.39f, 0));
            buildCells(slots[x], 5);
        }
	}
	void Update () {
		for(int x = 0; x < slots.Length; x++)
        {
            if(MobileInput.getTouch(0) && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name == "AugmentSelectionSlot" + (x + 1) && percentages[x] < 100)
            {
                print(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
                // The slot is matched by button name, so percentages[x] pairs with
                // "AugmentSelectionSlot" plus x + 1. Slot 0 therefore pairs with
                // AugmentSelectionSlot1.
                Material temp_material = new Material(slots[x].GetComponent<RawImage>().material);
                percentages[x]++;
                // The cutoff moves from 1 at 0 percent to 0.41 at 100 percent. For example, 50
                // percent gives Lerp(1, 0.41, 0.5) = 0.705.
                temp_material.SetFloat("_Cutoff", Mathf.Lerp(1, 0.41f, percentages[x] / 100));
                slots[x].GetComponent<RawImage>().material = temp_material;
            }
        }
	}
    protected void buildCells(GameObject augment_game_object, ObscuredInt amount)
    {
        for (ObscuredInt x = 0; x < amount; x++)
        {
            GameObject temp = new GameObject(augment_game_object.name + "Divider");
            temp.transform.SetParent(augment_game_object.transform);
            temp.AddComponent<Image>();
            temp.GetComponent<Image>().color = Color.black;
            temp.GetComponent<RectTransform>().sizeDelta = new Vector3(4, 17, 0);
            // 360 / amount is integer division. With amount 5, the dividers sit every 72 degrees
            // on a circle of radius 30 around the slot, and each 4 by 17 bar is turned 90 degrees
            // further so its long side lies along the radius.
            Vector3 position = Quaternion.AngleAxis((360 / amount) * x, Vector3.forward) * new Vector3(30, 0, 0);
            temp.transform.position = augment_game_object.transform.position + position;
            temp.transform.localRotation = Quaternion.Euler(0, 0, (360 / amount) * x + 90);
        }
    }
}
