/*
 * An immutable value that groups a FontFile2 object, an angle, an anchor, an alignment kind, a
 * weight, a margin and an offset. Equals compares all seven fields, using == for the doubles and
 * Equals for the others. ToString writes every field except margin, which only adds a fixed suffix
 * when it is nonzero.
 */
using System;
using System.Runtime.CompilerServices;

internal readonly struct ShapeGeometry : IEquatable<ShapeGeometry>
{
	private readonly FontFile2 geometry;

	private readonly double angle;

	private readonly CellAlignment kind;

	private readonly double weight;

	private readonly Anchor anchor;

	private readonly double margin;

	private readonly double offset;

	public ShapeGeometry(FontFile2 geometry, double angle, Anchor anchor, CellAlignment kind, double weight, double margin, double offset)
	{
		this.geometry = geometry;
		this.angle = angle;
		this.anchor = anchor;
		this.kind = kind;
		this.weight = weight;
		this.margin = margin;
		this.offset = offset;
	}

	public FontFile2 Geometry()
	{
		return geometry;
	}

	public double Angle()
	{
		return angle;
	}

	public CellAlignment Kind()
	{
		return kind;
	}

	public double Weight()
	{
		return weight;
	}

	public Anchor Anchor()
	{
		return anchor;
	}

	public double Margin()
	{
		return margin;
	}

	public double Offset()
	{
		return offset;
	}

	public override string ToString()
	{
		// The 54 and 7 are only size hints for the initial buffer, one slot per formatted value
		// below; they do not change the output.
		DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(54, 7);
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.Z(-1806921290));
		defaultInterpolatedStringHandler.AppendFormatted(Geometry());
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.Z(-1806754316));
		defaultInterpolatedStringHandler.AppendFormatted<double>(Angle());
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.Z(-1806921302));
		defaultInterpolatedStringHandler.AppendFormatted(Kind());
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.Z(-1806921317));
		defaultInterpolatedStringHandler.AppendFormatted<double>(Weight());
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.Z(-1806921334));
		defaultInterpolatedStringHandler.AppendFormatted<double>(Offset());
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.Z(-1806921232));
		defaultInterpolatedStringHandler.AppendFormatted(Anchor());
		// Only whether the margin is nonzero shows up here, never its value.
		defaultInterpolatedStringHandler.AppendFormatted((Margin() != 0.0) ? StringTable.Z(-1806921250) : string.Empty);
		return defaultInterpolatedStringHandler.ToStringAndClear();
	}

	public bool Equals(ShapeGeometry other)
	{
		// Because the doubles use ==, a NaN field makes a value unequal even to itself, while 0.0
		// and -0.0 count as equal.
		if (Geometry().Equals((object)other.Geometry()) && Angle() == other.Angle() && Anchor().Equals(other.Anchor()) && Weight() == other.Weight() && Kind().Equals(other.Kind()) && Margin() == other.Margin())
		{
			return Offset() == other.Offset();
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is ShapeGeometry other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
