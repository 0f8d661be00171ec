// Stands in for Java.Lang.ICharSequence, Java.Lang.String and the boxed number types (Integer, Long,
// Boolean, Double, Float): .NET values wrapped as Java objects.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Java.Lang
{
    public interface ICharSequence : IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public char CharAt(int index) => value[index];

        public int Length() => value.Length;

        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));

        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is String s && s.value == value || obj is string t && t == value;

        public override int GetHashCode() => value.GetHashCode();
    }

    public static class CharSequence
    {
        public static ICharSequence[] ArrayFromStringArray(string[] values) => values?.Select(v => (ICharSequence)new String(v)).ToArray();
    }

    public sealed class Integer : Object
    {
        private readonly int value;
        public Integer(int value) => this.value = value;
        public int IntValue() => value;
        public static int ParseInt(string s) => int.Parse(s, CultureInfo.InvariantCulture);
        public static string ToString(int i) => i.ToString(CultureInfo.InvariantCulture);
        public static Integer ValueOf(int i) => new Integer(i);
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Integer i && i.value == value;
        public override int GetHashCode() => value;
    }

    public sealed class Long : Object
    {
        private readonly long value;
        public Long(long value) => this.value = value;
        public long LongValue() => value;
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Long l && l.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        private readonly bool value;
        public Boolean(bool value) => this.value = value;
        public bool BooleanValue() => value;
        public override string ToString() => value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Double : Object
    {
        private readonly double value;
        public Double(double value) => this.value = value;
        public double DoubleValue() => value;
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Double d && d.value.Equals(value);
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Float : Object
    {
        private readonly float value;
        public Float(float value) => this.value = value;
        public float FloatValue() => value;
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Float f && f.value.Equals(value);
        public override int GetHashCode() => value.GetHashCode();
    }
}
