// Stand-in for the anti-cheat plug-in's ObscuredQuaternion: holds a plain Quaternion's components (no encryption)
// and converts to and from UnityEngine.Quaternion.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredQuaternion : IEquatable<ObscuredQuaternion>
    {
        /// <summary>
        /// Plain components, so nothing reports tampering to a cheating detector, as the real
        /// ObscuredQuaternion can.
        /// </summary>
        private float x;
        private float y;
        private float z;
        private float w;

        private ObscuredQuaternion(Quaternion value) { x = value.x; y = value.y; z = value.z; w = value.w; }

        public static implicit operator ObscuredQuaternion(Quaternion value) { return new ObscuredQuaternion(value); }
        public static implicit operator Quaternion(ObscuredQuaternion value) { return new Quaternion(value.x, value.y, value.z, value.w); }

        public bool Equals(ObscuredQuaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
        public override bool Equals(object obj) { return obj is ObscuredQuaternion other && Equals(other); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }

        public override string ToString() { return ((Quaternion)this).ToString(); }
    }
}
