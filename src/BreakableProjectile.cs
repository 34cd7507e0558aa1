/*
 * Makes a projectile break itself through its own New_Breakable: once flagged for destruction, it
 * deals 1000 damage with itself as the source.
 */
using UnityEngine;

public class BreakableProjectile : New_Projectile {

	protected New_Breakable breakable_script;

	//--------------------------------------------------------------------------
	// Unity interface

	override public void Awake(){
		base.Awake();
		
		// The breakable is looked for on this object first, then up the parent chain.
		breakable_script = GetComponent<New_Breakable>() ?? GetComponentInParent<New_Breakable>();
	}


	override public void LateUpdate(){

		if(should_destroy){
			breakable_script.takeDamage(1000, gameObject);
		}
	}
}
