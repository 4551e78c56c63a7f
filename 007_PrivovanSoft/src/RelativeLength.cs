/*
 * Length value with a unit that is either Percent or Absolute. Text output prints the number with
 * the invariant culture and appends a suffix only for Percent. Parsing succeeds only when the text
 * after the number maps to Percent. Equality requires the same value and unit, and hashing uses
 * the value alone.
 */
using System;
using System.Globalization;

internal partial struct RelativeLength : IEquatable<RelativeLength>, IComparable<RelativeLength>, IColorKey, INode
{
  // Fields
  private readonly double value;
  private readonly art unit;

  // Constructors
  public RelativeLength(double value, art unit)
  {
    this.value = value;
    this.unit = unit;
  }

  // Methods
  [global::System.Runtime.CompilerServices.SpecialName]
  public string K9FgZ()
  {
    // The invariant culture keeps the decimal separator the same on every machine.
    return this.value.ToString(CultureInfo.InvariantCulture) + this.GetUnitSuffix();
  }

  public double GetValue()
  {
    return this.value;
  }

  public art GetUnit()
  {
    return this.unit;
  }

  public string GetUnitSuffix()
  {
    if (this.unit == art.Percent)
    {
      return StringConstants2.Text26;
    }

    return string.Empty;
  }

  public static bool TryParse(string? text, out RelativeLength result)
  {
    // SplitTrailingNumber gives the number through the out parameter and returns the remaining
    // text, which ParseUnit maps to a unit.
    art unit = RelativeLength.ParseUnit(StringExtensions.SplitTrailingNumber(text, out double number));
    // ParseUnit returns only Percent or Absolute, so parsing succeeds only for percentages; on
    // failure the result is the default value.
    if (unit != art.Absolute)
    {
      result = new RelativeLength(number, unit);
      return true;
    }

    result = default;
    return false;
  }

  public static art ParseUnit(string? text)
  {
    // Exactly one embedded string maps to Percent; any other text, null included, maps to
    // Absolute.
    if (text == EmbeddedStrings.GetString(-1352020993))
    {
      return art.Percent;
    }

    return art.Absolute;
  }

  public double GetValueIn(art unit)
  {
    return this.value;
  }

  public bool Equals(RelativeLength other)
  {
    if (this.value == other.value)
    {
      return this.unit == other.unit;
    }

    return false;
  }

  public int CompareTo(RelativeLength other)
  {
    return this.value.CompareTo(other.value);
  }

  public override bool Equals(object? obj)
  {
    if (obj is RelativeLength other)
    {
      return this.Equals(other);
    }

    return false;
  }

  public override int GetHashCode()
  {
    // Equal instances always have equal values, so hashing the value alone is consistent with
    // Equals.
    return this.value.GetHashCode();
  }
}
