using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using SD = System.Drawing;
using SW = System.Windows;
using SM = System.Windows.Media;

namespace PrivovanSoft.Document.Pdf.Reader
{
    #region PdfPageConverter Class

    internal partial class PdfPageConverter : IRenderListener
    {
        #region Local Types

        /// <summary>
        /// Kind of a layout block. FillPageText expects a Partition's items to be Column text
        /// blocks placed side by side.
        /// </summary>
        protected enum EBlockType
        {
            Unknown,
            WordArt,
            Page,
            Partition,
            Column,
            Paragraph,
            Line,
            WhiteSpace
        }

        // Defines order of text or block regions.
        protected enum EOrder
        {
            None,
            Horizontal, // from top to bottom (from left to right for columns)
            Vertical // from left to right (from top to bottom for columns)
        }

        // Helper class for conversion to FlowDocument elements.
        // Buffers Inlines inside and creates new ones when needed.
        // Counts and allows to apply autospacing (space between runs).
        private class InlineBuilder
        {
            DocumentCore _document;
            InlineCollection _ic;  // append inlines
            StringBuilder _sb;  // text accumulator to build one run at time
            CharacterFormatData _cf;  // buffered character formatting

            bool _autoSpacing;  // whether to accumulate autospacing-space in order to apply average value later
            int _autoSpacingCount;  // number of accumulatable chars (not counting the first in each run)
            int _autoSpacingStart;  // ic index of the first char position where autospacing is active
            double _autoSpacingTotal;  // total space between chars in twips

            // Adds char to the text buffer.
            public void AddChar(char c, CharacterFormatData cf, double spacing)
            {
                // Only newline, tab and space produce output here. Any other control character is
                // dropped and, unlike visible chars, adds nothing to the autospacing total.
                if (c <= ' ')
                {
                    switch (c)
                    {
                        case '\n':
                            AddSpecialCharacter(SpecialCharacterType.LineBreak, cf);
                            return;
                        case '\t':
                            AddSpecialCharacter(SpecialCharacterType.Tab, cf);
                            return;
                        case ' ':
                            AddWhitespace(1, cf);
                            return;
                    }
                    return;
                }
                // Every visible char adds its spacing to the total. The start index is the IC
                // position the buffered run will take on Flush, so that run and all later runs
                // share the averaged spacing.
                if (_autoSpacing)
                {
                    if (_autoSpacingStart == -1) _autoSpacingStart = _ic.Count;
                    _autoSpacingCount++;
                    _autoSpacingTotal += spacing;
                }

                // A run carries one format, so a format change closes the buffered run. The format
                // is cloned so later changes to the caller's object do not reach the buffer.
                if (_cf == null || !_cf.Equals(cf))  // char and auto spacing are controlled separately
                {
                    Flush();  // flush buffer (spacing is calculated and controlled separately)
                    _cf = cf.Clone();
                }
                _sb.Append(c);
            }

            // Adds non-character element to the Inline collection.
            public void AddSpecialCharacter(SpecialCharacterType sc, CharacterFormatData cf)
            {
                // Flush comes before ApplyAutoSpacing so the last text run still gets the averaged
                // spacing. The special character is added afterwards and stays outside that range.
                Flush();
                if (_autoSpacing) ApplyAutoSpacing();
                SpecialCharacter specialCharacter = new SpecialCharacter(_document, sc);
                specialCharacter.CharacterFormat.SetDirectData(cf.Clone());
                _ic.Add(specialCharacter);
            }

            // Adds whitespace to the Inline collection.
            // Does not apply autospacing to the space sequences in order not to distort the text
            // (median in average estimation will be mostly affected by the space pieces).
            public void AddWhitespace(int spacenum, CharacterFormatData cf)
            {
                // Spaces are flushed and averaged first, then added as their own run, so the
                // averaged spacing never lands on them.
                if (_autoSpacing)
                {
                    Flush();
                    ApplyAutoSpacing();
                    Run run = new Run(_document, new string(' ', spacenum));
                    run.CharacterFormat.SetDirectData(cf.Clone());
                    _ic.Add(run);
                    return;
                }
                // Without autospacing, spaces join the buffered text when the format matches,
                // giving one run such as "a b".
                if (_cf == null || !_cf.Equals(cf))  // char and auto spacing are controlled separately
                {
                    Flush();  // flush buffer (spacing is calculated and controlled separately)
                    _cf = cf.Clone();
                }
                _sb.Append(new string(' ', spacenum));
            }

            // Adds inline to the collection. Flushes text accumulators.
            public void AddInline(Inline inline)
            {
                Flush();
                if (_autoSpacing) ApplyAutoSpacing();
                _ic.Add(inline);
            }

