/*
 * A MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class SemiAutomatic : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
