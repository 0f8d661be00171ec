// Stands in for Java's String.format as Android's getString(id, args) uses it: %s, %d, %f, %1$s ... and %%.
using System.Globalization;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    internal static class JavaFormat
    {
        public static string Format(string format, object[] args)
        {
            var next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sdfx%])", m =>
            {
                if (m.Groups[5].Value == "%")
                    return "%";
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                var arg = index < args.Length ? args[index] : null;
                switch (m.Groups[5].Value)
                {
                    case "d": return System.Convert.ToInt64(arg?.ToString(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    case "f":
                        var digits = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 6;
                        return System.Convert.ToDouble(arg?.ToString(), CultureInfo.InvariantCulture).ToString("F" + digits, CultureInfo.InvariantCulture);
                    case "x": return System.Convert.ToInt64(arg?.ToString(), CultureInfo.InvariantCulture).ToString("x");
                    default: return arg?.ToString() ?? "null";
                }
            });
        }
    }
}
