/*
 * Stores a time amount together with a unit, either seconds or milliseconds. TryParse splits a
 * trailing number from the text and accepts the value only if the rest is a known unit.
 * Comparison, equality and hashing all go through ToSeconds, so 1 s equals 1000 ms.
 */
using System;
using System.Globalization;

/// <summary>
/// A time value with its unit.
/// </summary>
internal partial struct CssTime : IColorKey, IEquatable<CssTime>, IComparable<CssTime>, INode
{
    /// <summary>
    /// Zero is stored in milliseconds but still equals 0 s.
    /// </summary>
    public static readonly CssTime Zero = new CssTime(0d, Unit.Milliseconds);

    private readonly double size;
    private readonly Unit unit;

    public CssTime(double size, Unit unit)
    {
        this.size = size;
        this.unit = unit;
    }

    /// <summary>
    /// Uses the invariant culture, so 1.5 s is written with a dot before the unit text whatever the
    /// current culture.
    /// </summary>
    public string ToCssText => size.ToString(CultureInfo.InvariantCulture) + GetUnitText();

    /// <summary>
    /// Size.
    /// </summary>
    public double GetValue() => size;

    /// <summary>
    /// Unit of the value.
    /// </summary>
    public Unit GetUnit() => unit;

    /// <summary>
    /// Units as string.
    /// </summary>
    public string GetUnitText()
    {
        switch (unit)
        {
            case Unit.Milliseconds: return StringConstants2.Text03;
            case Unit.Seconds: return StringConstants2.Text04;
            // An Unknown unit prints no suffix.
            default: return string.Empty;
        }
    }

    #region Comparison
    public static bool operator >=(CssTime left, CssTime right) => left.CompareTo(right) == 0 || left.CompareTo(right) == 1;
    public static bool operator >(CssTime left, CssTime right) => left.CompareTo(right) == 1;
    public static bool operator <=(CssTime left, CssTime right) => left.CompareTo(right) == 0 || left.CompareTo(right) == -1;
    public static bool operator <(CssTime left, CssTime right) => left.CompareTo(right) == -1;
    /// <summary>
    /// Orders by the normalized value, so 2 s is greater than 1500 ms.
    /// </summary>
    public int CompareTo(CssTime other) => this.ToSeconds().CompareTo(other.ToSeconds());
    #endregion

    /// <summary>
    /// If the unit is not recognized, result is default(CssTime) and the method returns false.
    /// </summary>
    public static bool TryParse(string value, out CssTime result)
    {
        double size;
        Unit unit = ParseUnit(StringExtensions.SplitTrailingNumber(value, out size));
        if (unit != Unit.Unknown)
        {
            result = new CssTime(size, unit);
            return true;
        }

        result = default;
        return false;
    }

    /// <summary>
    /// The comparison is exact and case-sensitive. Any other text gives Unknown.
    /// </summary>
    public static Unit ParseUnit(string t)
    {
        if (t == EmbeddedStrings.GetString(-1352021230))
            return Unit.Seconds;
        else if (t == EmbeddedStrings.GetString(-1352021219))
            return Unit.Milliseconds;
        else
            return Unit.Unknown;
    }

    /// <summary>
    /// Despite its name, this returns milliseconds: seconds are multiplied by 1000, so 1.5 s gives
    /// 1500. Any other unit passes through unchanged.
    /// </summary>
    public double ToSeconds()
    {
        double size;

        if (unit == Unit.Seconds)
        {
            size = this.size * 1000.0;
        }
        else
        {
            size = this.size;
        }
        return size;
    }

    #region Equality

    public bool Equals(CssTime other) => ToSeconds() == other.ToSeconds();
    public static bool operator ==(CssTime left, CssTime right) => left.Equals(right);
    public static bool operator !=(CssTime left, CssTime right) => !left.Equals(right);
    public override bool Equals(object value) => value is CssTime other && Equals(other);
    /// <summary>
    /// Hashes the normalized value, matching Equals.
    /// </summary>
    public override int GetHashCode() => ToSeconds().GetHashCode();

    #endregion
}
