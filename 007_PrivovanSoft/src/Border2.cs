using System;

/// <summary>
/// Defines the border size and cell height for PDF tables.
/// </summary>
internal struct Border2 : IEquatable<Border2>, IComparable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Border2"/> struct.
    /// </summary>
    /// <param name="kind">Border.</param>
    /// <param name="color">Border color.</param>
    /// <param name="length">Border width.</param>
    /// <param name="spacing">Cell height.</param>
    public Border2(EdgeKind kind, Color color, double length, double spacing)
    {
        this.kind = kind;
        this.color = color;
        // Negative width or height throws, and so does the Spacing setter; zero is allowed for
        // both.
        if (length < 0)
        {
            throw new ArgumentException();
        }
        this.length = length;
        if (spacing < 0)
        {
            throw new ArgumentException();
        }
        this.spacing = spacing;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Border2"/> struct.
    /// </summary>
    /// <param name="kind">Border.</param>
    /// <param name="color">Border color.</param>
    /// <param name="length">Border width.</param>
    public Border2(EdgeKind kind, Color color, double length)
        : this(kind, color, length, 0)
    {
    }

    /// <summary>
    /// The empty border.
    /// </summary>
    public static readonly Border2 Empty = new Border2(EdgeKind.None, Color.Empty, 0, 0);

    private EdgeKind kind;
    private Color color;
    private double length;
    private double spacing;

    /// <summary>
    /// Kind of the border.
    /// </summary>
    public EdgeKind Kind()
    {
        return kind;
    }

    /// <summary>
    /// Gets the color of the border.
    /// </summary>
    public Color Unit()
    {
        return color;
    }

    /// <summary>
    /// Width in pixel
    /// </summary>
    public double Length()
    {
        return length;
    }

    /// <summary>
    /// Converts the border width.
    /// </summary>
    /// <returns>The converted width.</returns>
    internal double ComputedLength()
    {
        // Some styles scale the width and others add a fixed amount. For width 1: Triple gives 5,
        // ThinThickSmallGap gives 2.2, ThinThickThinLargeGap gives 5, and Wave gives 3.5. Kinds
        // not listed return the width unchanged.
        switch (kind)
        {
            case EdgeKind.None:
                return 0;
            case EdgeKind.ThinThickSmallGap:
            case EdgeKind.ThickThinSmallGap:
                return length + 2 - 0.8;
            case EdgeKind.Triple:
                return length * 5;
            case EdgeKind.Double:
                return length * 3;
            case EdgeKind.ThinThickThinSmallGap:
                return length + 4 - 1;
            case EdgeKind.ThinThickMediumGap:
            case EdgeKind.ThickThinMediumGap:
                return length * 2;
            case EdgeKind.ThinThickThinMediumGap:
                return length * 3;
            case EdgeKind.ThinThickLargeGap:
            case EdgeKind.ThickThinLargeGap:
                return length + 3 - 0.8;
            case EdgeKind.ThinThickThinLargeGap:
                return length * 2 + 4 - 1;
            case EdgeKind.Wave:
                return length * 2 + 1.5;
            case EdgeKind.DoubleWave:
                return length * 2 + 1.5;
            default:
                return length;
        }
    }

    /// <summary>
    /// Height of the cell with the border
    /// </summary>
    public double Spacing()
    {
        return spacing;
    }

    /// <summary>
    /// Height of the cell with the border.
    /// </summary>
    /// <param name="value">The cell height. Can't be negative.</param>
    public void Spacing(double value)
    {
        if (value < 0)
        {
            throw new ArgumentException();
        }
        spacing = value;
    }

    /// <summary>
    /// Gets the cell height, or zero when there is no border.
    /// </summary>
    /// <returns>The height with cell padding.</returns>
    internal double EffectiveSpacing()
    {
        // Any kind whose numeric value is zero or less yields zero, whatever spacing holds.
        if (this.Kind() <= 0)
        {
            return 0;
        }
        return spacing;
    }

    /// <summary>
    /// Determines whether the border is the same visible border as the other one.
    /// </summary>
    /// <param name="other">The other border.</param>
    /// <returns>
    ///   <c>true</c> if the borders are the same; otherwise, <c>false</c>.
    /// </returns>
    internal bool SameAs(Border2 other)
    {
        // Color is not compared here, so visible borders that differ only in color count as the
        // same. A None or Nil border never matches anything, not even an identical one.
        return this.Kind() != EdgeKind.None && this.Kind() != EdgeKind.Nil && this.Kind() == other.Kind()
            && Length() == other.Length() && this.Spacing() == other.Spacing();
    }

    /// <summary>
    /// Determines whether the structures are equal.
    /// </summary>
    /// <param name="left">Left value.</param>
    /// <param name="right">Right value.</param>
    /// <returns>Equality.</returns>
    public static bool operator ==(Border2 left, Border2 right)
    {
        // Unlike SameAs, equality also compares color and does not treat None or Nil specially.
        return left.Kind() == right.Kind() && left.Unit() == right.Unit() && left.Length() == right.Length() && left.Spacing() == right.Spacing();
    }

    /// <summary>
    /// Determines whether the structures is not equal.
    /// </summary>
    /// <param name="left">Left value.</param>
    /// <param name="right">Right value.</param>
    /// <returns>Relation.</returns>
    public static bool operator !=(Border2 left, Border2 right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the border is equal to the specified object.
    /// </summary>
    /// <param name="obj">The object to compare.</param>
    /// <returns>Equality.</returns>
    public override bool Equals(object obj)
    {
        return obj is Border2 && this.Equals((Border2)obj);
    }

    /// <summary>
    /// Determines whether the border is equal to the specified one.
    /// </summary>
    /// <param name="other">The border to compare.</param>
    /// <returns>Equality.</returns>
    public bool Equals(Border2 other)
    {
        return this == other;
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current border.
    /// </returns>
    public override int GetHashCode()
    {
        // The hash uses the same four fields as ==, so equal borders hash alike.
        return HashCombiner.Combine(new int[]
        {
            kind.GetHashCode(),
            color.GetHashCode(),
            length.GetHashCode(),
            spacing.GetHashCode()
        });
    }

    public int CompareTo(object obj)
    {
        Border2 p = this;
        // Unboxing throws InvalidCastException when obj is not a Border2, and
        // NullReferenceException when it is null.
        Border2 q = (Border2)obj;
        // When this border is empty, None or Nil, the result is -1 before the other border is
        // looked at.
        if (p == Border2.Empty || p.Kind() == EdgeKind.None || p.Kind() == EdgeKind.Nil)
        {
            return -1;
        }
        if (q == Border2.Empty || q.Kind() == EdgeKind.None || q.Kind() == EdgeKind.Nil)
        {
            return 1;
        }
        // The weight ignores color and spacing. For example, width 1.5 with kind value 3 gives 1.5
        // * 8 * 3 = 36. When weights tie, the kind's numeric value decides.
        double weight = p.Length() * 8 * (int)p.Kind();
        double otherWeight = q.Length() * 8 * (int)q.Kind();
        if (weight > otherWeight)
        {
            return 1;
        }
        if (weight < otherWeight)
        {
            return -1;
        }
        if (p.Kind() > q.Kind())
        {
            return 1;
        }
        if (p.Kind() < q.Kind())
        {
            return -1;
        }
        return 0;
    }
}
