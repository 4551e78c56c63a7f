/*
 * Immutable width and height pair with value equality, where both numbers are passed to
 * NumericValue.ValidateFinite on construction.
 */
using System;

internal readonly struct PageSize : IEquatable<PageSize>
{
	private readonly double width;

	private readonly double height;

	public PageSize(double width, double height)
	{
		NumericValue.ValidateFinite(width);
		NumericValue.ValidateFinite(height);
		this.width = width;
		this.height = height;
	}

	public double GetWidth()
	{
		return width;
	}

	public double GetHeight()
	{
		return height;
	}

	public override string ToString()
	{
		return $"{EmbeddedStrings.GetString(-1352013637)}{GetWidth()}{EmbeddedStrings.GetString(-1351745970)}{GetHeight()}{EmbeddedStrings.GetString(-1352013645)}";
	}

	/// <summary>
	/// Uses exact double comparison, so sizes that differ only by rounding are unequal.
	/// default(PageSize) is 0 by 0 and never passes through the constructor check.
	/// </summary>
	public bool Equals(PageSize other)
	{
		if (other.GetWidth() == GetWidth() && other.GetHeight() == GetHeight())
		{
			return true;
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is PageSize)
		{
			PageSize other = (PageSize)obj;
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Combines the hashes of the two doubles, so equal sizes always give equal hashes.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCombiner.Combine(GetWidth().GetHashCode(), GetHeight().GetHashCode());
	}

	public static bool operator ==(PageSize left, PageSize right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(PageSize left, PageSize right)
	{
		return !left.Equals(right);
	}
}
