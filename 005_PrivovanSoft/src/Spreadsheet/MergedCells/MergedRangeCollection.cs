/*
 * Tracks a worksheet's merged cell ranges in a Hashtable keyed by the range object itself. Merge
 * refuses a range whose cells are already merged, records it, and works out which edge borders are
 * shared along each whole side. It then links every cell to the range and may move the first
 * cell's style and the shared borders onto the range. Unmerge removes the range and clears the
 * cell links. The copy constructor rebuilds each source range against the new worksheet through
 * Merge, and several steps depend on numbered feature flags.
 */
using RGXnvubeKteQ66ukmqv;
using WEbKV4SBSrXaPKHkvGT;
using cyvera.Spreadsheet;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Spreadsheet.MergedCells
{
    internal class MergedRangeCollection
    {
        #region Fields (2)

        private ExcelWorksheet worksheet;
        /// <summary>
        /// Key and value are the same MergedCellRange, so lookup and removal go by that object.
        /// </summary>
        private Hashtable ranges;

        #endregion Fields

        #region Constructors (2)

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MergedRangeCollection(ExcelWorksheet sheet)
        {
            this.ranges = new Hashtable();
            this.worksheet = sheet;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MergedRangeCollection(ExcelWorksheet sheet, MergedRangeCollection source)
        {
            this.ranges = new Hashtable();
            this.worksheet = sheet;
            foreach (MergedCellRange value in source.GetRanges())
            {
                // Each range goes through Merge, so with feature flag 4040 disabled the new
                // collection stays empty.
                this.Merge(new MergedCellRange(this.worksheet, value));
            }
        }

        #endregion Constructors

        #region Properties (1)

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICollection GetRanges()
        {
            // Returns the Hashtable's own Values collection rather than a snapshot, so it reflects
            // later merges and unmerges.
            return this.ranges.Values;
        }

        #endregion Properties

        #region Methods (4)

        // Private Methods (1) 

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetUniformBorder(CellStyle style, MergedCellRange range, IndividualBorder border, int row, int column, int rowStep, int columnStep)
        {
            // Walks one edge of the range from (row, column) by (rowStep, columnStep). It keeps
            // that side's border on style only when every cell on the edge shares the same line
            // style and color. At the first mismatch it sets None and Color.Empty and stops. With
            // feature flag 4036 enabled, style is left untouched.
            if (FeatureFlags.Current.IsEnabled(4036))
            {
                return;
            }
            CellBorder cellBorder = style.Borders[border];
            bool flag = true;
            // Example: for a range 2 rows high and 3 columns wide, the bottom edge starts at row
            // 1, column 0 with step (0, 1) and visits columns 0, 1 and 2.
            while (row < range.Height && column < range.Width)
            {
                CellBorder cellBorder2 = range[row, column].Style.Borders[border];
                if (flag)
                {
                    cellBorder.LineStyle = cellBorder2.LineStyle;
                    cellBorder.LineColor = cellBorder2.LineColor;
                    flag = false;
                }
                else if (cellBorder2.LineStyle != cellBorder.LineStyle || cellBorder2.LineColor != cellBorder.LineColor)
                {
                    cellBorder.LineStyle = LineStyle.None;
                    cellBorder.LineColor = Color.Empty;
                    return;
                }
                row += rowStep;
                column += columnStep;
            }
        }
        // Internal Methods (3) 

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddRange(MergedCellRange range)
        {
            // Hashtable.Add throws ArgumentException if the same range is already a key.
            this.ranges.Add(range, range);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Merge(MergedCellRange range)
        {
            // With feature flag 4040 disabled nothing happens: the range is not checked, not
            // recorded and not linked to its cells.
            if (FeatureFlags.Current.IsEnabled(4040))
            {
                if (range.IsAnyCellMerged)
                {
                    throw new ArgumentException("New merged range can't overlap with existing merged range.");
                }
                this.AddRange(range);
                CellStyle cellStyle = new CellStyle(this.worksheet.GetWorkbook());
                // Top and bottom walk across columns, while left and right walk down rows. The
                // cell borders are read here, before the loop below links the cells to the range.
                MergedRangeCollection.SetUniformBorder(cellStyle, range, IndividualBorder.Top, 0, 0, 0, 1);
                MergedRangeCollection.SetUniformBorder(cellStyle, range, IndividualBorder.Left, 0, 0, 1, 0);
                MergedRangeCollection.SetUniformBorder(cellStyle, range, IndividualBorder.Bottom, range.Height - 1, 0, 0, 1);
                MergedRangeCollection.SetUniformBorder(cellStyle, range, IndividualBorder.Right, 0, range.Width - 1, 1, 0);
                bool flag = false;
                CellStyle cellStyle2 = null;
                // Only the first cell visited can supply a style, and only when that cell's style
                // is not the default.
                foreach (ExcelCell excelCell in range)
                {
                    if (!flag)
                    {
                        if (!excelCell.IsStyleDefault)
                        {
                            cellStyle2 = excelCell.Style;
                        }
                        flag = true;
                    }
                    excelCell.SetMergedRange(range);
                }
                // The range takes the first cell's style only when the range has no value.
                if (range.Value == null && cellStyle2 != null)
                {
                    range.Style = cellStyle2;
                }
                StyleRecord styleRecord = cellStyle.GetStyleRecord();
                StyleRecord defaultRecord = this.worksheet.GetWorkbook().GetStyles().GetDefaultStyleRecord();
                // The collected borders are applied only when they differ from the workbook's
                // default style record. Otherwise the range style keeps its own borders.
                if (!StyleRecord.BordersEqual(styleRecord.BorderLineStyles, styleRecord.BorderColors, styleRecord.BorderFlags, defaultRecord.BorderLineStyles, defaultRecord.BorderColors, defaultRecord.BorderFlags))
                {
                    range.Style.Borders = cellStyle.Borders;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Unmerge(MergedCellRange range)
        {
            // Hashtable.Remove does nothing for a key that is not present, but the loop still
            // clears the link on every cell in the range.
            this.ranges.Remove(range);
            foreach (ExcelCell excelCell in range)
            {
                excelCell.ClearMergedRange();
            }
        }

        #endregion Methods
    }
}
