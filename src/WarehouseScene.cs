/*
 * Switches the AudioManager's music to the serialized clip when the scene starts.
 */
using UnityEngine;

public class WarehouseScene : GameModeScene
{
    [SerializeField] protected AudioClip music;

    // Use this for initialization
    void Start()
    {
        AudioManager.instance.changeMusic(music);
    }
}
