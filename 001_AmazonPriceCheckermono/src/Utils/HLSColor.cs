using Android.Graphics;
using System;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// A colour as hue, luminance and saturation, to make lighter or darker shades of it (the
    /// pressed state of a coloured button).
    /// </summary>
    public class HLSColor
    {
        private readonly float hue;
        private readonly float luminance;
        private readonly float saturation;
        private readonly int alpha;

        public HLSColor(Color color)
        {
            alpha = color.A;
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            luminance = (max + min) / 2;
            if (max == min)
                return;
            var d = max - min;
            saturation = luminance > 0.5f ? d / (2 - max - min) : d / (max + min);
            if (max == r)
                hue = (g - b) / d + (g < b ? 6 : 0);
            else if (max == g)
                hue = (b - r) / d + 2;
            else
                hue = (r - g) / d + 4;
            hue /= 6;
        }

        /// <summary>The same hue and saturation with the luminance lowered by the fraction (0..1).</summary>
        public Color Darker(float percDarker) => ToColor(Math.Max(0, luminance - percDarker));

        /// <summary>The same hue and saturation with the luminance raised by the fraction (0..1).</summary>
        public Color Lighter(float percLighter) => ToColor(Math.Min(1, luminance + percLighter));

        private Color ToColor(float l)
        {
            float r, g, b;
            if (saturation == 0)
            {
                r = g = b = l;
            }
            else
            {
                var q = l < 0.5f ? l * (1 + saturation) : l + saturation - l * saturation;
                var p = 2 * l - q;
                r = HueToRgb(p, q, hue + 1f / 3);
                g = HueToRgb(p, q, hue);
                b = HueToRgb(p, q, hue - 1f / 3);
            }
            return Color.Argb(alpha, (int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }

        private static float HueToRgb(float p, float q, float t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1f / 6) return p + (q - p) * 6 * t;
            if (t < 1f / 2) return q;
            if (t < 2f / 3) return p + (q - p) * (2f / 3 - t) * 6;
            return p;
        }
    }
}
