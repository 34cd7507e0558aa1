// Stand-in for the anti-cheat plug-in's ObscuredVector3: holds a plain Vector3's components (no encryption)
// and converts to and from UnityEngine.Vector3.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector3 : IEquatable<ObscuredVector3>
    {
        public float x;
        public float y;
        public float z;

        private ObscuredVector3(Vector3 value) { x = value.x; y = value.y; z = value.z; }

        public static implicit operator ObscuredVector3(Vector3 value) { return new ObscuredVector3(value); }
        public static implicit operator Vector3(ObscuredVector3 value) { return new Vector3(value.x, value.y, value.z); }

        // Lets `obscured += vector2` work: the Vector2 widens to a Vector3 (z = 0) as in Unity.
        public static Vector3 operator +(ObscuredVector3 a, Vector3 b) { return (Vector3)a + b; }

        public bool Equals(ObscuredVector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
        public override bool Equals(object obj) { return obj is ObscuredVector3 other && Equals(other); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        public override string ToString() { return ((Vector3)this).ToString(); }
    }
}
