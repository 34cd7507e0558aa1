/*
 * Spawns a random breakable from the inventory's name list at the black hole. It pushes the
 * breakable's first child to the right and allows it to kill characters.
 */
using UnityEngine;

public class JohnnySpecial : CharacterSpecial
{
    [SerializeField]
    GameObject black_hole;

	public void throwBreakable()
	{
		// Choose the breakable.
		System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> names = BreakableInventory.getAllBreakables();
		// Integer Random.Range excludes its upper bound, so the index is always between 0 and
		// Count-1.
		GameObject breakable = Instantiate(Resources.Load<GameObject>("Breakables/" + (string)names[Random.Range(0,names.Count)]), black_hole.transform.position, black_hole.transform.rotation) as GameObject;

		breakable.transform.GetChild(0).GetComponent<Rigidbody2D>().AddForce(new Vector2(3000,0));
		breakable.GetComponent<Breakable>().may_kill_character = true;
	}
}
