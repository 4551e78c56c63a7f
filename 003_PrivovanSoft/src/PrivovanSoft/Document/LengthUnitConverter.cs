/*
 * Converts lengths between units by routing each value through points at 72 per inch, with
 * ToPoints normalizing the source and FromPoints producing the target. Units without a case pass
 * through unchanged.
 */
namespace PrivovanSoft.Document;

public static class LengthUnitConverter
{
	public static double Convert(double length, LengthUnit sourceUnit, LengthUnit destinationUnit)
	{
		return FromPoints(ToPoints(length, sourceUnit), destinationUnit);
	}

	internal static double ToPoints(double value, LengthUnit unit)
	{
		switch (unit)
		{
		case LengthUnit.Centimeter:
			return value / 2.54 * 72.0;
		case LengthUnit.Millimeter:
			return value / 10.0 / 2.54 * 72.0;
		case LengthUnit.Inch:
			return value * 72.0;
		case LengthUnit.Pica:
			return value * 12.0;
		case LengthUnit.Pixel:
			return value * 0.75;
		case LengthUnit.Emu:
			return value / 12700.0;
		case LengthUnit.Twip:
			return value / 20.0;
		default:
			return value;
		}
	}

	internal static double FromPoints(double value, LengthUnit unit)
	{
		switch (unit)
		{
		case LengthUnit.Centimeter:
			return value * 2.54 / 72.0;
		case LengthUnit.Millimeter:
			return value * 10.0 * 2.54 / 72.0;
		case LengthUnit.Inch:
			return value / 72.0;
		case LengthUnit.Pica:
			return value / 12.0;
		case LengthUnit.Pixel:
			return value / 0.75;
		case LengthUnit.Emu:
			return value * 12700.0;
		case LengthUnit.Twip:
			// Only twip output is rounded to a whole number, so fractions are lost: 0.53 pt gives
			// 10.6, which rounds to 11 twips.
			return RoundToInt(value * 20.0);
		default:
			return value;
		}
	}

	internal static int RoundToInt(double value)
	{
		// The cast truncates toward zero, so adding a signed half first rounds halves away from
		// zero: 2.5 gives 3 and -2.5 gives -3.
		return (int)(value + (double)System.Math.Sign(value) * 0.5);
	}
}
