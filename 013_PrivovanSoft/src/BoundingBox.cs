/*
 * Axis-aligned box over four stored coordinates (x1, y1, x2, y2) that are read back as numbers.
 * Each edge takes the min or max of its matching pair, so the corners may be given in either
 * order, and equality and hashing both use these normalized edges. The static factories build the
 * coordinate list from two corners, from an offset plus a size, or from a size at the origin, and
 * all of them wrap the list through FromSource.
 */
using System;

internal sealed partial class BoundingBox : La, IEquatable<BoundingBox>
{
	private BoundingBox(du source)
	{
		bzu = source;
		((Ou)source).Z(true);
	}

	internal override Iu GetSource()
	{
		return bzu;
	}

	/// <summary>
	/// Indexes 0 and 2 are x values and 1 and 3 are y values; each edge call reads two of them, so
	/// Width and Height each read four.
	/// </summary>
	private double GetCoordinate(int index)
	{
		return ((Ku)(object)xu.C(nu.llc(this), index, new Eu[] { Eu.Number })).Z();
	}

	public double Left()
	{
		// Example: FromCoordinates(10, 5, 2, 8) gives Left 2, Top 5, Right 10, Bottom 8, Width 8
		// and Height 3.
		return Math.Min(GetCoordinate(0), GetCoordinate(2));
	}

	public double Top()
	{
		return Math.Min(GetCoordinate(1), GetCoordinate(3));
	}

	public double Right()
	{
		return Math.Max(GetCoordinate(2), GetCoordinate(0));
	}

	public double Bottom()
	{
		return Math.Max(GetCoordinate(3), GetCoordinate(1));
	}

	public double Width()
	{
		return Right() - Left();
	}

	public double Height()
	{
		return Bottom() - Top();
	}

	public override string ToString()
	{
		return string.Format(StringTable.Z(401958319), Left(), Top(), Right(), Bottom());
	}

	public bool Equals(BoundingBox other)
	{
		if (other == null)
		{
			return false;
		}
		// Compares the normalized edges, so boxes built from (10, 5, 2, 8) and from (2, 8, 10, 5)
		// are equal.
		return Left() == other.Left() && Top() == other.Top() && Right() == other.Right() && Bottom() == other.Bottom();
	}

	public override bool Equals(object obj)
	{
		BoundingBox other = obj as BoundingBox;
		return other != null && Equals(other);
	}

	public override int GetHashCode()
	{
		// Hashes the same four edges that Equals compares, so equal boxes get equal hashes.
		return HashCombiner.Combine(new int[] { Left().GetHashCode(), Top().GetHashCode(), Right().GetHashCode(), Bottom().GetHashCode() });
	}

	internal static BoundingBox FromSource(du source)
	{
		return nu.Z<BoundingBox>(source, () => new BoundingBox(source));
	}

	internal static BoundingBox FromCoordinates(double x1, double y1, double x2, double y2)
	{
		return FromSource(du.u<Ku>(new Ku[] { Ku.isn(x1), Ku.isn(y1), Ku.isn(x2), Ku.isn(y2) }));
	}

	internal static BoundingBox FromOffsetAndSize(double x, double y, Bb size)
	{
		// Example: x 3 and y 4 with a size whose u() is 5 and Z() is 2 give the corners (3, 4) and
		// (8, 6).
		return FromSource(du.u<Ku>(new Ku[] { Ku.isn(x), Ku.isn(y), Ku.isn(x + size.u()), Ku.isn(y + size.Z()) }));
	}

	internal static BoundingBox FromSize(Bb size)
	{
		return FromSource(du.u<Ku>(new Ku[] { Ku.isn(0d), Ku.isn(0d), Ku.isn(size.u()), Ku.isn(size.Z()) }));
	}
}
