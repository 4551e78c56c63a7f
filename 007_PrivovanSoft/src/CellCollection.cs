/*
 * Holds a fixed read-only list of nine Cell2 items, either built fresh or cloned from another
 * collection. After construction, each item is bound to the given Context.
 */
using System;
using System.Collections.Generic;

internal sealed class CellCollection : System.Collections.ObjectModel.ReadOnlyCollection<Cell2>
{
    internal CellCollection(Context context) : base(CellCollection.CreateCells())
    {
        AttachContext(context);
    }
    /// <summary>
    /// Builds the list from the Clone() result of each source item, in source order, then binds
    /// those results to the new context.
    /// </summary>
    internal CellCollection(CellCollection source, Context context) : base(CellCollection.CloneCells(source))
    {
        AttachContext(context);
    }
    public new Cell2 this[int index]
    {
        get
        {
            // Valid indices are 0 to 8; for example, index 9 throws here.
            if (index < 0 || index > 8)
                throw new IndexOutOfRangeException(EmbeddedStrings.GetString(-1351950853));
            return base[index];
        }
    }
    private void AttachContext(Context context)
    {
        foreach (BoundNode node in this)
            node.SetContext(context);
    }
    private static IList<Cell2> CreateCells()
    {
        List<Cell2> result = new(9);
        for (int i = 0; i < 9; i++)
            result.Add(new Cell2((int)i));
        return result;
    }
    private static IList<Cell2> CloneCells(IEnumerable<Cell2> source)
    {
        List<Cell2> result = new(9);
        foreach (Cell2 item in source)
            result.Add((Cell2)item.Clone());
        return result;
    }
}
