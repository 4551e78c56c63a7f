/// <summary>
/// Represents one indexed entry of a RowCollection with a width value (threshold, default 255) and
/// its own GroupList, and can size that width from the text of its cells.
/// </summary>
internal sealed class NodeEntry : ScopedValue
{
    private GroupList groups;
    private int threshold = 255;

    internal NodeEntry(RowCollection word, int acfCustom)
        : base(word, acfCustom)
    {
        groups = new GroupList(word.GetDocument());
    }

    /// <summary>
    /// Copy constructor: the width comes from copyFrom, and a GroupList is built from copyFrom's
    /// groups for the new owner's document.
    /// </summary>
    internal NodeEntry(RowCollection word, NodeEntry copyFrom)
        : base(word, copyFrom)
    {
        threshold = copyFrom.threshold;
        groups = new GroupList(word.GetDocument(), copyFrom.groups);
    }

    internal CellRange GetLayout()
    {
        // Built lazily on first call: a range on row GetIndex() spanning columns 0 to 16383, using
        // the document of the base layout. Later calls return the same range.
        if (this.layout == null) {
            this.layout = new CellRange(base.GetLayout().GetDocument(), GetIndex(), 0, GetIndex(), 16383);
        }
        return this.layout;
    }

    internal override CellRange GetLayoutCore()
    {
        return this.GetLayout();
    }

    internal GroupList GetLayoutTree()
    {
        return groups;
    }

    public int GetThreshold()
    {
        return threshold;
    }

    public void SetExplicitWidth(int value)
    {
        threshold = value;
    }

    /// <summary>
    /// Delegates to the owner collection's RemoveAt3 at this entry's index.
    /// </summary>
    public void ClearChildren()
    {
        ((IndexedList)base.GetLayout()).RemoveAt3(GetIndex());
    }

    /// <summary>
    /// Calls the owner's InsertRows at this entry's index with a count of value and no template
    /// entry; InsertEntry passes one.
    /// </summary>
    public void RemoveEntry(int value)
    {
        ((RowCollection)base.GetLayout()).InsertRows(GetIndex(), value, null);
    }

    public void InsertEntry(int value, NodeEntry baseArray)
    {
        ((RowCollection)base.GetLayout()).InsertRows(GetIndex(), value, baseArray);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetWidthCore()
    {
        return GetThreshold();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetWidthCore(int value)
    {
        this.SetExplicitWidth(value);
    }

    public void ApplyLayout()
    {
        // The width becomes 255 per line of the tallest eligible cell, with a floor of one line.
        // Example: cells "a" and "x\ny\nz" give 3 lines and a threshold of 765. With no eligible
        // cell text, the threshold is 255.
        int indentType = 1;
        ColumnRangeEnumerator current = GetLayout().GetCellEnumerator();
        while (current.MoveNext())
        {
            CellRange range = current.CurrentValue().GetMergedRange();
            // Cells merged across more than one row are skipped, so their text does not affect
            // this entry's width.
            if (range == null || range.RowCount() <= 1)
            {
                object lf = ((Renderer)current.CurrentValue()).Font();
                if (lf != null)
                {
                    int tblDiff = DataConvert.CountChar(lf.ToString(), '\n') + 1;
                    if (tblDiff > indentType)
                    {
                        indentType = tblDiff;
                    }
                }
            }
        }
        threshold = indentType * 255;
    }
}
