/*
 * Holds one in-app purchase entry's id, name, description, price and icon as plain fields,
 * unwrapping the obscured constructor arguments on assignment.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class IAPItem : MonoBehaviour
{

	public string id;
	public string item_name;
	public string description;
	public decimal price;
	public string icon;

	public IAPItem(
		ObscuredString id,
		ObscuredString item_name,
		ObscuredString description,
		ObscuredDecimal price,
		ObscuredString icon)
	{
		this.id = id;
		this.item_name = item_name;
		this.description = description;
		this.price = price;
		this.icon = icon;
	}
}
