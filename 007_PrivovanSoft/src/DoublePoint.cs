/*
 * Holds a pair of double coordinates compared by exact value. One constructor first converts both
 * coordinates from a given unit to points through UnitConverter.
 */
using System;

internal struct DoublePoint : IEquatable<DoublePoint>
{
    private double y;
    private double x;

    public DoublePoint(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public DoublePoint(double x, double y, PointUnit unit)
    {
        this.x = UnitConverter.ToPoints(x, unit);
        this.y = UnitConverter.ToPoints(y, unit);
    }

    public double Y()
    {
        return y;
    }

    public double X()
    {
        return x;
    }

    /// <summary>
    /// Each coordinate must match exactly, with no tolerance, so values differing only by rounding
    /// are unequal. GetHashCode combines the same two values, so equal points hash alike.
    /// </summary>
    public bool Equals(DoublePoint other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        return obj is DoublePoint && Equals((DoublePoint)obj);
    }

    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[] { X().GetHashCode(), Y().GetHashCode() });
    }

    public override string ToString()
    {
        return string.Format(EmbeddedStrings.GetString(-1351943726), X(), Y());
    }

    public static bool operator ==(DoublePoint left, DoublePoint right)
    {
        return left.X() == right.X() && left.Y() == right.Y();
    }

    public static bool operator !=(DoublePoint left, DoublePoint right)
    {
        return !(left == right);
    }
}
