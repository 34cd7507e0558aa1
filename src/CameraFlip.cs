/*
 * Sets the main camera to a pure 180-degree roll at start.
 */
using UnityEngine;

public class CameraFlip : MonoBehaviour {

	void Start () {
        Camera.main.transform.eulerAngles = new Vector3(0, 0, 180f);
	} 
}
