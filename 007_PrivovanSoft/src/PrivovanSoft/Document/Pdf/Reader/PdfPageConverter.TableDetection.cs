/*
 * Builds tables from a page's line art. AddPolygon maps each drawn path through TransformPoint for
 * crop box and rotation, stores it as a CPolygon with a ZOrder taken from the running ssy counter,
 * and marks it orthogonal when every kept segment is nearly axis-aligned. TablesDetection keeps
 * the orthogonal, non-white polygons, groups them with stc and hands each group to DetectTable.
 * DetectTable turns a group into a grid with cell fills, borders, merged regions and cell text
 * taken from text0, text90 and text270. Groups that give no table go back into the block, and
 * JoinNestedTables moves tables that intersect an earlier table into that table's NestedTables.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using static PrivovanSoft.Document.Rtf.Onenote.OneNotePart;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Controls a PDF rendering process and analysis of its contents.
    /// </summary>
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// Performs detection of a table formed by the lines of the polygons.
        /// </summary>
        /// <param name="polygons">Orthogonal polygons that can form a table</param>
        private CTable DetectTable(CBlock polygons)
        {
            // rows collects merged horizontal lines and columns collects merged vertical lines;
            // consecutive entries later bound one grid row or column, so the order they are built
            // in matters.
            List<afy> rows = new List<afy>();
            List<afy> columns = new List<afy>();

            List<COrthoLine> horz = new List<COrthoLine>();
            List<COrthoLine> vert = new List<COrthoLine>();

            // Every ortho line goes into the list of its own orientation. A line at least
            // ortholineroundrange long also adds its two end points as lines of the other
            // orientation, so line ends can open a column or row position even where no crossing
            // line is drawn.
            foreach (CPolygon polygon in polygons.list)
            {
                foreach (COrthoLine item in polygon.ortholines)
                {
                    if (item.order == EOrder.Horizontal)
                    {
                        horz.Add(item);
                        if (item.Length >= ortholineroundrange)
                        {
                            vert.Add(new COrthoLine(item.start, EOrder.Vertical));
                            vert.Add(new COrthoLine(item.end, EOrder.Vertical));
                        }
                    }
                    else
                    {
                        vert.Add(item);
                        if (item.Length >= ortholineroundrange)
                        {
                            horz.Add(new COrthoLine(item.start, EOrder.Horizontal));
                            horz.Add(new COrthoLine(item.end, EOrder.Horizontal));
                        }
                    }
                }
            }

            // A grid needs lines in both directions; without either there is nothing to bound a
            // cell.
            if (horz.Count == 0 || vert.Count == 0)
                return null;

            // Create set of horizontal merged lines

            horz.Sort(std);
            {
                // The first line always opens a row because limit starts at float.MaxValue, so
                // line is set before stw is first called. A later line opens a new row only when
                // its maxpos is at or below limit. Example with a rounding range of 2: a line at
                // 100 opens a row and sets limit to 98, a line at 99 joins that row, and a line at
                // 97 opens the next row.
                afy line = null;
                float limit = float.MaxValue;

                // Join lines on the same position with a some range
                foreach (COrthoLine item in horz)
                {
                    if (item.maxpos <= limit)
                    {
                        limit = item.maxpos - ortholineroundrange;
                        line = new afy(item.maxpos, EOrder.Horizontal);
                        rows.Add(line);
                    }

                    // Only lines that carry a polygon are merged with stw. The limit can only fall
                    // here, to line.stu - line.stv, so a row that spans a thick or doubled line
                    // absorbs every later line down to that value.
                    if (item.polygon != null)
                    {
                        line.stw(item);
                        limit = Math.Min(limit, line.stu - line.stv);
                    }
                }
            }

            // Create set of vertical merged lines

            vert.Sort(stc);
            {
                // This is the mirror of the row pass with a rising limit. The first line always
                // opens a column because limit starts at float.MinValue. start keeps the minpos of
                // the line that opened the current column.
                afy merge = null;
                float limit = float.MinValue;
                float start = 0;

                // Join lines on the same position with a some range
                foreach (COrthoLine item in vert)
                {
                    if (item.minpos >= limit)
                    {
                        limit = item.minpos + ortholineroundrange;
                        start = item.minpos;
                        merge = new afy(item.position, EOrder.Vertical);
                        columns.Add(merge);
                    }

                    // After merging, the column's stu is reset to the middle of a span stv wide
                    // that begins at start, and the limit grows to the span's far edge. Example:
                    // start 50 and stv 3 give stu 51.5. With a range of 2 the limit becomes
                    // max(52, 53) = 53.
                    if (item.polygon != null)
                    {
                        merge.stw(item);
                        merge.stu = start + merge.stv / 2;
                        limit = Math.Max(limit, start + merge.stv);
                    }
                }
            }

            horz.Clear();
            vert.Clear();

            // N merged lines bound N - 1 bands, so 4 row lines and 3 column lines give a 3 x 2
            // grid. A grid with no band in one direction, or a single 1 x 1 cell, is rejected.
            int row_count = rows.Count - 1;
            int col_count = columns.Count - 1;

            // not tables
            if (row_count < 1 || col_count < 1 ||
                (row_count == 1 && col_count == 1))
            {
                return null;
            }

            // boxes is a scratch list that c1.stw fills for each cell and that is cleared at the
            // end of each row.
            CTable stable = new CTable(row_count, col_count);
            List<CPolygon> boxes = new List<CPolygon>();
            
            for (int row = 0; row < row_count; row++)
            {
                CTableRow table_row = stable.GetRow(row);
                afy r1 = rows[row];
                afy r2 = rows[row + 1];

                // Row height is the stu difference of the two bounding row lines, first minus
                // second. For example, 700 and 680 give 20.
                table_row.height = r1.stu - r2.stu;

                for (int col = 0; col < col_count; col++)
                {
                    CTableCell cell = table_row[col];
                    
                    afy c1 = columns[col];
                    afy c2 = columns[col + 1];

                    // Cell width is the stu difference of the bounding column lines, right minus
                    // left.
                    cell.width = c2.stu - c1.stu;
                    
                    // if cell has two boxes -> biggest by ZOrder will be selected
                    CPolygon biggest = null;

                    // collect all boxes like a big polygon limited by the cell's area
                    c1.stw(boxes, r2.stu, r1.stu - r1.stv);

                    // When several boxes cover a cell, the one with the highest ZOrder wins. Since
                    // AddPolygon numbers polygons in the order they are added, that is the last
                    // one added.
                    foreach (CPolygon box in boxes)
                    {
                        if (biggest == null || biggest.ZOrder < box.ZOrder)
                        {
                            biggest = box;
                        }
                    }

                    // Only a rectangular box supplies the fill colour, but its ZOrder is recorded
                    // as fillorder in either case.
                    if (biggest != null)
                    {
                        // fill color is visible
                        if (biggest.IsRectangle)
                        {
                            cell.fillcolor = biggest.color;
                        }

                        cell.fillorder = biggest.ZOrder;
                    }
                    else
                    {
                        // Without a box, the cell colour comes from a line found by the upper row
                        // line inside the cell's column range. Failing that, the left column line
                        // is tried inside the row range. If neither yields a line, the colour is
                        // Color.Empty.
                        COrthoLine border = r1.stw(
                            c1.stu, c2.stu,
                            r2.stu, r1.stu - r1.stv);

                        if (border == null)
                        {
                            border = c1.stw(
                                r2.stu, r1.stu - r1.stv,
                                c1.stu, c2.stu);
                        }

                        if (border != null)
                        {
                            cell.fillcolor = border.polygon.color;
                        }
                        else
                        {
                            cell.fillcolor = Color.Empty;
                        }
                    }

                    // A cell's left border reuses its left neighbour's right border, so each inner
                    // vertical border is looked up only once. In column 0 a missing border is
                    // replaced by an empty CCellBorder, so outer-edge borders are never null here.
                    if (col > 0)
                    {
                        cell.brdleft = table_row[col - 1].brdright;
                    }
                    else
                    {
                        cell.brdleft = c1.stw(r2.stu, r1.stu - r1.stv, cell.fillcolor);
                        if (cell.brdleft == null)
                        {
                            cell.brdleft = new CCellBorder();
                        }
                    }

                    // Right borders are searched by the right column line with the cell's fill
                    // colour. Only the last column gets an empty CCellBorder when nothing is
                    // found, so inner right borders may stay null.
                    cell.brdright = c2.stw(r2.stu, r1.stu - r1.stv, cell.fillcolor);
                    if (col == col_count - 1)
                    {
                        if (cell.brdright == null)
                        {
                            cell.brdright = new CCellBorder();
                        }
                    }

                    // This follows the same sharing scheme as the left and right borders: a top
                    // border is the bottom border of the cell above, and only row 0 gets a search
                    // plus an empty fallback.
                    if (row > 0)
                    {
                        cell.brdtop = stable[row - 1, col].brdbottom;
                    }
                    else
                    {
                        // The horizontal search range is narrowed by half of each bounding column
                        // line's stv at both ends.
                        cell.brdtop = r1.stw(
                            c1.stu + c1.stv / 2, c2.stu - c2.stv / 2, cell.fillcolor);

                        if (cell.brdtop == null)
                        {
                            cell.brdtop = new CCellBorder();
                        }
                    }

                    cell.brdbottom = r2.stw(
                        c1.stu + c1.stv / 2, c2.stu - c2.stv / 2, cell.fillcolor);

                    // Only the last row replaces a missing bottom border with an empty
                    // CCellBorder, which keeps the table's outer frame non-null.
                    if (row == row_count - 1)
                    {
                        if (cell.brdbottom == null)
                        {
                            cell.brdbottom = new CCellBorder();
                        }
                    }
                }

                boxes.Clear();
            }

            // equivalence of borders
            for (int r = 0; r < row_count; r++)
            {
                // When two side-by-side cells share a fill colour and the border between them has
                // that same colour on both sides, the border cannot be seen. Both sides are
                // cleared, which later lets the cells merge. Example: two white cells with a white
                // divider lose the divider, but a black divider stays.
                for (int c = 1; c < col_count; c++)
                {
                    CTableCell lt = stable[r, c - 1];
                    CTableCell rt = stable[r, c];
                    if (lt.fillcolor == rt.fillcolor &&
                        lt.brdright != null &&
                        rt.brdleft != null &&
                        lt.fillcolor == lt.brdright.color &&
                        lt.brdright.color == rt.brdleft.color)
                    {
                        lt.brdright = null;
                        rt.brdleft = null;
                    }
                }
            }
            // This is the same invisible-border test for vertically adjacent cells; clearing the
            // pair lets the merge step extend a region downward.
            for (int c = 0; c < col_count; c++)
            {
                for (int r = 1; r < row_count; r++)
                {
                    CTableCell tp = stable[r - 1, c];
                    CTableCell bt = stable[r, c];
                    if (tp.fillcolor == bt.fillcolor &&
                        tp.brdbottom != null &&
                        bt.brdtop != null &&
                        tp.fillcolor == tp.brdbottom.color &&
                        tp.brdbottom.color == bt.brdtop.color)
                    {
                        tp.brdbottom = null;
                        bt.brdtop = null;
                    }
                }
            }

            // vertical virtual borders at left and right tables edge if there are no horizontal
            for (int i = 0; i < col_count - 1; i++)
            {
                // Along the top row, where two neighbours have no vertical border between them,
                // SetBVBorder is called when their top borders disagree.
                CTableCell a = stable[0, i];
                CTableCell b = stable[0, i + 1];

                if (a.brdright == null)
                {
                    // The != tests bind tighter than ^, and ^ binds tighter than ||. The test is
                    // therefore true when exactly one top border exists, or when both exist and
                    // are not Equal.
                    if (a.brdtop != null ^ b.brdtop != null ||
                        (a.brdtop != null && !a.brdtop.Equals(b.brdtop)))
                    {
                        stable.SetBVBorder(0, i);
                    }
                }

                a = stable[row_count - 1, i];
                b = stable[row_count - 1, i + 1];

                if (a.brdright == null)
                {
                    if (a.brdbottom != null ^ b.brdbottom != null ||
                        (a.brdbottom != null && !a.brdbottom.Equals(b.brdbottom)))
                    {
                        stable.SetTVBorder(row_count - 1, i);
                    }
                }
            }

            {
                CTableCell b, c;

                // vertical virtual borders between horizontal borders and arc
                for (int r = 0; r < row_count - 1; r++)
                {
                    for (int i = 0; i < col_count - 1; i++)
                    {
                        // Cells b at (r, i) and c at (r + 1, i + 1) are diagonal corners around
                        // one junction. b.brdright and c.brdleft are the vertical halves above and
                        // below it, and b.brdbottom and c.brdtop are the horizontal halves to its
                        // left and right. This pass runs only when both vertical halves are
                        // missing. If exactly one horizontal half exists, both SetTVBorder and
                        // SetBVBorder are called. If both exist but differ, only SetBVBorder is
                        // called.
                        b = stable[r, i];
                        c = stable[r + 1, i + 1];

                        if (b.brdright == null && c.brdleft == null)
                        {
                            if (b.brdbottom != null ^ c.brdtop != null)
                            {
                                stable.SetTVBorder(r, i);
                                stable.SetBVBorder(r + 1, i);
                            }
                            else if (b.brdbottom != null && !b.brdbottom.Equals(c.brdtop))
                            {
                                stable.SetBVBorder(r + 1, i);
                            }
                        }
                    }
                }

                // horizontal virtual borders at left and right tables edge if there are no vertical
                for (int i = 0; i < row_count - 1; i++)
                {
                    // Down the first column, when two stacked cells have no border between them
                    // but their left borders differ (one missing, or not Equal), SetRVBorder is
                    // called.
                    b = stable[i, 0];
                    c = stable[i + 1, 0];

                    if (b.brdbottom == null)
                    {
                        if (b.brdleft == null ^ c.brdleft == null ||
                            (b.brdleft != null && !b.brdleft.Equals(c.brdleft)))
                        {
                            stable.SetRVBorder(i, 0);
                        }
                    }

                    // The same test runs down the last column, comparing right borders and calling
                    // SetLVBorder.
                    b = stable[i, col_count - 1];
                    c = stable[i + 1, col_count - 1];

                    if (b.brdbottom == null)
                    {
                        if (b.brdright == null ^ c.brdright == null ||
                            (b.brdright != null && !b.brdright.Equals(c.brdright)))
                        {
                            stable.SetLVBorder(i, col_count - 1);
                        }
                    }
                }

                // nested virtual borders
                for (int r = 0; r < row_count - 1; r++)
                {
                    for (int i = 0; i < col_count - 1; i++)
                    {
                        // At the same junction with both horizontal halves missing, a non-virtual
                        // vertical half on one side and a missing half on the other lead to both
                        // SetLVBorder and SetRVBorder. If the other half exists but is virtual or
                        // not Equal, only the set call for the other side is made.
                        b = stable[r, i];
                        c = stable[r + 1, i + 1];

                        if (b.brdbottom == null && c.brdtop == null)
                        {
                            if (c.brdleft != null && !c.brdleft.IsVirtual)
                            {
                                if (b.brdright == null)
                                {
                                    stable.SetLVBorder(r, i);
                                    stable.SetRVBorder(r, i + 1);
                                }
                                else if (b.brdright.IsVirtual || !b.brdright.Equals(c.brdleft))
                                {
                                    stable.SetRVBorder(r, i + 1);
                                }
                            }
                            else if (b.brdright != null && !b.brdright.IsVirtual)
                            {
                                if (c.brdleft == null)
                                {
                                    stable.SetLVBorder(r, i);
                                    stable.SetRVBorder(r, i + 1);
                                }
                                else if (c.brdleft.IsVirtual || !c.brdleft.Equals(b.brdright))
                                {
                                    stable.SetLVBorder(r, i);
                                }
                            }
                        }
                    }
                }

                // nested virtual borders
                for (int r = 0; r < row_count - 1; r++)
                {
                    for (int i = 0; i < col_count - 1; i++)
                    {
                        // When exactly one vertical half exists at the junction, a non-virtual
                        // horizontal half on one side facing a missing half on the other leads to
                        // SetRVBorder (left half present) or SetLVBorder (right half present).
                        b = stable[r, i];
                        c = stable[r + 1, i + 1];

                        if (b.brdright == null ^ c.brdleft == null)
                        {
                            if (b.brdbottom != null && !b.brdbottom.IsVirtual && c.brdtop == null)
                            {
                                stable.SetRVBorder(r, i + 1);
                            }
                            else if (c.brdtop != null && !c.brdtop.IsVirtual && b.brdbottom == null)
                            {
                                stable.SetLVBorder(r, i);
                            }
                        }
                    }
                }
            }

            // Merge cells
            for (int row = 0; row < row_count; row++)
            {
                // Each row is walked left to right, and col jumps over whole regions. A cell
                // without a top border continues the region of the cell above. This reads row - 1,
                // so it relies on the region above starting at the same col and on a null top
                // border never occurring in row 0.
                int col = 0;
                while (col < col_count)
                {
                    if (stable[row, col].brdtop == null)
                    {
                        CMergedRegion m = stable[row - 1, col].region;
                        // Each of the region's m.mc columns in this row joins it, its Bottom moves
                        // down to the next row line, and mr counts the extra row.
                        for (int i = col; i < col + m.mc; i++)
                        {
                            stable[row, i].region = m;
                        }
                        m.Bottom = rows[row + 1].stu;
                        m.mr += 1;

                        // To many horizontal merges causes some ugly borders issue so
                        // set null border 

                        // if not equal to top
                        if (m.brdleft != null && !m.brdleft.Equals(stable[row, col].brdleft))
                        {
                            m.brdleft = null;
                        }

                        // if not equal to top
                        if (m.brdright != null && !m.brdright.Equals(stable[row, col + m.mc - 1].brdright))
                        {
                            m.brdright = null;
                        }

                        // A bottom border is taken from this row only when the first cell has one.
                        // It is kept only if every cell across the region's width has an Equal
                        // bottom border.
                        if (stable[row, col].brdbottom != null)
                        {
                            m.Bottom = rows[row + 1].stu;

                            m.brdbottom = stable[row, col].brdbottom;

                            // Check for bottom line for all these subcells 
                            if (m.brdbottom != null)
                            {
                                for (int i = col; i < col + m.mc; i++)
                                {
                                    if (!m.brdbottom.Equals(stable[row, i].brdbottom))
                                    {
                                        m.brdbottom = null;
                                        break;
                                    }
                                }
                            }
                        }

                        col += m.mc;
                    }
                    else
                    {
                        // A new region starts at this cell, registered in MergedRegions, with
                        // fill, fill order and borders copied from the cell and its edges taken
                        // from the bounding line positions.
                        CMergedRegion m = new CMergedRegion();
                        m.text = new CTextBlock();

                        stable.MergedRegions.AddItem(m);
                        m.sr = row;
                        m.sc = col;
                        stable[row, col].region = m;

                        m.fillcolor = stable[row, col].fillcolor;
                        m.ZOrder = stable[row, col].fillorder;

                        m.brdleft = stable[row, col].brdleft;
                        m.brdtop = stable[row, col].brdtop;
                        m.brdbottom = stable[row, col].brdbottom;

                        m.Left = columns[col].stu;
                        m.Top = rows[row].stu;
                        m.Bottom = rows[row + 1].stu;

                        // The post-increment tests the current cell's right border and then
                        // advances col, so each cell without a right border pulls the next cell
                        // into the region. The loop stays in range only while the last column
                        // keeps a non-null right border. Example: right borders null, null, set in
                        // columns 0 to 2 make one region over columns 0 to 2. col ends at 3, and
                        // Right is taken from columns[3].
                        while (stable[row, col++].brdright == null)
                        {
                            // To many horizontal merges causes some ugly borders issue so
                            // set null border 
                            stable[row, col].region = m;
                            // Top and bottom borders survive across a horizontal merge only when
                            // every joined cell has an Equal one; otherwise they are dropped to
                            // null.
                            if (m.brdtop != null && !m.brdtop.Equals(stable[row, col].brdtop))
                            {
                                m.brdtop = null;
                            }

                            if (m.brdbottom != null && !m.brdbottom.Equals(stable[row, col].brdbottom))
                            {
                                m.brdbottom = null;
                            }

                            m.mc++;
                        }
                        m.brdright = stable[row, col - 1].brdright;
                        m.Right = columns[col].stu;
                    }
                }
            }

            // The table's outer edges come from the first and last merged lines. Only
            // stable.Bottom subtracts the last row line's stv; MergedRegions.Bottom uses stu
            // unchanged.
            stable.MergedRegions.Left = stable.Left = columns[0].stu;
            stable.MergedRegions.Right = stable.Right = columns[columns.Count - 1].stu;
            stable.MergedRegions.Top = stable.Top = rows[0].stu;

            afy last = rows[rows.Count - 1];
            stable.Bottom = last.stu - last.stv;
            stable.MergedRegions.Bottom = last.stu;

            rows.Clear();
            columns.Clear();

            // Remove duplicated columns and rows
            stable.RemoveDubRC();

            // not tables
            if (stable.RowCount < 1 || stable.ColCount < 1 ||
                (stable.RowCount == 1 && stable.ColCount == 1))
            {
                // The same size rule is checked again because the row and column counts are reread
                // after RemoveDubRC.
                return null;
            }

            CTextBlock text = new CTextBlock();
            CTextBlock text90deg = new CTextBlock();
            CTextBlock text270deg = new CTextBlock();

            // All upright text inside the table bounds is gathered; a grid with no such text is
            // not kept as a table.
            text0.FindItems(text.list, stable.Bounds, true);
            if (text.IsEmpty)
            {
                return null;
            }

            // stext is a working copy. Each region claims matching items through FindItems2, and
            // those items are removed from the copy. Any item left over lies in the table but in
            // no region, and the table is rejected.
            CBlock stext = new CBlock();
            stext.AddItems(text);

            foreach (CMergedRegion m in stable.MergedRegions.list)
            {
                if (stext.FindItems2(m.text.list, m.Bounds, true,
                    true, 0.1f, 0.5f)>0)
                {
                    m.text.Bounds = m.Bounds;
                    stext.RemoveItems(m.text.list);
                }    
            }
            // Text is not placed properly
            if (stext.ItemsCount > 0)
            {
                return null;
            }

            // SKRect takes left, top, right, bottom. The table rectangle is re-expressed for
            // text90 by swapping axes and mirroring x against the page width. Example: Left 100,
            // Right 300, Top 50, Bottom 200 on a 600-wide page give (200, 500, 50, 300).
            SKRect bounds = new SKRect(
                stable.Bottom, pageSize.Width - stable.Left,
                stable.Top, pageSize.Width - stable.Right);

            CTextBlock to90 = new CTextBlock();

            // Rotated text is only searched for regions still empty after the upright pass.
            // Matches mark the region's flow as BottomToTop and are collected in text90deg.
            if (text90.FindItems(to90.list, bounds, true) > 0)
            {
                foreach (CMergedRegion m in stable.MergedRegions.list)
                {
                    if (m.text.IsEmpty)
                    {
                        bounds = new SKRect(
                            m.Bottom, pageSize.Width - m.Left,
                            m.Top, pageSize.Width - m.Right);

                        if (to90.FindItems(m.text.list, bounds, false) > 0)
                        {
                            m.textflow = TextDirection.BottomToTop;
                            m.text.Bounds = bounds;
                            text90deg.AddItems(m.text);
                        }
                    }
                }
            }

            // This is the frame for text270: axes swapped and y mirrored against the page height,
            // mirroring the text90 mapping.
            bounds = new SKRect(
                pageSize.Height - stable.Top, stable.Right,
                pageSize.Height - stable.Bottom, stable.Left);

            CTextBlock to270 = new CTextBlock();

            if (text270.FindItems(to270.list, bounds, true) > 0)
            {
                foreach (CMergedRegion m in stable.MergedRegions.list)
                {
                    if (m.text.IsEmpty)
                    {
                        bounds = new SKRect(
                            pageSize.Height - m.Top, m.Right,
                            pageSize.Height - m.Bottom, m.Left);

                        if (to270.FindItems(m.text.list, bounds, false) > 0)
                        {
                            m.textflow = TextDirection.TopToBottom;
                            m.text.Bounds = bounds;
                            text270deg.AddItems(m.text);
                        }
                    }
                }
            }

            // The table's ZOrder is the highest of the polygon group's ZOrder and the three text
            // blocks' ZOrders.
            text.ComputeZOrder();
            text90deg.ComputeZOrder();
            text270deg.ComputeZOrder();
            stable.ZOrder = Math.Max(polygons.ZOrder, Math.Max(text.ZOrder, Math.Max(text90deg.ZOrder, text270deg.ZOrder)));

            // Text taken into the table is removed from the page text lists, so it is not emitted
            // a second time.
            text0.RemoveItems(text.list);
            text90.RemoveItems(text90deg.list);
            text270.RemoveItems(text270deg.list);

            foreach (CMergedRegion m in stable.MergedRegions.list)
            {
                // Only regions that received text are passed to FillCellText.
                if (!m.text.IsEmpty)
                {
                    FillCellText(m);
                }
            }
            return stable;
        }


        /// <summary>
        /// Leaves only orthogonal lines.
        /// </summary>
        protected CBlock SelectOrthogonalPolygons(CBlock polygons)
        {
            CBlock result = new CBlock();

            foreach (CPolygon polygon in polygons.list)
            {
                // Thin (line width at most 2.5) orthogonal polygons that are stroked or
                // rectangular are accepted at once as border material. Any other polygon falls
                // through to the segment-by-segment angle test.
                if (polygon.orthogonal && polygon.linewidth <= 2.5f)
                {
                    if (polygon.stroke || polygon.IsRectangle)
                    {
                        // table border
                        result.AddItem(polygon);
                        continue;
                    }
                }

                bool ortho = false;
                float orthosize = 5;   // Glitch removal pixels range

                double[] angles = new double[] { 0, 90, 180 };

                // Segments shorter than 5 in both x and y are skipped. Every other segment's
                // absolute angle, rounded to whole degrees, must be 0, 90 or 180, and the first
                // other angle rejects the polygon. Example: (10, 0) gives 0, (0, -8) gives 90, and
                // (7, 7) gives 45, which rejects. If every segment is skipped, ortho stays false
                // and the polygon is dropped.
                for (int i = 0; i < polygon.LinesCount - 1; i++)
                {
                    float w = polygon.points[i + 1].X - polygon.points[i].X;
                    float h = polygon.points[i + 1].Y - polygon.points[i].Y;

                    // glitch removal
                    if (Math.Abs(w) < orthosize && Math.Abs(h) < orthosize)
                        continue;

                    double angle = Math.Round(Math.Abs(Math.Atan2(h, w) * 180.0 / Math.PI));

                    if (angles.Contains(angle))
                        ortho = true;
                    else
                    {
                        ortho = false;
                        break;
                    }
                }

                // Polygons accepted by the angle test get their ortho lines built here, since
                // DetectTable reads ortholines.
                if (ortho)
                {
                    polygon.CreateOrthoLines();
                    result.AddItem(polygon);
                }
            }

            return result;
        }

        /// <summary>
        /// Find from list of items a table and remove its direct item from list.
        /// </summary>
        /// <param name="block">List of items, will be changed</param>
        /// <returns>Not nested tables combined by polygons with their nested table</returns>
        protected CBlock TablesDetection(CBlock block)
        {
            CBlock polygons = SelectOrthogonalPolygons(block);

            // Walking backwards lets RemoveItem(i) drop pure-white polygons, with alpha not
            // checked, without shifting the indices still to be visited. Removed white polygons
            // stay in block because only the remaining candidates are taken out below.
            for (int i = polygons.ItemsCount - 1; i >= 0; i--)
            {
                if (polygons[i] != null && (polygons[i] as CPolygon) != null)
                {
                    CPolygon p = polygons[i] as CPolygon;
                    if (p.color.R == 255 &&
                        p.color.G == 255 &&
                        p.color.B == 255)
                    {
                        polygons.RemoveItem(i);
                    }
                }
            }

            // Candidates leave block here. A group that fails DetectTable is added back, so no
            // polygon is lost.
            block.RemoveItems(polygons.list);

            CBlock borders = stc(polygons, ortholineroundrange);

            borders.SortByArea();

            CBlock tables = new CBlock();

            foreach (CBlock polys in borders.list)
            {
                CTable t = DetectTable(polys);

                if (t != null)
                {
                    // Each table is inserted at the front, so tables end up in the reverse of the
                    // SortByArea order.
                    tables.InsertItem(t, 0);
                }
                else
                {
                    block.AddItems(polys);
                }
            }

            return tables;
        }

        /// <summary>
        /// Join nested tables. This process changes a first item of tables.
        /// </summary>
        /// <param name="items">List of non-nested tables</param>
        protected void JoinNestedTables(CBlock items)
        {
            // Each later item intersecting table i's bounds (zero tolerance) moves into its
            // NestedTables, and j is not advanced after a removal because the next item shifts
            // into slot j. Every item is cast to CTable, so the list must hold only tables.
            for (int i = 0; i < items.ItemsCount; i++)
            {
                int j = i + 1;
                CTable table = items[i] as CTable;
                while (j < items.ItemsCount)
                {
                    if (table.IntersectWith(items[j].Bounds, 0))
                    {
                        table.NestedTables.InsertItem(items[j], 0);
                        items.RemoveItem(j);
                    }
                    else
                    {
                        j++;
                    }
                }

                // If some nested tables are found, table bounds may be changed
                if (table.NestedTables.ItemsCount > 0)
                {
                    table.ComputeBounds();
                }
            }
        }

        /// <summary>
        /// Adds a polygon built from the path points to the page polygons.
        /// </summary>
        private void AddPolygon(SKPoint[] points, bool isStrokingOperation, GraphicsState gs)
        {
            // Paths with fewer than two points, or a fully transparent colour from the relevant
            // stroking or non-stroking state, produce no polygon.
            if (points.Length < 2)
                return;

            Color color = isStrokingOperation ? gs.GetStrokingColor() : gs.GetNonStrokingColor();
            
            if (color.A == 0)
                return;

            // Lines smoothing(preventing visual glitches).
            var ls = new SKPoint[points.Length];
            bool ortho = true;
            int i = 0, k = 0;
            // Each input point is transformed in place in the caller's array. k is the write
            // position in ls and falls behind i when points are dropped.
            while (i < points.Length)
            {
                points[i] = TransformPoint(points[i].X, points[i].Y);

                // remove spikes
                if (i > 1)
                {
                    // When the current point and the two input points before it share an x (or a
                    // y) and run monotonically, the middle one is redundant. k-- makes the current
                    // point overwrite it. Example: (0,0), (0,5), (0,10) keeps (0,0) and (0,10).
                    if (points[i].X == points[i - 1].X && points[i].X == points[i - 2].X &&
                        ((points[i].Y >= points[i - 1].Y && points[i - 1].Y >= points[i - 2].Y) ||
                        (points[i].Y <= points[i - 1].Y && points[i - 1].Y <= points[i - 2].Y)) ||
                        points[i].Y == points[i - 1].Y && points[i].Y == points[i - 2].Y &&
                        ((points[i].X >= points[i - 1].X && points[i - 1].X >= points[i - 2].X) ||
                        (points[i].X <= points[i - 1].X && points[i - 1].X <= points[i - 2].X)))
                    {
                        k--;
                    }
                }

                ls[k] = points[i];

                // The path stays orthogonal only while each kept point differs from the previous
                // kept point by at most ortholinesmoothing in x or in y.
                ortho &= (k == 0 ||
                    Math.Abs(ls[k].X - ls[k - 1].X) <= ortholinesmoothing ||
                    Math.Abs(ls[k].Y - ls[k - 1].Y) <= ortholinesmoothing);

                i++;
                k++;
            }

            // ls is shrunk to the kept points only when some were dropped.
            if (k != i)
                Array.Resize(ref ls, k);

            float w = gs.GetScaledLineWidth();

            /* Detect special situation when thin rectangle is being defined by line points.
             * We have to guess if a rectangle was filled by some color or just stroked with round
             * joint and cap. Here py is detected a rectangle closed by a double path and fill
             * it with stroking color if it has been stroked with round line joint and cap. */
            int cap = gs.lineCap;
            // A closed, orthogonal five-point path is a rectangle, with ls[0] and ls[2] as
            // opposite corners. When one side is at most 2.5, it is replaced by a two-point centre
            // line. The line's width is that side, plus the stroke width when stroked, and it is
            // always marked as stroked with cap 0.
            if (ls.Length == 5 & ortho && ls[0] == ls[4])
            {
                float dx = Math.Abs(ls[0].X - ls[2].X);
                float dy = Math.Abs(ls[0].Y - ls[2].Y);
                float wo = w;

                // Vertical line or horizontal line
                if (dx <= 2.5f || dy <= 2.5f)
                {
                    // Vertical line
                    if (dx <= dy)
                    {
                        SKPoint[] line = new SKPoint[2];

                        // Example: x from 10 to 12, y from 0 to 100, stroked with width 1. Then dx
                        // is 2, w becomes 3, the line runs at x 11, and its ends extend by half
                        // the original width to -0.5 and 100.5.
                        w = isStrokingOperation ? dx + w : dx;
                        float offset = Math.Min(ls[0].X, ls[2].X) + dx / 2;

                        // Add a half of a linewidth
                        float half = isStrokingOperation ? (wo / 2) : 0;
                        float ps = Math.Min(ls[0].Y, ls[2].Y) - half;
                        float pe = Math.Max(ls[0].Y, ls[2].Y) + half;
                        line[0] = new SKPoint(offset, ps);
                        line[1] = new SKPoint(offset, pe);

                        ls = line;
                        cap = 0;
                        isStrokingOperation = true;
                    }
                    // Horizontal line
                    else
                    {
                        SKPoint[] line = new SKPoint[2];

                        w = isStrokingOperation ? dy + w : dy;
                        float offset = Math.Min(ls[0].Y, ls[2].Y) + dy / 2;

                        // Add a half of a linewidth
                        float half = isStrokingOperation ? (wo / 2) : 0;
                        float ps = Math.Min(ls[0].X, ls[2].X) - half;
                        float pe = Math.Max(ls[0].X, ls[2].X) + half;
                        line[0] = new SKPoint(ps, offset);
                        line[1] = new SKPoint(pe, offset);

                        ls = line;
                        cap = 0;
                        isStrokingOperation = true;
                    }
                }
            }

            CPolygon p = new CPolygon();

            p.points = ls;
            p.ComputeBounds();
            p.stroke = isStrokingOperation;
            p.color = color;
            p.linewidth = w;
            p.linejoin = gs.lineJoin;
            p.linecap = cap;
            p.miterlimit = gs.miterLimit;
            // Dashing counts only for a non-empty dash array, which is cloned so that later
            // changes to the graphics state do not reach the polygon.
            p.linedashing = gs.dashArray != null && gs.dashArray.Length != 0;

            if (p.linedashing)
            {
                p.dashphase = gs.dashPhase;
                p.dasharray = (float[])gs.dashArray.Clone();
            }

            p.orthogonal = ortho;

            if (ortho)
            {
                p.CreateOrthoLines();
            }

            // ZOrder grows by one per added polygon, so a higher value means added later.
            // DetectTable relies on this to pick the topmost box.
            p.ZOrder = ssy++;

            polygons.list.Add((p));
        }

        /// <summary>
        /// Each coordinate is scaled by 10000 and truncated toward zero to a long, so four decimal
        /// places survive. For example, 1.23456 becomes 12345.
        /// </summary>
        private List<IntPoint> ToIntPoints(SKPoint[] arguments)
        {
            List<IntPoint> pts = new List<IntPoint>(arguments.Length);

            for (int i = 0; i < arguments.Length; i++)
            {
                pts.Add(new IntPoint((long)(arguments[i].X * 10000), (long)(arguments[i].Y * 10000)));
            }

            return pts;
        }

        /// <summary>
        /// This is the inverse of ToIntPoints, dividing by 10000: 12345 becomes 1.2345, so the
        /// truncation done there is not restored.
        /// </summary>
        private SKPoint[] ToPoints(List<IntPoint> pts)
        {
            SKPoint[] pp = new SKPoint[pts.Count];
            for (int i = 0; i < pts.Count; i++)
            {
                pp[i].X = pts[i].X / 10000f;
                pp[i].Y = pts[i].Y / 10000f;
            }
            return pp;
        }

        /// <summary>
        /// Resolves page scaling
        /// </summary>
        /// <param name="x">X coordinate of a point on the page</param>
        /// <param name="y">Y coordinate of a point on the page</param>
        /// <returns>Point that was computed</returns>
        private SKPoint TransformPoint(float x, float y)
        {
            // crop box offset
            float bx = x - cropBox.Left;
            float by = y - cropBox.Top;

            // Points are first shifted by the crop box origin and then turned by pageRotation. Any
            // value other than 90, 180 or 270 is left unrotated. Example for 90 with a crop box at
            // the origin and width 600: (100, 50) maps to (50, 500).
            switch (pageRotation)
            {
                case 90:
                    return new SKPoint(y - cropBox.Top, cropBox.Width - (x - cropBox.Left));
                case 180:
                    return new SKPoint(cropBox.Width - x + cropBox.Left, cropBox.Height - y + cropBox.Top);
                case 270:
                    return new SKPoint(cropBox.Height - y + cropBox.Top, x - cropBox.Left);
                default:
                    return new SKPoint(bx, by);
            }
        }
    }
}
