/*
 * Converts between RGB colors and HSL, with hue, saturation and lightness all as fractions from 0
 * to 1. HSLToRGB derives two bounds from saturation and lightness and asks HueToRGB for each
 * channel at the hue shifted by a third; ColorToHSL reverses this from the channel extremes.
 */
using System;

namespace PrivovanSoft.Document.DocX
{
    internal static class ColorConverter
    {
        private static double HueToRGB(double v1, double v2, double vH)
        {
            // Wraps the shifted hue back into 0..1 once, enough for the plus or minus one-third
            // offsets when hue starts in 0..1.
            if (vH < 0)
                vH += 1;
            if (vH > 1)
                vH -= 1;
            if ((6 * vH) < 1)
                return (v1 + (v2 - v1) * 6 * vH);
            if ((2 * vH) < 1)
                return (v2);
            if ((3 * vH) < 2)
                return (v1 + (v2 - v1) * ((2.0 / 3) - vH) * 6);
            return (v1);
        }

        public static Color HSLToRGB(double hue, double saturation, double lightness)
        {
            double r, g, b, var_2, var_1;
            // Zero saturation is grey: all channels equal lightness, e.g. 0.5 gives (128,128,128).
            if (saturation == 0)
            {
                r = g = b = lightness;
            }
            else
            {
                if (lightness < 0.5)
                    var_2 = lightness * (1 + saturation);
                else
                    var_2 = (lightness + saturation) - (saturation * lightness);

                var_1 = 2 * lightness - var_2;
                // Example: hue 0, saturation 1, lightness 0.5 gives var_2 1 and var_1 0, so r is
                // 1, g 0 and b 0, i.e. (255,0,0).
                r = HueToRGB(var_1, var_2, hue + (1.0 / 3));
                g = HueToRGB(var_1, var_2, hue);
                b = HueToRGB(var_1, var_2, hue - (1.0 / 3));
            }
            return new Color(
                (byte)Math.Round(r * 255),
                (byte)Math.Round(g * 255),
                (byte)Math.Round(b * 255));
        }

        public static void ColorToHSL(Color color, out double hue, out double saturation, out double lightness)
        {
            var r = (double)color.R / 255;
            var g = (double)color.G / 255;
            var b = (double)color.B / 255;

            var max = Math.Max(Math.Max(r, g), b);
            var min = Math.Min(Math.Min(r, g), b);
            hue = 0;
            lightness = ((max + min) / 2);

            if (max == min)
            {
                hue = saturation = 0;
            }
            else
            {
                var delta = max - min;
                saturation = lightness > 0.5 ? delta / (2 - max - min) : delta / (max + min);

                if (max == r)
                {
                    // Adding 6 keeps hue nonnegative when red is the max and blue exceeds green;
                    // dividing by 6 below maps the six sectors into 0..1.
                    hue = (g - b) / delta + (g < b ? 6 : 0);
                }
                else if (max == g)
                {
                    hue = (b - r) / delta + 2;
                }
                else if (max == b)
                {
                    hue = (r - g) / delta + 4;
                }

                hue = hue / 6;
            }
        }
    }
}
