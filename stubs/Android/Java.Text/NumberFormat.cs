// Stands in for Java.Text.NumberFormat and Format: number formatting in a locale (through .NET cultures).
using System.Globalization;

namespace Java.Text
{
    public abstract class Format : Java.Lang.Object
    {
    }

    public class NumberFormat : Format
    {
        private readonly CultureInfo culture;

        private NumberFormat(CultureInfo culture) => this.culture = culture;

        public static NumberFormat Instance => GetNumberInstance(Java.Util.Locale.Default);

        public static NumberFormat GetNumberInstance(Java.Util.Locale locale) => new NumberFormat(new CultureInfo(locale.ToLanguageTag()));

        public static NumberFormat GetInstance(Java.Util.Locale locale) => GetNumberInstance(locale);

        public static NumberFormat GetCurrencyInstance(Java.Util.Locale locale) => GetNumberInstance(locale);

        public int MaximumFractionDigits { get; set; } = 3;

        public int MinimumFractionDigits { get; set; }

        public string Format(double number) => number.ToString("N" + MaximumFractionDigits, culture);

        public Java.Lang.Object Parse(string source) => double.Parse(source, NumberStyles.Any, culture);

        public char DecimalSeparator => culture.NumberFormat.NumberDecimalSeparator[0];
    }
}
