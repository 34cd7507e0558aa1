// Stand-in for Unity's Camera component, plus GeometryUtility and Plane for view tests: every
// camera maps plainly orthographically between world and screen using its transform,
// orthographicSize and Screen.width/height; nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        // Unity's default background blue.
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        // The first enabled camera whose game object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // World units per screen pixel: the view is 2 * orthographicSize units tall.
        private float unitsPerPixel
        {
            get { return 2f * orthographicSize / Math.Max(1, Screen.height); }
        }

        // Screen pixels (origin bottom-left) to world; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3(
                (position.x - Screen.width * 0.5f) * unitsPerPixel,
                (position.y - Screen.height * 0.5f) * unitsPerPixel,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // World to screen pixels; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                local.x / unitsPerPixel + Screen.width * 0.5f,
                local.y / unitsPerPixel + Screen.height * 0.5f,
                local.z);
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        // A plane through inPoint facing along inNormal.
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        // Positive on the side the normal faces.
        public float GetDistanceToPoint(Vector3 point)
        {
            return Vector3.Dot(normal, point) + distance;
        }
    }

    public static class GeometryUtility
    {
        // The six planes of the camera's orthographic view box (left, right, bottom, top, near,
        // far), each facing into the box.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform view = camera.transform;
            Vector3 right = view.rotation * Vector3.right;
            Vector3 up = view.rotation * Vector3.up;
            Vector3 forward = view.rotation * Vector3.forward;
            Vector3 origin = view.position;
            float half_height = camera.orthographicSize;
            float half_width = half_height * Screen.width / Math.Max(1, Screen.height);
            return new Plane[]
            {
                new Plane(right, origin - right * half_width),
                new Plane(-right, origin + right * half_width),
                new Plane(up, origin - up * half_height),
                new Plane(-up, origin + up * half_height),
                new Plane(forward, origin + forward * camera.nearClipPlane),
                new Plane(-forward, origin + forward * camera.farClipPlane)
            };
        }

        // True unless the box lies wholly behind one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                Vector3 e = bounds.extents;
                float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
                if (plane.GetDistanceToPoint(bounds.center) + reach < 0f)
                {
                    return false;
                }
            }
            return true;
        }

        // World-space axis-aligned box around a box given in a transform's local space (scaled,
        // rotated and moved by the transform).
        internal static Bounds LocalToWorldBounds(Transform transform, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            Vector3 center = transform.position + rotation * Vector3.Scale(localCenter, scale);
            Vector3 half = Vector3.Scale(localSize, scale) * 0.5f;
            Vector3 axis_x = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 axis_y = rotation * new Vector3(0f, half.y, 0f);
            Vector3 axis_z = rotation * new Vector3(0f, 0f, half.z);
            Vector3 extents = new Vector3(
                Math.Abs(axis_x.x) + Math.Abs(axis_y.x) + Math.Abs(axis_z.x),
                Math.Abs(axis_x.y) + Math.Abs(axis_y.y) + Math.Abs(axis_z.y),
                Math.Abs(axis_x.z) + Math.Abs(axis_y.z) + Math.Abs(axis_z.z));
            return new Bounds(center, extents * 2f);
        }
    }
}
