// Stand-in for the anti-cheat plug-in's ObscuredFloat: holds a plain float (no encryption) and behaves like one.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable, IFormattable
    {
        /// <summary>
        /// A plain field, so nothing reports tampering to a cheating detector as the real
        /// ObscuredFloat can, and there are no crypto-key methods such as ApplyNewCryptoKey or
        /// RandomizeCryptoKey.
        /// </summary>
        private float value;

        private ObscuredFloat(float value) { this.value = value; }

        // Declared before the float pair so reflection that keeps the last op_Implicit still pairs float with float.
        public static implicit operator ObscuredFloat(ObscuredInt value) { return new ObscuredFloat((int)value); }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.value + 1); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.value - 1); }

        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredFloat other ? CompareTo(other) : value.CompareTo(obj); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(IFormatProvider provider) { return value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
