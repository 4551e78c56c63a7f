/*
 * Lays out a table element as a frame of row frames. On the first real format pass,
 * CalculateAutoFit and ScalingToProcent turn cell and table width settings, plus trial-formatted
 * cell content, into one width per grid column, and cache the result on the table. Format then
 * places the frame from the indent, the floating anchor settings or a recorded wrap item, formats
 * rows until one does not fit, and sizes, aligns and vertically arranges the result. Floating
 * tables take two passes: the first adds a TextWrapItem to state.TextWrapping and returns
 * NeedRestart, and the second finds that item and uses its FloatingBounds. Render moves floating
 * tables back to those bounds, and in continuation fragments it draws the master fragment's
 * repeating header rows before its own rows.
 */
namespace PrivovanSoft.Document.Pagination
{
    using PrivovanSoft.Document;
    using PrivovanSoft.Document.Drawing;
    using PrivovanSoft.Document.Tables;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Provides table functionality (formatting and so on).</summary>
    internal sealed class TableFrame : FramesContainer
    {
        private System.Collections.Generic.Dictionary<PrivovanSoft.Document.Tables.TableCell, SingleBorder[]> conflictBorders;
        /// <summary>
        /// The table this frame lays out, set once in the constructor. Its CachedColumnWidths holds
        /// the computed grid widths, so every frame built for the same table reads the same cached
        /// widths.
        /// </summary>
        private PrivovanSoft.Document.Tables.Table _table { get; set; }
        /// <summary>
        /// Table position saved from the wrap item in the second pass of a floating table. Render
        /// moves Bounds back to it, because Format collapses the frame to a zero-size box in the
        /// text flow.
        /// </summary>
        public Rectangle FloatingBounds;

        /// <summary>
        /// Returns the table, so calls such as ParentElement.Document and
        /// ParentElement.GetChildElements act on the table element.
        /// </summary>
        public override Element ParentElement
        {
            get
            {
                return this._table;
            }
        }

        /// <summary>
        /// The table's inherited format, resolved once in the constructor and read from then on
        /// through TableFormat.
        /// </summary>
        private PrivovanSoft.Document.Tables.TableFormatData _tableFormat { get; set; }

        public TableFormatData TableFormat
        {
            get
            {
                return this._tableFormat;
            }
        }

        /// <summary>
        /// True when the document's compatibility mode is below a fixed threshold. In that case
        /// autofit adds the outer cell paddings to the available width, percentage widths ignore
        /// the left indent, and Format shifts the table left by the first cell's left padding when
        /// the table is not inside a cell.
        /// </summary>
        internal bool IsOldVersion
        {
            get
            {
                return this.ParentElement.Document.Settings.CompatibilityMode < 0xf;
            }
        }

