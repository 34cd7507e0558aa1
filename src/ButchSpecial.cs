/*
 * Rock-throw special. showRock spawns the ButchRock resource near the player's back wrist, stops
 * it colliding with the player's bones and parents it to the wrist. throwRock then releases it as
 * a dynamic body pushed by throw_force. showRock must run first, since throwRock uses the rock it
 * stored.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ButchSpecial : CharacterSpecial
{
	[SerializeField]
	private ObscuredVector2 throw_force;
	
	private GameObject butch_rock;
	public void showRock()
	{
		butch_rock = MonoBehaviour.Instantiate(
			Resources.Load<GameObject>("ButchRock"),
			transform.root.GetComponent<Player_SurvivalGameMode>().back_wrist.transform.position + new Vector3(0.3f, 0f, 0f),
			Quaternion.identity);
		
		foreach(Rigidbody2D my_rigidbody in transform.root.GetComponent<Player_SurvivalGameMode>().bones)
		{
			Physics2D.IgnoreCollision(
				butch_rock.GetComponent<Collider2D>(),
				my_rigidbody.GetComponent<Collider2D>());
		}

		butch_rock.transform.SetParent(transform.root.GetComponent<Player_SurvivalGameMode>().back_wrist.transform, true);
	}
	
	public void throwRock()
	{
		butch_rock.transform.parent = null;
		
		butch_rock.GetComponent<Rigidbody2D>().isKinematic = false;
		butch_rock.GetComponent<Rigidbody2D>().AddForce(throw_force);
	}
}
