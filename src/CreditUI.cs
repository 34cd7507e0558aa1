/*
 * Shows one credit's name and description in two Text fields assigned in the editor.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class CreditUI : MonoBehaviour {
	public Text name_text;
	public Text description_text;

	public void fillUIWithCredit(CreditsUI.Credit credit) {
		name_text.text = credit.name;
		description_text.text = credit.description;
	}
}
