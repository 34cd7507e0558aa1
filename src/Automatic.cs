using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Has no behaviour; attaching it changes nothing.
/// </summary>
public class Automatic : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
