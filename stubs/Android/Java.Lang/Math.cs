// Stands in for Java.Lang.Math: the functions the app calls, over System.Math.
namespace Java.Lang
{
    public static class Math
    {
        public static double Ceil(double a) => System.Math.Ceiling(a);

        public static double Floor(double a) => System.Math.Floor(a);

        public static long Round(double a) => (long)System.Math.Floor(a + 0.5);

        public static int Round(float a) => (int)System.Math.Floor(a + 0.5f);

        public static double Sqrt(double a) => System.Math.Sqrt(a);

        public static double Pow(double a, double b) => System.Math.Pow(a, b);

        public static int Abs(int a) => System.Math.Abs(a);

        public static double Abs(double a) => System.Math.Abs(a);

        public static int Max(int a, int b) => System.Math.Max(a, b);

        public static int Min(int a, int b) => System.Math.Min(a, b);
    }
}