            // Applies accumulated auto spacing to the chars in the IC.
            public void ApplyAutoSpacing()
            {
                // A zero total means there is nothing to spread. A nonzero total implies at least
                // one visible char was counted, so the division never sees a zero count. Example:
                // 30 twips over 10 chars adds 3 twips to each run's Spacing.
                if (_autoSpacingTotal != 0)
                {
                    double delta = _autoSpacingTotal / _autoSpacingCount;
                    // prerr is shared by every Round call in the loop, so each rounding sees what
                    // the previous one left.
                    double prerr = 0;
                    for (int i = _autoSpacingStart; i < _ic.Count; i++)
                    {
                        // Every item from the start index on is a Run made by Flush. Special
                        // characters, whitespace runs and other inlines are only added after the
                        // range has been applied and reset.
                        Run run = _ic[i] as Run;
                        run.CharacterFormat.Spacing = NumericUtils.Round(20.0, run.CharacterFormat.Spacing + delta, ref prerr);
                    }
                    _autoSpacingTotal = 0;
                }
                // Count and start are reset even when the total was zero, so the next visible char
                // opens a new range.
                _autoSpacingCount = 0;
                _autoSpacingStart = -1;
            }

            // Cleans text accumulators, creates runs and fills the destination IC.
            public void Flush()
            {
                // An empty buffer creates no run. The format is dropped either way so the next
                // char sets it again.
                if (_sb.Length > 0)
                {
                    Run run = new Run(_document, _sb.ToString());
                    // The buffered format is handed over without another clone. It was cloned when
                    // buffered and is released just below.
                    run.CharacterFormat.SetDirectData(_cf);
                    _ic.Add(run);
                    _sb.Clear();
                }
                _cf = null;
            }

            public InlineBuilder(DocumentCore document, InlineCollection ic, bool autoSpacing)
            {
                _document = document;
                _ic = ic;
                _sb = new StringBuilder();
                _cf = null;
                _autoSpacing = autoSpacing;
                _autoSpacingTotal = 0;
                _autoSpacingCount = 0;
                _autoSpacingStart = -1;
            }
        }

        #endregion

        #region Tables

        protected partial class CTable : CFrame
        {
            // Makes double borders at the specified position.
            public void SetBVBorder(int r, int c)
            {
                // One border object is shared by the right edge of cell (r, c) and the left edge
                // of (r, c + 1), row after row downward. The walk stops at a cell that already has
                // a right border, or after a row where both cells have bottom borders. There is no
                // row bound, so one of those must be met before r passes the last row.
                CCellBorder b = new CCellBorder();
                for (; ; r++)
                {
                    CTableCell a = this[r, c];
                    CTableCell d = this[r, c + 1];
                    if (a.brdright != null) break;
                    a.brdright = d.brdleft = b;
                    if (a.brdbottom != null && d.brdbottom != null)
                        break;
                }
            }

            // Removes whole row from the table. If keepheight is true, then removed row's height will be
            // added to the preceding row, otherwise to all rows below it.
            public void RemoveRow(int row, bool keepheight)
            {
                // With keepheight the height moves to the row above. For row 0 it is simply
                // dropped.
                if (keepheight)
                {
                    if (row > 0)
                        GetRow(row - 1).height += GetRow(row).height;
                }
                else
                {
                    // Y grows upward here (Top is the larger value, as in ComputeBounds). Regions
                    // below the row move up by its height; a region spanning it only has its
                    // Bottom raised, so it shrinks by that height.
                    float height = GetRow(row).height;
                    foreach (CMergedRegion m in mergedregions.list)
                    {
                        if (m.sr > row) m.Top += height;
                        if (m.sr + m.mr - 1 >= row) m.Bottom += height;
                    }
                }

                rows.RemoveAt(row);

                // A region covering the row loses one row and is dropped at zero; regions below
                // move up one index. i steps back after a removal because the next region has
                // shifted into slot i.
                for (int i = 0; i < mergedregions.ItemsCount; i++)
                {
                    CMergedRegion m = mergedregions[i] as CMergedRegion;
                    if (m.sr <= row && m.sr + m.mr - 1 >= row)
                    {
                        m.mr--;
                        if (m.mr <= 0)
                        {
                            mergedregions.RemoveItem(i);
                            i--;
                        }
                    }
                    else if (m.sr > row) m.sr--;
                }
            }

