/*
 * Point of two doubles with value equality: coordinates are stored as given or converted to points
 * from another unit, and Equals, GetHashCode and != all rest on the exact comparison in ==.
 */
using System;

internal struct PointD : IEquatable<PointD>
{
	public PointD(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	public PointD(double x, double y, PointUnit unit)
	{
		this.x = UnitConverter.ToPoints(x, unit);
		this.y = UnitConverter.ToPoints(y, unit);
	}

	public double GetX()
	{
		return this.x;
	}

	public double GetY()
	{
		return this.y;
	}

	public bool Equals(PointD other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return obj is PointD && this.Equals((PointD)obj);
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[]
		{
			this.GetX().GetHashCode(),
			this.GetY().GetHashCode()
		});
	}

	public override string ToString()
	{
		return string.Format(EmbeddedStrings.GetString(-1351942427), this.GetX(), this.GetY());
	}

	public static bool operator ==(PointD left, PointD right)
	{
		// Exact double comparison, so a NaN coordinate makes a point unequal even to itself.
		return left.GetX() == right.GetX() && left.GetY() == right.GetY();
	}

	public static bool operator !=(PointD left, PointD right)
	{
		return !(left == right);
	}

	private double x;

	private double y;
}
