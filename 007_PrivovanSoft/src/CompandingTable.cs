/*
 * Builds a lookup table of steps+1 integers. Entries are linear up to a breakpoint and follow a
 * scaled power curve after it, and every entry is shifted down by half the range.
 */
using System;
using System.Linq;
using System.Text;

internal sealed class CompandingTable : TableBase
{
    protected internal CompandingTable(Int32 steps, Int32 range, Double breakpoint, Double slope, Double gain, Double exponent, Double offset) : base(steps + 1, range)
    {
        Int32 index;
        var step = 1.0 / steps;
        // Entries 0 through floor(breakpoint*steps) use the linear segment; the same index then
        // carries on into the power segment.
        var linearEnd = (Int32)Math.Floor(breakpoint * steps);
        slope *= range;
        // Integer division, so a range of 255 gives 128. With steps 4, range 255 and slope 1,
        // entry 1 is floor(255*0.25+0.5)-128 = -64.
        var half = (range + 1) / 2;
        for (index = 0; index <= linearEnd; index++)
        {
            this.Values[index] = (Int32)(Math.Floor(slope * (index * step) + 0.5) - half);
        }
        gain *= range;
        offset *= range;
        for (; index <= steps; index++)
        {
            this.Values[index] = (Int32)(Math.Floor(gain * Math.Pow(index * step, exponent) - offset + 0.5) - half);
        }
    }
    public static CompandingTable Create(Int32 steps, Int32 range, Double breakpoint, Double slope, Double gain, Double exponent, Double offset)
    {
        return new CompandingTable(steps, range, breakpoint, slope, gain, exponent, offset);
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override String ToString()
    {
        StringBuilder text = new StringBuilder(EmbeddedStrings.GetString(-1352119756));
        return text.Append(']').ToString();
    }
}
