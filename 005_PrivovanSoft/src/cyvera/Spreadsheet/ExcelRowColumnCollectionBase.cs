/*
 * Shared base for a worksheet's row and column collections, handling deletion, renumbering and
 * applying settings over an index span. Deleting clears comments on a row's allocated cells and
 * removes the item. It then renumbers later items by -1 and hands the same index and offset to two
 * subclass hooks. Renumbering also drops each moved item's cached range.
 */
using System.ComponentModel;

namespace cyvera.Spreadsheet
{
  public abstract class ExcelRowColumnCollectionBase : ExcelRowColumnCellCollectionBase
  {
    internal int i5jGk7Ky1g;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected ExcelRowColumnCollectionBase(ExcelWorksheet parent)
      : base(parent)
    {
      UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void P5JGHc5sEV(int index)
    {
      // Must run before RemoveAt, while the slot still holds the item being deleted.
      this.RemoveComments(index);
      this.Items.RemoveAt(index);
      this.RmkGy9rVUP(index, -1);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RemoveComments(int index)
    {
      // Only rows carry allocated cells here, so any other item returns at once.
      ExcelRow excelRow = this.Items[index] as ExcelRow;
      if (excelRow == null)
        return;
      foreach (ExcelCell cell in excelRow.AllocatedCells)
      {
        if (cell.HasComment)
          cell.Comment = (ExcelComment) null;
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void RmkGy9rVUP(int index, int offset)
    {
      this.ShiftIndexes(index, offset);
      this.fQHDb8K3A1m(index, offset);
      this.qxjDbyodBrT(index, offset);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ShiftIndexes(int index, int offset)
    {
      // After removing row 5 of 10, rows 6 to 9 sit in slots 5 to 8, and offset -1 makes each
      // Index match its slot again.
      for (int itemIndex = index; itemIndex < this.Items.Count; ++itemIndex)
      {
        ExcelColumnRowBase excelColumnRowBase = (ExcelColumnRowBase) this.Items[itemIndex];
        excelColumnRowBase.gQVGiR1kDt += offset;
        excelColumnRowBase.cmTGR1gC1x = (CellRange) null;
      }
    }

    internal abstract ExcelColumnRowBase cXYDbn2MIlI(int index);

    internal abstract void fQHDb8K3A1m(int index, int offset);

    internal abstract void qxjDbyodBrT(int index, int offset);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void qvMGr5JYy0(int firstIndex, int lastIndex, int maxIndex, bool firstFlag, int firstValue, int secondValue, bool secondFlag, bool thirdFlag, CellStyle style)
    {
      // Nothing is applied when no flag is set, secondValue is 0 and style is null; firstValue
      // alone doesn't count.
      if (!firstFlag && secondValue == 0 && (!secondFlag && !thirdFlag) && style == null)
        return;
      // The loop stops at maxIndex, and nothing runs if firstIndex exceeds lastIndex.
      if (lastIndex > maxIndex)
        lastIndex = maxIndex;
      for (int itemIndex = firstIndex; itemIndex <= lastIndex; ++itemIndex)
        this.cXYDbn2MIlI(itemIndex).pEcGsAVT2w(firstFlag, firstValue, secondValue, secondFlag, thirdFlag, style);
    }
  }
}
