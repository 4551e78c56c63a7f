/*
 * A rectangle of doubles stored as left, top, width and height, with no setters. Right and bottom
 * are derived by adding the extents to the origin. The unit-taking constructor converts each of
 * the four values to points before storing it. Equality compares all four stored values exactly,
 * and the hash combines the same four, so equal rectangles hash alike.
 */
using System;

internal struct DoubleRect : IEquatable<DoubleRect>
{
	#region Fields and Properties

	double left;
	double top;
	double width;
	double height;

	public DoubleRect(double left, double top, double width, double height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

	public DoubleRect(double left, double top, double width, double height, PointUnit unit)
	{
		this.left = UnitConverter.ToPoints(left, unit);
		this.top = UnitConverter.ToPoints(top, unit);
		this.width = UnitConverter.ToPoints(width, unit);
		this.height = UnitConverter.ToPoints(height, unit);
	}

	public double Left()
	{
		return left;
	}

	public double Right()
	{
		// For example, left 10 and width 5 give a right edge of 15; a negative width puts Right to
		// the left of Left.
		return left + width;
	}

	public double Top()
	{
		return top;
	}

	public double Bottom()
	{
		return top + height;
	}

	public double Width()
	{
		return width;
	}

	public double Height()
	{
		return height;
	}

	public PointD ToLocation()
	{
		return new PointD(left, top);
	}

	#endregion

	public bool Equals(DoubleRect other)
	{
		// Uses exact double comparison, so NaN in any field makes a rectangle unequal even to
		// itself.
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return (obj is DoubleRect) && Equals((DoubleRect)obj);
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[] { this.Left().GetHashCode(), this.Top().GetHashCode(),
			this.Width().GetHashCode(), this.Height().GetHashCode() });
	}

	public override string ToString()
	{
		return string.Format(EmbeddedStrings.GetString(-1351943920), this.Left(),
			this.Top(), this.Width(), this.Height());
	}

	public static bool operator ==(DoubleRect first, DoubleRect second)
	{
		return (first.Left() == second.Left()) && (first.Top() == second.Top()) &&
			   (first.Width() == second.Width()) && (first.Height() == second.Height());
	}

	public static bool operator !=(DoubleRect first, DoubleRect second)
	{
		return !(first == second);
	}
}
