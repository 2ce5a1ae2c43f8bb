// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredString: a string value kept as it is, with
// the conversions to and from string and the value equality that callers use (dictionary keys).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredString : IEquatable<ObscuredString>
    {
        readonly string m_value;

        ObscuredString(string value) { m_value = value; }

        public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value.m_value; }

        public bool Equals(ObscuredString other) { return string.Equals(m_value, other.m_value); }
        public override bool Equals(object obj) { return obj is ObscuredString o && Equals(o); }
        public override int GetHashCode() { return m_value == null ? 0 : m_value.GetHashCode(); }
        public override string ToString() { return m_value; }
    }
}
