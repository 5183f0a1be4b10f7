// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: plain value holders, no obscuring.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        int n;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt { n = v };
        public static implicit operator int(ObscuredInt v) => v.n;
        public static ObscuredInt operator ++(ObscuredInt v) => v.n + 1;
        public string ToString(string format) => n.ToString(format);
        public override string ToString() => n.ToString();
        public override bool Equals(object o) => o is ObscuredInt v && v.n == n;
        public override int GetHashCode() => n.GetHashCode();
    }

    public struct ObscuredFloat
    {
        float f;
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat { f = v };
        public static implicit operator float(ObscuredFloat v) => v.f;
        public override string ToString() => f.ToString();
        public override bool Equals(object o) => o is ObscuredFloat v && v.f == f;
        public override int GetHashCode() => f.GetHashCode();
    }

    public struct ObscuredBool
    {
        bool b;
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool { b = v };
        public static implicit operator bool(ObscuredBool v) => v.b;
        public override string ToString() => b.ToString();
        public override bool Equals(object o) => o is ObscuredBool v && v.b == b;
        public override int GetHashCode() => b.GetHashCode();
    }

    public struct ObscuredLong
    {
        long n;
        public static implicit operator ObscuredLong(long v) => new ObscuredLong { n = v };
        public static implicit operator long(ObscuredLong v) => v.n;
        public override string ToString() => n.ToString();
        public override bool Equals(object o) => o is ObscuredLong v && v.n == n;
        public override int GetHashCode() => n.GetHashCode();
    }

    // No operator== here: `string == ObscuredString` then resolves to string's own, by value.
    public class ObscuredString
    {
        string str;
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString { str = v };
        public static implicit operator string(ObscuredString v) => v?.str;
        public override string ToString() => str;
        public override bool Equals(object o) => (o is ObscuredString v ? v.str : o as string) == str;
        public override int GetHashCode() => str.GetHashCode();
    }

    /// <summary>
    /// These calls pass keys and values to PlayerPrefs as they are; the real toolkit stores them
    /// encrypted.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int def) => PlayerPrefs.GetInt(key, def);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    }
}
