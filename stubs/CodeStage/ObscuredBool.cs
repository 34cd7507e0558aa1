// Stand-in for the anti-cheat plug-in's ObscuredBool: holds a plain bool (no encryption) and behaves like one.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable
    {
        /// <summary>
        /// A plain field, so nothing reports tampering to a cheating detector, as the real
        /// ObscuredBool can.
        /// </summary>
        private bool value;

        private ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public bool Equals(ObscuredBool other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredBool other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public int CompareTo(ObscuredBool other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredBool other ? CompareTo(other) : value.CompareTo(obj); }

        public override string ToString() { return value.ToString(); }
    }
}
