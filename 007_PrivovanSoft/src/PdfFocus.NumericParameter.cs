/*
 * Numeric input filter. It parses its source's value and limits as numbers, reports range, step
 * and missing-value flags, and steps the value within the limits.
 */
using System.Globalization;

internal sealed class NumericParameter : FilterBase
{
    public NumericParameter(IInputElement element, string name)
        : base(element, name, true)
    {
    }

    public override double? TryParseDate(string value)
    {
        return FilterBase.ParseNumber(value);
    }

    public override string FormatNumber(double value)
    {
        // The invariant culture keeps '.' as the decimal separator whatever the current locale.
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public override FilterFlags GetFlagsFor(FilterInput input)
    {
        double? value = TryParseDate(GetSource().X);
        // Starts from CustomError when the input's e flag is set. Each later flag is XORed in at
        // most once per call.
        FilterFlags flags = (input.e ? FilterFlags.CustomError : default(FilterFlags));
        if (value.HasValue)
        {
            double? minimum = TryParseDate(GetSource().I);
            double? maximum = TryParseDate(GetSource().O);
            // A limit that does not parse is ignored, so a missing minimum never raises
            // RangeUnderflow.
            if (minimum.HasValue && value.GetValueOrDefault() < minimum.Value && value.HasValue)
            {
                flags ^= FilterFlags.RangeUnderflow;
            }
            if (maximum.HasValue && value.GetValueOrDefault() > maximum.Value && value.HasValue)
            {
                flags ^= FilterFlags.RangeOverflow;
            }
            if (HasNonZeroRemainder())
            {
                flags ^= FilterFlags.StepMismatch;
            }
        }
        else if (GetSource().e)
        {
            // Reached only when the value does not parse and the source's e flag is set.
            flags ^= FilterFlags.ValueMissing;
        }
        return flags;
    }

    public override void FormatInteger(int steps)
    {
        double? value = FilterBase.ParseNumber(GetSource().X);
        if (value.HasValue)
        {
            // An unparsable value leaves everything unchanged. The move is steps times the scale
            // factor, and a result outside the limits is dropped, not clamped. For example, value
            // 5, factor 2 and steps 3 give 11; with maximum 10 the value stays 5.
            double stepped = value.Value + GetScaleFactor() * (double)steps;
            double? minimum = FilterBase.ParseNumber(GetSource().I);
            double? maximum = FilterBase.ParseNumber(GetSource().O);
            if ((!minimum.HasValue || minimum.Value <= stepped) && (!maximum.HasValue || maximum.Value >= stepped))
            {
                GetSource().P = stepped;
            }
        }
    }

    protected override double GetDefaultOffset()
    {
        return 0.0;
    }

    protected override double GetDefaultDivisor()
    {
        return 1.0;
    }

    protected override double GetDefaultMultiplier()
    {
        return 1.0;
    }
}
