// Stand-in for Unity's Renderer components (Renderer, SpriteRenderer, TrailRenderer,
// SkinnedMeshRenderer): hold the values set on them and report bounds and visibility from the
// transform and cameras; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingLayerID = 0;
        public int sortingOrder = 0;
        public Material material;

        // World-space box around what is drawn; a renderer without a shape is a point at the
        // transform.
        public virtual Bounds bounds
        {
            get { return GeometryUtility.LocalToWorldBounds(transform, Vector3.zero, Vector3.zero); }
        }

        // Visible when enabled, active, and inside the view of some enabled camera.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds box = bounds;
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), box))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX = false;

        // The sprite's box, mirrored when flipped, placed by the transform.
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = sprite.bounds;
                Vector3 center = local.center;
                if (flipX)
                {
                    center.x = -center.x;
                }
                return GeometryUtility.LocalToWorldBounds(transform, center, local.size);
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        // Seconds a trail point lasts, and the trail's width at its head (Unity's defaults).
        public float time = 5f;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