            // Removes whole column from the table. If keepwidth is true, then merged regions
            // which are placed to the right from the column will keep their positions, otherwise
            // they will be shifted left. Border of the "keepwidth" column will be completely removed.
            public void RemoveColumn(int col, bool keepwidth)
            {
                // With keepwidth the column width, taken from row 0, is added to the left
                // neighbour in every row. Column 0's width is dropped.
                if (keepwidth)
                {
                    if (col > 0)
                    {
                        float width = this[0, col].width;
                        for (int r = 0; r < RowCount; r++)
                            this[r, col - 1].width += width;
                    }
                }
                else
                {
                    // Regions right of the column shift left by its width; a region covering it
                    // loses that width from its right edge.
                    float width = this[0, col].width;
                    foreach (CMergedRegion m in mergedregions.list)
                    {
                        if (m.sc > col) m.Left -= width;
                        if (m.sc + m.mc - 1 >= col) m.Right -= width;
                    }
                }
                foreach (CTableRow r in rows) r.RemoveCol(col);
                // Same index update as in RemoveRow, applied to columns.
                for (int i = 0; i < mergedregions.ItemsCount; i++)
                {
                    CMergedRegion m = mergedregions[i] as CMergedRegion;
                    if (m.sc <= col && m.sc + m.mc - 1 >= col)
                    {
                        m.mc--;
                        if (m.mc <= 0)
                        {
                            mergedregions.RemoveItem(i);
                            i--;
                        }
                    }
                    else if (m.sc > col) m.sc--;
                }
            }

            // Removes redundant columns and rows from the table.
            // They consist only of vertical/horizontal cell border pieces and do not have useful merged regions inside.
            public void RemoveDubRC()
            {
                // Column 0 and row 0 are always kept. A column where no region starts is removed,
                // with its width given to the left neighbour. c is not advanced then, since the
                // next column has moved into c. Rows are handled the same way after columns.
                for (int c = 1; c < ColCount; )
                {
                    bool hasmregion = true;
                    for (int r = 0; r < RowCount && hasmregion; r++)
                        hasmregion = !IsStartCell(r, c);
                    if (hasmregion)
                        RemoveColumn(c, true);
                    else c++;
                }
                for (int r = 1; r < RowCount; )
                {
                    bool hasmregion = true;
                    for (int c = 0; c < ColCount && hasmregion; c++)
                        hasmregion = !IsStartCell(r, c);
                    if (hasmregion)
                        RemoveRow(r, true);
                    else r++;
                }
            }

            // Removes whitespaced rows and columns from the table.
            public void RemoveWhitespacedRC()
            {
                // A column or row is removed when every cell in it is empty or does not start a
                // region. Unlike RemoveDubRC, index 0 may go, and removal shifts region
                // coordinates. Rows are checked after columns, on the already reduced grid.
                for (int c = 0; c < ColCount; )
                {
                    bool whitespace = true;
                    for (int r = 0; r < RowCount && whitespace; r++)
                        whitespace = this[r, c].region.IsEmpty || !IsStartCell(r, c);
                    if (whitespace)
                        RemoveColumn(c, false);
                    else c++;
                }
                for (int r = 0; r < RowCount; )
                {
                    bool whitespace = true;
                    for (int c = 0; c < ColCount && whitespace; c++)
                        whitespace = this[r, c].region.IsEmpty || !IsStartCell(r, c);
                    if (whitespace)
                        RemoveRow(r, false);
                    else r++;
                }
            }

            public override void ComputeBounds()
            {
                // Bounds start from inverted extremes. Right and Top start at 0, so only
                // non-negative coordinates are expected. With no regions and no nested tables the
                // bounds keep these start values.
                Left = float.MaxValue;
                Bottom = float.MaxValue;
                Right = 0f;
                Top = 0f;
                // We have to process regions only since border pieces can exceed table boundaries.
                foreach (CMergedRegion region in mergedregions.list)
                {
                    Left = Math.Min(Left, region.Left);
                    Bottom = Math.Min(Bottom, region.Bottom);
                    Right = Math.Max(Right, region.Right);
                    Top = Math.Max(Top, region.Top);
                }
                foreach (CTable nt in nestedtables.list)
                {
                    // Nested tables are recomputed first so their current bounds are used.
                    nt.ComputeBounds();
                    Left = Math.Min(Left, nt.Left);
                    Bottom = Math.Min(Bottom, nt.Bottom);
                    Right = Math.Max(Right, nt.Right);
                    Top = Math.Max(Top, nt.Top);
                }
                // The merged-region block gets the same bounds as the table.
                mergedregions.Left = Left;
                mergedregions.Bottom = Bottom;
                mergedregions.Right = Right;
                mergedregions.Top = Top;
            }

            public CBlock MergedRegions { get { return mergedregions; } }
            public CBlock NestedTables { get { return nestedtables; } }

            /// <summary>
            /// Creates row rows of col cells each. Merged regions and nested tables start empty.
            /// </summary>
            public CTable(int row, int col) : base()
            {
                mergedregions = new CBlock();
                nestedtables = new CBlock();
                rows = new List<CTableRow>();
                for (int r = 0; r < row; r++)
                    rows.Add(new CTableRow(col));
            }
        }

        #endregion
    }

    #endregion
}
