/*
 * Turns the text lines of document pages into worksheet cells placed on a grid. CollectBounds
 * measures each text entry, stores each distinct nonzero horizontal offset as a column edge and
 * each vertical one as a row edge, and maps the entry's bounds to the entry. SizeGrid sorts the
 * edges and sizes columns and rows from the gaps between them. FillCells looks up each entry's
 * edge indices, writes its text, merges the span and styles it. All three share the cells, edge
 * lists, sheet and offset fields, which BuildSheets resets per sheet, and they must run in that
 * order because FillCells depends on the sorted edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SkiaSharp;

internal sealed class ChartBuilder
{
    private Document4 document;
    private Worksheet sheet;
    private System.Collections.Generic.Dictionary<Bounds, SourceEntry> cells;
    private System.Collections.Generic.List<double> columnEdges;
    private System.Collections.Generic.List<double> rowEdges;
    /// <summary>
    /// Vertical start of the next line. CollectBounds moves it after each line to the largest
    /// bottom seen in that call plus any extra rows.
    /// </summary>
    private double offset;

    public ChartBuilder(Document4 document)
    {
        this.document = document;
    }

    /// <summary>
    /// Pages are numbered from 1 and lastPage is clamped to the page count, and 0 for both selects
    /// every page. With singleSheet, all pages feed one sheet, one set of edge lists and one
    /// offset. Otherwise each page gets its own sheet, named by a prefix plus its page number, with
    /// fresh state.
    /// </summary>
    public Workbook BuildSheets(int firstPage, int lastPage, int columnOffset, int rowOffset, int extraRows, double rowHeight, double columnWidth, bool singleSheet)
    {
        if (firstPage == 0 && lastPage == 0)
        {
            firstPage = 1;
            lastPage = document.GetPageCollection().Count;
        }

        Workbook workbook = new Workbook();
        int pageIndex, page, column, row, sheetColumn, sheetRow;
        if (singleSheet)
        {
            cells = new Dictionary<Bounds, SourceEntry>();
            columnEdges = new List<double>();
            rowEdges = new List<double>();
            sheet = workbook.GetWorksheets().Add(EmbeddedStrings.GetString(-1351912267));
            offset = 0d;

            // The leading offset columns and rows are resized only for a nonzero size. Widths are
            // scaled by 50 and heights by 21, so columnWidth 2 gives width 100.
            if (columnWidth != 0d)
            {
                for (column = 0; column < columnOffset; ++column)
                {
                    sheet.GetColumns()[column].SetWidth((int)(columnWidth * 50d));
                }
            }
            if (rowHeight != 0d)
            {
                for (row = 0; row < rowOffset; ++row)
                {
                    sheet.GetRows()[row].SetHeight((int)(rowHeight * 21d));
                }
            }

            for (page = firstPage - 1; page < Math.Min(lastPage, document.GetPageCollection().Count); ++page)
            {
                IEnumerable<PathCollection> lines = document.GetPageCollection()[page].GetLayout().GetLines();
                CollectBounds(lines, extraRows, document.GetPageCollection()[page].GetMediaBox().GetHeight(), rowHeight);
            }

            SizeGrid(columnOffset, rowOffset);
            FillCells(columnOffset, rowOffset);
        }
        else
        {
            for (pageIndex = firstPage - 1; pageIndex < Math.Min(lastPage, document.GetPageCollection().Count); ++pageIndex)
            {
                offset = 0d;
                cells = new Dictionary<Bounds, SourceEntry>();
                columnEdges = new List<double>();
                rowEdges = new List<double>();
                sheet = workbook.GetWorksheets().Add(EmbeddedStrings.GetString(-1352009558) + (pageIndex + 1).ToString());

                if (columnWidth != 0d)
                {
                    for (sheetColumn = 0; sheetColumn < columnOffset; ++sheetColumn)
                    {
                        sheet.GetColumns()[sheetColumn].SetWidth((int)(columnWidth * 50d));
                    }
                }
                if (rowHeight != 0d)
                {
                    for (sheetRow = 0; sheetRow < rowOffset; ++sheetRow)
                    {
                        sheet.GetRows()[sheetRow].SetHeight((int)(rowHeight * 21d));
                    }
                }

                IEnumerable<PathCollection> pageLines = document.GetPageCollection()[pageIndex].GetLayout().GetLines();
                CollectBounds(pageLines, extraRows, document.GetPageCollection()[pageIndex].GetMediaBox().GetHeight(), rowHeight);
                SizeGrid(columnOffset, rowOffset);
                FillCells(columnOffset, rowOffset);
                // A page that yields no cells loses its sheet.
                if (cells.Count == 0)
                {
                    workbook.GetWorksheets().Remove(sheet);
                }
            }
            // If every page sheet was removed, one default sheet is added so the workbook still
            // holds a worksheet.
            if (workbook.GetWorksheets().GetCount() == 0)
            {
                workbook.GetWorksheets().Add(EmbeddedStrings.GetString(-1351912282));
            }
        }

        return workbook;
    }

    /// <summary>
    /// Turns each bounds into an inclusive cell range, shifted by columnOffset and rowOffset. A
    /// nonzero left edge at sorted index i starts at column i + 1, a zero left starts at the first
    /// grid column, and a right edge at index j ends at column j; rows work the same way. With
    /// edges [10, 30, 45] and offset 0, bounds from 10 to 45 cover columns 1 to 2, and bounds from
    /// 0 to 10 cover column 0.
    /// </summary>
    private void FillCells(int columnOffset, int rowOffset)
    {
        StyleHandle style;
        PathAppearance appearance;
        int firstColumn, firstRow;
        Cell cell;
        int lastColumn, lastRow;
        Bounds bounds;
        double red, green, blue;
        foreach (KeyValuePair<Bounds, SourceEntry> current in cells)
        {
            bounds = current.Key;
            if (bounds.Left() == 0d)
            {
                firstColumn = columnOffset;
            }
            else
            {
                firstColumn = columnEdges.FindIndex(edge => edge == current.Key.Left()) + 1 + columnOffset;
            }

            lastColumn = columnEdges.FindIndex(edge => edge == current.Key.Right()) + columnOffset;
            bounds = current.Key;
            if (bounds.Top() == 0d)
            {
                firstRow = rowOffset;
            }
            else
            {
                firstRow = rowEdges.FindIndex(edge => edge == current.Key.Top()) + 1 + rowOffset;
            }

            lastRow = rowEdges.FindIndex(edge => edge == current.Key.Bottom()) + rowOffset;
            // FindIndex returns -1 for an edge that is not in the list, such as a zero right or
            // bottom. That makes the range negative and skips the entry.
            if (lastColumn - firstColumn >= 0 && lastRow - firstRow >= 0)
            {
                cell = sheet.GetRows()[firstRow].GetCells()[firstColumn];
                cell.DrawObject((object)current.Value.GetSource().ToString());
                // Only spans wider or taller than one cell are merged; the text already sits in
                // the top-left cell.
                if (lastColumn - firstColumn != 0 || lastRow - firstRow != 0)
                {
                    try
                    {
                        new CellRange(sheet, firstRow, firstColumn, lastRow, lastColumn).SetMerged(true);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                // When the cell has a reference, the style comes from that referenced renderer
                // rather than from the cell.
                style = cell.GetReference() != null
                    ? ((Renderer)cell.GetReference()).GetStyle()
                    : ((Renderer)cell).GetStyle();
                style.ShrinkToFit(true);
                style.Fill(JustificationKind.Top);
                // Font settings come from the first run only, so an entry without runs keeps the
                // default font. The size is the measured font size times that run's transform
                // scale.
                if (current.Value.GetSource().GetRuns().Count<PathLengthTable>() != 0)
                {
                    appearance = current.Value.GetSource().GetRuns().First<PathLengthTable>().GetAppearance();
                    style.Alignment().SetSize((int)(appearance.EffectSync().GetMeasurer().FontSize() *
                                         ((object)appearance.Host() as PathLengthTable).GetTransform().GetScale()));
                    style.Alignment().SetItalic(appearance.EffectSync().GetMeasurer().Font().GetSlant() == FontSlant.Italic);
                    style.Alignment().SetWeight((int)appearance.EffectSync().GetMeasurer().Font().GetWeight());
                    style.Alignment().SetName(appearance.EffectSync().GetMeasurer().Font().GetFamily().GetName());
                    // Colour is set only when the fill resolves to RGB and is not pure white.
                    // Components in the 0 to 1 range are scaled to bytes, so 0.5 becomes 127.
                    if (appearance.FillSync().GetColor().TryGetRgb(out red, out green, out blue) &&
                        (red != 1d || green != 1d || blue != 1d))
                    {
                        style.Alignment().SetColor(new SKColor((byte)(red * 255d),
                                                  (byte)(green * 255d),
                                                  (byte)(blue * 255d)));
                    }
                }
                // Every placed entry gets a thin border on all four sides.
                style.Protection()[BorderSide2.Top].SetStyle(BorderStyle3.Thin);
                style.Protection()[BorderSide2.Left].SetStyle(BorderStyle3.Thin);
                style.Protection()[BorderSide2.Right].SetStyle(BorderStyle3.Thin);
                style.Protection()[BorderSide2.Bottom].SetStyle(BorderStyle3.Thin);
            }
        }
    }

    /// <summary>
    /// Lines are visited in descending order of their first entry's top. Horizontal positions are
    /// measured from that first entry's left, so every line's first entry has left 0. Vertical
    /// positions are offset plus the first entry's top minus the entry's top or bottom. With offset
    /// 40, a first top of 700 and an entry spanning 700 to 688, the entry gets top 40 and bottom
    /// 52.
    /// </summary>
    private void CollectBounds(IEnumerable<PathCollection> lines, int extraRows, double pageHeight, double rowHeight)
    {
        double bottomEdge = 0d;
        Rectangle box;
        double left, top;
        foreach (PathCollection line in from item in lines
                           orderby item.GetItems()[0].GetItems()[0].GetOwner().GetTop() descending
                           select item)
        {
            double right, bottom;
            box = line.GetItems()[0].GetItems()[0].GetOwner();
            var height = pageHeight;
            box = line.GetItems()[0].GetItems()[0].GetOwner();
            double lineLeft = box.GetLeft();
            var lineTop = height - box.GetTop();
            foreach (ReadOnlyItems group in line.GetItems())
            {
                foreach (SourceEntry entry in group.GetItems())
                {
                    box = entry.GetOwner();
                    left = box.GetLeft() - lineLeft;
                    // Zero is never stored as an edge, since the grid already starts there, and
                    // duplicates are skipped so each edge appears once.
                    if (left != 0d && !columnEdges.Contains(left))
                    {
                        columnEdges.Add(left);
                    }

                    box = entry.GetOwner();
                    var topOffset = offset;
                    var topHeight = pageHeight;
                    top = topOffset + (topHeight - box.GetTop() - lineTop);
                    if (top != 0d && !rowEdges.Contains(top))
                    {
                        rowEdges.Add(top);
                    }

                    box = entry.GetOwner();
                    right = box.GetRight() - lineLeft;
                    if (right != 0d && !columnEdges.Contains(right))
                    {
                        columnEdges.Add(right);
                    }

                    box = entry.GetOwner();
                    var bottomOffset = offset;
                    var bottomHeight = pageHeight;
                    bottom = bottomOffset + (bottomHeight - box.GetBottom() - lineTop);
                    if (bottom != 0d && !rowEdges.Contains(bottom))
                    {
                        rowEdges.Add(bottom);
                        // Only a newly added bottom can raise bottomEdge; a bottom already in the
                        // list leaves it unchanged.
                        if (bottomEdge < rowEdges.Last<double>())
                        {
                            bottomEdge = rowEdges.Last<double>();
                        }
                    }

                    var bounds = new Bounds(left, top, right - left, bottom - top);
                    // Each entry is recorded once, and when two entries have identical bounds the
                    // first one visited keeps the cell.
                    if (!cells.ContainsValue(entry) && !cells.ContainsKey(bounds))
                    {
                        cells.Add(bounds, entry);
                    }
                }
            }
            {
                // Appends extraRows blank row edges below bottomEdge, spaced rowHeight apart or
                // 12.75 when rowHeight is 0. With bottomEdge 52 and two rows this gives 64.75 and
                // 77.5, and the next line starts at 77.5.
                for (var extraRow = 0; extraRow < extraRows; ++extraRow)
                {
                    bottomEdge += (rowHeight != 0d ? rowHeight : 12.75);
                    rowEdges.Add(bottomEdge);
                }

                offset = bottomEdge;
            }
        }
    }

    /// <summary>
    /// Sorts both edge lists, which FillCells relies on. The first grid column spans 0 to the first
    /// edge and each later column spans the gap to the previous edge, scaled by 50; rows are the
    /// same, scaled by 21. Edges [10, 30, 45] give widths 500, 1000 and 750.
    /// </summary>
    private void SizeGrid(int columnOffset, int rowOffset)
    {
        columnEdges.Sort();
        rowEdges.Sort();

        if (columnEdges.Count > 0)
        {
            sheet.GetColumns()[columnOffset].SetWidth((int)(columnEdges[0] * 50d));
        }
        for (var column = columnOffset + 1; column < columnEdges.Count + columnOffset; ++column)
        {
            sheet.GetColumns()[column].SetWidth((int)((columnEdges[column - columnOffset] - columnEdges[column - 1 - columnOffset]) * 50d));
        }

        if (rowEdges.Count > 0)
        {
            sheet.GetRows()[rowOffset].SetHeight((int)(rowEdges[0] * 21d));
        }
        for (var row = rowOffset + 1; row < rowEdges.Count + rowOffset; ++row)
        {
            sheet.GetRows()[row].SetHeight((int)((rowEdges[row - rowOffset] - rowEdges[row - 1 - rowOffset]) * 21d));
        }
    }
}
