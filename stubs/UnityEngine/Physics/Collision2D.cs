// Stand-in for Unity's Collision2D and ContactPoint2D: plain records of a collision that a host
// or test builds and delivers to OnCollision*2D handlers (nothing here detects collisions).
using System;

namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;

        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }

    public class Collision2D
    {
        // The other object's collider.
        public Collider2D collider;
        // This object's collider.
        public Collider2D otherCollider;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];

        public Collision2D()
        {
        }

        public Collision2D(Collider2D collider, Collider2D otherCollider, params ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.contacts = contacts ?? new ContactPoint2D[0];
        }

        // The other object's rigidbody, game object and transform all come from its collider.
        public Rigidbody2D rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
