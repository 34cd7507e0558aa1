using UnityEngine;

/// <summary>
/// An owner of several colliding parts: CollisionDetection on each part passes its 2D collision and
/// trigger events here, together with the part that got them.
/// </summary>
public interface MultipartCollider2DInterface
{
    void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part);
    void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part);
    void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part);
    void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part);
    void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part);
    void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part);
}
