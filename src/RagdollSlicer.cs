/*
 * On a right mouse click, finds the 2D collider under the pointer and asks LimbHacker to sever
 * that object's root at the hit point.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RagdollSlicer : MonoBehaviour {
    RaycastHit2D hit_info;
    Vector2[] new_points_left;
    Vector2[] new_points_right;

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonDown(1)) {
            ObscuredVector3 touch_pos = MobileInput.getTouchPosition();
            Vector2 world_point = Camera.main.ScreenToWorldPoint(touch_pos);
            // A ray with zero direction tests only its start point, so this acts as a point query
            // for the collider under the pointer.
            hit_info = Physics2D.Raycast(world_point, Vector2.zero, Mathf.Infinity);
            // Only colliders that have their own Rigidbody2D count; the whole root object is
            // passed along with the exact hit point.
            if (hit_info.collider && hit_info.collider.GetComponent<Rigidbody2D>()) {
                LimbHacker.instance.severByPoint(hit_info.collider.transform.root.gameObject, hit_info.point);
            }
        }
    }
}
