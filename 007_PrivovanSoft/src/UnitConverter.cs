/*
 * Converts lengths between units by way of points: ToPoints turns the input into points and
 * FromPoints turns points into the target unit. Units not listed pass through unchanged in both
 * directions.
 */
using System;

internal static class UnitConverter
{
	public static double ConvertUnits(double value, PointUnit from, PointUnit to)
	{
		return FromPoints(ToPoints(value, from), to);
	}

	internal static double ToPoints(double value, PointUnit unit)
	{
		switch (unit)
		{
			case PointUnit.Centimeter:
				return value / 2.54 * 72d;
			case PointUnit.Millimeter:
				return value / 10d / 2.54 * 72d;
			case PointUnit.Inch:
				return value * 72d;
			case PointUnit.Pica:
				return value * 12d;
			case PointUnit.Pixel:
				return value * 0.75;
			case PointUnit.Emu:
				return value / 12700d;
			case PointUnit.Twip:
				return value / 20d;
			default:
				return value;
		}
	}

	internal static double FromPoints(double value, PointUnit unit)
	{
		switch (unit)
		{
			case PointUnit.Centimeter:
				return value * 2.54 / 72d;
			case PointUnit.Millimeter:
				return value * 10d * 2.54 / 72d;
			case PointUnit.Inch:
				return value / 72d;
			case PointUnit.Pica:
				return value / 12d;
			case PointUnit.Pixel:
				return value / 0.75;
			case PointUnit.Emu:
				return value * 12700d;
			case PointUnit.Twip:
				// Twip results are rounded to a whole number; for example, 10.03 points give
				// 200.6, which rounds to 201.
				return RoundToInt(value * 20d);
			default:
				return value;
		}
	}

	internal static int RoundToInt(double value)
	{
		// Rounds half away from zero: 2.5 gives 3, -2.5 gives -3, and 0 stays 0.
		return (int)(value + Math.Sign(value) * 0.5);
	}
}
