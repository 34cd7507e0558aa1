/*
 * A player bullet hit unlocks an achievement, adds experience that shrinks with level (level 4
 * gives 7.5) and frees the hinge.
 */
using UnityEngine;

public class BreakJoint : MonoBehaviour {
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.collider.tag == "P_Bullet")
		{
			GameData.UnlockAchievement(43);
			GameData.experience += 15f / (GameData.level / 2f);
			GetComponent<HingeJoint2D>().enabled = false;
		}
	}		
}
