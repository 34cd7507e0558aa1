/*
 * Sets itself as the JunkShooting mode on Awake; Update only runs the base update.
 */
using UnityEngine;

public class NewJunkShootingGameMode : NewGameMode {
	protected override void Awake () {
		base.Awake();
		game_mode_type = NewGameMode.GameModeType.JunkShooting;
	}

	protected override void Update() {	
		base.Update();
		if (!run_has_started) {
			return;
		} else if (!round_has_started) {
			return;
		}
	}
}
