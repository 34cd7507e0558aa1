/*
 * At start the bird appears only on a one-in-four roll and only when no "office" or "room" object
 * exists; otherwise it is deactivated. It flies left at 13 units per second until its Animator
 * "dead" flag is set.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
	bool should_appear;
	
	// Use this for initialization
	void Start ()
	{
		// The integer Random.Range excludes its maximum, so it returns 0 to 3 and 0 has a 25%
		// chance.
		if (Random.Range(0, 4) == 0 && GameObject.Find("office") == null && GameObject.Find("room") == null)
		{		
			should_appear = true;

			// Moves right by 0 to 5 units and picks a height between 13.2 and 20.4.
			transform.position = new Vector2(transform.position.x + (Random.Range(0.0f, 5.0f)), Random.Range(13.2f, 20.4f));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (should_appear && !GetComponent<Animator>().GetBool("dead"))
		{
			transform.position = new Vector2(transform.position.x - (13 * Time.deltaTime), transform.position.y);
		}
	}
}
