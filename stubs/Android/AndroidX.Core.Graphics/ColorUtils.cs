// Stands in for AndroidX.Core.Graphics.ColorUtils: blends two ARGB colours.
namespace AndroidX.Core.Graphics
{
    public static class ColorUtils
    {
        public static int BlendARGB(int color1, int color2, float ratio)
        {
            var inverse = 1 - ratio;
            int Channel(int shift) => (int)(((color1 >> shift) & 0xFF) * inverse + ((color2 >> shift) & 0xFF) * ratio) & 0xFF;
            return (Channel(24) << 24) | (Channel(16) << 16) | (Channel(8) << 8) | Channel(0);
        }
    }
}
