/*
 * Puppet-masters mode on the new base: Awake sets its type after base setup, and Update repeats
 * the base checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewPuppetMastersGameMode : NewGameMode
{
	protected override void Awake()
	{
		base.Awake();

		game_mode_type = GameModeType.PuppetMasters;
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
