using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Only sets the level music.
/// </summary>
public class LondonScene : GameModeScene
{
  [SerializeField] private AudioClip music_track;

  private void Awake()
  {
    AudioManager.instance.changeMusic(music_track);
  }
}
