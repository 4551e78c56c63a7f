/*
 * Converts lengths between units by routing every conversion through points at 72 per inch:
 * ToPoint brings the input to points, then FromPoint takes points to the target unit. Any unit not
 * named in a switch passes through unchanged.
 */
using System;

namespace PrivovanSoft.Document
{
    internal static class LengthUnitConverter
    {
        /// <summary>
        /// Example: 2.54 Centimeter to Inch gives 2.54 / 2.54 * 72 = 72 points, then 72 / 72 = 1.
        /// </summary>
        public static double Convert(double value, LengthUnit from, LengthUnit to)
        {
            return FromPoint(ToPoint(value, from), to);
        }

        internal static double ToPoint(double value, LengthUnit from)
        {
            switch (from)
            {
                case LengthUnit.Centimeter:
                    return (value / 2.54 * 72);
                case LengthUnit.Millimeter:
                    return (value / 10 / 2.54 * 72);
                case LengthUnit.Inch:
                    return (value * 72);
                case LengthUnit.Pica:
                    return (value * 12);
                case LengthUnit.Pixel:
                    // 0.75 points per pixel means 96 pixels per inch.
                    return (value * 0.75);
                case LengthUnit.Emu:
                    return (value / 12700);
                case LengthUnit.Twip:
                    return (value / 20);
                default: 
                    return value;
            }
        }

        internal static double FromPoint(double value, LengthUnit to)
        {
            switch (to)
            {
                case LengthUnit.Centimeter:
                    return (value * 2.54 / 72);
                case LengthUnit.Millimeter:
                    return (value * 10 * 2.54 / 72);
                case LengthUnit.Inch:
                    return (value / 72);
                case LengthUnit.Pica:
                    return (value / 12);
                case LengthUnit.Pixel:
                    return (value / 0.75);
                case LengthUnit.Emu:
                    return (value * 12700);
                case LengthUnit.Twip:
                    // Only the twip result is rounded to a whole number; 0.26 points gives 5.2,
                    // returned as 5.
                    return (Round(value * 20));
                default:
                    return value;
            }
        }

        internal static int Round(double num)
        {
            // Adding half toward the sign before the cast truncates toward zero makes halves round
            // away from zero: 2.5 becomes 3, -2.5 becomes -3.
            return      (int)( num + System.Math.Sign(num) * 0.5 );
        }
    }
}
