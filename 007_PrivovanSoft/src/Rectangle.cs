/*
 * A value type of four PageSize corners, compared and hashed corner by corner. The min and max
 * methods take extremes of the corners' GetWidth as x and GetHeight as y, so Width and Height are
 * the extents of the box around the corners even when they do not form an axis-aligned rectangle.
 * FromBounds and FromRect build one from an origin and a size.
 */
using System;

internal struct Rectangle : IEquatable<Rectangle>
{
	private readonly PageSize topLeft;

	private readonly PageSize topRight;

	private readonly PageSize bottomRight;

	private readonly PageSize bottomLeft;

	public Rectangle(PageSize topLeft, PageSize topRight, PageSize bottomRight, PageSize bottomLeft)
	{
		this.topLeft = topLeft;
		this.topRight = topRight;
		this.bottomRight = bottomRight;
		this.bottomLeft = bottomLeft;
	}

	/// <summary>
	/// Nothing checks that left is below right or top below bottom; the corners are built as given.
	/// </summary>
	public Rectangle(double left, double top, double right, double bottom)
	{
		topLeft = new PageSize(left, top);
		topRight = new PageSize(right, top);
		bottomRight = new PageSize(right, bottom);
		bottomLeft = new PageSize(left, bottom);
	}

	public readonly PageSize TopLeft()
	{
		return topLeft;
	}

	public readonly PageSize TopRight()
	{
		return topRight;
	}

	public readonly PageSize BottomRight()
	{
		return bottomRight;
	}

	public readonly PageSize BottomLeft()
	{
		return bottomLeft;
	}

	/// <summary>
	/// GetWidth is read as the corner's x coordinate and GetHeight as its y.
	/// </summary>
	public double MinX()
	{
		return Math.Min(Math.Min(TopLeft().GetWidth(), TopRight().GetWidth()), Math.Min(BottomRight().GetWidth(), BottomLeft().GetWidth()));
	}

	public double MinY()
	{
		return Math.Min(Math.Min(TopLeft().GetHeight(), TopRight().GetHeight()), Math.Min(BottomRight().GetHeight(), BottomLeft().GetHeight()));
	}

	public double MaxX()
	{
		return Math.Max(Math.Max(TopLeft().GetWidth(), TopRight().GetWidth()), Math.Max(BottomRight().GetWidth(), BottomLeft().GetWidth()));
	}

	public double MaxY()
	{
		return Math.Max(Math.Max(TopLeft().GetHeight(), TopRight().GetHeight()), Math.Max(BottomRight().GetHeight(), BottomLeft().GetHeight()));
	}

	/// <summary>
	/// For corners (0,0), (4,1), (5,6) and (1,5), MaxX 5 minus MinX 0 gives a width of 5.
	/// </summary>
	public double Width()
	{
		return MaxX() - MinX();
	}

	public double Height()
	{
		return MaxY() - MinY();
	}

	public override string ToString()
	{
		return $"{TopLeft()}{EmbeddedStrings.GetString(-1352013694)}{TopRight()}{EmbeddedStrings.GetString(-1352013694)}{BottomRight()}{EmbeddedStrings.GetString(-1352013694)}{BottomLeft()}";
	}

	/// <summary>
	/// Corners are compared in place, so the same four points listed in another order are unequal.
	/// </summary>
	public bool Equals(Rectangle other)
	{
		if (TopLeft().Equals(other.TopLeft()) && TopRight().Equals(other.TopRight()) && BottomRight().Equals(other.BottomRight()))
		{
			return BottomLeft().Equals(other.BottomLeft());
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is Rectangle)
		{
			Rectangle rectangle = (Rectangle)obj;
			return Equals(rectangle);
		}
		return false;
	}

	/// <summary>
	/// Combines the same four corner hashes that Equals compares, so equal rectangles hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[] { TopLeft().GetHashCode(), TopRight().GetHashCode(), BottomRight().GetHashCode(), BottomLeft().GetHashCode() });
	}

	public static bool operator ==(Rectangle left, Rectangle right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Rectangle left, Rectangle right)
	{
		return !left.Equals(right);
	}

	/// <summary>
	/// Uses the box's minimum corner and size.
	/// </summary>
	internal static Rectangle FromRect(BoundingBox box)
	{
		return FromBounds(box.MinX(), box.MinY(), box.Width(), box.Height());
	}

	internal static Rectangle FromBounds(double x, double y, double width, double height)
	{
		// FromBounds(10, 20, 30, 40) gives corners (10,20), (40,20), (40,60) and (10,60); the
		// bottom corners get y plus height.
		return new Rectangle(new PageSize(x, y), new PageSize(x + width, y), new PageSize(x + width, y + height), new PageSize(x, y + height));
	}
}
