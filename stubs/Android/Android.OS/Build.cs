// Stands in for Android.OS.Build: the stand-in phone's make and Android version (9, API 28).
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1,
        IceCreamSandwich = 14,
        JellyBean = 16,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
    }

    public static class Build
    {
        public static string Board => "standin";
        public static string Brand => "standin";
        public static string CpuAbi => "x86_64";
        public static string Device => "standin";
        public static string Display => "standin-28";
        public static string Host => "localhost";
        public static string Id => "PSTANDIN";
        public static string Manufacturer => "Stand-in";
        public static string Model => "Stand-in Phone";
        public static string Product => "standin";
        public static string Tags => "release-keys";
        public static string Type => "user";
        public static string User => "builder";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Sdk => ((int)SdkInt).ToString();
            public static string Release => "9";
        }
    }
}
