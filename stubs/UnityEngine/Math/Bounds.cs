// Stand-in for Unity's Bounds: an axis-aligned box given by its center and size.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Only center, extents, size, min, max and ClosestPoint exist here; Unity's Bounds also has
    /// Contains, Encapsulate, Expand, Intersects, SetMinMax and the == and != operators.
    /// </summary>
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        // The point of the box nearest to point (point itself when inside).
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return new Vector3(
                Math.Max(lo.x, Math.Min(point.x, hi.x)),
                Math.Max(lo.y, Math.Min(point.y, hi.y)),
                Math.Max(lo.z, Math.Min(point.z, hi.z)));
        }

        public bool Equals(Bounds other) { return center.Equals(other.center) && extents.Equals(other.extents); }
        public override bool Equals(object obj) { return obj is Bounds other && Equals(other); }
        public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", center, extents);
        }
    }
}
