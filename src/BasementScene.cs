/*
 * Sets the basement's music through AudioManager, in Start rather than in Awake.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BasementScene : GameModeScene
{
    [SerializeField] private AudioClip music;

    private void Start()
    {
        AudioManager.instance.changeMusic(music);
    }
}
