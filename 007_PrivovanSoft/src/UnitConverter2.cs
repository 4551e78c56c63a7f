/*
 * Converts between UnitKind values by going through points at 72 per inch. Any kind not listed is
 * treated as points already, and conversion to twips is rounded to a whole number.
 */
using System;

internal static class UnitConverter2
{
	public static double ConvertUnits(double value, UnitKind from, UnitKind to)
	{
		return UnitConverter2.FromPoints(UnitConverter2.ToPoints(value, from), to);
	}

	internal static double ToPoints(double value, UnitKind unit)
	{
		switch (unit)
		{
		case UnitKind.CM:
			// 2.54cm is one inch, which is 72 points; an EMU is 1/12700 point and a pixel is 0.75
			// point.
			return value / 2.54 * 72.0;
		case UnitKind.MM:
			return value / 10.0 / 2.54 * 72.0;
		case UnitKind.INCHES:
			return value * 72.0;
		case UnitKind.PICAS:
			return value * 12.0;
		case UnitKind.PIXELS:
			return value * 0.75;
		case UnitKind.EMU:
			return value / 12700.0;
		case UnitKind.TWIPS:
			return value / 20.0;
		default:
			return value;
		}
	}

	internal static double FromPoints(double value, UnitKind unit)
	{
		switch (unit)
		{
		case UnitKind.CM:
			return value * 2.54 / 72.0;
		case UnitKind.MM:
			return value * 10.0 * 2.54 / 72.0;
		case UnitKind.INCHES:
			return value / 72.0;
		case UnitKind.PICAS:
			return value / 12.0;
		case UnitKind.PIXELS:
			return value / 0.75;
		case UnitKind.EMU:
			return value * 12700.0;
		case UnitKind.TWIPS:
			return (double)UnitConverter2.RoundToInt(value * 20.0);
		default:
			return value;
		}
	}

	internal static int RoundToInt(double value)
	{
		// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3, because the cast truncates
		// after the signed half is added.
		return (int)(value + (double)Math.Sign(value) * 0.5);
	}
}
