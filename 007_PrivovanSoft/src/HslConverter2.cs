using System;
using SkiaSharp;
using System.Linq;

internal static class HslConverter2 {

    /// <summary>
    /// Converts hsl to rgb color.
    /// </summary>
    /// <param name="h">Hue from 0 to 1 across the whole angular range.</param>
    /// <param name="s">Saturation from 0 (pure gray) to 1 (fully saturated).</param>
    /// <param name="l">Luminosity from 0 (black) to 1 (white).</param>
    /// <returns>Converted color.</returns>
    public static SKColor HslToColor(double h, double s, double l) {

        double r, g, b;

        // Zero saturation gives gray, and hue is ignored.
        if (s == 0) {
            r = g = b = l; // achromatic
        } else {
            // For example, l 0.5 and s 1 give q 1 and p 0. Hue 0 then yields red 255, green 0,
            // blue 0.
            var q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            var p = 2 * l - q;
            r = Hue2rgb(p, q, h + 1.0 / 3.0);
            g = Hue2rgb(p, q, h);
            b = Hue2rgb(p, q, h - 1.0 / 3.0);
        }

        // Inputs within 0..1 keep each channel within 0..255 after rounding.
        return new SKColor((byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
    }

    /// <summary>
    /// Convert rgb to hsl color.
    /// </summary>
    public static void RgbToHsl(SKColor color, out double h, out double s, out double l)
    {
        var r = color.Red / 255.0;
        var g = color.Green / 255.0;
        var b = color.Blue / 255.0;
        
        var max = Math.Max(Math.Max(r, g), b);
        var min = Math.Min(Math.Min(r, g), b);

        h = 0;
        l = (max + min) / 2;
        double d;
        if (max == min) {
	        s = h = 0; // achromatic
        } else {
	        d = max - min;
	        // Hue ends up in 0..1. For example, pure red gives h 0, s 1, l 0.5.
	        s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
	        if (max == r)
		        h = (g - b) / d + (g < b ? 6 : 0);
	        else if (max == g)
		        h = (b - r) / d + 2;
            else if (max == b)
		        h = (r - g) / d + 4;
	        h /= 6; 
        }
    }

    static double Hue2rgb(double p, double q, double t) {
        // A single wrap is enough because t is h shifted by at most one third.
        if (t < 0) t += 1;
        if (t > 1) t -= 1;
        if (t < 1.0 / 6.0) return p + (q - p) * 6 * t;
        if (t < 1.0 / 2.0) return q;
        if (t < 2.0 / 3.0) return p + (q - p) * (2.0 / 3.0 - t) * 6;
        return p;
    }
}
