/*
 * Shows a countdown on an augment selection entry. Start finds a named child Text once, and every
 * Update writes the remaining expiration amount of the inherited augment stack into it.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;



public class AugmentSelectionSlot : SelectionSlotUI {
	
}

public class AugmentSelectionUI : SelectionUI {
	private const string EXPIRATION_AMOUNT_LEFT_TEXT_OBJECT = "ExpirationAmountLeftValue";

	protected Text expiration_amount_left_text;

	public override void Awake ()
	{
		base.Awake();
	}

	public override void Start ()
	{
		base.Start();
		GameObject expiration_amount_left_text_object = GameManager.findGameObjectInChildrenAndSelf(this.gameObject, EXPIRATION_AMOUNT_LEFT_TEXT_OBJECT, true);
		this.expiration_amount_left_text = expiration_amount_left_text_object.GetComponent<Text>();
	}

	public override void Update ()
	{
		base.Update();
		// The double cast drops the fraction, so a remaining amount of 2.7 shows as 2.
		int expiration_amount_left = (int)(float)this.augment_stack.expiration_amount_remaining;
		this.expiration_amount_left_text.text = expiration_amount_left.ToString();
	}
}
