// Stand-in for Unity's 2D collider components and PhysicsMaterial2D: hold their settings and
// report bounds from the transform; no contacts are ever computed.
using System;

namespace UnityEngine
{
    // Stand-in for a 2D physics material asset (loaded through Resources); holds nothing else.
    public class PhysicsMaterial2D : Object
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger = false;
        public PhysicsMaterial2D sharedMaterial;

        // The rigidbody on this object or its nearest parent that has one, as in Unity.
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        // World-space box around the shape; a shape without a size is a point at the transform.
        public virtual Bounds bounds
        {
            get { return GeometryUtility.LocalToWorldBounds(transform, Vector3.zero, Vector3.zero); }
        }

        // Physics queries find nothing: there is no physics world.
        public bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get { return GeometryUtility.LocalToWorldBounds(transform, Vector3.zero, size); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }
}
