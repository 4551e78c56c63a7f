/*
 * An immutable, non-negative width and height pair with value equality.
 */
using System;

internal readonly struct Size2D2 : IEquatable<Size2D2>
{
	private readonly double height;
	private readonly double width;

	public Size2D2(double width, double height)
	{
		NumericValue.ValidateFinite(width);
		NumericValue.ValidateFinite(height);
		// Both values are first checked for being finite. Zero is accepted, and negatives throw
		// with the value and the lower bound 0. default(Size2D2) skips this check and is 0 by 0.
		if (width < 0d)
		{
			throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352013169), width, 0 });
		}
		if (height < 0d)
		{
			throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352013181), height, 0 });
		}
		this.width = width;
		this.height = height;
	}

	public double Height()
	{
		return height;
	}

	public double Width()
	{
		return width;
	}

	public bool Equals(Size2D2 other)
	{
		// Doubles are compared exactly, so sizes that differ only by rounding are unequal.
		return Width() == other.Width() && Height() == other.Height();
	}

	public override bool Equals(object obj)
	{
		if (obj is Size2D2)
		{
			return Equals((Size2D2)obj);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[] { Width().GetHashCode(), Height().GetHashCode() });
	}

	public override string ToString()
	{
		return string.Format(EmbeddedStrings.GetString(-1351745926), Width(), Height());
	}

	public static bool operator ==(Size2D2 left, Size2D2 right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Size2D2 left, Size2D2 right)
	{
		return !left.Equals(right);
	}
}
