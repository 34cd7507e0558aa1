/*
 * On Start, loads the credit list from PlayerDatabaseGarbage and creates one prefab per credit
 * under the panel, each filled by its CreditUI.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CreditsUI : MonoBehaviour {
	/// <summary>
	/// One entry's text, copied as-is into CreditUI's fields.
	/// </summary>
	public struct Credit {
		public ObscuredString name;
		public ObscuredString description;
	}

	protected Credit[] credits;

	public GameObject credit_ui_prefab;
	public GameObject credits_panel_object;

	// Use this for initialization
	private void Start() {
		SuperLogger.Log("CreditsUI Start");

		loadCredits();
		instantiateCreditUIObjects();

		SuperLogger.Log("End CreditsUI Start");
	}

	private void loadCredits() {
		credits = PlayerDatabaseGarbage.getCredits();
	}

	private void instantiateCreditUIObjects() {
		// An empty list creates no objects; the panel keeps whatever children it had.
		for (ObscuredInt i = 0; i < credits.Length; ++i) {
			GameObject new_credit_ui = Instantiate(credit_ui_prefab, credits_panel_object.transform, false);
			new_credit_ui.GetComponent<CreditUI>().fillUIWithCredit(credits[i]);
		}
	}
}
