/*
 * Describes a horizontal page break by its row and the column span it covers, stored in
 * PageBreak's fields. PKZGbLjJPo moves the break when rows shift at a given index and reports
 * where it landed.
 */
using System;

namespace cyvera.Spreadsheet
{
  public class HorizontalPageBreak: PageBreak
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal HorizontalPageBreak(int row, int firstColumn, int lastColumn)
      : base(row, firstColumn, lastColumn)
    {
      UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
    }

    /// <summary>
    /// The setters store values as given, with no range checks.
    /// </summary>
    public int Row
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this.UPEGngEIo9;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this.UPEGngEIo9 = value;
      }
    }

    public int FirstColumn
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this.SaBG3uXgRf;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this.SaBG3uXgRf = value;
      }
    }

    public int LastColumn
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
      {
        return this.KCBGInShba;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
      {
        this.KCBGInShba = value;
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal bool PKZGbLjJPo(int index, int offset)
    {
      // A break above index is unaffected and is reported as kept.
      if (this.UPEGngEIo9 < index)
        return true;
      // The shifted row is clamped between index and 1048575. With index 5 and offset -1, row 10
      // becomes 9, while row 5 would become 4 but is held at 5.
      this.UPEGngEIo9 = Math.Min(Math.Max(this.UPEGngEIo9 + offset, index), 1048575);
      // Reports whether the break ended at or after index.
      return this.UPEGngEIo9 >= index;
    }
  }
}
