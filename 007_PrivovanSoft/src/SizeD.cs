/*
 * A pair of doubles, x and y, that can be converted to points when built, with exact value
 * equality.
 */
using System;
using System.Runtime.CompilerServices;

internal struct SizeD : IEquatable<SizeD>
{
	private double y;

	private double x;

	public SizeD(double xValue, double yValue)
	{
		x = xValue;
		y = yValue;
	}

	/// <summary>
	/// Both components pass through UnitConverter2.ToPoints, so X and Y then hold points whatever
	/// unit was given.
	/// </summary>
	public SizeD(double xValue, double yValue, UnitKind unit)
	{
		x = UnitConverter2.ToPoints(xValue, unit);
		y = UnitConverter2.ToPoints(yValue, unit);
	}

	public double Y()
	{
		return y;
	}

	public double X()
	{
		return x;
	}

	public bool Equals(SizeD other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		if (obj is SizeD)
		{
			return Equals((SizeD)obj);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[] { X().GetHashCode(), Y().GetHashCode() });
	}

	public override string ToString()
	{
		return string.Format(EmbeddedStrings.GetString(-1351943726), X(), Y());
	}

	/// <summary>
	/// Uses exact double comparison with no tolerance; Equals delegates here, and GetHashCode
	/// combines both components.
	/// </summary>
	public static bool operator ==(SizeD left, SizeD right)
	{
		if (left.X() == right.X())
		{
			return left.Y() == right.Y();
		}
		return false;
	}

	public static bool operator !=(SizeD left, SizeD right)
	{
		return !(left == right);
	}
}
