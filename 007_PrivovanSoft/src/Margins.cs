/*
 * Holds four optional measurements, each null when unset; values given with a unit pass through
 * UnitConverter2.ToPoints at construction. The plain getters report an unset value as 0, while the
 * nullable getters, equality and hashing keep null distinct from 0, so Empty and Zero read alike
 * but compare unequal. HasMissingValue and FillMissingFrom let a caller complete unset values from
 * another instance.
 */
using System;

#pragma warning disable 1591

internal struct Margins : IEquatable<Margins>
{
    private double? first;
    private double? second;
    private double? third;
    private double? fourth;

    public Margins(double? value)
    {
        first = (second = (third = (fourth = value)));
    }

    public Margins(double value, UnitKind unit) : this(new double?(UnitConverter2.ToPoints(value, unit)))
    {
    }

    /// <summary>
    /// The four-value constructor takes its arguments in first, third, second, fourth order. This
    /// call therefore sets first and second to primary and third and fourth to secondary: for
    /// primary 1 and secondary 2, the getters return 1, 1, 2, 2 before unit conversion.
    /// </summary>
    public Margins(double primary, double secondary, UnitKind unit) : this(new double?(UnitConverter2.ToPoints(primary, unit)), new double?(UnitConverter2.ToPoints(secondary, unit)), new double?(UnitConverter2.ToPoints(primary, unit)), new double?(UnitConverter2.ToPoints(secondary, unit)))
    {
    }

    /// <summary>
    /// The parameter order is first, third, second, fourth, not field order, and callers must
    /// follow it.
    /// </summary>
    public Margins(double? first, double? third, double? second, double? fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }

    public Margins(double first, double third, double second, double fourth, UnitKind unit)
    {
        this.first = new double?(UnitConverter2.ToPoints(first, unit));
        this.second = new double?(UnitConverter2.ToPoints(second, unit));
        this.third = new double?(UnitConverter2.ToPoints(third, unit));
        this.fourth = new double?(UnitConverter2.ToPoints(fourth, unit));
    }

    public static readonly Margins Empty = new Margins(default(double?));

    public static readonly Margins Zero = new Margins(0.0);

    public double GetFirst()
    {
        return first ?? 0.0;
    }

    internal double? GetFirstNullable()
    {
        return this.first;
    }

    public double GetSecond()
    {
        return this.second ?? 0.0;
    }

    internal double? GetSecondNullable()
    {
        return this.second;
    }

    public double GetThird()
    {
        return this.third ?? 0.0;
    }

    internal double? GetThirdNullable()
    {
        return this.third;
    }

    public double GetFourth()
    {
        return this.fourth ?? 0.0;
    }

    internal double? GetFourthNullable()
    {
        return this.fourth;
    }

    public static bool operator ==(Margins left, Margins right)
    {
        double? leftValue = left.GetFourthNullable();
        double? rightValue = right.GetFourthNullable();
        // A pair matches only when both values are equal and both are set or both are unset; the
        // non-short-circuit & evaluates both sides. Pairs are checked fourth, first, second,
        // third, and the first mismatch returns false.
        if (leftValue.GetValueOrDefault() == rightValue.GetValueOrDefault() & leftValue.HasValue == rightValue.HasValue)
        {
            leftValue = left.GetFirstNullable();
            rightValue = right.GetFirstNullable();
            if (leftValue.GetValueOrDefault() == rightValue.GetValueOrDefault() & leftValue.HasValue == rightValue.HasValue)
            {
                leftValue = left.GetSecondNullable();
                rightValue = right.GetSecondNullable();
                if (leftValue.GetValueOrDefault() == rightValue.GetValueOrDefault() & leftValue.HasValue == rightValue.HasValue)
                {
                    leftValue = left.GetThirdNullable();
                    rightValue = right.GetThirdNullable();
                    return leftValue.GetValueOrDefault() == rightValue.GetValueOrDefault() & leftValue.HasValue == rightValue.HasValue;
                }
            }
        }
        return false;
    }

    public static bool operator !=(Margins left, Margins right)
    {
        return !(left == right);
    }

    public override bool Equals(object other)
    {
        return other is Margins && this.Equals((Margins) other);
    }

    public bool Equals(Margins other)
    {
        return this == other;
    }

    /// <summary>
    /// An unset value hashes like 0. This only adds collisions and never gives equal values
    /// different hashes.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[]
        {
            this.fourth.GetHashCode(),
            this.first.GetHashCode(),
            this.second.GetHashCode(),
            this.third.GetHashCode()
        });
    }

    internal bool HasMissingValue()
    {
        return this.first == null || this.third == null || this.second == null || this.fourth == null;
    }

    /// <summary>
    /// Copies only the slots that are null here and leaves set values untouched. Since Margins is a
    /// struct, the change lands only on the variable the method is called on.
    /// </summary>
    internal void FillMissingFrom(Margins other)
    {
        if (this.first == null)
        {
            this.first = other.first;
        }
        if (this.third == null)
        {
            this.third = other.third;
        }
        if (this.second == null)
        {
            this.second = other.second;
        }
        if (this.fourth == null)
        {
            this.fourth = other.fourth;
        }
    }
}
