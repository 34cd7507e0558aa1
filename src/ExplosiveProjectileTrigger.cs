/*
 * Destroys the whole projectile GameObject found in its parents as soon as anything enters this
 * trigger.
 */
using UnityEngine;

public class ExplosiveProjectileTrigger : MonoBehaviour {

	protected Rigidbody2D rigid_body_2d;

	protected Projectile projectile;

	//--------------------------------------------------------------------------
	// Unity interface
	void Awake(){
		rigid_body_2d = GetComponentInParent<Rigidbody2D>();

		// The lookup goes through the parents, so the trigger can sit on a child of the
		// projectile.
		projectile = GetComponentInParent<Projectile>();
	}

	protected void OnTriggerEnter2D(Collider2D collider_2d){
		
		GameObject.Destroy(projectile.gameObject);
	}
}
