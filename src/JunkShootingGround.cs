/*
 * Handles junk hitting the ground: the first landing of a hard breakable kills it and resets the
 * shared score multiplier to 1.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class JunkShootingGround : MonoBehaviour {
	public JunkShootingGameMode junk_shooting_game_mode_script;
	// Use this for initialization
	void Awake () {
		junk_shooting_game_mode_script = GameManager.game_mode as JunkShootingGameMode;
	}
	
	void OnCollisionEnter2D (Collision2D collision_2d) {
		GameObject colliding_object = collision_2d.gameObject;

		ObscuredString other_layer_name = LayerMask.LayerToName(colliding_object.layer);

		if (other_layer_name == "Breakable") {
			// We are colliding with a breakable
			Breakable breakable_script = colliding_object.GetComponentInParent<Breakable>();
			// Soft pieces and pieces already marked as landed are ignored. Big pieces lose only
			// their current health state, while small ones take 10000 damage with a null damaging
			// object.
			if (!breakable_script.is_soft && !breakable_script.has_hit_ground) {
				if (breakable_script.is_big) {
					breakable_script.killCurrentHealthState();
				} else {
					breakable_script.takeDamage(10000, null);
				}
					
				junk_shooting_game_mode_script.score_multiplier = 1;
				breakable_script.has_hit_ground = true;
			}
		}
	}
}
