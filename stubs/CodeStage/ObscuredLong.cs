// Stand-in for the anti-cheat plug-in's ObscuredLong: holds a plain long (no encryption) and behaves like one.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable, IFormattable
    {
        /// <summary>
        /// A plain field, so nothing reports tampering to a cheating detector as the real
        /// ObscuredLong can, and there are no crypto-key methods such as RandomizeCryptoKey.
        /// </summary>
        private long value;

        private ObscuredLong(long value) { this.value = value; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }

        public static ObscuredLong operator ++(ObscuredLong input) { return new ObscuredLong(input.value + 1); }
        public static ObscuredLong operator --(ObscuredLong input) { return new ObscuredLong(input.value - 1); }

        public bool Equals(ObscuredLong other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredLong other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public int CompareTo(ObscuredLong other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredLong other ? CompareTo(other) : value.CompareTo(obj); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(IFormatProvider provider) { return value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
