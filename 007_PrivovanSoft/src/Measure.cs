/*
 * Pairs a number with a unit (pt, px or cm), formats it with the invariant culture plus a unit
 * suffix, and parses it back from text. Conversions go through a normalized value, so CompareTo
 * orders measures across units while Equals needs both the same number and the same unit.
 */
using System;
using System.Globalization;

internal partial struct Measure : IEquatable<Measure>, IComparable<Measure>, IColorKey, INode
{
    private readonly double value;

    private readonly Unit unit;

    public Measure(double value, Unit unit)
    {
        this.value = value;
        this.unit = unit;
    }

    public string FormatValue()
    {
        return GetValue().ToString(CultureInfo.InvariantCulture) + GetUnitSuffix();
    }

    public double GetValue()
    {
        return value;
    }

    public Unit GetUnit()
    {
        return unit;
    }

    public string GetUnitSuffix()
    {
        return unit switch
        {
            Unit.pt => StringConstants2.Text21,
            Unit.px => StringConstants2.Text20,
            Unit.cm => StringConstants2.Text22,
            _ => string.Empty,
        };
    }

    public static bool TryParse(string text, out Measure result)
    {
        double number;
        // Parsing fails whenever the text returned with the number matches no known unit, and the
        // number is then dropped.
        Unit parsedUnit = ParseUnit(StringExtensions.SplitTrailingNumber(text, out number));
        if (parsedUnit != Unit.None)
        {
            result = new Measure(number, parsedUnit);
            return true;
        }

        result = default(Measure);
        return false;
    }

    public static Unit ParseUnit(string text)
    {
        if (text == EmbeddedStrings.GetString(-1352021071))
        {
            return Unit.pt;
        }

        if (text == EmbeddedStrings.GetString(-1352021061))
        {
            return Unit.px;
        }

        if (text == EmbeddedStrings.GetString(-1352021084))
        {
            return Unit.cm;
        }

        return Unit.None;
    }

    /// <summary>
    /// px is divided by 96 and pt is multiplied by 127/4800, so 96 px normalizes to 1.0 and 48 pt
    /// to 1.27; cm and None pass through unchanged.
    /// </summary>
    public double GetNormalizedValue()
    {
        if (unit == Unit.px)
        {
            return value / 96.0;
        }

        if (unit == Unit.pt)
        {
            return value * 127.0 / 4800.0;
        }

        return value;
    }

    /// <summary>
    /// Reverses the normalization for px and pt, so 48 pt gives 1.27 and converts back to 48; any
    /// other target returns the normalized value itself.
    /// </summary>
    public double ConvertTo(Unit target)
    {
        double num = GetNormalizedValue();
        if (target == Unit.px)
        {
            return num * 96.0;
        }

        if (target == Unit.pt)
        {
            return num * 50.0 * 96.0 / 127.0;
        }

        return num;
    }

    /// <summary>
    /// Normalization plays no part here, so 96 px and 1 cm compare as 0 yet are not equal.
    /// </summary>
    public bool Equals(Measure other)
    {
        if (value == other.value)
        {
            return unit == other.unit;
        }

        return false;
    }

    public int CompareTo(Measure other)
    {
        return GetNormalizedValue().CompareTo(other.GetNormalizedValue());
    }

    public override bool Equals(object obj)
    {
        Measure? other = obj as Measure?;
        if (other.HasValue)
        {
            return Equals(other.Value);
        }

        return false;
    }

    /// <summary>
    /// Only the number is hashed; equal measures share a number and so share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return value.GetHashCode();
    }
}
