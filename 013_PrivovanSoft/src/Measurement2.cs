/*
 * A number paired with a unit tag that can be shown, parsed and compared. Parsing succeeds only
 * when the text after the number matches the one suffix string, so plain numbers are rejected.
 * Ordering and hashing use only the number, while equality also needs the units to match, so equal
 * values always share a hash code.
 */
using System;
using System.Globalization;

internal struct Measurement2 : IEquatable<Measurement2>, IComparable<Measurement2>, uy, IKey
{
	public enum MeasureUnit : byte
	{
		None = 0,
		Suffixed = 1
	}

	private readonly double value;

	private readonly MeasureUnit unit;

	public Measurement2(double value, MeasureUnit unit)
	{
		this.value = value;
		this.unit = unit;
	}

	public string GetDisplayText()
	{
		return this.value.ToString(CultureInfo.InvariantCulture) + this.GetUnitSuffix();
	}

	public double GetMagnitude()
	{
		return this.value;
	}

	public MeasureUnit GetUnit()
	{
		return this.unit;
	}

	public string GetUnitSuffix()
	{
		if (this.unit == MeasureUnit.Suffixed)
		{
			return LabelTable.Label26;
		}
		return string.Empty;
	}

	public static bool TryParse(string text, out Measurement2 result)
	{
		double number;
		// LL.Z supplies the number through its out parameter and returns the text that ParseUnit
		// classifies; on failure the result is the default value.
		MeasureUnit unit = Measurement2.ParseUnit(LL.Z(text, out number));
		if (unit != MeasureUnit.None)
		{
			result = new Measurement2(number, unit);
			return true;
		}
		result = default(Measurement2);
		return false;
	}

	public static MeasureUnit ParseUnit(string text)
	{
		if (text == StringTable.Z(401680062))
		{
			return MeasureUnit.Suffixed;
		}
		return MeasureUnit.None;
	}

	public double GetValueInUnit(MeasureUnit unit)
	{
		// The argument is ignored; the stored number is returned as it is.
		return this.value;
	}

	public bool Equals(Measurement2 other)
	{
		if (this.value == other.value)
		{
			return this.unit == other.unit;
		}
		return false;
	}

	public int CompareTo(Measurement2 other)
	{
		return this.value.CompareTo(other.value);
	}

	public override bool Equals(object obj)
	{
		// Null or any boxed value of another type fails the nullable cast and gives false.
		Measurement2? measurement = obj as Measurement2?;
		if (measurement.HasValue)
		{
			return this.Equals(measurement.Value);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return this.value.GetHashCode();
	}
}
