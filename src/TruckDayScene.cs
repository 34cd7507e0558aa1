/*
 * Sets the level music, then each frame pins the left and right characters to the
 * LeftCharacterSpawnPoint and RightCharacterSpawnPoint objects while they are alive, so they move
 * with those points until they die.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TruckDayScene : GameModeScene
{
    [SerializeField]
    private AudioClip music_track;
    [SerializeField]
    protected GameObject truck;
    protected GameObject left_spawn_point;
    protected GameObject right_spawn_point;
    public GameObject left_character_object;
    public GameObject right_character_object;
    private HandheldItem[] handheld_items;
    private bool character1_died;
    private bool character2_died;

    private void Awake()
    {
        AudioManager.instance.changeMusic(music_track);
    }

    private void Start()
    {
        left_spawn_point = GameObject.Find("LeftCharacterSpawnPoint");
        // GameObject.Find matches only active objects by name; a missing spawn point leaves null,
        // and Update then throws.
        right_spawn_point = GameObject.Find("RightCharacterSpawnPoint");
    }

    private void Update()
    {
        // A missing component converts to false, so only the character type actually present is
        // checked; the two pairs of checks cover both kinds.
        if (left_character_object.GetComponent<BaseCharacter>() && !left_character_object.GetComponent<BaseCharacter>().is_dead)
        {
            // Overwriting the position every frame keeps the character fixed to the point; once
            // is_dead is true, it is no longer moved here.
            left_character_object.transform.position = left_spawn_point.transform.position;
        }
        if (right_character_object.GetComponent<BaseCharacter>() && !right_character_object.GetComponent<BaseCharacter>().is_dead)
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
