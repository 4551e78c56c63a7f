/*
 * Wraps a range mapper as a layout and keeps Positions, an ordering of the base column positions
 * chosen by the current scale. MoveTo and GetMin each pass the call to the mapper, store GetScale
 * in cachedValue, then use either the base order or one of two PixelGrid reorderings. GetPosition
 * reads Positions, so one of the two must run before it. MoveTo decides from the float table and
 * the pair counts, while GetMin uses the row value directly.
 */
using System;

internal abstract class SpanLayoutBase : ForwardingNodeBase, Source, Grid, Layout
{
    private static readonly string[][] names;

    protected internal IRangeMapper Source2;
    protected internal int[] Positions;
    protected internal int[] BasePositions;
    private SignificantTable significantTable;
    private PairTable pairTable;

    public abstract SampleFormat ComputeCell(int row, int column, int span, QuadNode node, SampleFormat format);
    public abstract int GetCellSize(int index);
    public abstract SampleFormat ComputeCellSize(int row, int column, int span, QuadNode node, SampleFormat format);

    public SpanLayoutBase(IRangeMapper source, int[] cols, BufferSet buffers) : base(source)
    {
        // Needs exactly one base position per step of the source; any mismatch throws.
        if (cols.Length != source.GetStep())
            throw new ArgumentException();

        this.Source2 = source;
        this.BasePositions = cols;
        this.significantTable = buffers.Floats;
        this.pairTable = buffers.Longs;
    }

    public virtual int GetFirstBoundary()
    {
        return Source2.GetFirstBoundary();
    }

    public virtual int GetSecondBoundary()
    {
        return Source2.GetSecondBoundary();
    }

    public static string[][] GetNames()
    {
        return names;
    }

    public virtual int GetPosition(int col)
    {
        return Positions[col];
    }

    public override QuadNode Lookup(int row, int col)
    {
        return Source2.Lookup(row, col);
    }

    public override void MoveTo(int row, int col)
    {
        Source2.MoveTo(row, col);
        cachedValue = GetScale();

        var mode = 0;

        // A zero row value keeps the base order and skips the pair table.
        if ((int)((CellGrid)significantTable).GetRowData(cachedValue) == 0)
        {
            mode = 0;
        }
        else
        {
            // Checks at most the first three steps for pairs.
            var hasPageNo = Source2.GetStep() > 3 ? 3 : Source2.GetStep();

            var counter = 0;
            for (var i = 0; i < hasPageNo; i++)
                counter += pairTable.HasPair(cachedValue, i) ? 1 : 0;

            // All three pairs present selects reorder 1, and none selects reorder 2. Any other
            // count throws, for example 4 steps with pairs only at steps 0 and 2 give a count of
            // 2. With fewer than three steps, any pair at all throws.
            if (counter == 3)
                mode = 1;
            else if (counter == 0)
                mode = 2;
            else
                throw new ArgumentException(EmbeddedStrings.GetString(-1351896073) + cachedValue);
        }

        switch (mode)
        {
            case 0: this.Positions = this.BasePositions; break;

            case 1: this.Positions = PixelGrid.Reorder(this.BasePositions, 1, null); break;

            case 2: this.Positions = PixelGrid.Reorder(this.BasePositions, 2, null); break;

            default: throw new ArgumentException(EmbeddedStrings.GetString(-1351893319) + cachedValue);
        }
    }

    public override void GetMin()
    {
        Source2.GetMin();
        cachedValue = GetScale();

        // Unlike MoveTo, the row value itself picks 0, 1 or 2, and any other value throws.
        switch ((int)((CellGrid)significantTable).GetRowData(cachedValue))
        {
            case 0: this.Positions = this.BasePositions; break;

            case 1: this.Positions = PixelGrid.Reorder(this.BasePositions, 1, null); break;

            case 2: this.Positions = PixelGrid.Reorder(this.BasePositions, 2, null); break;

            default: throw new ArgumentException(EmbeddedStrings.GetString(-1351893319) + cachedValue);
        }
    }
}
