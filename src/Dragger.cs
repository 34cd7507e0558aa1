/*
 * Lets one touch drag a ragdoll. On touch down it selects the nearest non-kinematic child body
 * within one world unit. While the touch is held, it sets that body's velocity toward the touch
 * point, and on release it clears the selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Dragger : MonoBehaviour 
{
    private GameObject selected_game_object;
    private List<Rigidbody2D> bones = new List<Rigidbody2D>();

    [SerializeField] private float ragdoll_drag_force;

    private void Start ()
    {
        // Collects the Rigidbody2D components on active children and on this object once, so
        // bodies added later cannot be dragged.
        GetComponentsInChildren(false, bones);
	}
	
	private void Update ()
    {
        ObscuredVector3 touch_position = MobileInput.getTouchPosition(0);

        if (MobileInput.getTouchDown(0))
        {
            Dictionary<Rigidbody2D, float> bone_distances = new Dictionary<Rigidbody2D, float>();

            // Fill dict
            for(int i = 0; i < bones.Count; i++)
            {
                bone_distances.Add(bones[i], Vector2.Distance(bones[i].position, Camera.main.ScreenToWorldPoint(touch_position)));
            }

            // Get closest game object
            foreach (KeyValuePair<Rigidbody2D, float> dict in bone_distances.OrderBy(dict => dict.Value).Take(1))
            {
                if (dict.Key != null)
                {
                    if (dict.Value < 1.0f)
                    {
                        if (!dict.Key.isKinematic)
                        {
                            selected_game_object = dict.Key.gameObject;
                        }
                    }
                }
            }
        }

        else if (MobileInput.getTouch(0) && selected_game_object)
        {
            // Velocity scales with the offset: a touch 0.5 to the right and 0.2 below, with
            // ragdoll_drag_force 10, gives (5, -2).
            selected_game_object.GetComponent<Rigidbody2D>().velocity = new Vector2((Camera.main.ScreenToWorldPoint(touch_position).x - selected_game_object.transform.position.x) * ragdoll_drag_force, (Camera.main.ScreenToWorldPoint(touch_position).y - selected_game_object.transform.position.y) * ragdoll_drag_force);
        }

        else if (MobileInput.getTouchUp(0, true))
        {
            selected_game_object = null;
        }
    }
}
