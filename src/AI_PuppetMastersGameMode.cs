/*
 * Drives a computer-controlled puppet in the puppet masters mode. While fighting is enabled, it
 * pushes one of its own limbs toward a randomly chosen player's pelvis on every frame of an attack
 * window, and it alternates these attack windows with random pauses. Start picks the target once.
 * Update runs the timer cycle and applies the force. die reports this puppet's death to the mode
 * as a player win. Trigger entries from AI puppets are dropped before the shared base handling,
 * and the remaining overrides pass straight to the base class.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class AI_PuppetMastersGameMode : Character_PuppetMastersGameMode, RecyclableInterface
{
    //PROTECTED VARIABLES
    protected Transform attack_type_transform;
    protected Player_PuppetMastersGameMode targeted_player_script;

    protected List<BaseCharacter> player_scripts = new List<BaseCharacter>();

    //OBSCURED VARIABLES
    protected ObscuredFloat start_time, delay_timer, attack_timer;
    /// <summary>
    /// Force magnitude per frame of attack; because the direction is normalized, the push is 300
    /// whatever the distance to the target.
    /// </summary>
    protected ObscuredFloat move_speed = 300.0f;

    public override void Awake()
    {
        base.Awake();
        // The first attack can only begin after the initial 0.5–2 s delay has counted down in
        // Update.
        attack_timer = Random.Range(2.5f, 4.0f);
        delay_timer = Random.Range(0.5f, 2.0f);
    }

    public override void Start()
    {
        base.Start();
        player_scripts = new List<BaseCharacter>(GameMode.player_scripts);
        // The index range comes from GameMode.number_of_players rather than the copied list, so
        // that count must not exceed the list length; the chosen target stays fixed for this
        // puppet's life.
        ObscuredInt random_index = Random.Range(0, GameMode.number_of_players);
        targeted_player_script = player_scripts[random_index] as Player_PuppetMastersGameMode;
        start_time = Time.time;

    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Update()
    {
        base.Update();
        if (!(bool)enabled_to_fight)
        {
            return;
        }

        // Pause window: while the delay runs, attack_timer is re-rolled every frame, so each
        // attack window gets a fresh 2.5–4 s length. For example, a delay of 1.2 s at 60 fps is
        // about 72 idle frames.
        if (delay_timer > 0.0f)
        {
            delay_timer -= Time.deltaTime;
            attack_timer = Random.Range(2.5f, 4.0f);
            return;
        }

        // When the attack window has run out, a new delay is drawn. This frame still pushes, and
        // the next Update enters the pause branch above.
        if (attack_timer < 0.0f)
        {
            delay_timer = Random.Range(0.5f, 2.0f);
        }
        attack_timer -= Time.deltaTime;

        // Each of the five limb cases has a 1 in 100 chance per frame, so 95% of frames keep
        // pushing whichever limb was chosen last.
        ObscuredInt random_attack_type = Random.Range(0, 100);
        switch (random_attack_type)
        {
            case 0:
                attack_type_transform = front_wrist.transform;
                break;
            case 1:
                attack_type_transform = back_wrist.transform;
                break;
            case 2:
                attack_type_transform = front_ankle.transform;
                break;
            case 3:
                attack_type_transform = back_ankle.transform;
                break;
            case 4:
                attack_type_transform = head.transform;
                break;
            default:
                // On the first attack frame no limb has been chosen yet, so the front wrist is the
                // fallback.
                if (attack_type_transform == null)
                {
                    attack_type_transform = front_wrist.transform;
                }
                break;
        }

        // Aims between 0 and 5 units above the target pelvis, so the pushes land at varying
        // heights on the body.
        ObscuredFloat random_two_randomFloat = Random.Range(0.0f, 5.0f);
        Vector3 target_position = new Vector3(targeted_player_script.pelvis.transform.position.x, targeted_player_script.pelvis.transform.position.y + random_two_randomFloat, targeted_player_script.pelvis.transform.position.z);

        // The unit vector from the limb to the aim point is scaled by move_speed and applied to
        // the limb's own Rigidbody2D, so the ragdoll is dragged toward the player by that one
        // limb.
        attack_type_transform.gameObject.GetComponent<Rigidbody2D>().AddForce((target_position - attack_type_transform.position).normalized * move_speed);

    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionEnter2D(collision_2d, this_collision_part);
    }

    public override void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        // GetComponentInParent also searches the collider's own object, so triggers from this
        // puppet's own parts or from any other AI puppet never reach the base handling.
        AI_PuppetMastersGameMode ai_script = collider_2d.GetComponentInParent<AI_PuppetMastersGameMode>();
        if (ai_script != null)
        {
            return;
        }
        base.handleTriggerEnter2D(collider_2d, this_collider_part);
    }

    public override void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionStay2D(collision_2d, this_collision_part);
    }

    public override void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerStay2D(collider_2d, this_collider_part);
    }

    public override void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionExit2D(collision_2d, this_collision_part);
    }

    public override void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerExit2D(collider_2d, this_collider_part);
    }

    public override void healDamage(ObscuredInt amount_to_heal)
    {
        base.healDamage(amount_to_heal);
    }

    public override void takeDamage(ObscuredInt damage)
    {
        base.takeDamage(damage);
    }

    public override void die(CauseOfDeath cause_of_death)
    {
        // Guards against a second death, so playerWin below is reported at most once per puppet.
        if ((bool) is_dead)
        {
            return;
        }
        base.die(cause_of_death);

        // Called after the base death handling has run, so the puppet is already dead when the
        // mode records the win.
        puppet_masters_game_mode_script.playerWin();
    }

    public void Restart() { }
    public void Shutdown() { }
}
