/*
 * Shows a tutorial message in two Text components that Start finds by name under this object.
 * setMessageText writes the same string to both, so the two always match. Start must have run
 * before setMessageText, because both references are null until then.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialOverlayUI : MonoBehaviour 
{
	//**************************************************************************************//
	//************************************* References **************************************//
	//**************************************************************************************//
	protected Text message_text;
	protected Text message_text_doppleganger;


	//**************************************************************************************//
	//************************************ AllFunctions ************************************//
	//**************************************************************************************//

	//////////////////////////////////////////////////
	//unity functions
	private void Start ()
	{
		// The lookup result is used without a null check, so both named objects must exist under
		// this object.
		GameObject message_text_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, "TutorialMessageText", true);
		message_text = message_text_object.GetComponent<Text>();

		message_text_object = GameManager.findGameObjectInChildrenAndSelf(gameObject, "TutorialMessageSize", true);
		message_text_doppleganger = message_text_object.GetComponent<Text>();
	}

	/////////////////////////////////////////////////
	//good important functions
	public void setMessageText(ObscuredString new_message_text)
	{
		message_text.text = new_message_text;
		message_text_doppleganger.text = new_message_text;
	}
}
