/*
 * Player's puppet for the puppet fighting mode; while it is alive, draggable and enabled to fight,
 * a touch can grab it by its nearest body part and pull it.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player_PuppetType : Character_PuppetType
{
    protected GameObject selected_game_object;

    protected ObscuredBool is_allowed_to_be_dragged = true;

    public ObscuredFloat ragdoll_drag_force = 10;
    
    public override void Start()
    {
        base.Start();

        // Runs after base.Start has given every part gravity 0.3, so only the pelvis ends up with
        // 2.
        effective_rigid_body.gravityScale = 2;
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

    protected void drag()
    {
        ObscuredVector3 touch_position = MobileInput.getTouchPosition(0);
        if (MobileInput.getTouchDown(0))
        {
            Dictionary<Rigidbody2D, float> distances = new Dictionary<Rigidbody2D, float>();
            for (int i = 0; i < bones.Count; i++)
            {
                if (!distances.ContainsKey(bones[i]) && bones[i].gameObject.layer != LayerMask.NameToLayer("Hair") )
                {
                    distances.Add(bones[i], Vector2.Distance(bones[i].position, (Vector2)Camera.main.ScreenToWorldPoint(touch_position)));
                }
            }

            foreach (var go in distances.OrderBy(dict => dict.Value).Take(1))
            {
                print(go.Key);
                // Grabs the nearest non-hair bone only when it is within 3 world units and its
                // root is a Player_PuppetType.
                if (go.Key != null && (go.Key.transform.root.GetComponent<Player_PuppetType>()) && go.Value < 3)
                {
                    selected_game_object = go.Key.gameObject;
                }
            }
        }
        else if (MobileInput.getTouch(0) && selected_game_object)
        {
            // The velocity is set directly to the touch offset times ragdoll_drag_force; with gain
            // 10 and the part 0.3 units below the finger, it moves up at 3 units per second.
            selected_game_object.GetComponent<Rigidbody2D>().velocity = new Vector2((Camera.main.ScreenToWorldPoint(touch_position).x - selected_game_object.transform.position.x) * ragdoll_drag_force, (Camera.main.ScreenToWorldPoint(touch_position).y - selected_game_object.transform.position.y) * ragdoll_drag_force);
        }
        else if (MobileInput.getTouchUp(0, true))
        {
            selected_game_object = null;
        }
    }

    /// <summary>
    /// Lets other code stop or resume dragging without touching enabled_to_fight.
    /// </summary>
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
