/*
 * Player character for versus play that hands almost every lifecycle, collision, trigger, damage
 * and aim call straight to Player_ShootingType. It changes only three things: die and
 * loseHandheldItem return early when the character is already dead or already unarmed, and the
 * adrenaline modifier is set with fixed arguments. Changes to shared player behaviour belong in
 * the base class, since these overrides add nothing to the calls they pass on.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Player_VersusType : Player_ShootingType
{
    public override void Awake()
    {
        base.Awake();

    }

    public override void Start()
    {
        base.Start();
    }

    // Fixed Update
    public override void FixedUpdate()
    {
        // FIXED UPDATE CALL
        base.FixedUpdate();
    }

    // Update
    public override void Update()
    {
        base.Update();
    }

    // Late Update
    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    // handle collision enter 2d
    public override void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionEnter2D(collision_2d, this_collision_part);
    }

    // handle trigger enter 2d
    public override void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerEnter2D(collider_2d, this_collider_part);
    }

    // handle collision stay 2d
    public override void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionStay2D(collision_2d, this_collision_part);
    }

    // handle trigger stay 2d
    public override void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerStay2D(collider_2d, this_collider_part);
    }

    // handle collision exit 2d
    public override void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        base.handleCollisionExit2D(collision_2d, this_collision_part);
    }

    // handle trigger exit 2d
    public override void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part)
    {
        base.handleTriggerExit2D(collider_2d, this_collider_part);
    }

    // get aim point
    protected override ObscuredVector3 getAimPoint()
    {
        return base.getAimPoint();
    }

    public override void healDamage(ObscuredInt amount_to_heal)
    {
        base.healDamage(amount_to_heal);
    }

    // take damage
    public override void takeDamage(ObscuredInt damage)
    {
        base.takeDamage(damage);
    }

    // die
    public override void die(CauseOfDeath cause_of_death)
    {
        // Stops base.die from running twice for a character that is already dead.
        if (is_dead)
        {
            return;
        }

        base.die(cause_of_death);
    }

    // lose handheld item
    public override void loseHandheldItem()
    {
        // Repeated loss calls return here, so the base loss logic runs once per armed period.
        if (has_lost_handheld_item)
        {
            return;
        }

        // LAST PIECE USING REGULAR PERSPECTIVE
        base.loseHandheldItem();
    }

    protected override void applyAdrenalineModifier()
    {
        // Passes the skilled minimum constant together with the fixed values 0.4, 1 and 1 to
        // adjustAdrenalineModifier.
        adjustAdrenalineModifier(MIN_ADRENALINE_SKILLED_MODIFIER, 0.4f, 1, 1);
    }
}
