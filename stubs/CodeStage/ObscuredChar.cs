// Stand-in for the anti-cheat plug-in's ObscuredChar: holds a plain char (no encryption) and behaves like one.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredChar : IEquatable<ObscuredChar>, IComparable<ObscuredChar>, IComparable
    {
        /// <summary>
        /// A plain field, so nothing reports tampering to a cheating detector, as the real
        /// ObscuredChar can.
        /// </summary>
        private char value;

        private ObscuredChar(char value) { this.value = value; }

        public static implicit operator ObscuredChar(char value) { return new ObscuredChar(value); }
        public static implicit operator char(ObscuredChar value) { return value.value; }

        public bool Equals(ObscuredChar other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredChar other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public int CompareTo(ObscuredChar other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredChar other ? CompareTo(other) : value.CompareTo(obj); }

        public override string ToString() { return value.ToString(); }
    }
}
