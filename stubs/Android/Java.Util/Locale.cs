// Stands in for Java.Util.Locale: a language and country (the phone's default is en-US).
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language, string country = "")
        {
            Language = language;
            Country = country;
        }

        public static Locale Default { get; set; } = new Locale("en", "US");

        public static readonly Locale Us = new Locale("en", "US");
        public static readonly Locale Uk = new Locale("en", "GB");
        public static readonly Locale English = new Locale("en");
        public static readonly Locale Canada = new Locale("en", "CA");
        public static readonly Locale Germany = new Locale("de", "DE");
        public static readonly Locale France = new Locale("fr", "FR");
        public static readonly Locale Italy = new Locale("it", "IT");

        public string Language { get; }

        public string Country { get; }

        public string DisplayName => new CultureInfo(ToLanguageTag()).EnglishName;

        public string DisplayLanguage => new CultureInfo(Language).EnglishName;

        public string ToLanguageTag() => string.IsNullOrEmpty(Country) ? Language : Language + "-" + Country;

        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;

        public override bool Equals(object obj) => obj is Locale l && l.Language == Language && l.Country == Country;

        public override int GetHashCode() => ToString().GetHashCode();
    }
}
