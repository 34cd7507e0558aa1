// Stand-in for the anti-cheat plug-in's ObscuredDecimal: holds a plain decimal (no encryption) and behaves like one.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDecimal : IEquatable<ObscuredDecimal>, IComparable<ObscuredDecimal>, IComparable, IFormattable
    {
        /// <summary>
        /// A plain field, so nothing reports tampering to a cheating detector as the real type can,
        /// and there are no crypto-key methods such as RandomizeCryptoKey.
        /// </summary>
        private decimal value;

        private ObscuredDecimal(decimal value) { this.value = value; }

        public static implicit operator ObscuredDecimal(decimal value) { return new ObscuredDecimal(value); }
        public static implicit operator decimal(ObscuredDecimal value) { return value.value; }

        public static ObscuredDecimal operator ++(ObscuredDecimal input) { return new ObscuredDecimal(input.value + 1); }
        public static ObscuredDecimal operator --(ObscuredDecimal input) { return new ObscuredDecimal(input.value - 1); }

        public bool Equals(ObscuredDecimal other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredDecimal other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public int CompareTo(ObscuredDecimal other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredDecimal other ? CompareTo(other) : value.CompareTo(obj); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(IFormatProvider provider) { return value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
