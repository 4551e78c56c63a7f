/*
 * Turns a Layout source and buffer metrics into selection and span queries. Most members pass
 * straight to one Source method, using either the stored Selection or the index they are given.
 * Total is read from the outer metrics count once, in the constructor. Several queries first find
 * the smallest position in the row given by GetSecondTotal across GetStep columns, then map it
 * through Source.
 */
using System;

internal abstract class SheetLayoutBase : ISelectionHolder, ISpanSource, ICodec2
{
    protected internal BufferSet Metrics;
    protected internal Layout Source;
    protected internal int Selection;
    protected internal int Total;

    public abstract bool IsValidPair(int first, int second);
    public abstract int GetRowSpan(int index);
    public abstract int GetSpan(int index);

    protected internal SheetLayoutBase(Layout source, BufferSet metrics)
    {
        this.Source = source;
        this.Metrics = metrics;
        // Captured once here; nothing in this class updates it later.
        this.Total = metrics.Outer.GetCount();
    }

    public virtual void SetSelection(int value)
    {
        if (value < 0)
            throw new ArgumentException(EmbeddedStrings.GetString(-1351904343));
        // Accepts any non-negative value; the GetSelected methods later pass it to Source.
        Selection = value;
    }
    /// <summary>
    /// Scans the row given by GetSecondTotal across GetStep columns for the smallest position and
    /// maps it with Evaluate.
    /// </summary>
    public virtual int GetMinFirstIndex()
    {
        var maxEndPosition = GetSecondTotal();
        // Starting minimum: if GetStep is 0 or no position is smaller, 10000 itself goes to
        // Evaluate.
        var minInnerPosition = 10000;
        var count = Source.GetStep();
        for (var index = 0; index < count; index++)
        {
            var position = Source.Lookup(maxEndPosition, index).position;
            if (position < minInnerPosition)
                minInnerPosition = position;
        }
        return Source.Evaluate(minInnerPosition);
    }
    /// <summary>
    /// Does the same scan as GetMinFirstIndex, but maps the minimum with Convert instead of
    /// Evaluate.
    /// </summary>
    public virtual int GetMinSecondIndex()
    {
        var maxEndPosition = GetSecondTotal();
        var minInnerPosition = 10000;
        var count = Source.GetStep();
        for (var index = 0; index < count; index++)
        {
            var position = Source.Lookup(maxEndPosition, index).position;
            if (position < minInnerPosition)
                minInnerPosition = position;
        }
        return Source.Convert(minInnerPosition);
    }
    public virtual int GetFirstCount()
    {
        return Source.CountFirst();
    }
    public virtual int GetSecondCount()
    {
        return Source.GetMax();
    }
    /// <summary>
    /// Uses the stored Selection, which is 0 until SetSelection runs.
    /// </summary>
    public virtual int GetSelectedFirst()
    {
        return Source.Rescale(Selection);
    }
    public virtual int GetSelectedSecond()
    {
        return Source.Normalize(Selection);
    }
    public virtual int GetFirstTotal()
    {
        return Source.GetStep();
    }
    public virtual int GetSecondTotal()
    {
        return Source.GetScale();
    }
    public virtual int GetSelectedFirstSize()
    {
        return Source.Wrap(Selection);
    }
    public virtual int GetSelectedSecondSize()
    {
        return Source.Fit(Selection);
    }
    public virtual int GetLastFirst()
    {
        return Source.GetOffset();
    }
    public virtual int GetLastSecond()
    {
        return Source.GetLimit();
    }
    public virtual int GetFirstAt(int index)
    {
        return Source.Quantize(index);
    }
    public virtual int GetSecondAt(int index)
    {
        return Source.Round(index);
    }
    /// <summary>
    /// Looks up the cell's position first, then passes it with the row and column to Interpolate.
    /// </summary>
    public virtual int GetCellFirst(int row, int column)
    {
        var dimension = Source.Lookup(row, column).position;
        return Source.Interpolate(row, column, dimension);
    }

    public virtual int GetCellSecond(int row, int column)
    {
        var dimension = Source.Lookup(row, column).position;
        return Source.Extrapolate(row, column, dimension);
    }

    /// <summary>
    /// Reads that column's outer row count from the metrics and hands it to MeasureFirst.
    /// </summary>
    public virtual int GetRowTotal(int column)
    {
        var rowCount = Metrics.Outer.GetCount(column);
        return Source.MeasureFirst(column, rowCount);
    }
    public virtual int GetColumnTotal(int column)
    {
        var rowCount = Metrics.Outer.GetCount(column);
        return Source.Search(column, rowCount);
    }
    public virtual void MoveTo(int column, int dimension)
    {
        Source.MoveTo(column, dimension);
    }
    /// <summary>
    /// GetMin returns nothing; it is called only for its effect on Source.
    /// </summary>
    public virtual void Refresh()
    {
        Source.GetMin();
    }
    public virtual GridPosition ResolveRange(GridPosition range)
    {
        return Source.Apply(range);
    }
    /// <summary>
    /// Finds the position of the given column in the row numbered by GetSecondTotal and passes it
    /// with the column to Blend.
    /// </summary>
    public virtual int GetSelectedCell(int column)
    {
        var firstRowIndex = GetSecondTotal();
        var position = Source.Lookup(firstRowIndex, column).position;
        return Source.Blend(column, position);
    }
    public virtual int GetSelectedSize(int column)
    {
        var firstRowIndex = GetSecondTotal();
        var position = Source.Lookup(firstRowIndex, column).position;
        return Source.Mix(column, position);
    }
    public virtual GridPosition ResolveRangeSecond(GridPosition range)
    {
        return Source.Transform(range);
    }
    public virtual int GetTotalCount()
    {
        return Source.GetPending();
    }

    /// <summary>
    /// Returns the raw node from Source.Lookup, the same lookup that the position-based queries
    /// use.
    /// </summary>
    public virtual QuadNode GetCell(int row, int column)
    {
        return Source.Lookup(row, column);
    }
}
