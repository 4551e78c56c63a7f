/*
 * Converts lengths between units through points: ToPoints turns the value into points, then
 * FromPoints turns those points into the target unit.
 */
using System;

namespace PrivovanSoft.Excel
{
    internal static class LengthConverter
    {
        public static double Convert(double value, LengthUnit from, LengthUnit to)
        {
            return FromPoints(ToPoints(value, from), to);
        }
        internal static double ToPoints(double value, LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Centimeter:
                    // Points per unit: 72 per inch, 12 per pica, 0.75 per pixel (96 pixels per
                    // inch), 1/12700 per EMU and 1/20 per twip. An unlisted unit passes through as
                    // if already in points.
                    return value / 2.54 * 72;

                case LengthUnit.Millimeter:
                    return value / 10 / 2.54 * 72;

                case LengthUnit.Inch:
                    return value * 72;

                case LengthUnit.Pica:
                    return value * 12;

                case LengthUnit.Pixel:
                    return value * 0.75;

                case LengthUnit.Emu:
                    return value / 12700;

                case LengthUnit.Twip:
                    return value / 20;
            }
            return value;
        }
        internal static double FromPoints(double value, LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Centimeter:
                    return value * 2.54 / 72;

                case LengthUnit.Millimeter:
                    return value * 10 * 2.54 / 72;

                case LengthUnit.Inch:
                    return value / 72;

                case LengthUnit.Pica:
                    return value / 12;

                case LengthUnit.Pixel:
                    return value / 0.75;

                case LengthUnit.Emu:
                    return value * 12700;

                case LengthUnit.Twip:
                    // Only twip output is rounded. For example, 1 inch gives 72 points, which
                    // gives 1440 twips.
                    return RoundToInt(value * 20);
            }
            return value;
        }
        internal static int RoundToInt(double value)
        {
            // Adding half with the value's sign and then truncating rounds halves away from zero:
            // 2.5 gives 3, -2.5 gives -3 and 0.4 gives 0.
            return (int)(value + Math.Sign(value) * 0.5);
        }
    }
}
