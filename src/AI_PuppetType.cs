/*
 * Runs the same random pause-and-attack loop as the puppet masters AI, on top of the
 * limb-dictionary character type. It targets one player taken from the character manager's list.
 * While fighting is enabled, it shoves one of its own limbs each frame toward a point 0–5 units
 * above that player's pelvis.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class AI_PuppetType : Character_PuppetType
{
    //PROTECTED VARIABLES
    protected Transform attack_type_transform;
    protected Player_PuppetType targeted_player_script;

    protected List<New_BaseCharacter> player_scripts = new List<New_BaseCharacter>();

    //OBSCURED VARIABLES
    protected ObscuredFloat start_time, delay_timer, attack_timer;
    protected ObscuredFloat move_speed = 300.0f;

    public override void Awake()
    {
        base.Awake();
        attack_timer = Random.Range(2.5f, 4.0f);
        delay_timer = Random.Range(0.5f, 2.0f);
    }

    public override void Start()
    {
        base.Start();
        // Copies the players the character manager holds, and picks one of them.
        player_scripts = new List<New_BaseCharacter>(CharacterManager.new_player_characters);
        // The random index is bounded by the copied list's own count, so any player list works as
        // long as it holds at least one entry.
        ObscuredInt random_index = Random.Range(0, player_scripts.Count);
        targeted_player_script = player_scripts[random_index] as Player_PuppetType;
        start_time = Time.time;
    }

    public override void Update()
    {
        base.Update();
        if (!(bool)enabled_to_fight)
        {
            return;
        }

        // The delay counts down first, and each delay frame re-rolls the attack window to 2.5–4 s.
        // Once the attack timer drops below zero, a new delay is drawn, but that frame still
        // attacks.
        if (delay_timer > 0.0f)
        {
            delay_timer -= Time.deltaTime;
            attack_timer = Random.Range(2.5f, 4.0f);
            return;
        }

        if (attack_timer < 0.0f)
        {
            delay_timer = Random.Range(0.5f, 2.0f);
        }
        attack_timer -= Time.deltaTime;

        // Values 0–4 each switch to a different limb with a 1% chance per frame. All other values
        // keep the current limb, falling back to the front wrist the first time.
        ObscuredInt random_attack_type = Random.Range(0, 100);
        switch (random_attack_type)
        {
            case 0:
                attack_type_transform = limbs[LimbType.FrontWrist].transform;
                break;
            case 1:
                attack_type_transform = limbs[LimbType.BackWrist].transform;
                break;
            case 2:
                attack_type_transform = limbs[LimbType.FrontAnkle].transform;
                break;
            case 3:
                attack_type_transform = limbs[LimbType.BackAnkle].transform;
                break;
            case 4:
                attack_type_transform = limbs[LimbType.Head].transform;
                break;
            default:
                if (attack_type_transform == null)
                {
                    attack_type_transform = limbs[LimbType.FrontWrist].transform;
                }
                break;
        }

        ObscuredFloat random_two_randomFloat = Random.Range(0.0f, 5.0f);
        Vector3 target_position = new Vector3(targeted_player_script.limbs[LimbType.Pelvis].transform.position.x, targeted_player_script.limbs[LimbType.Pelvis].transform.position.y + random_two_randomFloat, targeted_player_script.limbs[LimbType.Pelvis].transform.position.z);

        // The limb's Rigidbody2D gets a push of magnitude move_speed (300) along the unit
        // direction to the aim point, whatever the distance.
        attack_type_transform.gameObject.GetComponent<Rigidbody2D>().AddForce((target_position - attack_type_transform.position).normalized * move_speed);

    }

}
