/*
 * Holds the prefab that Character_ShootingType.Start instantiates as the character's handheld
 * item.
 */
using UnityEngine;

public class HandheldItem_HACK : MonoBehaviour {
	public GameObject handheld_item_prefab;
}
