/*
 * An immutable pair of a weight and a tag with value equality. Two values are equal only when both
 * the tags and the weights compare equal, and the hash combines both.
 */
using System;

internal struct MeasureValue : IEquatable<MeasureValue>
{
	private CellKind tag;

	private double weight;

	public MeasureValue(double weight, CellKind tag)
	{
		this.tag = tag;
		this.weight = weight;
	}

	public CellKind Tag()
	{
		return this.tag;
	}

	public double Weight()
	{
		return this.weight;
	}

	public bool Equals(MeasureValue other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return obj is MeasureValue && this.Equals((MeasureValue)obj);
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[]
		{
			this.Tag().GetHashCode(),
			this.Weight().GetHashCode()
		});
	}

	public static bool operator ==(MeasureValue left, MeasureValue right)
	{
		// Uses double ==, so a NaN weight never compares equal, not even to itself, and
		// Equals(object) inherits this behaviour.
		return left.Tag() == right.Tag() && left.Weight() == right.Weight();
	}

	public static bool operator !=(MeasureValue left, MeasureValue right)
	{
		return !(left == right);
	}
}
