// Stand-in for the anti-cheat plug-in's ObscuredString: a class holding a plain string (no encryption);
// converts to and from string (null stays null) and compares and hashes like its string.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable
    {
        /// <summary>
        /// A plain string, readable as is in memory, so nothing reports tampering to a cheating
        /// detector, as the real ObscuredString can.
        /// </summary>
        private string value;

        private ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return ReferenceEquals(value, null) ? null : value.value; }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            return string.Equals(Plain(a), Plain(b));
        }

        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        private static string Plain(ObscuredString s) { return ReferenceEquals(s, null) ? null : s.value; }

        public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && value == other.value; }
        public override bool Equals(object obj)
        {
            if (obj is string plain) return value == plain;
            return Equals(obj as ObscuredString);
        }
        public override int GetHashCode() { return value.GetHashCode(); }

        public int CompareTo(ObscuredString other) { return string.CompareOrdinal(value, Plain(other)); }
        public int CompareTo(object obj) { return obj is string plain ? string.CompareOrdinal(value, plain) : CompareTo(obj as ObscuredString); }

        public override string ToString() { return value; }
    }
}
