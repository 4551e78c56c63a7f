/*
 * Immutable pairing of an amount with a LengthUnit, with value equality over both fields; Empty
 * equals default(Alignment), since both hold amount 0.0 and the default unit.
 */
using System;
using PrivovanSoft.Excel;

internal struct Alignment : IEquatable<Alignment>
{
    private LengthUnit unit;

    private double amount;

    public static readonly Alignment Empty = new Alignment(0.0, default(LengthUnit));

    public Alignment(double amount, LengthUnit unit)
    {
        this.amount = amount;
        this.unit = unit;
    }

    public LengthUnit Unit()
    {
        return unit;
    }

    public double Amount()
    {
        return amount;
    }

    public static bool operator ==(Alignment left, Alignment right)
    {
        // Both parts must match; amounts use double equality, so 0.0 and -0.0 compare equal and a
        // NaN amount never equals anything, even itself.
        return (left.Unit() == right.Unit()) & (left.Amount() == right.Amount());
    }

    public static bool operator !=(Alignment left, Alignment right)
    {
        return !(left == right);
    }

    public override bool Equals(object obj)
    {
        return obj is Alignment other && Equals(other);
    }

    public bool Equals(Alignment other)
    {
        return this == other;
    }

    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[] { Unit().GetHashCode(), Amount().GetHashCode() });
    }
}
