/*
 * Holds a grid of object placements as a list of row groups, each built with the same column
 * count. Its own edges are recomputed as the box that encloses every placement's transform.
 */
using System;
using System.Collections.Generic;

internal sealed class Grid2 : LayoutItem
{
    private readonly IList<SlotGroup> groups;

    public Grid2(int rows, int columns)
    {
        groups = new List<SlotGroup>();
        for (int i = 0; i < rows; i++)
        {
            GetLeft().Add(new SlotGroup(this, columns));
        }
    }

    /// <summary>
    /// This hides the base GetLeft, so inside this class GetLeft() means the row list and the edge
    /// value needs base.GetLeft(), as Reset uses it.
    /// </summary>
    public new IList<SlotGroup> GetLeft()
    {
        return groups;
    }

    /// <summary>
    /// The count comes from the first row only, so an empty grid reports 0 columns.
    /// </summary>
    public int GetColumnCount()
    {
        if (GetLeft().Count > 0)
        {
            return GetLeft()[0].GetItems().Count;
        }

        return 0;
    }

    public ObjectPlacement this[int row, int column]
    {
        get
        {
            return GetLeft()[row].GetItems()[column];
        }
    }

    public override void Reset()
    {
        // Right and top start at 0 and left and bottom at double.MaxValue. With no placements,
        // left and bottom stay at MaxValue, and right and top never end below 0.
        SetLeft(double.MaxValue);
        SetBottom(double.MaxValue);
        SetRight(0d);
        SetTop(0d);

        foreach (SlotGroup group in GetLeft())
        {
            foreach (ObjectPlacement placement in group.GetItems())
            {
                // Each transform is cast to LayoutItem, so a placement whose transform is another
                // type throws InvalidCastException.
                SetLeft(Math.Min(base.GetLeft(), ((LayoutItem)placement.GetTransform()).GetLeft()));
                SetBottom(Math.Min(GetBottom(), ((LayoutItem)placement.GetTransform()).GetBottom()));
                SetRight(Math.Max(GetRight(), ((LayoutItem)placement.GetTransform()).GetRight()));
                SetTop(Math.Max(GetTop(), ((LayoutItem)placement.GetTransform()).GetTop()));
            }
        }
    }
}
