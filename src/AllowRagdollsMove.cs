/*
 * Once AllowRagdollsToMove is called, Update waits each frame until "Panel (1)" no longer exists.
 * It then enables movement on both players' RagdollFight a single time. Escape asks LoadingScreen
 * to load level 3.
 */
using UnityEngine;

public class AllowRagdollsMove : MonoBehaviour
{
	private bool check;
	
	public void AllowRagdollsToMove()
	{
		check = true;
	}

	void Update()
	{
		if (check && GameObject.Find("Panel (1)") == null)
		{
			GameObject.Find("Player").GetComponent<RagdollFight>().allow_move = true;
			GameObject.Find("Player (1)").GetComponent<RagdollFight>().allow_move = true;
			
			// Cleared so the two players are enabled only once per call.
			check = false;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject.Find("LoadingScreen").SendMessage("LoadLevel", 3);
		}
	}
}
