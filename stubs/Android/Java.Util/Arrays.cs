// Stands in for Java.Util.Arrays: the helpers the app calls, over System.Array.
namespace Java.Util
{
    public static class Arrays
    {
        public static void Fill(float[] a, float val) => System.Array.Fill(a, val);

        public static void Fill(int[] a, int val) => System.Array.Fill(a, val);
    }
}
