using System.Collections.Generic; // For List
using UnityEngine;
using UnityEngine.Rendering; // For VolumeManager
using UnityEngine.UI; // For Button
using PathologicalGames; // For PoolManager
using DarkTonic.MasterAudio; // For MasterAudio
using CodeStage.AntiCheat.ObscuredTypes; // For ObscuredFloat, ObscuredInt, and ObscuredBool instead of normal floats, ints, and bools.

// This game mode DOES NOT use characters from a pool but rather spawns a new character prefab each time.
public class VersusGameMode : GameMode
{
	// Public variables /////////////////////////////////////////////////////////////////////
	
	public ObscuredInt left_player_score;
	/// <summary>
	/// The scores carry across rounds: setUpLevel never touches them, and only restartGameMode sets
	/// them back to 0.
	/// </summary>
	public ObscuredInt right_player_score;
	/// <summary>
	/// Both reaction timers are reset to 0 in every setUpLevel; nothing in this class advances
	/// them.
	/// </summary>
	public ObscuredFloat left_player_reaction_timer;
	public ObscuredFloat right_player_reaction_timer;
	
	
	// Functions ///////////////////////////////////////////////////////////////////
	
	// Level
	protected override void setUpLevel()
	{
		// Do the regular level set up first.
		base.setUpLevel();
		
		// Set the reaction timers.
		left_player_reaction_timer = 0f;
		right_player_reaction_timer = 0f;
	}
	
	
	protected override void cleanUpLevel(ObscuredBool should_quit_game_mode_after_cleanup)
	{
		// Now do the regular level clean up.
		base.cleanUpLevel(should_quit_game_mode_after_cleanup);
	}
	
	
	// UI
	protected override void loadUI()
	{
		base.loadUI();
	}
	
	protected override void destroyUI()
	{
		// Destroy the base UI first.
		base.destroyUI();
	}
	
	
	// Players
	protected override void spawnCharacters()
	{
	    // Subclasses must override this: the base only logs an error and spawns nothing, which
	    // leaves no characters for the round.
	    Debug.LogError("Sub classed VersusGameMode is using base spawnCharacters. Please override it and don't use the base. (VersusGameMode:spawnCharacters)");
	}
	
	
	// Misc
	protected override void enableGameOverUI()
	{
		// Show the base's game over canvas first.
		base.enableGameOverUI();
	}
	
	
	protected override void disableGameOverUI()
	{
		// Call the base function first.
		base.disableGameOverUI();
	}
	
	
	/// <summary>
	/// After game_is_over is set, later losses and wins in the same game do nothing, so the base
	/// end-of-game logic runs only once.
	/// </summary>
	public override void playerLose()
	{
		// Make sure the game is not over.
		if(game_is_over == true)
		{
			// Return to prevent the player from being able to 'over die'.
			return;
		}
		
		// Now call the parent's function.
		base.playerLose();
	}
	
	
	public override void playerWin()
	{
		// Make sure this game mode is not over.
		if(game_is_over == true)
		{
			// Return to avoid showing the game won more than once.
			return;
		}
		
		// Now show the end game UI.
		base.playerWin();
	}
	
	
	// Functions
	public override void initializeGameMode()
	{
		// Setup the enums for this game mode.
		GameMode.number_of_required_characters = 2;
		
		// Call the parent's version of the function after we initialize variables above which affect the parent's function here.
		base.initializeGameMode();
	}
	
	
	public override void cleanUpGameMode()
	{
		// Call the parent's version of the function last.
		base.cleanUpGameMode();
	}
	
	
	public override void restartGameMode()
	{
		// Call the parent's version of the function last.
		base.restartGameMode();
		
		// No need to restart any game play variables here since they are all set in the set up and clean up functions that are called by the base function for each level in this game mode.
		// This prevents us from having to revert all the changes because these two functions are the only ones that implicitely set these variables.
		
		// Reset the scores.
		left_player_score = 0;
		// Since setUpLevel does not reset the scores, this is the only place they go back to 0.
		right_player_score = 0;
	}
	
	
	public override void quitGameMode()
	{
		// Call the parent's version of the function last.
		base.quitGameMode();
	}
	
	
	public override void retryGameMode(float delay = 0f)
	{
		// Call the parent's version of the function last.
		base.retryGameMode(delay);
	}
	
	
	public override void startGameMode()
	{
		// Call the parent's version of the function after we initialize variables above which affect the parent's function here.
		base.startGameMode();
	}
	
}
