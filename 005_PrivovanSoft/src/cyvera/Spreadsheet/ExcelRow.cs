/*
 * Models one worksheet row: its height, its own allocated-cell collection and a cached whole-row
 * range. Delete, InsertEmpty and InsertCopy pass the row's current Index to the owning collection.
 * Height starts at 255, the per-line unit AutoFit uses.
 */
using System;

namespace cyvera.Spreadsheet
{
  public sealed class ExcelRow: ExcelColumnRowBase
  {
    /// <summary>
    /// The constructors use this same value as the default height.
    /// </summary>
    internal const int RXGG5NN8Gu = 255;
    private int height;
    private ExcelCellCollection allocatedCells;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal ExcelRow(ExcelRowCollection parent, int index)
      : base((ExcelRowColumnCollectionBase) parent, index)
    {
      UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
      this.height = 255;
      this.allocatedCells = new ExcelCellCollection(parent.Parent);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal ExcelRow(ExcelRowCollection parent, ExcelRow sourceRow)
      : base((ExcelRowColumnCollectionBase) parent, (ExcelColumnRowBase) sourceRow)
    {
      UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
      this.height = 255;
      this.height = sourceRow.height;
      // The copy gets its own cell collection, built from the source row's cells under this
      // collection's parent.
      this.allocatedCells = new ExcelCellCollection(parent.Parent, sourceRow.allocatedCells);
    }

    public CellRange Cells
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        // Built on first read. ShiftIndexes in the base collection nulls this cache when the row's
        // index moves, so the next read rebuilds it with columns 0 to 16383 at the new index.
        if (this.cmTGR1gC1x == null)
          this.cmTGR1gC1x = new CellRange(this.Parent.Parent, this.Index, 0, this.Index, 16383);
        return this.cmTGR1gC1x;
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal override CellRange CWsDbGx4L9f()
    {
      return this.Cells;
    }

    public ExcelCellCollection AllocatedCells
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this.allocatedCells;
      }
    }

    public int Height
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this.height;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this.height = value;
      }
    }

    /// <summary>
    /// The parent first clears comments on this row's cells, then removes the row and shifts every
    /// later row's index down by one.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Delete()
    {
      ((ExcelRowColumnCollectionBase) this.Parent).P5JGHc5sEV(this.Index);
    }

    /// <summary>
    /// A null source is the only difference from InsertCopy, which passes the same index and count.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InsertEmpty(int rowCount)
    {
      ((ExcelRowCollection) this.Parent).WYJGX4LZn2(this.Index, rowCount, (ExcelRow) null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InsertCopy(int rowCount, ExcelRow sourceRow)
    {
      ((ExcelRowCollection) this.Parent).WYJGX4LZn2(this.Index, rowCount, sourceRow);
    }

    /// <summary>
    /// Base-class size accessors route through Height in both directions.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    internal override int wF2DbhBiboR()
    {
      return this.Height;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    internal override void TXXDbuwHruq(int value)
    {
      this.Height = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AutoFit()
    {
      // Starts at 1, so a row with no text keeps one line's height.
      int maxLines = 1;
      CellRangeEnumerator readEnumerator = this.Cells.GetReadEnumerator();
      while (readEnumerator.MoveNext())
      {
        CellRange mergedRange = readEnumerator.CurrentCell.MergedRange;
        // Only unmerged cells and merges one row tall are measured.
        if (mergedRange == null || mergedRange.Height <= 1)
        {
          object value = readEnumerator.CurrentCell.Value;
          if (value != null)
          {
            // Counts lines split on '\n': "a\nb\nc" gives 3, and a trailing newline adds an empty
            // line, so "a\n" gives 2.
            int lineCount = value.ToString().Split('\n').Length;
            if (lineCount > maxLines)
              maxLines = lineCount;
          }
        }
      }
      // For example, a tallest cell of 3 lines sets the height to 3 * 255 = 765.
      this.height = maxLines * 255;
    }
  }
}
