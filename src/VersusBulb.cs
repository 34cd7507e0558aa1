/*
 * Drives a hanging bulb in versus mode. Once the start indicator reports that the game has
 * started, the bulb flickers for a random 1 to 5 seconds and then settles to a steady light,
 * registering a Fire action with GameManager at that moment. Collisions arriving through the
 * multipart collider interface break the bulb, while cutting a wire only turns the light off.
 * Breaking is guarded by is_bulb_broken so it runs once: it switches the light off, hides the
 * sprites, takes the bulb body out of physics and deals heavy damage through the overridden
 * takeDamage.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class VersusBulb : Breakable, MultipartCollider2DInterface {
    protected VersusModeStartIndicator versus_mode_start_indicator;
    [SerializeField] protected GameObject wiresParent;
    [SerializeField] protected List<GameObject> wires = new List<GameObject>();
    protected ObscuredBool flickering_has_stopped;
    protected ObscuredBool is_bulb_broken;
    /// <summary>
    /// Remaining flicker time in seconds, counted down in Update.
    /// </summary>
    protected ObscuredFloat flickering_timer;

    [SerializeField] protected Light light_3d;
    [SerializeField] protected Rigidbody2D bulb_rigid_body_2d;
    [SerializeField] protected SpriteRenderer darkness_sprite_renderer;
    [SerializeField] protected SpriteRenderer enabled_bulb_sprite_renderer;
    [SerializeField] protected SpriteRenderer disabled_bulb_sprite_renderer;

    public override void Awake() {
        base.Awake();
        flickering_timer = Random.Range(1.0f, 5.0f);
        versus_mode_start_indicator = GetComponent<VersusModeStartIndicator>();
        // Every object under wiresParent holding a HingeJoint2D, nested ones included, is added to
        // the wire list.
        foreach (HingeJoint2D hinge_joint_2d in wiresParent.GetComponentsInChildren<HingeJoint2D>()) {
            wires.Add(hinge_joint_2d.gameObject);
        }
    }
    public override void Start() {
        base.Start();
    }
    public override void Update() {
        base.Update();
        // A broken bulb neither flickers nor registers the Fire action.
        if (is_bulb_broken) {
            return;
        }

        if (versus_mode_start_indicator.game_is_started) {
            if (!flickering_has_stopped && flickering_timer > 0) {
                flickering_timer -= Time.deltaTime;
                // Each frame picks a random alpha for the lit sprite.
                enabled_bulb_sprite_renderer.color = new Color(

                    enabled_bulb_sprite_renderer.color.r,
                    enabled_bulb_sprite_renderer.color.g,
                    enabled_bulb_sprite_renderer.color.b,
                    Random.Range(0.0f, 1.0f)
                );
                // Darkness takes the lit sprite's colour with the inverse alpha, so a lit alpha of
                // 0.3 gives darkness 0.7 and the two always sum to full opacity.
                darkness_sprite_renderer.color =
                    new Color(
                        enabled_bulb_sprite_renderer.color.r,
                        enabled_bulb_sprite_renderer.color.g,
                        enabled_bulb_sprite_renderer.color.b,
                        1 - enabled_bulb_sprite_renderer.color.a
                    );
            }
            else if (!flickering_has_stopped) {
                // stopFlickering sets flickering_has_stopped, so this branch and the action
                // registration run once. turnOffLight sets it too, so a light switched off before
                // the timer ends never registers the action.
                stopFlickering();
                GameManager.registerAction(GameManager.ActionType.Fire, 1, 1);
            }
        }
    }
    public override void takeDamage(ObscuredInt amount_of_damage, GameObject damaging_object) {
        // Set before calling the base, so the flag is already in place when the base handles the
        // damage.
        should_not_spawn_tokens_because_was_hit_by_player_ragdoll = true;
        base.takeDamage(amount_of_damage, damaging_object);
    }
    protected void stopFlickering() {
        darkness_sprite_renderer.enabled = false;
        enabled_bulb_sprite_renderer.color = Color.white;
        flickering_has_stopped = true;
    }
    public void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part) {
        // Any collision on any part breaks the bulb; only projectiles also unlock the achievement.
        breakBulb();
        if (collision_2d.gameObject.tag == "Projectile") {
            AchievementInventory.acquireAchievement("Versus Basement Shot The Lightbulb");
        }
    }
    public void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part) {}
    public void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part) {}
    public void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part) {}
    public void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part) {}
    public void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part) {}
    public void cutWire(GameObject the_wire) {
        the_wire.GetComponent<HingeJoint2D>().enabled = false;
        // Only the light goes out; the bulb stays unbroken and a later collision can still break
        // it.
        turnOffLight();
    }
    public void breakBulb() {
        if (is_bulb_broken) {
            return;
        }
        is_bulb_broken = true;

        turnOffLight();
        disabled_bulb_sprite_renderer.enabled = false;
        enabled_bulb_sprite_renderer.enabled = false;

        // Made kinematic, stripped of its collider and released from its hinge, so the bulb body
        // no longer moves or collides.
        bulb_rigid_body_2d.isKinematic = true;
        bulb_rigid_body_2d.GetComponent<PolygonCollider2D>().enabled = false;
        bulb_rigid_body_2d.GetComponent<HingeJoint2D>().connectedBody = null;
        // The damaging object is null; the overridden takeDamage still sets the token flag before
        // the base runs.
        takeDamage(1000, null);
    }
    protected void turnOffLight() {
        stopFlickering();
        // stopFlickering has just hidden the darkness and reset the lit sprite to white; here the
        // darkness comes back fully opaque and the lit sprite is hidden again.
        darkness_sprite_renderer.color = Color.white;
        darkness_sprite_renderer.enabled = true;
        enabled_bulb_sprite_renderer.enabled = false;
        light_3d.enabled = false;
    }    
}
