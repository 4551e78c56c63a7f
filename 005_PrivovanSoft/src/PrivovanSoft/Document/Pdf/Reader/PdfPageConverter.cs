/*
 * Finds tables in a page's vector drawing and text. AddPathPolygon maps each path's points through
 * the page rotation and crop box, drops collinear middle points, and turns very thin rectangles
 * into stroked lines before adding them to polygons. TablesDetection keeps the orthogonal polygons
 * that are not pure white, groups them with puw and passes each group to BuildTable. BuildTable
 * builds a grid of cells with fills and borders, joins cells into merged regions and takes
 * matching text out of text0, text90 and text270, returning null when the grid or the text does
 * not fit. JoinNestedTables folds intersecting later tables into earlier ones, and AddClipperPaths
 * feeds subpaths to pur as integer points scaled by 10000.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// Returns null when the group has no horizontal or no vertical segments, or forms only one
        /// cell or less (checked before and after RemoveDubRC). It also returns null when no text
        /// from text0 lies inside the table, or when some of that text falls outside every merged
        /// region. Text is removed from text0, text90 and text270 only after all these checks pass.
        /// </summary>
        private CTable BuildTable(CBlock block)
        {
            CTable table;
            int col, row;
            CTableCell cell;
            CMergedRegion newRegion, upperRegion;
            int rowCount, colCount;
            yp upperLine;
            List<yp> hLines;
            int crossRow, crossCol;
            List<yp> vLines;
            int cellCol;
            yp leftLine;
            int cellRow, edgeCol;
            CTableCell leftEdgeCell;
            int edgeRow;
            CTableCell upperEdgeCell;
            yp rightLine;
            int cornerRow, cornerCol;

            List<COrthoLine> hOrtho = new List<COrthoLine>();
            List<COrthoLine> vOrtho = new List<COrthoLine>();
            yp lowerLine;
            CPolygon topFill;
            CTableCell crossUpper, crossLower;
            int diagRow, diagCol;
            CTextBlock tableText;
            yp vLine;
            CTableCell leftCell, upperCell;
            yp hLine;
            int mergeRow, mergeCol, splitCol, splitRow;
            CTableCell rightEdgeCell, lowerEdgeCell;
            float edge;
            CTextBlock tableText90, tableText270;
            CTableCell rightCell, lowerCell, cornerCell, cornerNext, diagUpper, diagLower;

            // Each segment goes into the list for its own direction. A segment at least
            // ortholineroundrange long also adds two entries of the other direction, built from
            // its start and end, so its endpoints also take part in forming grid lines across it.
            foreach (CFrame frame in block.list)
            {
                // The cast expects every item in block.list to be a CPolygon; any other CFrame
                // would throw InvalidCastException here.
                foreach (COrthoLine line in ((CPolygon)(frame)).ortholines)
                {
                    if (line.order == EOrder.Horizontal)
                    {
                        hOrtho.Add(line);
                        if (line.Length >= ortholineroundrange)
                        {
                            vOrtho.Add(new COrthoLine(line.start, EOrder.Vertical));
                            vOrtho.Add(new COrthoLine(line.end, EOrder.Vertical));
                        }
                    }
                    else
                    {
                        vOrtho.Add(line);
                        if (line.Length >= ortholineroundrange)
                        {
                            hOrtho.Add(new COrthoLine(line.start, EOrder.Horizontal));
                            hOrtho.Add(new COrthoLine(line.end, EOrder.Horizontal));
                        }
                    }
                }
            }

            // A grid needs lines in both directions, so a group with only one direction is not a
            // table.
            if (hOrtho.Count == 0 || vOrtho.Count == 0)
            {
                return null;
            }
            hLines = new List<yp>();

            // Horizontal grid lines are formed in the order pux gives. A segment opens a new line
            // when its maxpos is not above maxLimit, and the limit then becomes maxpos minus
            // ortholineroundrange. With a range of 2 and maxpos values 100, 99.5 and 97: 100 opens
            // a line and sets the limit to 98, 99.5 joins that line, and 97 opens a second line.
            hOrtho.Sort(pux);
            hLine = null;
            float maxLimit = float.MaxValue;
            foreach (COrthoLine hOrthoLine in hOrtho)
            {
                if (hOrthoLine.maxpos <= maxLimit)
                {
                    maxLimit = hOrthoLine.maxpos - ortholineroundrange;
                    hLine = new yp(hOrthoLine.maxpos, EOrder.Horizontal);
                    hLines.Add(hLine);
                }
                // Every segment joins the current line, but only a segment with a polygon is also
                // passed to hLine.pvp. The limit is then lowered to pvn minus pvo, so the next
                // line must start at or below that value.
                if (hOrthoLine.polygon != null)
                {
                    hLine.pvp(hOrthoLine);
                    maxLimit = Math.Min(maxLimit, hLine.pvn - hLine.pvo);
                }
            }
            vLines = new List<yp>();
            vOrtho.Sort(puw);
            vLine = null;
            float minLimit = float.MinValue;
            float start = 0f;
            foreach (COrthoLine vOrthoLine in vOrtho)
            {
                // This is the vertical mirror of the loop above. A segment opens a new line when
                // its minpos is at least minLimit, and start keeps the minpos of the segment that
                // opened the line.
                if (vOrthoLine.minpos >= minLimit)
                {
                    minLimit = vOrthoLine.minpos + ortholineroundrange;
                    start = vOrthoLine.minpos;
                    vLine = new yp(vOrthoLine.position, EOrder.Vertical);
                    vLines.Add(vLine);
                }
                if (vOrthoLine.polygon != null)
                {
                    vLine.pvp(vOrthoLine);

                    // After each segment is added, pvn is reset to start plus half of pvo.
                    // minLimit is raised to at least start plus pvo, so the next vertical line
                    // cannot open inside this one.
                    vLine.pvn = start + vLine.pvo / 2f;
                    minLimit = Math.Max(minLimit, start + vLine.pvo);
                }
            }
            // The segment lists are no longer needed once hLines and vLines are built.
            hOrtho.Clear();
            vOrtho.Clear();

            // Each row lies between two neighbouring horizontal lines, and each column between two
            // vertical ones. Two horizontal and two vertical lines give a 1x1 grid, which is
            // rejected along with anything smaller.
            rowCount = hLines.Count - 1;
            colCount = vLines.Count - 1;
            if (rowCount < 1 || colCount < 1 || rowCount == 1 && colCount == 1)
            {
                return null;
            }

            table = new CTable(rowCount, colCount);

            List<CPolygon> fills = new List<CPolygon>();

            // Row height is upper pvn minus lower pvn, so hLines are expected in falling pvn
            // order. Each cell's fill and four borders are taken from the lines around it.
            for (cellRow = 0; cellRow < rowCount; cellRow++)
            {
                CTableRow tableRow = table.GetRow(cellRow);
                upperLine = hLines[cellRow];
                lowerLine = hLines[cellRow + 1];
                tableRow.height = upperLine.pvn - lowerLine.pvn;
                for (cellCol = 0; cellCol < colCount; cellCol++)
                {
                    cell = tableRow[cellCol];
                    leftLine = vLines[cellCol];
                    rightLine = vLines[cellCol + 1];
                    cell.width = rightLine.pvn - leftLine.pvn;
                    // leftLine.pvp collects into fills the polygons found for this band. The fill
                    // with the highest ZOrder wins; it gives its colour only if it is a rectangle,
                    // but it always sets fillorder.
                    leftLine.pvp(fills, lowerLine.pvn, upperLine.pvn - upperLine.pvo);
                    topFill = null;
                    foreach (CPolygon fill in fills)
                    {
                        if (topFill == null || topFill.ZOrder < fill.ZOrder)
                        {
                            topFill = fill;
                        }
                    }
                    if (topFill != null)
                    {
                        if (topFill.IsRectangle)
                        {
                            cell.fillcolor = topFill.color;
                        }
                        cell.fillorder = topFill.ZOrder;
                    }
                    else
                    {
                        // When there is no fill, a segment inside the cell found on the upper
                        // line, or else on the left line, gives the fill colour through its
                        // polygon. If neither is found the fill colour is Color.Empty.
                        COrthoLine edgeLine = upperLine.pvp(leftLine.pvn, rightLine.pvn, lowerLine.pvn, upperLine.pvn - upperLine.pvo);
                        if (edgeLine == null)
                        {
                            edgeLine = leftLine.pvp(lowerLine.pvn, upperLine.pvn - upperLine.pvo, leftLine.pvn, rightLine.pvn);
                        }
                        if (edgeLine != null)
                        {
                            cell.fillcolor = edgeLine.polygon.color;
                        }
                        else
                        {
                            cell.fillcolor = Color.Empty;
                        }
                    }

                    // A cell in column 1 or later reuses the right border object of the cell to
                    // its left, so both cells share one object. Only the leftmost and rightmost
                    // columns fall back to a new CCellBorder when none is found; inner borders may
                    // stay null.
                    if (cellCol > 0)
                    {
                        cell.brdleft = tableRow[cellCol - 1].brdright;
                    }
                    else
                    {
                        cell.brdleft = leftLine.pvp(lowerLine.pvn, upperLine.pvn - upperLine.pvo, cell.fillcolor);
                        if (cell.brdleft == null)
                        {
                            cell.brdleft = new CCellBorder();
                        }
                    }

                    cell.brdright = rightLine.pvp(lowerLine.pvn, upperLine.pvn - upperLine.pvo, cell.fillcolor);
                    if (cellCol == colCount - 1 && cell.brdright == null)
                    {
                        cell.brdright = new CCellBorder();
                    }

                    // Top and bottom borders work the same way down the columns. The search span
                    // along the horizontal line is narrowed by half of each side line's pvo, so
                    // the thickness of the vertical lines is not counted.
                    if (cellRow > 0)
                    {
                        cell.brdtop = table[cellRow - 1, cellCol].brdbottom;
                    }
                    else
                    {
                        cell.brdtop = upperLine.pvp(leftLine.pvn + leftLine.pvo / 2f, rightLine.pvn - rightLine.pvo / 2f, cell.fillcolor);
                        if (cell.brdtop == null)
                        {
                            cell.brdtop = new CCellBorder();
                        }
                    }

                    cell.brdbottom = lowerLine.pvp(leftLine.pvn + leftLine.pvo / 2f, rightLine.pvn - rightLine.pvo / 2f, cell.fillcolor);
                    if (cellRow == rowCount - 1 && cell.brdbottom == null)
                    {
                        cell.brdbottom = new CCellBorder();
                    }
                }
                fills.Clear();
            }
            // A vertical border between two cells is removed when both cells have the same fill
            // and the border colour equals that fill, because it cannot be seen. For example, two
            // white cells split by a white line lose that border and can merge later.
            for (mergeRow = 0; mergeRow < rowCount; mergeRow++)
            {
                for (mergeCol = 1; mergeCol < colCount; mergeCol++)
                {
                    leftCell = table[mergeRow, mergeCol - 1];
                    rightCell = table[mergeRow, mergeCol];
                    if (leftCell.fillcolor == rightCell.fillcolor && leftCell.brdright != null && rightCell.brdleft != null && leftCell.fillcolor == leftCell.brdright.color && leftCell.brdright.color == rightCell.brdleft.color)
                    {
                        leftCell.brdright = null;
                        rightCell.brdleft = null;
                    }
                }
            }
            // This is the same rule applied to horizontal borders between vertically neighbouring
            // cells.
            for (splitCol = 0; splitCol < colCount; splitCol++)
            {
                for (splitRow = 1; splitRow < rowCount; splitRow++)
                {
                    upperCell = table[splitRow - 1, splitCol];
                    lowerCell = table[splitRow, splitCol];
                    if (upperCell.fillcolor == lowerCell.fillcolor && upperCell.brdbottom != null && lowerCell.brdtop != null && upperCell.fillcolor == upperCell.brdbottom.color && upperCell.brdbottom.color == lowerCell.brdtop.color)
                    {
                        upperCell.brdbottom = null;
                        lowerCell.brdtop = null;
                    }
                }
            }


            // Along the top row, where two cells have no vertical border between them but their
            // top borders differ, SetBVBorder is called at that column. Borders differ when only
            // one is present or when they are not Equals. The bottom row does the same with
            // SetTVBorder.
            for (edgeCol = 0; edgeCol < colCount - 1; edgeCol++)
            {
                leftEdgeCell = table[0, edgeCol];
                rightEdgeCell = table[0, edgeCol + 1];
                if (leftEdgeCell.brdright == null)
                {
                    if (leftEdgeCell.brdtop != null ^ rightEdgeCell.brdtop != null || (leftEdgeCell.brdtop != null && !leftEdgeCell.brdtop.Equals(rightEdgeCell.brdtop)))
                    {
                        table.SetBVBorder(0, edgeCol);
                    }
                }

                leftEdgeCell = table[rowCount - 1, edgeCol];
                rightEdgeCell = table[rowCount - 1, edgeCol + 1];
                if (leftEdgeCell.brdright == null)
                {
                    if (leftEdgeCell.brdbottom != null ^ rightEdgeCell.brdbottom != null || (leftEdgeCell.brdbottom != null && !leftEdgeCell.brdbottom.Equals(rightEdgeCell.brdbottom)))
                    {
                        table.SetTVBorder(rowCount - 1, edgeCol);
                    }
                }
            }

            // At each inner grid crossing where neither diagonal cell has the vertical border on
            // its side, the horizontal borders meeting there are compared. If only one exists,
            // both SetTVBorder and SetBVBorder are called. If both exist but differ, only
            // SetBVBorder is called.
            for (cornerRow = 0; cornerRow < rowCount - 1; cornerRow++)
            {
                for (cornerCol = 0; cornerCol < colCount - 1; cornerCol++)
                {
                    cornerCell = table[cornerRow, cornerCol];
                    cornerNext = table[cornerRow + 1, cornerCol + 1];
                    if (cornerCell.brdright == null && cornerNext.brdleft == null)
                    {
                        if (cornerCell.brdbottom != null ^ cornerNext.brdtop != null)
                        {
                            table.SetTVBorder(cornerRow, cornerCol);
                            table.SetBVBorder(cornerRow + 1, cornerCol);
                        }
                        else if (cornerCell.brdbottom != null && !cornerCell.brdbottom.Equals(cornerNext.brdtop))
                        {
                            table.SetBVBorder(cornerRow + 1, cornerCol);
                        }
                    }
                }
            }
            // Down the first and last columns, where two cells have no horizontal border between
            // them but their outer side borders differ, SetRVBorder or SetLVBorder is called.
            for (edgeRow = 0; edgeRow < rowCount - 1; edgeRow++)
            {
                upperEdgeCell = table[edgeRow, 0];
                lowerEdgeCell = table[edgeRow + 1, 0];
                if (upperEdgeCell.brdbottom == null)
                {
                    if (upperEdgeCell.brdleft == null ^ lowerEdgeCell.brdleft == null || ((upperEdgeCell.brdleft != null) && !upperEdgeCell.brdleft.Equals(lowerEdgeCell.brdleft)))
                    {
                        table.SetRVBorder(edgeRow, 0);
                    }
                }

                upperEdgeCell = table[edgeRow, colCount - 1];
                lowerEdgeCell = table[edgeRow + 1, colCount - 1];
                if (upperEdgeCell.brdbottom == null)
                {
                    if (upperEdgeCell.brdright == null ^ lowerEdgeCell.brdright == null || ((upperEdgeCell.brdright != null) && !upperEdgeCell.brdright.Equals(lowerEdgeCell.brdright)))
                    {
                        table.SetLVBorder(edgeRow, colCount - 1);
                    }
                }
            }
            // At a crossing where both horizontal borders are missing, a real vertical border on
            // one side forces the Set calls for the other side. The other side counts as missing
            // when it is null, virtual, or not Equals the real border. When one side is null, both
            // SetLVBorder and SetRVBorder are called.
            for (crossRow = 0; crossRow < rowCount - 1; crossRow++)
            {
                for (crossCol = 0; crossCol < colCount - 1; crossCol++)
                {
                    crossUpper = table[crossRow, crossCol];
                    crossLower = table[crossRow + 1, crossCol + 1];
                    if (crossUpper.brdbottom == null && crossLower.brdtop == null)
                    {
                        if (crossLower.brdleft != null && !crossLower.brdleft.IsVirtual)
                        {
                            if (crossUpper.brdright == null)
                            {
                                table.SetLVBorder(crossRow, crossCol);
                                table.SetRVBorder(crossRow, crossCol + 1);
                            }
                            else if (crossUpper.brdright.IsVirtual || !crossUpper.brdright.Equals(crossLower.brdleft))
                            {
                                table.SetRVBorder(crossRow, crossCol + 1);
                            }
                        }
                        else if (crossUpper.brdright != null && !crossUpper.brdright.IsVirtual)
                        {
                            if (crossLower.brdleft == null)
                            {
                                table.SetLVBorder(crossRow, crossCol);
                                table.SetRVBorder(crossRow, crossCol + 1);
                            }
                            else if (crossLower.brdleft.IsVirtual || !crossLower.brdleft.Equals(crossUpper.brdright))
                            {
                                table.SetLVBorder(crossRow, crossCol);
                            }
                        }
                    }
                }
            }

            // This applies when exactly one of the two vertical borders at a crossing is null. A
            // real horizontal border on one side with none on the other leads to SetRVBorder or
            // SetLVBorder, depending on which side has the border.
            for (diagRow = 0; diagRow < rowCount - 1; diagRow++)
            {
                for (diagCol = 0; diagCol < colCount - 1; diagCol++)
                {
                    diagUpper = table[diagRow, diagCol];
                    diagLower = table[diagRow + 1, diagCol + 1];
                    if (diagUpper.brdright == null ^ diagLower.brdleft == null)
                    {
                        if (diagUpper.brdbottom != null && !diagUpper.brdbottom.IsVirtual && diagLower.brdtop == null)
                        {
                            table.SetRVBorder(diagRow, diagCol + 1);
                        }
                        else if (diagLower.brdtop != null && !diagLower.brdtop.IsVirtual && diagUpper.brdbottom == null)
                        {
                            table.SetLVBorder(diagRow, diagCol);
                        }
                    }
                }
            }

            // Regions are built row by row, left to right. A cell with no top border continues the
            // region of the cell above it, and the region keeps its left, right and bottom borders
            // only while they match the cells it takes in.
            for (row = 0; row < rowCount; row++)
            {
                col = 0;
                while (col < colCount)
                {
                    if (table[row, col].brdtop == null)
                    {
                        // Reading row - 1 depends on row-0 cells having a top border. The first
                        // cell pass gives every row-0 cell one, and the merge pass only clears top
                        // borders from row 1 down.
                        upperRegion = table[row - 1, col].region;
                        int k;
                        // The continued region takes all of its mc columns in this row, and col
                        // then jumps past them.
                        for (k = col; k < col + upperRegion.mc; k++)
                        {
                            table[row, k].region = upperRegion;
                        }
                        upperRegion.Bottom = hLines[row + 1].pvn;
                        upperRegion.mr++;
                        if (upperRegion.brdleft != null && !upperRegion.brdleft.Equals(table[row, col].brdleft))
                        {
                            upperRegion.brdleft = null;
                        }
                        if (upperRegion.brdright != null && !upperRegion.brdright.Equals(table[row, col + upperRegion.mc - 1].brdright))
                        {
                            upperRegion.brdright = null;
                        }
                        if (table[row, col].brdbottom != null)
                        {
                            upperRegion.Bottom = hLines[row + 1].pvn;
                            upperRegion.brdbottom = table[row, col].brdbottom;
                            if (upperRegion.brdbottom != null)
                            {
                                int j;
                                for (j = col; j < col + upperRegion.mc; j++)
                                {
                                    if (!upperRegion.brdbottom.Equals(table[row, j].brdbottom))
                                    {
                                        upperRegion.brdbottom = null;
                                        break;
                                    }
                                }
                            }
                        }

                        col += upperRegion.mc;
                    }
                    else
                    {
                        // A new region starts here and grows to the right through each following
                        // cell while the previous cell has no right border.
                        newRegion = new CMergedRegion();
                        newRegion.text = new CTextBlock();
                        table.MergedRegions.AddItem(newRegion);
                        newRegion.sr = row;
                        newRegion.sc = col;
                        table[row, col].region = newRegion;
                        newRegion.fillcolor = table[row, col].fillcolor;
                        newRegion.ZOrder = table[row, col].fillorder;
                        newRegion.brdleft = table[row, col].brdleft;
                        newRegion.brdtop = table[row, col].brdtop;
                        newRegion.brdbottom = table[row, col].brdbottom;
                        newRegion.Left = vLines[col].pvn;
                        newRegion.Top = hLines[row].pvn;
                        newRegion.Bottom = hLines[row + 1].pvn;

                        // col++ sits inside the condition, so col is one past the last cell
                        // checked when the loop ends. Example: if columns 0 and 1 have no right
                        // border and column 2 has one, columns 1 and 2 join, col ends at 3,
                        // brdright comes from column 2 and Right from vLines[3].
                        while (table[row, col++].brdright == null)
                        {
                            table[row, col].region = newRegion;
                            if (newRegion.brdtop != null && !newRegion.brdtop.Equals(table[row, col].brdtop))
                            {
                                newRegion.brdtop = null;
                            }
                            if (newRegion.brdbottom != null && !newRegion.brdbottom.Equals(table[row, col].brdbottom))
                            {
                                newRegion.brdbottom = null;
                            }
                            newRegion.mc++;
                        }
                        newRegion.brdright = table[row, col - 1].brdright;
                        newRegion.Right = vLines[col].pvn;
                    }
                }
            }


            // Table bounds come from the outermost grid lines. table.Bottom takes away the last
            // line's pvo, while MergedRegions.Bottom uses pvn alone.
            table.MergedRegions.Left = edge = vLines[0].pvn;
            table.Left = edge;
            table.MergedRegions.Right = edge = vLines[vLines.Count - 1].pvn;
            table.Right = edge;
            table.MergedRegions.Top = edge = hLines[0].pvn;
            table.Top = edge;
            yp lastLine = hLines[hLines.Count - 1];
            table.Bottom = lastLine.pvn - lastLine.pvo;
            table.MergedRegions.Bottom = lastLine.pvn;

            hLines.Clear();
            vLines.Clear();

            // Merging repeated rows and columns can shrink the grid, so the size rule is checked
            // again.
            table.RemoveDubRC();
            if (table.RowCount < 1 || table.ColCount < 1 || table.RowCount == 1 && table.ColCount == 1)
            {
                return null;
            }

            tableText = new CTextBlock();
            tableText90 = new CTextBlock();
            tableText270 = new CTextBlock();


            // Upright text inside the table bounds is required; a table with no text is rejected.
            text0.FindItems(tableText.list, table.Bounds, true);
            if (tableText.IsEmpty)
            {
                return null;
            }

            // Each region claims text from a working copy, and claimed items are removed so no
            // item goes to two regions. The numeric arguments of FindItems2 are passed unchanged.
            CBlock remaining = new CBlock();
            remaining.AddItems(tableText);

            foreach (CMergedRegion cellRegion in table.MergedRegions.list)
            {
                if (remaining.FindItems2(cellRegion.text.list, cellRegion.Bounds, true, true, 0.1f, 0.5f) > 0)
                {
                    cellRegion.text.Bounds = cellRegion.Bounds;
                    remaining.RemoveItems(cellRegion.text.list);
                }
            }

            // Any upright text left unclaimed means the text does not fit the grid, so the table
            // is rejected.
            if (remaining.ItemsCount > 0)
            {
                return null;
            }

            // The table bounds are mapped into the coordinate space of text90. Only regions that
            // got no upright text may take rotated text; that text is marked BottomToTop, and the
            // region's text bounds are set to the mapped rectangle.
            RectangleF rect90 = new RectangleF(table.Bottom, pageSize.Width - table.Left, table.Top - table.Bottom, table.Left - table.Right);
            CTextBlock found90 = new CTextBlock();
            if (text90.FindItems(found90.list, rect90, true) > 0)
            {
                foreach (CMergedRegion region90 in table.MergedRegions.list)
                {
                    if (region90.text.IsEmpty)
                    {
                        rect90 = new RectangleF(region90.Bottom, pageSize.Width - region90.Left, region90.Top - region90.Bottom, region90.Left - region90.Right);
                        if (found90.FindItems(region90.text.list, rect90, false) > 0)
                        {
                            region90.textflow = TextDirection.BottomToTop;
                            region90.text.Bounds = rect90;
                            tableText90.AddItems(region90.text);
                        }
                    }
                }
            }

            // The same is done for text270 with its own mapping, and matching regions are marked
            // TopToBottom. A region already filled from text90 is skipped because its text is not
            // empty.
            RectangleF rect270 = new RectangleF(pageSize.Height - table.Top, table.Right, table.Top - table.Bottom, table.Left - table.Right);
            CTextBlock found270 = new CTextBlock();
            if (text270.FindItems(found270.list, rect270, true) > 0)
            {
                foreach (CMergedRegion region270 in table.MergedRegions.list)
                {
                    if (region270.text.IsEmpty)
                    {
                        rect270 = new RectangleF(pageSize.Height - region270.Top, region270.Right, region270.Top - region270.Bottom, region270.Left - region270.Right);
                        if (found270.FindItems(region270.text.list, rect270, false) > 0)
                        {
                            region270.textflow = TextDirection.TopToBottom;
                            region270.text.Bounds = rect270;
                            tableText270.AddItems(region270.text);
                        }
                    }
                }
            }

            // The table's ZOrder is the highest of the group's and the three text blocks', and
            // only then is the claimed text removed from the page text collections.
            tableText.ComputeZOrder();
            tableText90.ComputeZOrder();
            tableText270.ComputeZOrder();
            table.ZOrder = Math.Max(block.ZOrder, Math.Max(tableText.ZOrder, Math.Max(tableText90.ZOrder, tableText270.ZOrder)));
            text0.RemoveItems(tableText.list);
            text90.RemoveItems(tableText90.list);
            text270.RemoveItems(tableText270.list);

            // Text layout in a cell runs only for regions that received text.
            foreach (CMergedRegion textRegion in table.MergedRegions.list)
            {
                if (!textRegion.text.IsEmpty)
                {
                    FillCellText(textRegion);
                }
            }

            return table;
        }

        /// <summary>
        /// A polygon is accepted at once when it is orthogonal, its linewidth is at most 2.5, and
        /// it is stroked or a rectangle. Other polygons go to an angle check, which calls
        /// CreateOrthoLines on those that pass.
        /// </summary>
        protected CBlock SelectOrthogonalPolygons(CBlock block)
        {
            int i;
            CBlock result = new CBlock();
            bool isOrthogonal;
            float minLength, dx, dy;
            double[] angles;
            double angle;
            foreach (CPolygon polygon in block.list)
            {
                if (polygon.orthogonal && polygon.linewidth <= 2.5f)
                {
                    if (polygon.stroke || polygon.IsRectangle)
                    {
                        result.AddItem(polygon);
                        continue;
                    }
                }
                // Segments shorter than 5 in both dx and dy are ignored. Each longer segment must
                // have a rounded absolute angle of 0, 90 or 180 degrees. Example: dx 10 and dy 0.4
                // give about 2.29 degrees, which rounds to 2, so the polygon is rejected. A
                // polygon with no long segment keeps isOrthogonal false and is also rejected.
                isOrthogonal = false;
                minLength = 5f;
                angles = new double[] { 0d, 90d, 180d };
                for (i = 0; i < polygon.LinesCount - 1; i++)
                {
                    dx = polygon.points[i + 1].X - polygon.points[i].X;
                    dy = polygon.points[i + 1].Y - polygon.points[i].Y;
                    if (Math.Abs(dx) >= minLength || Math.Abs(dy) >= minLength)
                    {
                        angle = Math.Round(Math.Abs(Math.Atan2(dy, dx) * 180 / Math.PI));
                        if (angles.Contains(angle))
                        {
                            isOrthogonal = true;
                        }
                        else
                        {
                            isOrthogonal = false;
                            break;
                        }
                    }
                }
                if (isOrthogonal)
                {
                    polygon.CreateOrthoLines();
                    result.AddItem(polygon);
                }
            }
            return result;
        }

        /// <summary>
        /// Candidates with exactly white RGB are dropped; alpha is not checked. The remaining
        /// candidates are taken out of block and grouped. Groups that give no table are put back
        /// into block. InsertItem at index 0 stores tables in the reverse of the order SortByArea
        /// gave the groups.
        /// </summary>
        protected CBlock TablesDetection(CBlock block)
        {
            CBlock candidates = SelectOrthogonalPolygons(block);
            for (int i = candidates.ItemsCount - 1; i >= 0; i--)
            {
                if (candidates[i] != null && candidates[i] is CPolygon)
                {
                    var polygon = (CPolygon)candidates[i];
                    if (polygon.color.R == 255 && polygon.color.G == 255 && polygon.color.B == 255)
                    {
                        candidates.RemoveItem(i);
                    }
                }
            }
            block.RemoveItems(candidates.list);
            CBlock groups = puw(candidates, ortholineroundrange);
            groups.SortByArea();
            CBlock tables = new CBlock();
            foreach (CBlock group in groups.list)
            {
                CTable table = BuildTable(group);
                if (table != null)
                {
                    tables.InsertItem(table, 0);
                }
                else
                {
                    block.AddItems(group);
                }
            }
            return tables;
        }

        /// <summary>
        /// Every item must be a CTable, because the as cast gives null for anything else and table
        /// is used without a check. Each table takes in every later item whose bounds intersect it.
        /// j is not advanced after a removal, because the next item moves into index j.
        /// </summary>
        protected void JoinNestedTables(CBlock block)
        {
            for (int i = 0; i < block.ItemsCount; i++)
            {
                int j = i + 1;
                var table = block[i] as CTable;
                while (j < block.ItemsCount)
                {
                    if (table.IntersectWith(block[j].Bounds, 0))
                    {
                        table.NestedTables.InsertItem(block[j], 0);
                        block.RemoveItem(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                // Bounds are computed again only when nested tables were added.
                if (table.NestedTables.ItemsCount > 0)
                {
                    table.ComputeBounds();
                }
            }

        }

        /// <summary>
        /// Paths with fewer than two points, or whose stroke or fill colour has alpha 0, add
        /// nothing. The caller's points array is changed in place with the transformed coordinates.
        /// </summary>
        private void AddPathPolygon(PointF[] points, bool stroke, GraphicsState state)
        {
            if (points.Length < 2)
            {
                return;
            }
            int i;
            PointF[] pts;
            CPolygon polygon;
            int count;
            float lineWidth;
            bool orthogonal;
            float width, height;
            int lineCap;
            float strokeWidth, midX, halfY, midY, halfX;

            Color color = stroke ? state.GetStrokingColor() : state.GetNonStrokingColor();
            if (color.A == 0)
            {
                return;
            }
            pts = new PointF[points.Length];
            orthogonal = true;
            i = 0;
            count = 0;
            while (i < points.Length)
            {
                points[i] = TransformPoint(points[i].X, points[i].Y);
                // When a point continues a straight, one-direction run with the two input points
                // before it, on the same X or the same Y, count goes back one and the middle point
                // is overwritten. Example: (0,0), (5,0), (10,0) leave only (0,0) and (10,0).
                if (i > 1 && (points[i].X == points[i - 1].X && points[i].X == points[i - 2].X && (points[i].Y >= points[i - 1].Y && points[i - 1].Y >= points[i - 2].Y || (points[i].Y <= points[i - 1].Y && points[i - 1].Y <= points[i - 2].Y)) || (points[i].Y == points[i - 1].Y && points[i].Y == points[i - 2].Y && (points[i].X >= points[i - 1].X && points[i - 1].X >= points[i - 2].X || (points[i].X <= points[i - 1].X && points[i - 1].X <= points[i - 2].X)))))
                {
                    count -= 1;
                }
                pts[count] = points[i];
                // A path stays orthogonal only if every pair of kept neighbouring points differs
                // by at most ortholinesmoothing in X or in Y.
                orthogonal = orthogonal && (count == 0 || (Math.Abs(pts[count].X - pts[count - 1].X) <= ortholinesmoothing || Math.Abs(pts[count].Y - pts[count - 1].Y) <= ortholinesmoothing));
                i++;
                count++;
            }
            if (count != i)
            {
                Array.Resize(ref pts, count);
            }
            lineWidth = state.GetScaledLineWidth();
            lineCap = state.lineCap;
            // A closed five-point orthogonal path whose first and last points are equal is treated
            // as a rectangle, with its size taken from opposite corners pts[0] and pts[2].
            if (pts.Length == 5 & orthogonal && pts[0] == pts[4])
            {
                width = Math.Abs(pts[0].X - pts[2].X);
                height = Math.Abs(pts[0].Y - pts[2].Y);
                strokeWidth = lineWidth;
                // A rectangle 2.5 or less in one direction becomes a two-point stroked line
                // through its centre along the longer side. Line width is the thin side, plus the
                // stroke width when it was stroked. Example: a filled rectangle with x 10..11 and
                // y 0..50 becomes a vertical line at x 10.5 from y 0 to 50 with width 1.
                if (width <= 2.5f || height <= 2.5f)
                {
                    if (width <= height)
                    {
                        PointF[] vertical = new PointF[2];
                        lineWidth = stroke ? width + lineWidth : width;
                        midX = Math.Min(pts[0].X, pts[2].X) + width / 2f;
                        // For a stroked rectangle, both ends are stretched by half the stroke
                        // width, so the line covers the outer edges of the stroke.
                        halfY = stroke ? strokeWidth / 2f : 0f;
                        float top = Math.Min(pts[0].Y, pts[2].Y) - halfY;
                        float bottom = Math.Max(pts[0].Y, pts[2].Y) + halfY;
                        vertical[0] = new PointF(midX, top);
                        vertical[1] = new PointF(midX, bottom);
                        pts = vertical;
                        lineCap = 0;
                        stroke = true;
                    }
                    else
                    {
                        PointF[] horizontal = new PointF[2];
                        lineWidth = stroke ? height + lineWidth : height;
                        midY = Math.Min(pts[0].Y, pts[2].Y) + height / 2f;
                        halfX = stroke ? strokeWidth / 2f : 0f;
                        float left = Math.Min(pts[0].X, pts[2].X) - halfX;
                        float right = Math.Max(pts[0].X, pts[2].X) + halfX;
                        horizontal[0] = new PointF(left, midY);
                        horizontal[1] = new PointF(right, midY);
                        pts = horizontal;
                        lineCap = 0;
                        stroke = true;
                    }
                }
            }
            polygon = new CPolygon();
            polygon.points = pts;
            polygon.ComputeBounds();
            polygon.stroke = stroke;
            polygon.color = color;
            polygon.linewidth = lineWidth;
            polygon.linejoin = state.lineJoin;
            polygon.linecap = lineCap;
            polygon.miterlimit = state.miterLimit;
            // Dashing is set only for a non-empty dash array. The array is cloned, so later
            // changes to the state's array do not reach the polygon.
            polygon.linedashing = state.dashArray != null && state.dashArray.Length != 0;
            if (polygon.linedashing)
            {
                polygon.dashphase = state.dashPhase;
                polygon.dasharray = (float[])state.dashArray.Clone();
            }
            polygon.orthogonal = orthogonal;
            if (orthogonal)
            {
                polygon.CreateOrthoLines();
            }
            // puu is increased for each polygon, giving polygons their ZOrder in the order they
            // are drawn.
            polygon.ZOrder = puu++;
            polygons.list.Add(polygon);
        }

        /// <summary>
        /// Coordinates are scaled by 10000 and cut toward zero by the long cast. Example: 12.34567
        /// becomes 123456, and ToPointFs turns it back into 12.3456.
        /// </summary>
        private List<IntPoint> ToIntPoints(PointF[] points)
        {
            List<IntPoint> result = new List<IntPoint>(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                result.Add(new IntPoint((long)(points[i].X * 10000f), (long)(points[i].Y * 10000f)));
            }
            return result;
        }

        private PointF[] ToPointFs(List<IntPoint> points)
        {
            PointF[] result = new PointF[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                result[i].X = (float)points[i].X / 10000f;
                result[i].Y = (float)points[i].Y / 10000f;
            }
            return result;
        }

        /// <summary>
        /// Rotations 90, 180 and 270 move the point into the rotated crop box; any other value only
        /// shifts it by the crop box origin. Example: with rotation 90, crop box at the origin and
        /// width 600, the point (100, 200) becomes (200, 500).
        /// </summary>
        private PointF TransformPoint(float x, float y)
        {
            switch (pageRotation)
            {
                case 90:
                    return new PointF(y - cropBox.Y, cropBox.Width - (x - cropBox.X));
                case 180:
                    return new PointF(cropBox.Width - x + cropBox.X, cropBox.Height - y + cropBox.Y);
                case 270:
                    return new PointF(cropBox.Height - y + cropBox.Y, x - cropBox.X);
            }
            return new PointF(x - cropBox.X, y - cropBox.Y);
        }

        /// <summary>
        /// Each subpath of the path is read in turn from the start. Only subpaths with more than
        /// two points are added to pur under polyType; the closed flag is not used.
        /// </summary>
        private void AddClipperPaths(GraphicsPath path, PolyType polyType)
        {
            bool closed;
            GraphicsPath subpath = new GraphicsPath();
            GraphicsPathIterator iterator = new GraphicsPathIterator(path);
            iterator.Rewind();
            while (iterator.NextSubpath(subpath, out closed) > 0)
            {
                if (subpath.PointCount > 2)
                {
                    pur.AddPolygon(ToIntPoints(subpath.PathPoints), polyType);
                }
            }
            iterator.Dispose();
        }
    }
}