        /// <summary>
        /// False for a table with no rows. Otherwise true while no row has been placed yet, while
        /// the last placed row's element has a next sibling, or while that last row frame continues
        /// in a later fragment.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                return ((this._table.Rows.Count != 0) && ((this.LastChild == null) || ((((TableRow)this.LastChild.ParentElement).NextSibling != null) || this.LastChild.HasFollowFragment)));
            }
        }

        /// <summary>
        /// Clip margins for this frame. The base value is 3 on the left and right and nothing on
        /// the top or bottom.
        /// </summary>
        public override Padding GetClipPadding()
        {
            Padding padding = new Padding(3, 0.0, 3, 0.0);
            // Under a text block that has no parent, Format moves the table left by the first
            // cell's left padding. The clip is widened on the left by the same amount so that cell
            // content is not cut. For example, a left padding of 5.4 gives a left clip of 8.4 and
            // a right clip of 3.
            if (base.Ancestors(false).Any<FrameBase>(p => ((p is TextBlock) && (((TextBlock)p).Parent == null))))
            {
                TableCell cell = this.ParentElement.GetChildElements(true).FirstOrDefault<Element>(p => (p is TableCell)) as TableCell;
                if (cell != null)
                {
                    padding = new Padding(padding.Left + cell.CellFormat.GetInheritedData(true).Padding.Value.Left, 0.0, padding.Right, 0.0);
                }
            }
            return padding;
        }

        /// <summary>
        /// Converts column widths into fractions of the table width that sum to about 1, and sets
        /// scalingTbl to the final table width divided by the width sum. In tableColumsPercent, 0
        /// means the column has no percentage. In tableColumsFixed, 0 means the column has no fixed
        /// width. A needTableWidth of 0 means there is no target width. Percentage columns keep
        /// their fraction, and the other columns share what is left in proportion to their widths.
        /// </summary>
        private List<double> ScalingToProcent(List<double> tableColums, List<double> tableColumsPercent, List<double> tableColumsFixed, List<double> minWidthColums, List<double> maxWidthColums, out double scalingTbl, double needTableWidth)
        {
            scalingTbl = 1.0;
            List<double> list = new List<double>();
            List<double> list2 = new List<double>();
            // num is the width sum. num5 starts at 1 and becomes the fraction left after the
            // percentage columns. num6 sums the widths of columns without a percentage, and num7
            // sums only those that also have no fixed width.
            double num = tableColums.Sum();
            double num4 = 0.0;
            double num5 = 1.0;
            double num6 = 0.0;
            double num7 = 0.0;
            for (int i = 0; i < tableColums.Count; i++)
            {
                list.Add(tableColums[i] / num);
                // A percentage column whose fraction is smaller than its current share forces a
                // wider table. For example, a 100-wide column set to 10% needs a table at least
                // 1000 wide, so num4 is at least 1000.
                if (tableColumsPercent[i] != 0.0)
                {
                    num5 -= tableColumsPercent[i];
                    if (tableColumsPercent[i] < list[i])
                    {
                        num4 = Math.Max(num4, tableColums[i] / tableColumsPercent[i]);
                    }
                }
                else
                {
                    if (tableColumsFixed[i] == 0.0)
                    {
                        num7 += tableColums[i];
                    }
                    num6 += tableColums[i];
                }
            }
            // These guards keep the divisions below from dividing by zero when there are no
            // non-percentage columns or no width at all.
            if (num6 == 0.0)
            {
                num6 = 1.0;
            }
            if (num == 0.0)
            {
                num = 1.0;
            }
            // If the fraction left over is not enough for the non-percentage columns' current
            // share, the table is widened until they fit. For example, with percentages of 0.5 and
            // non-percentage widths of 300 out of 400, num5 = 0.5 ≤ 0.75, so num4 = 300 / 0.5 =
            // 600.
            if ((num5 <= ((num6 / tableColums.Sum()) + 1E-07)) && ((num6 != 0.0) && (num5 != 0.0)))
            {
                num4 = Math.Max(num4, num6 / num5);
            }
            // num8 is the extra width that goes to columns with neither a percentage nor a fixed
            // width when the target is wider than the minimum. For example, a target of 800, a
            // minimum of 600 and percentages summing to 0.5 give (800 − 600) × 0.5 = 100.
            double num8 = 0.0;
            if ((num7 != 0.0) && (num4 < needTableWidth))
            {
                num8 = (needTableWidth - num4) * (1.0 - tableColumsPercent.Sum());
            }
            // The table is never narrower than the requested width.
            num4 = Math.Max(num4, needTableWidth);
            // Percentage columns keep their fraction. When there is extra width, auto columns take
            // a share weighted by their width plus num8, and fixed columns keep the fraction left
            // after num8. Without extra width, every non-percentage column gets num5 times its
            // share of num6.
            for (int j = 0; j < tableColums.Count; j++)
            {
                if (tableColumsPercent[j] != 0.0)
                {
                    list2.Add(tableColumsPercent[j]);
                }
                else if ((tableColumsFixed[j] == 0.0) && (num8 > 0.0))
                {
                    list2.Add(((num8 + tableColums[j]) / needTableWidth) * (tableColums[j] / num7));
                }
                else if ((tableColumsFixed[j] != 0.0) && (num8 > 0.0))
                {
                    list2.Add((num5 - (num8 / needTableWidth)) * (tableColums[j] / num6));
                }
                else
                {
                    list2.Add(num5 * (tableColums[j] / num6));
                }
            }
            // The scale factor relates the final width to the input width sum. For example, a
            // width of 600 over an input sum of 400 gives 1.5.
            scalingTbl = num4 / num;
            // If rounding or clamping leaves the fractions below 1, the rest is shared out
            // weighted by each column's max − min width. Only non-percentage columns take part,
            // unless every column has a percentage, in which case all columns do.
            if (list2.Sum() < 0.99999)
            {
                double num10 = 1.0 - list2.Sum();
                List<double> list3 = new List<double>(tableColums);
                bool flag = tableColumsPercent.Contains(0.0);
                for (int k = 0; k < tableColums.Count; k++)
                {
                    if (tableColumsPercent[k] == 0.0)
                    {
                        // The tiny constant keeps every weight above zero, so num12 is not zero
                        // when max equals min. With all min and max at zero, the remainder is
                        // split equally.
                        list3[k] = (maxWidthColums[k] - minWidthColums[k]) + 1E-08;
                    }
                    else if (!flag)
                    {
                        list3[k] = (maxWidthColums[k] - minWidthColums[k]) + 1E-08;
                    }
                    else
                    {
                        list3[k] = 0.0;
                    }
                }
                double num12 = list3.Sum();
                // For example, a remainder of 0.1 with weights of 30 and 10 adds 0.075 and 0.025.
                for (int m = 0; m < tableColums.Count; m++)
                {
                    if (list3[m] != 0.0)
                    {
                        list2[m] += (list3[m] / num12) * num10;
                    }
                }
            }
            return list2;
        }

        /// <summary>
        /// Returns one width per grid column. It first finds the available width num2 and the
        /// target width num3. It then makes repeated passes over all cells to derive column widths
        /// from cell widths, percentages, borders and paddings. In autofit mode it formats the rows
        /// in a trial state to measure minimum and maximum content widths, and finally scales the
        /// widths to the target. The result is cached by Format.
        /// </summary>
        private double[] CalculateAutoFit(FormatState state)
        {
            List<double> tableColums = new List<double>();
            List<double> tableColumsPercent = new List<double>();
            List<bool> minAppliedEachColumn = new List<bool>();
            List<bool> isColumnCalc = new List<bool>();
            List<double> conflictTableColumnWidth = new List<double>();
            // num is the table's default left plus right cell padding. It is used as the smallest
            // width a column can get.
            double num = this.TableFormat.DefaultCellPadding.Value.Left + this.TableFormat.DefaultCellPadding.Value.Right;
            // Enumerable.First throws when no TextBlock ancestor exists, so the frame must be
            // placed inside a text block before this runs.
            TextBlock firstAncestors = (TextBlock)base.Ancestors(false).First<FrameBase>(fb => (fb is TextBlock));
            double num2 = 0.0;
            double num3 = 0.0;
            bool flag = false;
            // Available width. In a section frame it is the narrowest child frame, on a page it is
            // the block's own width, and otherwise it is the parent's width. With no parent it
            // stays 0.
            if (firstAncestors.Parent is SectionFrame)
            {
                num2 = firstAncestors.Parent.ChildFrames.Min<FrameBase>(fb => fb.Bounds.Width);
            }
            else if (firstAncestors.Parent is Page)
            {
                num2 = firstAncestors.Bounds.Width;
            }
            else if (firstAncestors.Parent != null)
            {
                num2 = firstAncestors.Parent.Bounds.Width;
            }
            // In the older compatibility mode, the first cell's left padding and the right padding
            // of the last cell in the first row add to the available width.
            if (this.IsOldVersion)
            {
                TableCell cell = this.ParentElement.GetChildElements(true).FirstOrDefault<Element>(p => (p is TableCell)) as TableCell;
                TableCell cell2 = (this.ParentElement.GetChildElements(true).FirstOrDefault<Element>(p => (p is TableRow)) as TableRow).GetChildElements(true).LastOrDefault<Element>(p => (p is TableCell)) as TableCell;
                if (cell != null)
                {
                    num2 += cell.CellFormat.GetInheritedData(true).Padding.Value.Left;
                    num2 += cell2.CellFormat.GetInheritedData(true).Padding.Value.Right;
                }
            }
            // Target width num3. For point units it is the preferred value. For percentages it is
            // a share of the available width, and in the newer mode the left indent is subtracted.
            // For example, 50% of 468 with an indent of 10 gives 224. For auto it stays 0, meaning
            // no target. flag records that the target is wider than the available space, and it is
            // only ever set in these two cases.
            switch (this.TableFormat.PreferredWidth.Value.Unit)
            {
                case TableWidthUnit.Point:
                    num3 = this.TableFormat.PreferredWidth.Value.Value;
                    if (num2 < num3)
                    {
                        flag = true;
                    }
                    break;

                case TableWidthUnit.Percentage:
                    if (this.IsOldVersion)
                    {
                        num3 = (this.TableFormat.PreferredWidth.Value.Value / 100.0) * num2;
                    }
                    else
                    {
                        num3 = ((this.TableFormat.PreferredWidth.Value.Value / 100.0) * num2) - this.TableFormat.IndentFromLeft.Value;
                    }
                    if (num2 < num3)
                    {
                        flag = true;
                    }
                    break;
            }
            // num5 is the grid column cursor within a row. num6 counts passes. item is the most
            // not-yet-computed columns a cell may span and still be handled in the current pass,
            // so the first pass uses only cells that leave at most one column open.
            int num5 = 0;
            int num6 = 0;
            int item = 1;
            List<int> list2 = new List<int>();
            bool flag2 = true;
            TableRow row = null;
            TableCell cell3 = null;
            // Repeats while the last pass marked a new column as computed, or while item was just
            // raised.
            while (flag2)
            {
                flag2 = false;
                for (int i = 0; i < this._table.Rows.Count; i++)
                {
                    row = this._table.Rows[i];
                    // The cursor starts after the row's GridBefore skipped grid columns.
                    num5 = row.RowFormat.GridBefore;
                    for (int j = 0; j < row.Cells.Count; j++)
                    {
                        cell3 = row.Cells[j];
                        TableCellFormatData inheritedData = cell3.CellFormat.GetInheritedData(true);
                        SingleBorder[] inheritedBorders = cell3.CellFormat.GetInheritedBorders(true);
                        // Adds columns up to cursor + span + GridAfter. A new column starts with
                        // width 0, no percentage, no conflict width, the minimum still to apply,
                        // and not computed.
                        while (tableColums.Count < ((num5 + cell3.ColumnSpan) + row.RowFormat.GridAfter))
                        {
                            tableColums.Add(0.0);
                            tableColumsPercent.Add(0.0);
                            conflictTableColumnWidth.Add(0.0);
                            minAppliedEachColumn.Add(true);
                            isColumnCalc.Add(false);
                        }
                        double num8 = 0.0;
                        double num9 = 0.0;
                        double num10 = 0.0;
                        // Across the cell's span: index ends on the last column whose width is
                        // still 0, or on the last spanned column if none is 0. num9 sums the
                        // widths already known, num10 sums the percentages, num8 sums the conflict
                        // widths, and list2 collects the columns not yet computed.
                        int index = (num5 + cell3.ColumnSpan) - 1;
                        list2.Clear();
                        for (int k = 0; k < cell3.ColumnSpan; k++)
                        {
                            if (tableColums[num5 + k] == 0.0)
                            {
                                index = num5 + k;
                            }
                            else
                            {
                                num9 += tableColums[num5 + k];
                            }
                            num10 += tableColumsPercent[num5 + k];
                            num8 += conflictTableColumnWidth[num5 + k];
                            if (!isColumnCalc[num5 + k])
                            {
                                list2.Add(num5 + k);
                            }
                        }
                        // The cursor moves to the span's last column here, and the increment at
                        // the end of the cell moves it past the span.
                        num5 += cell3.ColumnSpan - 1;
                        // A cell is handled only when at most item of its columns are still open.
                        // When all its columns are already computed, it still acts on the index
                        // column.
                        if (item >= list2.Count)
                        {
                            if (list2.Count == 0)
                            {
                                list2.Add(index);
                            }
                            // The space a cell needs for its edges. On each side it is the larger
                            // of half the border's rendered width and the padding, with border
                            // index 2 paired with right padding and index 0 with left padding. For
                            // example, a 1.0 border with 5.4 padding on both sides gives 10.8.
                            double num12 = (inheritedBorders[2].Style == BorderStyle.None) ? 0.0 : (inheritedBorders[2].RenderedWidth * 0.5);
                            double num13 = Math.Max(num12, inheritedData.Padding.Value.Right);
                            double num14 = (inheritedBorders[0].Style == BorderStyle.None) ? 0.0 : (inheritedBorders[0].RenderedWidth * 0.5);
                            double num15 = num13 + Math.Max(num14, inheritedData.Padding.Value.Left);
                            for (int m = 0; m < list2.Count; m++)
                            {
                                // The part of the needed edge space not yet covered by the span's
                                // conflict widths is split evenly over the open columns. Without
                                // autoresize, 1 more is added. For example, 10.8 over two empty
                                // columns gives 5.4 each, or 5.9 each without autoresize.
                                if (this.TableFormat.AutomaticallyResizeToFitContents.Value)
                                {
                                    conflictTableColumnWidth[list2[m]] = Math.Max(conflictTableColumnWidth[list2[m]], ((num15 - num8) + conflictTableColumnWidth[list2[m]]) / ((double)list2.Count));
                                }
                                else
                                {
                                    conflictTableColumnWidth[list2[m]] = Math.Max(conflictTableColumnWidth[list2[m]], (((1.0 + num15) - num8) + conflictTableColumnWidth[list2[m]]) / ((double)list2.Count));
                                }
                                if (!isColumnCalc[list2[m]])
                                {
                                    isColumnCalc[list2[m]] = true;
                                    flag2 = true;
                                }
                            }
                            // A point-width cell spreads the part of its preferred width not
                            // covered by known widths evenly over its open columns. Those columns
                            // never drop below their conflict width. For example, 100 preferred,
                            // 40 known and two open columns give 30 each.
                            if (inheritedData.PreferredWidth.Value.Unit == TableWidthUnit.Point)
                            {
                                for (int n = 0; n < list2.Count; n++)
                                {
                                    tableColums[list2[n]] = Math.Max(tableColums[list2[n]], ((inheritedData.PreferredWidth.Value.Value - num9) + tableColums[list2[n]]) / ((double)list2.Count));
                                    tableColums[list2[n]] = Math.Max(tableColums[list2[n]], conflictTableColumnWidth[list2[n]]);
                                    minAppliedEachColumn[list2[n]] = false;
                                    if (!isColumnCalc[list2[n]])
                                    {
                                        isColumnCalc[list2[n]] = true;
                                        flag2 = true;
                                    }
                                }
                            }
                            // A percentage cell gives each open column the cell's fraction minus
                            // the fractions the span already holds. For example, 30% with 0.1
                            // already held gives 0.2.
                            if (inheritedData.PreferredWidth.Value.Unit == TableWidthUnit.Percentage)
                            {
                                for (int num17 = 0; num17 < list2.Count; num17++)
                                {
                                    tableColumsPercent[list2[num17]] = Math.Max(tableColumsPercent[list2[num17]], (inheritedData.PreferredWidth.Value.Value / 100.0) - num10);
                                    minAppliedEachColumn[list2[num17]] = false;
                                    if (!isColumnCalc[list2[num17]])
                                    {
                                        isColumnCalc[list2[num17]] = true;
                                        flag2 = true;
                                    }
                                }
                            }
                        }
                        num5++;
                    }
                    // Columns after the row's cells (GridAfter) are put off until the pass counter
                    // reaches GridAfter − 1. After that, the column past the summed trailing
                    // columns is made at least 1 − their width sum. For example, with GridAfter 1
                    // the column at the cursor gets at least 1.
                    if (row.RowFormat.GridAfter != 0)
                    {
                        if ((row.RowFormat.GridAfter - 1) > num6)
                        {
                            flag2 = true;
                        }
                        else
                        {
                            double num18 = 0.0;
                            for (int num19 = 0; num19 < (row.RowFormat.GridAfter - 1); num19++)
                            {
                                if (tableColums.Count < num5)
                                {
                                    break;
                                }
                                num18 += tableColums[num5];
                                num5++;
                            }
                            if (tableColums.Count >= num5)
                            {
                                double num20 = 1.0;
                                tableColums[num5] = Math.Max(tableColums[num5], num20 - num18);
                                if (!isColumnCalc[num5])
                                {
                                    isColumnCalc[num5] = true;
                                    flag2 = true;
                                }
                            }
                        }
                    }
                }
                // A pass that made no progress while columns remain open allows cells with one
                // more open column. For example, a cell spanning two new columns is skipped in
                // pass one and handled in pass two.
                if (!isColumnCalc.All<bool>(f => f) && !flag2)
                {
                    item++;
                    flag2 = true;
                }
                // item grows by one on each pass without progress, so once it exceeds the column
                // count the loop ends.
                if (item > isColumnCalc.Count)
                {
                    break;
                }
                num6++;
            }
            // Without autoresize, columns that no cell gave a width take the table grid's
            // preferred width, or 0 beyond the grid, and never less than num.
            for (int num21 = 0; num21 < tableColums.Count; num21++)
            {
                if (!this.TableFormat.AutomaticallyResizeToFitContents.Value && minAppliedEachColumn[num21])
                {
                    tableColums[num21] = Math.Max((double)((this._table.Columns.Count > num21) ? this._table.Columns[num21].PreferredWidth : 0), num);
                }
            }
            List<double> list5 = new List<double>(tableColums.Count);
            for (int num24 = 0; num24 < tableColums.Count; num24++)
            {
                list5.Add(0.0);
            }
            // tableColumsFixed holds the table grid width per column, with num for columns beyond
            // the grid. minWidthColums and maxWidthColums start at zero.
            List<double> tableColumsFixed = new List<double>(list5);
            List<double> minWidthColums = new List<double>(list5);
            List<double> maxWidthColums = new List<double>(list5);
            for (int num25 = 0; num25 < tableColums.Count; num25++)
            {
                if (tableColumsFixed.Count > num25)
                {
                    if (this._table.Columns.Count > num25)
                    {
                        tableColumsFixed[num25] = this._table.Columns[num25].PreferredWidth;
                    }
                    else
                    {
                        tableColumsFixed[num25] = num;
                    }
                }
                else
                {
                    tableColumsFixed.Add(num);
                }
            }
            if (this.TableFormat.AutomaticallyResizeToFitContents.Value)
            {
                // Column weights of at least num and at least 1, so the divisions by a span's
                // summed weight below never divide by zero.
                List<double> needTableWidth = new List<double>(list5);
                for (int num26 = 0; num26 < tableColums.Count; num26++)
                {
                    needTableWidth[num26] = Math.Max(Math.Max(tableColums[num26], num), 1.0);
                }
                // Trial state for measuring content. AutoFittingMode stops nested tables from
                // filling their own width caches, and overflow is allowed so content is measured
                // at full width. This loop formats the row frames but does not call AddChild on
                // them.
                FormatState state2 = state.Clone();
                state2.AutoFittingMode = true;
                state2.AllowHorizontalOverflow = true;
                state2.AllowVerticalOverflow = true;
                state2.AllowFloatings = false;
                state2.AllowNotes = false;
                state2.CurrentCollection = this._table.Rows;
                state2.CurrentElement = this._table.Rows.GetFirstElement();
                while (state2.CurrentElement != null)
                {
                    FrameBase base3 = state2.CurrentElement.CreateFrame(this, state2);
                    base3.Format(state2);
                    TableRowFrame f = base3 as TableRowFrame;
                    int num27 = ((TableRow)f.ParentElement).RowFormat.GridBefore;
                    foreach (TableCellFrame frame3 in f.ChildFrames)
                    {
                        TableCell parentElement = (TableCell)frame3.ParentElement;
                        TableCellFormatData data2 = parentElement.CellFormat.GetInheritedData(true);
                        double num28 = 0.0;
                        double num29 = 0.0;
                        // The minimum width is the widest child frame of the cell text plus the
                        // cell's left and right padding. The maximum is the largest per-child sum
                        // of child widths. For paragraphs, each non-empty child also adds its
                        // height divided by 2.4.
                        if (frame3.CellText.ChildFrames.Any<FrameBase>())
                        {
                            num28 = frame3.CellText.ChildFrames.Max<FrameBase>(par => par.Bounds.Width) + (data2.Padding.Value.Left + data2.Padding.Value.Right);
                            num29 = frame3.CellText.ChildFrames.Max<FrameBase>(delegate (FrameBase par)
                            {
                                if (par is ParagraphFrame)
                                {
                                    return ((ParagraphFrame)par).ChildFrames.Sum<FrameBase>(delegate (FrameBase word)
                                    {
                                        if (word.Bounds.Width != 0.0)
                                        {
                                            return word.Bounds.Width + (word.Bounds.Height / 2.4);
                                        }
                                        return 0.0;
                                    });
                                }
                                if (par is FramesContainer)
                                {
                                    return ((FramesContainer)par).ChildFrames.Sum<FrameBase>(word => word.Bounds.Width);
                                }
                                return 0.0;
                            });
                        }
                        // A cell's measured widths are shared out over its spanned columns in
                        // proportion to their weights. Only single-column cells set minimums. For
                        // example, a maximum of 200 over weights 30 and 70 gives 60 and 140.
                        double num32 = 0.0;
                        for (int num33 = 0; num33 < parentElement.ColumnSpan; num33++)
                        {
                            num32 += needTableWidth[num27 + num33];
                        }
                        for (int num34 = 0; num34 < parentElement.ColumnSpan; num34++)
                        {
                            if (parentElement.ColumnSpan == 1)
                            {
                                minWidthColums[num27] = Math.Max(minWidthColums[num27], (num28 * needTableWidth[num27]) / num32);
                            }
                            maxWidthColums[num27] = Math.Max(maxWidthColums[num27], (num29 * needTableWidth[num27]) / num32);
                            num27++;
                        }
                    }
                    state2.CurrentElement = state2.CurrentElement.NextSibling;
                }
                // The natural width per column is at least its derived width and at least its
                // measured minimum. The maximum is raised to at least the derived width and the
                // grid width.
                for (int num35 = 0; num35 < needTableWidth.Count; num35++)
                {
                    needTableWidth[num35] = Math.Max(tableColums[num35], minWidthColums[num35]);
                    maxWidthColums[num35] = Math.Max(tableColums[num35], maxWidthColums[num35]);
                    maxWidthColums[num35] = Math.Max(tableColumsFixed[num35], maxWidthColums[num35]);
                }
                List<double> list6 = new List<double>();
                double num37;
                // Here the derived widths take the role of fixed widths, so columns with any
                // derived width are treated as fixed.
                list6 = this.ScalingToProcent(needTableWidth, tableColumsPercent, tableColums, minWidthColums, maxWidthColums, out num37, num3);
                // With no target and room left over, columns grow to their maximum widths if those
                // all fit. Otherwise the spare width goes to the columns not computed from cell
                // settings, in proportion to their maximum widths, and the fractions are
                // recomputed. For example, 100 spare over maximums of 150 and 50 adds 75 and 25.
                if ((num3 == 0.0) && (needTableWidth.Sum() < num2))
                {
                    if (maxWidthColums.Sum() < num2)
                    {
                        for (int num38 = 0; num38 < needTableWidth.Count; num38++)
                        {
                            needTableWidth[num38] = Math.Max(needTableWidth[num38], maxWidthColums[num38]);
                        }
                    }
                    else
                    {
                        double num39 = num2 - needTableWidth.Sum();
                        double num40 = 0.0;
                        for (int num41 = 0; num41 < needTableWidth.Count; num41++)
                        {
                            if (!isColumnCalc[num41])
                            {
                                num40 += maxWidthColums[num41];
                            }
                        }
                        for (int num42 = 0; num42 < needTableWidth.Count; num42++)
                        {
                            if (!isColumnCalc[num42])
                            {
                                needTableWidth[num42] += (num39 / num40) * maxWidthColums[num42];
                            }
                        }
                        for (int num43 = 0; num43 < needTableWidth.Count; num43++)
                        {
                            list6[num43] = needTableWidth[num43] / needTableWidth.Sum();
                        }
                    }
                }
                // num44 is the scaled natural table width. With no target it becomes the target.
                // Otherwise the scale is raised so the scaled width reaches the target.
                double num44 = needTableWidth.Sum() * num37;
                if (num3 == 0.0)
                {
                    num3 = num44;
                }
                else if (num37 < (num3 / needTableWidth.Sum()))
                {
                    num37 = num3 / needTableWidth.Sum();
                }
                switch (this.TableFormat.PreferredWidth.Value.Unit)
                {
                    // flag is never set for auto widths, so an auto table wider than the space
                    // left of the indent is clamped to that space.
                    case TableWidthUnit.Auto:
                        if (num44 <= (num2 - this.TableFormat.IndentFromLeft.Value))
                        {
                            num3 = num44;
                        }
                        else if (!flag)
                        {
                            num3 = num2 - this.TableFormat.IndentFromLeft.Value;
                        }
                        break;

                    // Point width. If the minimums already fill the target, the table takes the
                    // minimums when it was too wide for the space. Otherwise the target is widened
                    // to the available width minus the indent. In all other cases the minimum sum
                    // wins only when both the minimums and the preferred width reach the natural
                    // width.
                    case TableWidthUnit.Point:
                        if (flag && (minWidthColums.Sum() >= num3))
                        {
                            num3 = minWidthColums.Sum();
                        }
                        else if (!flag && (minWidthColums.Sum() >= num3))
                        {
                            if (num3 < (num2 - this.TableFormat.IndentFromLeft.Value))
                            {
                                num3 = num2 - this.TableFormat.IndentFromLeft.Value;
                            }
                        }
                        else
                        {
                            if ((minWidthColums.Sum() >= num44) && (this.TableFormat.PreferredWidth.Value.Value >= num44))
                            {
                                num3 = minWidthColums.Sum();
                            }
                            else
                            {
                                num3 = this.TableFormat.PreferredWidth.Value.Value;
                            }
                        }
                        break;

                    case TableWidthUnit.Percentage:
                        // Percentage width. The base is the available width, minus the indent in
                        // the newer mode. The result is the preferred share of it, unless the
                        // minimums are larger or already fill the base. For example, 50% of 468
                        // with no indent gives 234.
                        if (this.IsOldVersion)
                        {
                            num3 = num2;
                        }
                        else
                        {
                            num3 = num2 - this.TableFormat.IndentFromLeft.Value;
                        }
                        if (flag && (minWidthColums.Sum() >= num3))
                        {
                            num3 = minWidthColums.Sum();
                        }
                        else if (flag || !(minWidthColums.Sum() >= num3))
                        {
                            if (((minWidthColums.Sum() >= num44) && (((this.TableFormat.PreferredWidth.Value.Value / 100.0) * (num3 + this.TableFormat.IndentFromLeft.Value)) - this.TableFormat.IndentFromLeft.Value) >= num44))
                            {
                                num3 = minWidthColums.Sum();
                            }
                            else if (this.IsOldVersion)
                            {
                                num3 = (this.TableFormat.PreferredWidth.Value.Value / 100.0) * num3;
                            }
                            else
                            {
                                num3 = ((this.TableFormat.PreferredWidth.Value.Value / 100.0) * (num3 + this.TableFormat.IndentFromLeft.Value)) - this.TableFormat.IndentFromLeft.Value;
                            }
                        }
                        break;
                }
                // Minimums that fill a target too wide for the space are returned unchanged.
                if (flag && (minWidthColums.Sum() >= num3))
                {
                    return minWidthColums.ToArray();
                }
                if (!flag && ((minWidthColums.Sum() >= num3) && (minWidthColums.Sum() <= num2)))
                {
                    return minWidthColums.ToArray();
                }
                // Minimums that fill the target but exceed the available width are scaled down to
                // the target. For example, available 500, minimums 300 and 300 and target 400 give
                // 200 and 200.
                if (!flag && (minWidthColums.Sum() >= num3))
                {
                    double num45 = num3 / minWidthColums.Sum();
                    for (int num46 = 0; num46 < minWidthColums.Count; num46++)
                    {
                        minWidthColums[num46] = minWidthColums[num46] * num45;
                    }
                    return minWidthColums.ToArray();
                }
                // list7 holds each column's room above its minimum at the scaled width num48.
                List<double> list7 = new List<double>();
                double num47 = 0.0;
                double num48 = needTableWidth.Sum() * num37;
                for (int num49 = 0; num49 < needTableWidth.Count; num49++)
                {
                    list7.Add((list6[num49] * num48) - minWidthColums[num49]);
                    if (tableColumsPercent[num49] == 0.0)
                    {
                        num47 += list7[num49];
                    }
                }
                // If the scaled width fits the target, each column gets its fraction of num48.
                // Otherwise each column keeps its minimum plus a share of its room, scaled so the
                // total equals the target. For example, minimums 100 and 100, room 100 and 300,
                // and target 300 give a factor of 0.25, so the widths are 125 and 175.
                if (num48 <= num3)
                {
                    for (int num50 = 0; num50 < needTableWidth.Count; num50++)
                    {
                        minWidthColums[num50] = list6[num50] * num48;
                    }
                    return minWidthColums.ToArray();
                }
                if (num48 > num3)
                {
                    double num51 = (num3 - minWidthColums.Sum()) / list7.Sum();
                    for (int num52 = 0; num52 < needTableWidth.Count; num52++)
                    {
                        minWidthColums[num52] = minWidthColums[num52] + (list7[num52] * num51);
                    }
                    return minWidthColums.ToArray();
                }
            }
            else
            {
                // Without autoresize, open columns take the larger of the grid width and num, and
                // weights are at least 1. minWidthColums and maxWidthColums are still all zero, so
                // any leftover fraction is split equally.
                List<double> list8 = new List<double>(list5);
                for (int num53 = 0; num53 < tableColums.Count; num53++)
                {
                    if (!isColumnCalc[num53])
                    {
                        tableColums[num53] = Math.Max(tableColumsFixed[num53], num);
                    }
                    list8[num53] = Math.Max(tableColums[num53], 1.0);
                }
                List<double> list9 = new List<double>();
                double num54;
                list9 = this.ScalingToProcent(list8, tableColumsPercent, tableColums, minWidthColums, maxWidthColums, out num54, num3);
                // With no target, the width is the scaled natural width. If that is wider than the
                // available space, the width becomes the natural sum when the sum alone exceeds
                // the space, and the available width otherwise.
                if (num3 == 0.0)
                {
                    num3 = list8.Sum() * num54;
                    if (num3 > num2)
                    {
                        if (list8.Sum() > num2)
                        {
                            num3 = list8.Sum();
                        }
                        else
                        {
                            num3 = num2;
                        }
                    }
                }
                for (int num55 = 0; num55 < list8.Count; num55++)
                {
                    minWidthColums[num55] = list9[num55] * num3;
                }
                return minWidthColums.ToArray();
            }
            // Reached only when both comparisons above are false, which for doubles means a NaN is
            // involved. NaN widths are set to 0.
            for (int num56 = 0; num56 < minWidthColums.Count; num56++)
            {
                if (double.IsNaN(minWidthColums[num56]))
                {
                    minWidthColums[num56] = 0.0;
                }
            }
            return minWidthColums.ToArray();
        }

        /// <summary>
        /// Moves the cell text of each non-top-aligned cell down inside its cell. Continuation
        /// cells of a vertical merge are skipped. Clamping at 0 keeps the text from moving above
        /// the cell.
        /// </summary>
        public void CalcVerticalAlign()
        {
            if (this.LastChild != null)
            {
                foreach (FrameBase base2 in ChildFrames)
                {
                    foreach (TableCellFrame frame2 in ((TableRowFrame)base2).ChildFrames)
                    {
                        if (frame2.CellFormat.VerticalAlignment.Value != VerticalAlignment.Top)
                        {
                            if ((frame2.VerticalMergeRootCell == null) || (frame2.VerticalMergeRootCell == frame2))
                            {
                                // Horizontal text. Center places the top at top padding + (height
                                // − bottom padding − top padding − text height) / 2, and bottom
                                // places it at height − bottom padding − text height. For example,
                                // height 40, paddings 2 and 2, and text height 20 give 10 for
                                // center and 18 for bottom. A merge root uses the merged
                                // rectangle's height and the bottom padding of the row returned
                                // for that rectangle.
                                if (frame2.CellFormat.TextDirection.Value == TextDirection.LeftToRight)
                                {
                                    if (frame2.VerticalMergeRootCell != null)
                                    {
                                        Rectangle rectangle;
                                        Padding paddingTopBottom = (frame2.GetBoundsVerticalMerge(out rectangle).Parent as TableRowFrame).PaddingTopBottom;
                                        frame2.CellText.Bounds = new Rectangle(frame2.CellText.Bounds.Left, Math.Max(0.0, (frame2.VerticalMergeRootCell.CellFormat.VerticalAlignment.Value == VerticalAlignment.Center) ? ((rectangle.Height - paddingTopBottom.Bottom) - frame2.CellText.Bounds.Height) / 2.0 : ((rectangle.Height - paddingTopBottom.Bottom) - frame2.CellText.Bounds.Height)), frame2.CellText.Bounds.Width, frame2.CellText.Bounds.Height);
                                    }
                                    else
                                    {
                                        frame2.CellText.Bounds = new Rectangle(frame2.CellText.Bounds.Left, Math.Max(0.0, (frame2.CellFormat.VerticalAlignment.Value == VerticalAlignment.Center) ? (((TableRowFrame)frame2.Parent).PaddingTopBottom.Top + ((((frame2.Bounds.Height - ((TableRowFrame)frame2.Parent).PaddingTopBottom.Bottom) - ((TableRowFrame)frame2.Parent).PaddingTopBottom.Top) - frame2.CellText.Bounds.Height) / 2.0)) : ((frame2.Bounds.Height - ((TableRowFrame)frame2.Parent).PaddingTopBottom.Bottom) - frame2.CellText.Bounds.Height)), frame2.CellText.Bounds.Width, frame2.CellText.Bounds.Height);
                                    }
                                }
                                else if ((frame2.VerticalMergeRootCell != null) && (frame2.VerticalMergeRootCell == frame2.Parent))
                                {
                                    Rectangle boundsVerticalMerge;
                                    frame2.GetBoundsVerticalMerge(out boundsVerticalMerge);
                                    // For rotated text the cell's width acts as its height. The
                                    // edge gap is the larger of half the border and the padding,
                                    // taken on the left for top-to-bottom text and on the right
                                    // otherwise. This branch uses the merge root's alignment
                                    // setting.
                                    double num = (frame2.CellFormat.TextDirection.Value == TextDirection.TopToBottom) ? Math.Max(frame2.Borders[0].RenderedWidth * 0.5, frame2.CellFormat.Padding.Value.Left) : Math.Max(frame2.Borders[2].RenderedWidth * 0.5, frame2.CellFormat.Padding.Value.Right);
                                    frame2.CellText.Bounds = new Rectangle(frame2.CellText.Bounds.Left, Math.Max(0.0, (frame2.VerticalMergeRootCell.CellFormat.VerticalAlignment.Value == VerticalAlignment.Center) ? (((frame2.Bounds.Width - num) - frame2.CellText.Bounds.Height)) / 2.0 : ((frame2.Bounds.Width - num) - frame2.CellText.Bounds.Height)), frame2.CellText.Bounds.Width, frame2.CellText.Bounds.Height);
                                }
                                else
                                {
                                    double num2 = (frame2.CellFormat.TextDirection.Value == TextDirection.TopToBottom) ? Math.Max(frame2.Borders[0].RenderedWidth * 0.5, frame2.CellFormat.Padding.Value.Left) : Math.Max(frame2.Borders[2].RenderedWidth * 0.5, frame2.CellFormat.Padding.Value.Right);
                                    frame2.CellText.Bounds = new Rectangle(frame2.CellText.Bounds.Left, Math.Max(0.0, (frame2.CellFormat.VerticalAlignment.Value == VerticalAlignment.Center) ? (((frame2.Bounds.Width - num2) - frame2.CellText.Bounds.Height)) / 2.0 : ((frame2.Bounds.Width - num2) - frame2.CellText.Bounds.Height)), frame2.CellText.Bounds.Width, frame2.CellText.Bounds.Height);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats the cell text of every cell whose text is not left-to-right, after the rows have
        /// their final heights. The text block's height becomes the cell's or merged rectangle's
        /// height minus the row paddings. Format calls this before CalcVerticalAlign, so alignment
        /// sees the formatted text heights.
        /// </summary>
        public void FormatTopToBottom(FormatState state)
        {
            if (this.LastChild != null)
            {
                foreach (FrameBase base2 in ChildFrames)
                {
                    foreach (TableCellFrame frame2 in ((TableRowFrame)base2).ChildFrames.Where<FrameBase>(f => ((TableCellFrame)f).CellFormat.TextDirection.Value != TextDirection.LeftToRight))
                    {
                        if ((frame2.VerticalMergeRootCell == null) || (frame2 == frame2.VerticalMergeRootCell))
                        {
                            // Each rotated cell gets its own copy of the state, without floatings
                            // and with TableCell pointing to the cell.
                            FormatState state2 = state.Clone();
                            state2.AllowFloatings = false;
                            state2.TableCell = frame2;
                            if ((frame2.VerticalMergeRootCell != null) && (frame2 == frame2.VerticalMergeRootCell))
                            {
                                Rectangle rectangle;
                                Padding paddingTopBottom = (frame2.GetBoundsVerticalMerge(out rectangle).Parent as TableRowFrame).PaddingTopBottom;
                                Padding padding3 = (frame2.Parent as TableRowFrame).PaddingTopBottom;
                                frame2.CellText.Bounds = new Rectangle(frame2.CellText.Bounds.Left, frame2.CellText.Bounds.Top, frame2.CellText.Bounds.Width, ((rectangle.Height - padding3.Top) - paddingTopBottom.Bottom));
                            }
                            else
                            {
                                Padding paddingTopBottom = (frame2.Parent as TableRowFrame).PaddingTopBottom;
                                frame2.CellText.Bounds = new Rectangle(frame2.CellText.Bounds.Left, frame2.CellText.Bounds.Top, frame2.CellText.Bounds.Width, ((frame2.Bounds.Height - paddingTopBottom.Top) - paddingTopBottom.Bottom));
                            }
                            frame2.CellText.Format(state2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Positions the frame, formats rows into it until they run out or one does not fit, then
        /// sets size and alignment. For floating tables it also handles the two-pass wrap
        /// registration. Returns NeedRestart whenever a row or the floating registration asks for
        /// it.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            // Changes are made to a copy, so the caller's state keeps its page and column break
            // setting.
            FormatState state2 = state.Clone();
            TextWrapItem wrappingItem = null;
            state2.AllowPageAndColumnBreak = false;
            // Column widths are computed once per table and reused by every later fragment. In a
            // trial (AutoFittingMode) pass nothing is computed, and the final bounds fall back to
            // the widest row.
            if (!this._table.CachedColumnWidths.IsValueCreated && !state2.AutoFittingMode)
            {
                this._table.CachedColumnWidths.Value = this.CalculateAutoFit(state2);
            }
            // Default placement is below the previous sibling, or at 0, and shifted by the left
            // indent.
            double offsetTop = (this.PreviousSibling != null) ? this.PreviousSibling.Bounds.Bottom : 0.0;
            double offsetLeft = this.TableFormat.IndentFromLeft.Value;
            if (this._table.Positioning.IsFloating)
            {
                // A floating table whose wrap entry was rejected does not fit here. An existing
                // entry is marked Fixed, which marks this as the second pass.
                if ((state.TextWrapping != null) && state.TextWrapping.TryGetValue(this._table, out wrappingItem) && (wrappingItem.State == AnchorState.Rejected))
                {
                    return FormatResult.OutOfBounds;
                }
                if (wrappingItem != null)
                {
                    wrappingItem.State = AnchorState.Fixed;
                }
                // The containing text block is enlarged for the time rows are formatted: by a
                // fixed amount with several text columns, and by the bottom page margin otherwise.
                // The shrink after the row loop tests the same conditions and subtracts the same
                // amounts.
                if (state.Section.PageSetup.TextColumns.Count > 1)
                {
                    TextBlock block = (TextBlock)base.Ancestors(false).First<FrameBase>(c => (c is TextBlock));
                    block.Bounds = new Rectangle(block.Bounds.Left, block.Bounds.Top, block.Bounds.Width, block.Bounds.Height + 5000.0);
                }
                else if (wrappingItem == null)
                {
                    TextBlock block2 = (TextBlock)base.Ancestors(false).First<FrameBase>(c => (c is TextBlock));
                    block2.Bounds = new Rectangle(block2.Bounds.Left, block2.Bounds.Top, block2.Bounds.Width, block2.Bounds.Height + state.Page.PageSetup.PageMargins.Bottom);
                }
                // First pass of a floating table: the offsets come from its anchor settings. The
                // horizontal part is skipped in trial mode because it needs the cached widths.
                if (wrappingItem == null)
                {
                    double anchorWidth = 0.0;
                    if (!state.AutoFittingMode)
                    {
                        var horizontalPosition = this._table.Positioning.HorizontalPosition;
                        switch (horizontalPosition.PositionType)
                        {
                            // Page-relative values are measured from the page edge, so the
                            // parent's offset on the page is subtracted first. The position value
                            // is then added.
                            case HorizontalPositionType.Absolute:
                                if (base.Parent is CellText)
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? -base.Parent.Bounds.Left : 0.0;
                                }
                                else
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? -base.Parent.GetRelativeBounds(rt => (rt is Page)).Left : 0.0;
                                }
                                offsetLeft += horizontalPosition.Value;
                                break;

                            case HorizontalPositionType.Left:
                            case HorizontalPositionType.Inside:
                                if (base.Parent is CellText)
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? (0.0 - base.Parent.Bounds.Left) : 0.0;
                                }
                                else
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? (0.0 - base.Parent.GetRelativeBounds(rt => (rt is Page)).Left) : ((horizontalPosition.RelativeTo == HorizontalPositionAnchor.Column) ? base.Parent.GetRelativeBounds(rt => (rt is Page)).Left : 0.0);
                                }
                                break;

                            // Centering places the table in the middle of the anchor's width. For
                            // example, a page 612 wide and a table 400 wide add (612 − 400) / 2 =
                            // 106 to the offset.
                            case HorizontalPositionType.Center:
                                if (base.Parent is CellText)
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? 0.0 : (((horizontalPosition.RelativeTo == HorizontalPositionAnchor.Column) || (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Margin)) ? base.GetRelativeBounds(rt => (rt is CellText)).Left : 0.0);
                                }
                                else
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? (0.0 - base.Parent.GetRelativeBounds(rt => (rt is Page)).Left) : 0.0;
                                }
                                anchorWidth = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? state.Page.Bounds.Width : (((horizontalPosition.RelativeTo == HorizontalPositionAnchor.Column) || (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Margin)) ? base.Parent.Bounds.Width : 0.0);
                                offsetLeft += (anchorWidth - this._table.CachedColumnWidths.Value.Sum()) / 2.0;
                                break;

                            // Right and outside alignment put the table's right edge on the
                            // anchor's right edge. The page anchor's width is reduced by the
                            // parent's left offset on the page or in its table cell.
                            case HorizontalPositionType.Right:
                            case HorizontalPositionType.Outside:
                                if (base.Parent is CellText)
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? 0.0 : (((horizontalPosition.RelativeTo == HorizontalPositionAnchor.Column) || (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Margin)) ? base.GetRelativeBounds(rt => (rt is CellText)).Left : 0.0);
                                }
                                else
                                {
                                    offsetLeft = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? (0.0 - base.Parent.GetRelativeBounds(rt => (rt is Page)).Left) : 0.0;
                                }
                                anchorWidth = (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page) ? (state.Page.Bounds.Width - base.Parent.GetRelativeBounds(rt => ((rt is Page) || (rt is TableCellFrame))).Left) : (((horizontalPosition.RelativeTo == HorizontalPositionAnchor.Column) || (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Margin)) ? base.Parent.Bounds.Width : 0.0);
                                offsetLeft = (offsetLeft + anchorWidth) - this._table.CachedColumnWidths.Value.Sum();
                                break;
                        }
                    }
                    var verticalPosition = this._table.Positioning.VerticalPosition;
                    switch (verticalPosition.PositionType)
                    {
                        // Paragraph-relative absolute positions count from below the previous
                        // sibling, and the other anchors use the value as given.
                        case VerticalPositionType.Absolute:
                            offsetTop = (verticalPosition.RelativeTo == VerticalPositionAnchor.Paragraph) ? (((this.PreviousSibling != null) ? this.PreviousSibling.Bounds.Bottom : 0.0) + verticalPosition.Value) : verticalPosition.Value;
                            break;

                        case VerticalPositionType.Top:
                            offsetTop = (verticalPosition.RelativeTo == VerticalPositionAnchor.Page) ? verticalPosition.Value : ((verticalPosition.RelativeTo == VerticalPositionAnchor.Paragraph) ? base.GetRelativeBounds(rt => (rt is Page)).Top : ((verticalPosition.RelativeTo == VerticalPositionAnchor.TopMargin) ? base.Parent.GetRelativeBounds(rt => (rt is Page)).Top : 0.0));
                            break;

                        // Center and bottom get a provisional top here. The final top is set after
                        // the rows are formatted, once the height is known.
                        case VerticalPositionType.Center:
                        case VerticalPositionType.Bottom:
                            offsetTop = (this.PreviousSibling != null) ? (this.PreviousSibling.Bounds.Bottom + state.Page.PageSetup.PageMargins.Bottom) : 0.0;
                            break;
                    }
                    // A continuation fragment at the top of its container starts at 0.
                    if ((this.PreviousSibling == null) && (this.PreviousFragment != null))
                    {
                        offsetTop = 0.0;
                    }
                }
                else
                {
                    // Second pass: the table sits at the recorded floating position with zero
                    // size, and the item's wrap bounds are cleared until they are measured again
                    // below.
                    this.FloatingBounds = wrappingItem.FloatingBounds;
                    wrappingItem.WrapBounds = default(Rectangle);
                    base.Bounds = new Rectangle(wrappingItem.FloatingBounds.Left, wrappingItem.FloatingBounds.Top, 0.0, 0.0);
                }
            }
            if (wrappingItem == null)
            {
                // Non-floating, or first-pass floating: the older mode moves a table that is not
                // inside a cell left by the first cell's left padding. A table under a top-level
                // text block is moved again by the same amount, so both shifts can apply together.
                if (this.IsOldVersion && !(base.Parent is CellText))
                {
                    TableCell firstCell = this.ParentElement.GetChildElements(true).FirstOrDefault<Element>(p => (p is TableCell)) as TableCell;
                    if (firstCell != null)
                    {
                        offsetLeft -= firstCell.CellFormat.GetInheritedData(true).Padding.Value.Left;
                    }
                }
                if (base.Ancestors(false).Any<FrameBase>(p => ((p is TextBlock) && (((TextBlock)p).Parent == null))))
                {
                    TableCell firstCell = this.ParentElement.GetChildElements(true).FirstOrDefault<Element>(p => (p is TableCell)) as TableCell;
                    if (firstCell != null)
                    {
                        offsetLeft -= firstCell.CellFormat.GetInheritedData(true).Padding.Value.Left;
                    }
                }
                // The size starts at zero and is set from the rows after they are formatted.
                base.Bounds = new Rectangle(offsetLeft, offsetTop, 0.0, 0.0);
            }
            // If FindLastLower returns a frame, formatting resumes at its row element: the same
            // row when that frame continues, or the next row otherwise. Without one, formatting
            // starts at the first row.
            FrameBase base3 = this.FindLastLower();
            if (base3 != null)
            {
                state2.CurrentCollection = base3.ParentElement.ParentCollection;
                state2.CurrentElement = base3.HasFollowFragment ? base3.ParentElement : base3.ParentElement.NextSibling;
            }
            else
            {
                state2.CurrentCollection = this._table.Rows;
                state2.CurrentElement = state2.CurrentCollection.GetFirstElement();
            }
            FormatResult done = FormatResult.DoneAndContinue;
            while (state2.CurrentElement != null)
            {
                FrameBase child = state2.CurrentElement.CreateFrame(this, state2);
                this.AddChild(child);
                done = child.Format(state2);
                // A restart requested by a row is passed up at once, without shrinking the text
                // block back.
                if (done == FormatResult.NeedRestart)
                {
                    return FormatResult.NeedRestart;
                }
                // A row that does not fit, or that finishes with Done but may not break across
                // pages (unless single-paragraph mode is allowed), is removed with
                // TruncateBeforeSelf. The row before it is then formatted again as the last row.
                if ((done == FormatResult.OutOfBounds) || ((done == FormatResult.Done) && (!((TableRow)child.ParentElement).RowFormat.AllowBreakAcrossPages && !state2.AllowSingleParagraphMode)))
                {
                    child.TruncateBeforeSelf();
                    if (this.LastChild == null)
                    {
                        break;
                    }
                    state2.CurrentElement = this.LastChild.ParentElement;
                    this.LastChild.Format(state2);
                    break;
                }
                // Single-paragraph mode is allowed only for the first row formatted.
                state2.AllowSingleParagraphMode = false;
                state2.SingleParagraphMode = false;
                // Done ends the loop after the last row is formatted again. The table then
                // continues when that row has a follow fragment.
                if (done == FormatResult.Done)
                {
                    if (this.LastChild == null)
                    {
                        break;
                    }
                    this.LastChild.Format(state2);
                    break;
                }
                state2.CurrentElement = state2.CurrentElement.NextSibling;
            }
            if (((Table)this.ParentElement).Positioning.IsFloating)
            {
                if (state.Section.PageSetup.TextColumns.Count > 1)
                {
                    TextBlock block = (TextBlock)base.Ancestors(false).First<FrameBase>(c => (c is TextBlock));
                    block.Bounds = new Rectangle(block.Bounds.Left, block.Bounds.Top, block.Bounds.Width, block.Bounds.Height - 5000.0);
                }
                else if (wrappingItem == null)
                {
                    TextBlock block2 = (TextBlock)base.Ancestors(false).First<FrameBase>(c => (c is TextBlock));
                    block2.Bounds = new Rectangle(block2.Bounds.Left, block2.Bounds.Top, block2.Bounds.Width, block2.Bounds.Height - state.Page.PageSetup.PageMargins.Bottom);
                }
            }
            // The height is the children's bottom plus the Right value of the last row's
            // PaddingTopBottom.
            double right = 0.0;
            if (this.LastChild != null)
            {
                right = ((TableRowFrame)this.LastChild).PaddingTopBottom.Right;
            }
            Rectangle childBounds = this.GetChildBounds();
            if (this._table.CachedColumnWidths.IsValueCreated)
            {
                // Non-left alignment uses the container's width: the narrowest section child, the
                // page text width, the parent's width, or the block's width. Right alignment puts
                // the left edge at width − table, and center at half of that, replacing the
                // indent. For example, 468 − 400 = 68 gives 34 for center.
                if (this.TableFormat.Alignment.Value != HorizontalAlignment.Left)
                {
                    TextBlock contain = (TextBlock)base.Ancestors(false).First<FrameBase>(fb => (fb is TextBlock));
                    double num = 0.0;
                    num = (contain.Parent is SectionFrame) ? contain.Parent.ChildFrames.Min<FrameBase>(fb => fb.Bounds.Width) : ((contain.Parent is Page) ? ((Page)contain.Parent).TextBounds.Width : ((contain.Parent != null) ? contain.Parent.Bounds.Width : contain.Bounds.Width));
                    double num2 = num - this._table.CachedColumnWidths.Value.Sum();
                    if (this.TableFormat.Alignment.Value != HorizontalAlignment.Right)
                    {
                        num2 /= 2.0;
                    }
                    base.Bounds = new Rectangle(num2, base.Bounds.Top, childBounds.Width, childBounds.Bottom + right);
                }
                else
                {
                    base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, childBounds.Width, childBounds.Bottom + right);
                }
                this.FormatTopToBottom(state2);
                this.CalcVerticalAlign();
            }
            else
            {
                // Without cached widths, the width is the widest row frame. Enumerable.Max throws
                // on an empty sequence, so this needs at least one row.
                base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, ChildFrames.Max<FrameBase>(row => row.Bounds.Width), base.Bounds.Height);
            }
            // Some rows were placed, so the partial table is reported as Done and the rest goes to
            // a later fragment.
            if ((done == FormatResult.OutOfBounds) && base.HasChildren)
            {
                done = FormatResult.Done;
            }
            if (((Table)this.ParentElement).Positioning.IsFloating && !state.AutoFittingMode)
            {
                // First pass of a floating table, outside trial mode. With several text columns, a
                // table reaching below the page height minus the top margin is moved up, but not
                // above the negative top margin.
                if ((state.TextWrapping != null) && (wrappingItem == null))
                {
                    if (state.Section.PageSetup.TextColumns.Count > 1)
                    {
                        double num4 = state.Page.PageSetup.PageHeight - state.Page.Margins.Top;
                        if ((base.Bounds.Top + base.Bounds.Height) > num4)
                        {
                            base.Bounds = new Rectangle(base.Bounds.Left, Math.Max(-state.Page.Margins.Top, num4 - base.Bounds.Height), base.Bounds.Width, base.Bounds.Height);
                        }
                        else
                        {
                            base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, base.Bounds.Width, base.Bounds.Height);
                        }
                    }
                    // A first fragment anchored bottom or center gets its final top here. For the
                    // page anchor it is page height − height − top margin, and for the top-margin
                    // anchor it is the content height minus the table bottom. Center halves the
                    // top minus the top margin, and returns OutOfBounds when the rows ended with
                    // Done, before any wrap item is added.
                    if (this.PreviousFragment == null)
                    {
                        if ((((Table)this.ParentElement).Positioning.VerticalPosition.PositionType == VerticalPositionType.Bottom) || (((Table)this.ParentElement).Positioning.VerticalPosition.PositionType == VerticalPositionType.Center))
                        {
                            Rectangle relativeBounds = GetRelativeBounds(p => p is Page);
                            double top = relativeBounds.Top;
                            double pageHeight = state.Page.PageSetup.PageHeight;
                            if (((Table)this.ParentElement).Positioning.VerticalPosition.RelativeTo == VerticalPositionAnchor.Page)
                            {
                                top = (pageHeight - relativeBounds.Height) - state.Page.PageSetup.PageMargins.Top;
                            }
                            if (((Table)this.ParentElement).Positioning.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopMargin)
                            {
                                top = ((state.Page.PageSetup.PageHeight - state.Page.PageSetup.PageMargins.Bottom) - state.Page.PageSetup.PageMargins.Top) - base.Bounds.Bottom;
                            }
                            if (((Table)this.ParentElement).Positioning.VerticalPosition.PositionType == VerticalPositionType.Center)
                            {
                                top = (top - state.Page.PageSetup.PageMargins.Top) / 2.0;
                                if (done == FormatResult.Done)
                                {
                                    return FormatResult.OutOfBounds;
                                }
                            }
                            base.Bounds = new Rectangle(base.Bounds.Left, top, base.Bounds.Width, base.Bounds.Height);
                        }
                    }
                    // The position found is saved as a wrap item, and NeedRestart makes the caller
                    // format again. On that pass the item is found, so the table is not placed a
                    // second time.
                    TextWrapItem item2 = new TextWrapItem();
                    item2.FloatingBounds = base.Bounds;
                    item2.WrapBounds = base.GetRelativeBounds(p => (p is Page));
                    state.TextWrapping.Add(this._table, item2);
                    return FormatResult.NeedRestart;
                }
                // Second pass: the bounds are briefly set to the floating box to measure its
                // page-relative wrap bounds. The frame then collapses to a zero-size box below the
                // previous sibling, so it takes no space in the text flow.
                if ((state.TextWrapping != null) && (wrappingItem != null))
                {
                    Bounds = FloatingBounds;
                    wrappingItem.WrapBounds = GetRelativeBounds(p => (p is Page));
                    Bounds = new Rectangle(0d, (PreviousSibling != null) ? PreviousSibling.Bounds.Bottom : 0d, 0d, 0d);
                }
            }
            return done;
        }

        /// <summary>
        /// Draws the table. Floating tables first return to their saved position, measured relative
        /// to the enclosing cell text or text column. The transform is cloned so the caller's
        /// matrix is not changed by the translation.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            if (this._table.Positioning.IsFloating)
            {
                this.Bounds = this.FloatingBounds;
                if (base.Parent is CellText)
                {
                    this.Bounds = base.GetRelativeBounds(p => (p is CellText));
                }
                else
                {
                    this.Bounds = base.GetRelativeBounds(p => (p is TextColumn));
                }
            }
            tm = tm.Clone();
            tm.Translate(this.Bounds.Left, this.Bounds.Top);
            // A non-floating continuation fragment whose first row repeats draws the master
            // fragment's leading row frames first. Rows go on while they are marked to repeat or
            // are covered by a row span from a repeated row. For example, a header cell with
            // RowSpan 2 gives num = 2, so row 1 is drawn too, and drawing stops when the master
            // runs out of row frames.
            if (!this._table.Positioning.IsFloating && ((this._table.Rows.Count > 0) && (this._table.Rows[0].RowFormat.RepeatOnEachPage && (this.PreviousFragment != null))))
            {
                TableRow row = this._table.Rows[0];
                TableRowFrame current = (FragmentsBefore(true).FirstOrDefault(t => t.IsMasterFragment) as TableFrame).FirstChild as TableRowFrame;
                int num = 1;
                for (int i = 0; (i < num) || this._table.Rows[i].RowFormat.RepeatOnEachPage; i++)
                {
                    row = this._table.Rows[i];
                    num = Math.Max(num, i + row.Cells.Max(c => c.RowSpan));
                    current.Render(renderer, state, tm);
                    current =  current.NextSibling as TableRowFrame;
                    if (current == null)
                    {
                        break;
                    }
                }
            }
            // The fragment's own rows are drawn after any repeated header rows.
            base.Render(renderer, state, tm);
        }

        /// <summary>
        /// The table format is resolved with inheritance once here and kept for the life of the
        /// frame.
        /// </summary>
        public TableFrame(FramesContainer parent, PrivovanSoft.Document.Tables.Table table) : base(parent)
        {
            this._table = table;
            this._tableFormat = table.TableFormat.GetInheritedData(true);
        }
    }
}
