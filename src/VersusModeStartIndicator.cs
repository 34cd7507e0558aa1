using UnityEngine;
using PathologicalGames; // For pool management.
using DarkTonic.MasterAudio; // For master audio.
using UnityEngine.UI; // For UI stuff.
using CodeStage.AntiCheat.ObscuredTypes; // For ObscuredFloat, ObscuredInt, and ObscuredBool instead of normal floats, ints, and bools.

// This class is specifically designed for the VersusGameMode. It is attached to a UI object which shows the number pad when it is supposed to.
// This prevents the enter game mode loading screen from interfering with the UI.
public class VersusModeStartIndicator : MonoBehaviour
{
	/// <summary>
	/// Awake requires GameManager.game_mode to be a LocalVersusGameMode. With any other mode, the
	/// cast yields null and the isGameStarted call throws.
	/// </summary>
	protected LocalVersusGameMode local_versus_game_mode_script;
	
	// Public variables
	public ObscuredBool game_is_started = false;
	
	// Functions
	void Awake()
	{
		// Cache the game mode's script for improved performance.
		local_versus_game_mode_script = GameManager.game_mode as LocalVersusGameMode;
		
		// Begin by checking the game mode script to figure out if this is the first step of the game or not.
		if(local_versus_game_mode_script.isGameStarted() == true)
		{
			// Then hide the indicator.
			game_is_started = true;
		}
		else
		{
			// Show the indicator otherwise.
			game_is_started = false;
		}
	}
}
