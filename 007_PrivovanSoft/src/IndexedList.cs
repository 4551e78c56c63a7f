/*
 * Base class for index-addressed items held in kkr(). Removing an item clears the shapes on its
 * cells, drops it from the list, shifts the stored index of every later item and then calls the
 * two abstract hooks. ApplyStyle passes style settings to each item in a clamped row range through
 * GetItem.
 */
using System.ComponentModel;

internal abstract class IndexedList : SlotCollectionBase
{
    internal int extraCount;

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected IndexedList(Worksheet worksheet) : base(worksheet) { }
    internal abstract ScopedValue GetItem(int value);
    internal abstract void OnItemsInserted(int value1, int value2);
    internal abstract void OnItemsChanged(int value1, int value2);

    /// <summary>
    /// The cells are cleared first because ClearCells reads the entry at index, which no longer
    /// exists after the removal.
    /// </summary>
    internal void RemoveAt3(int index)
    {
        ClearCells(index);
        kkr().RemoveAt(index);

        Reindex(index, -1);
    }

    private void ClearCells(int index)
    {
        // Items that are not a NodeEntry have no cells to clear.
        NodeEntry entry = kkr()[index] as NodeEntry;
        if (entry != null)
            foreach (Cell cell in entry.GetLayoutTree())
            {
                if (cell.jwe())
                {
                    cell.sKFgZ((ShapeAdapter)null);
                }

            }
    }

    /// <summary>
    /// Adds offset to the indices first, then calls the inserted hook and then the changed hook.
    /// </summary>
    internal void Reindex(int index, int offset)
    {
        ShiftIndices(index, offset);
        OnItemsInserted(index, offset);
        OnItemsChanged(index, offset);
    }

    /// <summary>
    /// Each item from index onward gets offset added to b and its cached D reset to null. After a
    /// removal at 3, every later item's b drops by one.
    /// </summary>
    private void ShiftIndices(int index, int offset)
    {
        for (int i = index; i < kkr().Count; i++)
        {
            var item = (ScopedValue)kkr()[i];
            item.b += offset;
            item.D = null;
        }
    }

    internal void ApplyStyle(int first, int last, int max, bool setBackground, int argb, int callStack, bool setHorizontalAlign,
                    bool setVerticalAlign, StyleHandle verticalAlign)
    {
        // Does nothing if no style setting is requested.
        if (setBackground || callStack != 0 || setHorizontalAlign || setVerticalAlign || verticalAlign != null)
        {
            // last is clamped to max. If first ends up greater than last, no rows are styled.
            if (last > max)
                last = max;

            for (int row = first; row <= last; row++)
            {
                GetItem(row).Z(setBackground, argb, callStack, setHorizontalAlign, setVerticalAlign,
                                       verticalAlign);
            }
        }
    }
}
