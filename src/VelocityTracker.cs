using UnityEngine;

/// <summary>
/// Keeps the velocity its Rigidbody2D had before the latest physics step, so collision handlers can
/// read how fast and in which direction the object was moving before the hit changed it.
/// </summary>
public class VelocityTracker : MonoBehaviour
{
    public Vector2 last_frame_velocity;

    protected Rigidbody2D rigid_body_2d;

    private void Awake()
    {
        rigid_body_2d = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// FixedUpdate runs before the physics step whose collisions are reported, so the value read in
    /// OnCollisionEnter2D is the one from before the contact. An object without a body keeps zero.
    /// </summary>
    private void FixedUpdate()
    {
        if (rigid_body_2d != null)
        {
            last_frame_velocity = rigid_body_2d.velocity;
        }
    }
}
