/*
 * Runs a two-step arm attack, and getArm must run before throwArm because it is the only place
 * that sets arm. getArm hides the character's mesh and spawns a loose arm at the back wrist. It
 * also switches off the front arm colliders and keeps the new arm from hitting the character's own
 * ragdoll bones. throwArm then unparents the arm and turns it into a physics body pushed by
 * throw_force. Both steps spawn blood drops.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DaveSpecial : CharacterSpecial
{
    [SerializeField]
    GameObject blood_drops_prefab;
    [SerializeField]
    SkinnedMeshRenderer skinned_mesh_renderer;

    GameObject arm;
    [SerializeField]
    ObscuredVector2 throw_force;

    public void getArm()
	{
		skinned_mesh_renderer.enabled = false;

        arm = Instantiate(Resources.Load<GameObject>("DaveArm"), transform.root.GetComponent<Player_SurvivalGameMode>().back_wrist.transform.position + new Vector3(0.3f, 0, 0) , Quaternion.identity);

		// Disable collision with friendly ragdoll.
		transform.root.GetComponent<Player_SurvivalGameMode>().front_shoulder.GetComponent<Collider2D>().enabled = false;
		transform.root.GetComponent<Player_SurvivalGameMode>().front_elbow.GetComponent<Collider2D>().enabled = false;
		transform.root.GetComponent<Player_SurvivalGameMode>().front_wrist.GetComponent<Collider2D>().enabled = false;
		
		// Every arm collider is paired with every bone's collider, so the spawned arm cannot push
		// against the character's own ragdoll while it is held.
		foreach (Collider2D arm_collider in arm.GetComponentsInChildren<Collider2D>())
		{
			foreach (Rigidbody2D bone in transform.root.GetComponent<Player_SurvivalGameMode>().bones)
			{
				Physics2D.IgnoreCollision(arm_collider, bone.GetComponent<Collider2D>());
			}
		}

		// worldPositionStays true keeps the 0.3 unit offset, and the arm follows the wrist until
		// it is thrown.
		arm.transform.SetParent(transform.root.GetComponent<Player_SurvivalGameMode>().back_wrist.transform, true);

		GameObject blood_drops = Instantiate(blood_drops_prefab, transform.root.GetComponent<Player_SurvivalGameMode>().front_shoulder.transform) as GameObject;
		blood_drops.transform.localPosition = Vector2.zero;
	}

	public void throwArm()
    {
        arm.transform.parent = null;

        foreach (Rigidbody2D child in arm.GetComponentsInChildren<Rigidbody2D>())
        {
            child.isKinematic = false;
            child.AddForce(throw_force);
        }

        // Index 1 is the first transform below the arm root, because GetComponentsInChildren lists
        // the root itself first.
        GameObject blood_drops = Instantiate(blood_drops_prefab, arm.GetComponentsInChildren<Transform>()[1]) as GameObject;
        blood_drops.transform.localPosition = Vector2.zero;
    }
}
