// Stand-in for Unity's Physics2D queries and RaycastHit2D: there is no physics world, so every
// ray hits nothing; ignored collider pairs are only recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        // A hit is true when it found a collider.
        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        // Unity's default: every layer except "Ignore Raycast" (layer 2).
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly HashSet<(Collider2D, Collider2D)> ignored_pairs = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored_pairs.Add((collider1, collider2));
                ignored_pairs.Add((collider2, collider1));
            }
            else
            {
                ignored_pairs.Remove((collider1, collider2));
                ignored_pairs.Remove((collider2, collider1));
            }
        }
    }
}
