/*
 * Keeps this canvas across scene loads and points it at each new scene's main camera.
 */
using UnityEngine;

public class FindCamera : MonoBehaviour {
	void Awake() 
	{
		DontDestroyOnLoad(gameObject);
	}
	void OnLevelWasLoaded()
	{
		GetComponent<Canvas>().worldCamera = Camera.main;
	}
}
