/// <summary>
/// Keeps a worksheet's Cell objects in the kkr() list, which grows on demand. The indexer pads the
/// list with blank cells up to the requested index, and RemoveAt4 and InsertCopies edit the list in
/// place.
/// </summary>
internal sealed class GroupList : SlotCollectionBase
{
    internal GroupList(Worksheet worksheet) : base(worksheet)
    {
    }
    internal GroupList(Worksheet worksheet, GroupList source) : base(worksheet)
    {
        foreach (Cell cell in source)
        {
            this.kkr().Add(new Cell(base.Z(), cell));
        }
    }
    private void EnsureIndex(int index)
    {
        if (index <= this.kkr().Count - 1)
        {
            return;
        }
        ColumnCollection.ValidateIndex(index);

        // Example: with 3 cells and index 5, missing is 3, so cells are added at positions 3, 4
        // and 5.
        var missing = index - (this.kkr().Count - 1);
        for (var i = 0; i < missing; i++)
        {
            this.kkr().Add(new Cell(base.Z()));
        }
    }
    public Cell this[int index]
    {
        get
        {
            this.EnsureIndex(index);
            return (Cell)this.kkr()[index];
        }
    }
    internal void RemoveAt4(int index)
    {
        if (this.kks() <= index)
        {
            return;
        }
        var cell = this[index];
        if (cell.jwe())
        {
            cell.sKFgZ((ShapeAdapter)null);
        }
        this.kkr().RemoveAt(index);
    }
    internal void InsertCopies(int index, int count, Cell template)
    {
        if (template != null)
        {
            EnsureIndex(index);

        }
        // Without a template the list is not grown, so an index at or past kks() inserts nothing.
        // Each copy is inserted at index, which pushes the earlier copies to the right.
        if (this.kks() <= index)
        {
            return;
        }

        for (var i = 0; i < count; i++)
        {
            Cell cell;
            if (template == null)
            {
                cell = new Cell(this.Z());
            }
            else
            {
                cell = new Cell(this.Z(), template);
            }
            this.kkr().Insert(index, cell);
        }
    }
}
