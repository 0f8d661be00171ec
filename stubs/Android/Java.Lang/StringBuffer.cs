// Stands in for Java.Lang.StringBuffer: a growing string over System.Text.StringBuilder.
using System.Text;

namespace Java.Lang
{
    public sealed class StringBuffer : Object
    {
        private readonly StringBuilder builder = new StringBuilder();

        public StringBuffer()
        {
        }

        public StringBuffer(string s) => builder.Append(s);

        public StringBuffer Append(string s)
        {
            builder.Append(s);
            return this;
        }

        public StringBuffer Append(object o)
        {
            builder.Append(o);
            return this;
        }

        public StringBuffer Append(char c)
        {
            builder.Append(c);
            return this;
        }

        public StringBuffer Insert(int offset, string s)
        {
            builder.Insert(offset, s);
            return this;
        }

        public int Length() => builder.Length;

        public void SetLength(int length) => builder.Length = length;

        public override string ToString() => builder.ToString();
    }
}
