/*
 * Throws a breakable in junk shooting. On Awake it loads a throw sound and looks up the current
 * game mode as a JunkShootingGameMode. On launch it plays the sound, sets the first child
 * Rigidbody2D velocity and spins that body. It can also reset the mode's score multiplier.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class JunkShootingBreakable : MonoBehaviour
{
    protected JunkShootingGameMode junk_shooting_game_mode_script;
    AudioClip throw_sound;

    private void Awake()
    {
        throw_sound = Resources.Load<AudioClip>("Sound_Throwable_Throw");
        junk_shooting_game_mode_script = GameManager.game_mode as JunkShootingGameMode;
    }

    public void launchBreakable(ObscuredVector2 launch_velocity)
    {
        AudioManager.instance.playSound(GetComponentInChildren<BreakableHealthState>(true).gameObject, throw_sound, true, true);
        GetComponentInChildren<Rigidbody2D>().velocity = new Vector2(launch_velocity.x, launch_velocity.y) ;
        // The torque is always negative, between 25 and 100, so the body always spins clockwise.
        GetComponentInChildren<Rigidbody2D>().AddTorque(-UnityEngine.Random.Range(25f, 100f));
    }

    public void resetMultiplier()
    {
        junk_shooting_game_mode_script.score_multiplier = 1;
    }
}
