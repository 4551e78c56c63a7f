/*
 * Converts colors between RGB bytes and HSL, with hue, saturation and lightness all on a 0 to 1
 * scale. HSLToRGB sends each channel through hue2rgb at hue offsets of plus one third, zero and
 * minus one third, and ColorToHSL works back from the largest and smallest channels.
 */
using System;

namespace PrivovanSoft.Document.DocX
{
    internal static class ColorConverter
    {
        /// <summary>
        /// Wraps t back into 0..1 once, then interpolates piecewise between p and q across the hue
        /// sectors.
        /// </summary>
        static double hue2rgb(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 1.0 / 2) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }

        public static Color HSLToRGB(double h, double s, double l)
        {
            double r;
            double g;
            double b;

            if (s == 0)
            {
                r = g = b = l; // achromatic
            }
            else
            {
                // Worked example: h=0, s=1, l=0.5 gives q=1 and p=0, so red reads t=1/3 and
                // returns 1, and green reads t=0 and returns 0.
                double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
                double p = 2 * l - q;
                r = hue2rgb(p, q, h + 1.0 / 3);
                g = hue2rgb(p, q, h);
                b = hue2rgb(p, q, h - 1.0 / 3);
            }

            // Each channel is scaled to 255 and rounded, so 0.5 becomes 128.
            return new Color((byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
        }

        public static void ColorToHSL(Color color, out double h, out double s, out double l)
        {
            double r = color.R / 255.0;
            double g = color.G / 255.0;
            double b = color.B / 255.0;
            double max = Math.Max(Math.Max(r, g), b);
            double min = Math.Min(Math.Min(r, g), b);

            h = 0;
            l = (max + min) / 2;

            if (max == min)
            {
                h = s = 0; // achromatic
            }
            else
            {
                double d = max - min;
                // Pure green (0,255,0) gives max 1, min 0, l 0.5 and s 1; its branch below gives
                // 2, which the division by 6 turns into a hue of 1/3.
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);

                // Adding 6 when g < b keeps the red-sector hue non-negative, so the division by 6
                // leaves it in 0..1.
                if (max == r)
                    h = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g)
                    h = (b - r) / d + 2;
                else if (max == b)
                    h = (r - g) / d + 4;

                h = h / 6;
            }
        }
    }
}
