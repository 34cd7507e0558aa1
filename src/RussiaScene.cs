/*
 * Switches the music to this level's track when the scene object wakes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RussiaScene : GameModeScene
{
    [SerializeField]
    private AudioClip music_track;

    private void Awake()
    {
        AudioManager.instance.changeMusic(music_track);
    }
}
