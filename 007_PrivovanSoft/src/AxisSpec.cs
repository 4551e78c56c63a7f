/*
 * Holds a layout spec made of an alignment, a fill and a zoom amount. The first constructor sets
 * the alignment and leaves the zoom at 0. The second passes the zoom and its unit through
 * UnitConverter2.ToPoints and leaves the alignment at its default. Equality and the hash both use
 * all three accessors.
 */
using System;

internal struct AxisSpec : IEquatable<AxisSpec>
{
    private AxisAlign align;
    private Fill fill;
    private double zoom;

    public AxisSpec(AxisAlign align, Fill fill)
    {
        this.align = align;
        this.fill = fill;
        this.zoom = 0;
    }

    public AxisSpec(double zoom, UnitKind um, Fill fill)
    {
        this.zoom = UnitConverter2.ToPoints(zoom, um);
        this.align = default;
        this.fill = fill;
    }

    public AxisAlign Category() => align;

    public Fill Unit() => fill;

    public double Amount() => zoom;

    public bool Equals(AxisSpec other) => this == other;
    public override bool Equals(object obj) => obj is AxisSpec other && this.Equals(other);
    public override int GetHashCode() => HashCombiner.Combine(new[] { Category().GetHashCode(), Unit().GetHashCode(), Amount().GetHashCode() });
    /// <summary>
    /// The amounts are compared as doubles with ==, so two specs built from different units are
    /// equal only when their converted point values match exactly.
    /// </summary>
    public static bool operator ==(AxisSpec lhs, AxisSpec rhs) => lhs.Category() == rhs.Category() && lhs.Unit() == rhs.Unit() && lhs.Amount() == rhs.Amount();
    public static bool operator !=(AxisSpec lhs, AxisSpec rhs) => !(lhs == rhs);
}
