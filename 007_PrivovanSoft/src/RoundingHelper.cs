/*
 * Rounding helpers for doubles, two of which carry the leftover into the next call.
 */
using System;

internal static class RoundingHelper
{
	public static double RoundToNearestHalf(double value)
	{
		double fraction = value - (int)value;
		// The int cast truncates toward zero. Fractions below 0.4 become 0, those below 0.9 become
		// 0.5 and the rest become 1, so 2.85 gives 2.5 and 2.95 gives 3.0.
		fraction = ((!(fraction < 0.4000000059604645)) ? ((!(fraction < 0.8999999761581421)) ? 1.0 : 0.5) : 0.0);
		return (int)value + fraction;
	}

	public static double TruncateToStep(double scale, double value)
	{
		return (int)(value * scale) / scale;
	}

	public static double RoundToStep(double scale, double value, MidpointRounding rounding)
	{
		return Math.Round(value * scale, rounding) / scale;
	}

	public static double TruncateToStepWithError(double scale, double value, ref double error)
	{
		// error carries what truncation dropped. With scale 10, 0.37 returns 0.3 and leaves about
		// 0.07; the next 0.37 becomes 0.44 and returns 0.4.
		value += error;
		double truncated = (int)(value * scale) / scale;
		error = value - truncated;
		return truncated;
	}

	public static double RoundToStepWithError(double scale, double value, MidpointRounding rounding, ref double error)
	{
		value += error;
		double rounded = Math.Round(value * scale, rounding) / scale;
		error = value - rounded;
		return rounded;
	}
}
