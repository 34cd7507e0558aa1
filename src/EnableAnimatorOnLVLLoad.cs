/*
 * Starts the Animator when a level loads and destroys the object once the base layer sits in New
 * State.
 */
using UnityEngine;

public class EnableAnimatorOnLVLLoad : MonoBehaviour {
	void OnLevelWasLoaded()
	{
		GetComponent<Animator>().enabled = true;
	}
	void Update()
	{
		if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("New State")) Destroy(gameObject);
	}
}
