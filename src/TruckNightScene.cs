/*
 * Plays the level music and, every frame, moves each living left and right character onto the
 * LeftCharacterSpawnPoint and RightCharacterSpawnPoint objects found at Start, so they stay with
 * those points until they die.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TruckNightScene : GameModeScene
{
    [SerializeField]
    private AudioClip music_track;
    [SerializeField]
    protected GameObject truck;
    protected GameObject left_spawn_point;
    protected GameObject right_spawn_point;
    public GameObject left_character_object;
    public GameObject right_character_object;

    private void Awake()
    {
        AudioManager.instance.changeMusic(music_track);
    }

    private void Start()
    {
        left_spawn_point = GameObject.Find("LeftCharacterSpawnPoint");
        // If either name matches no active object, Find returns null and Update throws.
        right_spawn_point = GameObject.Find("RightCharacterSpawnPoint");
    }

    private void Update()
    {
        // The object may carry BaseCharacter or New_BaseCharacter; a missing component converts to
        // false, so each pair of checks handles one kind.
        if (left_character_object.GetComponent<BaseCharacter>() && !left_character_object.GetComponent<BaseCharacter>().is_dead) 
        {
            // Once is_dead is true, the position is no longer overwritten here.
            left_character_object.transform.position = left_spawn_point.transform.position;
        }
        if(right_character_object.GetComponent<BaseCharacter>() && !right_character_object.GetComponent<BaseCharacter>().is_dead)
        {
            right_character_object.transform.position = right_spawn_point.transform.position;
        }
        if (left_character_object.GetComponent<New_BaseCharacter>() && !left_character_object.GetComponent<New_BaseCharacter>().is_dead)
        {
            left_character_object.transform.position = left_spawn_point.transform.position;
        }
        if (right_character_object.GetComponent<New_BaseCharacter>() && !right_character_object.GetComponent<New_BaseCharacter>().is_dead)
        {
            right_character_object.transform.position = right_spawn_point.transform.position;
        }
    }
}
