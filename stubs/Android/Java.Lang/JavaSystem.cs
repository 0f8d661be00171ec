// Stands in for Java.Lang.JavaSystem (java.lang.System): the clock.
namespace Java.Lang
{
    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static long NanoTime() => System.Diagnostics.Stopwatch.GetTimestamp() * (1000000000L / System.Diagnostics.Stopwatch.Frequency);
    }
}
