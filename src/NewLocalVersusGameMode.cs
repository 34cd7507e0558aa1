using System.Collections.Generic; // For List
using UnityEngine;
using UnityEngine.Rendering; // For VolumeManager
using UnityEngine.UI; // For Button
using PathologicalGames; // For PoolManager
using DarkTonic.MasterAudio; // For MasterAudio
using CodeStage.AntiCheat.ObscuredTypes; // For ObscuredFloat, ObscuredInt, and ObscuredBool instead of normal floats, ints, and bools.

/// <summary>
/// game_mode_type is assigned after base.Awake, so this value replaces any value set by the base.
/// </summary>
public class NewLocalVersusGameMode : NewGameMode
{
	// Awake is called when the script instance is being loaded
	protected override void Awake()
	{
		// Call the parent's version of the function first.
		base.Awake();
		
		// Initialize this game mode's specific variables.
		game_mode_type = GameModeType.LocalVersus;
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		// Call the base function first.
		base.Update();
		
		// Skip updating time sensitive variables if the run has not started yet.
		if(run_has_started == false)
		{
			return;
		}
		
		// Skip updating time sensitive variables if the round has not started yet.
		if(round_has_started == false)
		{
			return;
		}
	}
}
