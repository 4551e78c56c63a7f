/*
 * Holds a length made of a number and a unit. It parses text into that pair, formats it back with
 * the invariant culture, and orders values by ValueInPoints, where Kilo counts 1000 times Base.
 * Equality instead compares the raw number and the unit, so 1 Kilo and 1000 Base compare as 0 yet
 * are not equal.
 */
using System;
using System.Globalization;


internal struct Dimension : IEquatable<Dimension>, IComparable<Dimension>, IColorKey, INode
{
  private readonly double _value;
  private readonly Dimension.LengthUnit _unit;

  public Dimension(double value, Dimension.LengthUnit unit)
  {
    this._value = value;
    this._unit = unit;
  }

  /// <summary>
  /// The invariant culture keeps '.' as the decimal separator whatever the current culture is.
  /// </summary>
  public string Format() => this._value.ToString((IFormatProvider) CultureInfo.InvariantCulture) + this.UnitSuffix();

  public double Value() => this._value;

  public Dimension.LengthUnit Unit() => this._unit;

  public string UnitSuffix()
  {
    switch (this._unit)
    {
      case Dimension.LengthUnit.Base:
        return StringConstants2.Text02;
      case Dimension.LengthUnit.Kilo:
        return StringConstants2.Text01;
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// The ordering operators test for exact results of 1 or -1 from CompareTo.
  /// </summary>
  public static bool operator >=(Dimension left, Dimension right)
  {
    int num = left.CompareTo(right);
    return num == 0 || num == 1;
  }

  public static bool operator >(Dimension left, Dimension right) => left.CompareTo(right) == 1;

  public static bool operator <=(Dimension left, Dimension right)
  {
    int num = left.CompareTo(right);
    return num == 0 || num == -1;
  }

  public static bool operator <(Dimension left, Dimension right) => left.CompareTo(right) == -1;

  public int CompareTo(Dimension other) => this.ValueInPoints().CompareTo(other.ValueInPoints());

  /// <summary>
  /// SplitTrailingNumber yields the unit text and outputs the number; an unknown unit makes
  /// TryParse return false, with result set to the default of 0 and None.
  /// </summary>
  public static bool TryParse(string text, out Dimension result)
  {
    Dimension.LengthUnit unit;
    double value;
    if ((unit = Dimension.ParseUnit(StringExtensions.SplitTrailingNumber(text, out value))) != Dimension.LengthUnit.None)
    {
      result = new Dimension(value, unit);
      return true;
    }
    result = new Dimension();
    return false;
  }

  public static Dimension.LengthUnit ParseUnit(string suffix)
  {
    if (suffix == EmbeddedStrings.GetString(-1352021788))
      return Dimension.LengthUnit.Base;
    return suffix == EmbeddedStrings.GetString(-1352021778) ? Dimension.LengthUnit.Kilo : Dimension.LengthUnit.None;
  }

  /// <summary>
  /// Base and None pass the number through unchanged, while Kilo multiplies it; for example, 2.5
  /// Kilo gives 2500.
  /// </summary>
  public double ValueInPoints()
  {
    return this._unit != Dimension.LengthUnit.Kilo ? this._value : this._value * 1000.0;
  }

  public bool Equals(Dimension other)
  {
    return this._value == other._value && this._unit == other._unit;
  }

  public static bool operator ==(Dimension left, Dimension right) => left.Equals(right);

  public static bool operator !=(Dimension left, Dimension right) => !left.Equals(right);

  public override bool Equals(object obj) => obj is Dimension && this.Equals((Dimension) obj);

  /// <summary>
  /// The hash uses only the number, which stays consistent with Equals because equal values share
  /// the same number.
  /// </summary>
  public override int GetHashCode() => this._value.GetHashCode();

  internal enum LengthUnit : byte
  {
    None,
    Base,
    Kilo,
  }
}
