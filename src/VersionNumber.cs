/*
 * Shows the app version, prefixed with V, in this object's Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionNumber : MonoBehaviour {

	private Text m_text;

	// Use this for initialization
	void Start () {
		m_text = GetComponent<Text>();
		m_text.text = "V"+Application.version;
	}

}
