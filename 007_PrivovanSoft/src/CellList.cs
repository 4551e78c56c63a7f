/*
 * Keeps the bordered ranges of one worksheet and sets their outer borders when they are added. Add
 * checks the range, registers it and works out a border for each of the four edges. It does this
 * by walking the edge cells with MergeEdge. It then links every cell to the range and gives the
 * range a style if it lacks one. Remove undoes the registration and calls jwc on each cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SkiaSharp;

internal sealed class CellList
{
  // Fields
  private Worksheet worksheet;
  /// <summary>
  /// Each range is stored with itself as both key and value, so adding the same range twice throws
  /// from Hashtable.Add.
  /// </summary>
  private Hashtable ranges = new Hashtable();

  // Constructors
  internal CellList(Worksheet worksheet)
  {
    this.worksheet = worksheet;
  }

  internal CellList(Worksheet worksheet, CellList source)
  {
    this.worksheet = worksheet;
    // Copying goes through Add, so every range is rebuilt for the new worksheet and checked and
    // styled again.
    foreach (BorderedCell range in source.GetItems())
    {
      this.Add(new BorderedCell(this.worksheet, range));
    }
  }

  // Methods
  public ICollection GetItems()
  {
    return this.ranges.Values;
  }

  /// <summary>
  /// Walks one edge from (row, column) by the given steps. The first cell's border on that side is
  /// copied; if any later cell differs in effect or color, the edge is cleared to None and an empty
  /// color and the walk stops. For example, the top edge starts at (0, 0) with steps (0, 1).
  /// </summary>
  private static void MergeEdge(StyleHandle style, BorderedCell range, BorderSide2 side, int row, int column, int rowStep, int columnStep)
  {
    ColorSlot edge = style.Protection()[side];
    bool first = true;
    for (; row < range.RowCount() && column < range.ColumnCount(); row += rowStep, column += columnStep)
    {
      ColorSlot cellEdge = ((Renderer)((CellRange)range).GetCell(row, column)).Font().Protection()[side];
      if (first)
      {
        edge.SetEffect(cellEdge.GetEffect());
        edge.SetColor(cellEdge.GetColor());
        first = false;
      }
      else if (cellEdge.GetEffect() != edge.GetEffect() || cellEdge.GetColor() != edge.GetColor())
      {
        edge.SetEffect(BorderStyle3.None);
        edge.SetColor(new SKColor());
        return;
      }
    }
  }

  internal void Register(BorderedCell range)
  {
    this.ranges.Add(range, range);
  }

  internal void Add(BorderedCell range)
  {
    if (range.ContainsMergedCells())
    {
      // Ranges containing merged cells are rejected before anything is registered.
      throw new ArgumentException(EmbeddedStrings.GetString(-1351985263));
    }

    this.Register(range);
    StyleHandle style = new StyleHandle(this.worksheet.GetStyleTable());
    CellList.MergeEdge(style, range, BorderSide2.Top, 0, 0, 0, 1);
    CellList.MergeEdge(style, range, BorderSide2.Left, 0, 0, 1, 0);
    // Bottom and right edges start from the last row and the last column of the range.
    CellList.MergeEdge(style, range, BorderSide2.Bottom, range.RowCount() - 1, 0, 0, 1);
    CellList.MergeEdge(style, range, BorderSide2.Right, 0, range.ColumnCount() - 1, 1, 0);
    StyleHandle firstStyle = null;
    bool flag = false;
    foreach (Cell item in range)
    {
      // Only the first cell enumerated is checked for a style; if it has none, no fallback style
      // is picked.
      if (!flag)
      {
        if (((Renderer)item).Font() != null)
        {
          firstStyle = ((Renderer)item).Font();
        }

        flag = true;
      }

      // Every cell is linked to the range, including the first one.
      item.Z(range);
    }

    if (((Renderer)range).Font() == null && firstStyle != null)
    {
      range.DrawShape(firstStyle);
    }

    XfEntry entry = style.Entry();
    XfEntry defaultEntry = (XfEntry)((WeakRegistry)this.worksheet.GetStyleTable().mur()).GetCurrent();
    // The merged borders are written to the range's style only when the new entry differs from the
    // style table's current default entry.
    if (!XfEntry.Z(entry.I, entry.d, entry.x, defaultEntry.I, defaultEntry.d, defaultEntry.x))
    {
      ((Renderer)range).Font().Protection(style.Protection());
    }
  }

  internal void Remove(BorderedCell range)
  {
    // The range is removed from the table before its cells are released with jwc.
    this.ranges.Remove(range);
    foreach (object obj in range)
    {
      ((Cell)obj).jwc();
    }
  }
}
