/*
 * Sets the Tutorial mode type on Awake; Update runs the base update, then returns early until both
 * the run and the round have started.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NewTutorialGameMode : NewGameMode
{
    protected override void Awake()
    {
        base.Awake();

        game_mode_type = GameModeType.Tutorial;
    }

    protected override void Update()
    {
        base.Update();

		if(!run_has_started)
		{
			return;
		}

		if(!round_has_started)
		{
			return;
		}
    }
}
