// Stand-in for the anti-cheat plug-in's ObscuredVector2: holds a plain Vector2's components (no encryption)
// and converts to and from UnityEngine.Vector2 (and to Vector3 with z = 0, like Vector2 does).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>
    {
        public float x;
        public float y;

        public ObscuredVector2(float x, float y) { this.x = x; this.y = y; }

        // Declared before the Vector2 pair so reflection that keeps the last op_Implicit still pairs Vector2 with Vector2.
        public static implicit operator Vector3(ObscuredVector2 value) { return new Vector3(value.x, value.y, 0f); }
        public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value.x, value.y); }
        public static implicit operator Vector2(ObscuredVector2 value) { return new Vector2(value.x, value.y); }

        public bool Equals(ObscuredVector2 other) { return x.Equals(other.x) && y.Equals(other.y); }
        public override bool Equals(object obj) { return obj is ObscuredVector2 other && Equals(other); }
        public override int GetHashCode() { return HashCode.Combine(x, y); }

        public override string ToString() { return ((Vector2)this).ToString(); }
    }
}
