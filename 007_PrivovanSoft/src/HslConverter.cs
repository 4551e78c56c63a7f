/*
 * Converts between HSL, with each component in 0..1, and a Color built from three bytes. HslToRgb
 * derives a high and a low bound from lightness and saturation. It runs each channel through
 * HueToChannel, with the hue shifted by plus a third for the first channel and minus a third for
 * the third. RgbToHsl reverses this from the largest and smallest channel.
 */
using System;

internal static class HslConverter
{
	/// <summary>
	/// Hue is wrapped once into 0..1. The result rises over the first sixth, holds high until one
	/// half, falls until two thirds and stays low after that; low 0, high 1, hue 0.1 gives 0.6.
	/// </summary>
	private static double HueToChannel(double low, double high, double hue)
	{
		if (hue < 0.0)
		{
			hue += 1.0;
		}
		if (hue > 1.0)
		{
			hue -= 1.0;
		}
		if (hue < 0.16666666666666666)
		{
			return low + (high - low) * 6.0 * hue;
		}
		if (hue < 0.5)
		{
			return high;
		}
		if (hue < 0.6666666666666666)
		{
			return low + (high - low) * (0.6666666666666666 - hue) * 6.0;
		}
		return low;
	}

	public static Color HslToRgb(double hue, double saturation, double lightness)
	{
		double num;
		double num2;
		double num3;
		// Zero saturation is grey: all three channels equal lightness.
		if (saturation == 0.0)
		{
			num2 = (num = (num3 = lightness));
		}
		else
		{
			// Lightness 0.25 with saturation 0.5 gives a high bound of 0.375 and a low bound of
			// 0.125.
			double num4 = (lightness < 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double num5 = 2.0 * lightness - num4;
			num = HslConverter.HueToChannel(num5, num4, hue + 0.3333333333333333);
			num2 = HslConverter.HueToChannel(num5, num4, hue);
			num3 = HslConverter.HueToChannel(num5, num4, hue - 0.3333333333333333);
		}
		return new Color((byte)Math.Round(num * 255.0), (byte)Math.Round(num2 * 255.0), (byte)Math.Round(num3 * 255.0));
	}

	public static void RgbToHsl(Color color, out double hue, out double saturation, out double lightness)
	{
		double num = (double)color.u() / 255.0;
		double num2 = (double)color.C() / 255.0;
		double num3 = (double)color.y() / 255.0;
		double num4 = Math.Max(Math.Max(num, num2), num3);
		double num5 = Math.Min(Math.Min(num, num2), num3);
		hue = 0.0;
		lightness = (num4 + num5) / 2.0;
		// Equal max and min mean grey, so hue and saturation are both zero.
		if (num4 == num5)
		{
			saturation = (hue = 0.0);
		}
		else
		{
			double num6 = num4 - num5;
			saturation = ((lightness > 0.5) ? (num6 / (2.0 - num4 - num5)) : (num6 / (num4 + num5)));
			if (num4 == num)
			{
				// Adding 6 to a negative quotient keeps hue within 0..6 before the division by 6.
				hue = (num2 - num3) / num6 + ((num2 < num3) ? 6.0 : 0.0);
			}
			else
			{
				if (num4 == num2)
				{
					hue = (num3 - num) / num6 + 2.0;
				}
				else
				{
					if (num4 == num3)
					{
						hue = (num - num2) / num6 + 4.0;
					}
				}
			}
			hue /= 6.0;
		}
	}
}
