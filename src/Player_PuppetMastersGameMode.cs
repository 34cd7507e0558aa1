/*
 * Player-controlled puppet for the puppet masters mode, letting a touch grab the nearest body part
 * and pull it. Most collision, trigger and health handlers pass straight to the base; only trigger
 * entry filters its input. Update runs drag each frame while the puppet is alive, draggable and
 * enabled to fight, and drag keeps its grabbed part in selected_game_object from touch-down until
 * touch-up. Death turns dragging off before the base death handling and then tells the game mode
 * the player lost.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player_PuppetMastersGameMode : Character_PuppetMastersGameMode, RecyclableInterface
{
    protected ObscuredBool is_allowed_to_be_dragged = true;

    /// <summary>
    /// Gain from touch offset to velocity; public so it can be tuned per instance.
    /// </summary>
    public ObscuredFloat ragdoll_drag_force = 10;

    public override void Awake()
    {
        base.Awake();
    }


    public override void Start()
    {
        base.Start();

        // Set after base.Start, so this gravity on effective_rigid_body wins over any value set
        // there.
        effective_rigid_body.gravityScale = 2;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Update()
    {
        base.Update();

        if (!is_dead)
        {
            if (is_allowed_to_be_dragged && enabled_to_fight)
            {
                drag();
            }
        }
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
        // Triggers from any Player_PuppetMastersGameMode are dropped before the base sees them;
        // this one is included, since the lookup starts at the collider and climbs its parents.
        Player_PuppetMastersGameMode enemy = collider_2d.GetComponentInParent<Player_PuppetMastersGameMode>();

        if (enemy != null)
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

    public override void die(BaseCharacter.CauseOfDeath cause_of_death)
    {
        if (is_dead)
        {
            return;
        }

        // Dragging is switched off before base.die so no grab continues after death, and the
        // is_dead guard keeps playerLose from firing twice.
        setIsDraggable(false);

        base.die(cause_of_death);

        puppet_masters_game_mode_script.playerLose();
    }

    protected void drag()
    {
        ObscuredVector3 touch_position = MobileInput.getTouchPosition(0);
        if (MobileInput.getTouchDown(0))
        {
            // On touch-down, each non-hair bone's distance to the touch in world space is recorded
            // once; duplicate entries in bones are skipped by the key check.
            Dictionary<Rigidbody2D, float> distances = new Dictionary<Rigidbody2D, float>();
            for (int i = 0; i < bones.Count; i++)
            {
                if (!distances.ContainsKey(bones[i]) && bones[i].gameObject.layer != LayerMask.NameToLayer("Hair") )
                {
                    distances.Add(bones[i], Vector2.Distance(bones[i].position, (Vector2)Camera.main.ScreenToWorldPoint(touch_position)));
                }
            }

			// Only the nearest bone is considered, and it is grabbed only if it belongs to a
			// player character and lies under 3 world units away; otherwise nothing new is
			// selected.
			foreach (var go in distances.OrderBy(dict => dict.Value).Take(1))
			{
				if (go.Key != null && (go.Key.transform.root.GetComponent<BaseCharacter>().is_player) && go.Value < 3)
				{
					selected_game_object = go.Key.gameObject;
				}
			}
        }
        else if (MobileInput.getTouch(0) && selected_game_object)
        {
            // While held, the velocity is the offset to the touch times ragdoll_drag_force: a
            // touch 0.5 units right and 0.2 up with gain 10 gives (5, 2), so the pull eases as the
            // part nears the finger.
            rigid_body_velocity = new Vector2((Camera.main.ScreenToWorldPoint(touch_position).x - selected_game_object.transform.position.x) * ragdoll_drag_force, (Camera.main.ScreenToWorldPoint(touch_position).y - selected_game_object.transform.position.y) * ragdoll_drag_force);
        }
        else if (MobileInput.getTouchUp(0, true))
        {
            // Releasing the touch drops the grab, and the next touch-down chooses again.
            selected_game_object = null;
        }
    }

    public void setIsDraggable(ObscuredBool is_draggable)
    {
        is_allowed_to_be_dragged = is_draggable;
    }

    public void Restart()
    {

    }

    public void Shutdown()
    {

    }
}
