/*
 * Represents one unlockable entry in a list. A populating caller passes its data to
 * fillWithUnlockableInfo, and pressing the entry hands the entry itself to the UnlockablesUI found
 * among its parents, which fills the shared text fields from it.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnlockableUI : MonoBehaviour
{
	protected UnlockablesUI unlockables_ui;
	public System.Type type;

	public ObscuredString unlockable_name = "MISSINGNO";
	public ObscuredString unlockable_description = "Avoid catching at all costs.";
	public ObscuredBool is_unlocked = false;

	public void Start ()
	{
		unlockables_ui = this.GetComponentInParent<UnlockablesUI>();
	}

	public void objectSelect_Button ()
	{
		// Relies on Start having already found the parent UnlockablesUI.
		unlockables_ui.setTextFieldsByUnlockableUI(this);
	}

	public void fillWithUnlockableInfo(System.Type type, ObscuredString _unlockable_name, ObscuredString _unlockable_description, Sprite _unlockable_sprite, ObscuredBool _is_unlocked)
	{
		this.type = type;
		this.unlockable_name = _unlockable_name;
		this.unlockable_description = _unlockable_description;
		this.GetComponent<Image>().sprite = _unlockable_sprite;
		this.is_unlocked = _is_unlocked;
	}
}
