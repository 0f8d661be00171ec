// Stands in for Java.Util.Date: an instant in milliseconds since 1970-01-01 UTC.
using System;

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public Date() : this((long)(DateTime.UtcNow - Epoch).TotalMilliseconds)
        {
        }

        public Date(long milliseconds)
        {
            Time = milliseconds;
        }

        /// <summary>The deprecated local-time constructor: year since 1900, month from 0.</summary>
        public Date(int year, int month, int date, int hrs, int min, int sec)
        {
            var local = new DateTime(1900 + year, 1, 1, 0, 0, 0, DateTimeKind.Local)
                .AddMonths(month).AddDays(date - 1).AddHours(hrs).AddMinutes(min).AddSeconds(sec);
            Time = (long)(local.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public long Time { get; set; }

        public long GetTime() => Time;

        /// <summary>Year of the local date, counted from 1900 (deprecated Java API).</summary>
        public int Year => ToDateTime().Year - 1900;

        internal DateTime ToDateTime() => Epoch.AddMilliseconds(Time).ToLocalTime();

        public override string ToString() => ToDateTime().ToString("ddd MMM dd HH:mm:ss yyyy");
    }
}
