/*
 * Treats a list of four numbers as a box with two opposite corners, x and y at indices 0 and 1 and
 * x and y at 2 and 3. Min and max are taken on every read, so the corners may come in either
 * order. FromHandle caches one wrapper per list through GetOrCreate. The other factories build a
 * new number list from bounds, from an offset plus a size, or from a size alone. Equality and
 * hashing use the sorted coordinates.
 */
using System;

internal sealed partial class BoundingBox : DeferredBase, IEquatable<BoundingBox>
{
    /// <summary>
    /// Locks the wrapped list. The box keeps no copies and reads the list on each call.
    /// </summary>
    private BoundingBox(NodeList2 size)
    {
        hhr = size;
        ((ClonableNode)size).SetLocked(true);
    }

    internal override TreeNodeBase GetOrCreateResult => hhr;

    /// <summary>
    /// Each axis sorts one pair of entries. For the list [10, 0, 2, 5], MinX is 2, MaxX is 10 and
    /// Width is 8.
    /// </summary>
    public double MinX() => Math.Min(((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 0, new[] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 2, new[] { ValueKind.Number })).GetEmpty());
    public double MinY() => Math.Min(((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 1, new[] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 3, new[] { ValueKind.Number })).GetEmpty());
    public double MaxX() => Math.Max(((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 2, new[] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 0, new[] { ValueKind.Number })).GetEmpty());
    public double MaxY() => Math.Max(((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 3, new[] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 1, new[] { ValueKind.Number })).GetEmpty());

    public double Width() => MaxX() - MinX();
    public double Height() => MaxY() - MinY();

    /// <summary>
    /// Prints the sorted coordinates in the order MinX, MinY, MaxX, MaxY, joined by one embedded
    /// separator string.
    /// </summary>
    public override string ToString() => $"{MinX()}{EmbeddedStrings.GetString(-1352011435)}{MinY()}{EmbeddedStrings.GetString(-1352011435)}{MaxX()}{EmbeddedStrings.GetString(-1352011435)}{MaxY()}";
    public bool Equals(BoundingBox other)
    {
        if (other == null)
            return false;

        // Compares the sorted values with exact double equality, so [0,0,2,2] equals [2,2,0,0].
        return MinX() == other.MinX() && MinY() == other.MinY() && MaxX() == other.MaxX() && MaxY() == other.MaxY();
    }

    public override bool Equals(object obj)
    {
        return obj is BoundingBox other && Equals(other);
    }
    public override int GetHashCode()
    {
        // The hash uses the sorted values, so boxes that are equal hash the same.
        return HashCombiner.Combine(new[] { MinX().GetHashCode(), MinY().GetHashCode(), MaxX().GetHashCode(), MaxY().GetHashCode() });
    }

    /// <summary>
    /// Returns the wrapper already cached for this list if there is one, and otherwise creates it.
    /// </summary>
    internal static BoundingBox FromHandle(NodeList2 size)
    {
        return ElementExtensions2.GetOrCreate<BoundingBox>(size, () => new BoundingBox(size));
    }

    internal static BoundingBox FromBounds(double left, double top, double right, double bottom)
    {
        return BoundingBox.FromHandle(NodeList2.FromArray(new[] { NumericValue.FromDouble(left), NumericValue.FromDouble(top), NumericValue.FromDouble(right), NumericValue.FromDouble(bottom) }));
    }

    /// <summary>
    /// The size is added to the offset. For example, x 1, y 2 and a 3 by 4 size give [1, 2, 4, 6].
    /// </summary>
    internal static BoundingBox FromOffsetSize(double x, double y, Size2D2 size)
    {
        return BoundingBox.FromHandle(NodeList2.FromArray(new[] { NumericValue.FromDouble(x), NumericValue.FromDouble(y), NumericValue.FromDouble(x + size.Width()), NumericValue.FromDouble(y + size.Height()) }));
    }

    internal static BoundingBox FromSize(Size2D2 s)
    {
        return BoundingBox.FromHandle(NodeList2.FromArray(new[] { NumericValue.FromDouble(0d), NumericValue.FromDouble(0d), NumericValue.FromDouble(s.Width()), NumericValue.FromDouble(s.Height()) }));
    }
}
