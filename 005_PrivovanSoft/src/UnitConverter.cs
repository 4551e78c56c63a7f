/// <summary>
/// Converts lengths between units by going through points: 72 per inch, 12 per pica, 0.75 per
/// pixel, 1/12700 per EMU and 1/20 per twip. Centimeters and millimeters go through 2.54 cm per
/// inch.
/// </summary>
internal static class UnitConverter
{
    public static double ConvertUnits(double value, MeasureUnit from, MeasureUnit to)
    {
        return UnitConverter.FromPoints(UnitConverter.ToPoints(value, from), to);
    }

    internal static double ToPoints(double value, MeasureUnit unit)
    {
        switch (unit)
        {
        case MeasureUnit.Centimeter:
            return value / 2.54 * 72d;

        case MeasureUnit.Millimeter:
            return value / 10d / 2.54 * 72d;

        case MeasureUnit.Inch:
            return value * 72d;

        case MeasureUnit.Pica:
            return value * 12d;

        case MeasureUnit.Pixel:
            return value * 0.75;

        case MeasureUnit.Emu:
            return value / 12700d;

        case MeasureUnit.Twips:
            return value / 20d;
        }

        // Any unit not listed returns the value unchanged, so it is treated as points.
        return value;
    }

    internal static double FromPoints(double value, MeasureUnit unit)
    {
        switch (unit)
        {
        case MeasureUnit.Centimeter:
            return value * 2.54 / 72d;

        case MeasureUnit.Millimeter:
            return value * 10d * 2.54 / 72d;

        case MeasureUnit.Inch:
            return value / 72d;

        case MeasureUnit.Pica:
            return value / 12d;

        case MeasureUnit.Pixel:
            return value / 0.75;

        case MeasureUnit.Emu:
            return value * 12700d;

        case MeasureUnit.Twips:
            // Only twips are rounded to a whole number: 7.33 pt gives 146.6, which becomes 147.
            return UnitConverter.RoundToInt(value * 20d);
        }

        return value;
    }

    internal static int RoundToInt(double value)
    {
        // Rounds half away from zero: 2.5 gives 3, -2.5 gives -3, and -2.4 becomes -2.9 and
        // truncates to -2.
        return (int)(value + (double)System.Math.Sign(value) * 0.5);
    }
}
