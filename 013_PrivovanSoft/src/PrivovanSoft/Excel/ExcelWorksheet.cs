using System;
using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// One sheet of the workbook: its cells, rows, columns, merged ranges and pictures.
    /// </summary>
    public sealed class ExcelWorksheet
    {
        private ExcelWorksheetCollection parent;
        private string name;
        private ExcelRowCollection rows;
        private ExcelColumnCollection columns;
        private CellRange cells;
        private ExcelPictureCollection pictures;
        private List<CellRange2> mergedRanges = new List<CellRange2>();
        private ExcelCommentCollection comments = new ExcelCommentCollection();
        private List<ExcelHyperlink> hyperlinks = new List<ExcelHyperlink>();

        internal ExcelWorksheet(ExcelWorksheetCollection parent, string name)
        {
            this.parent = parent;
            this.name = name;
            rows = new ExcelRowCollection(this);
            columns = new ExcelColumnCollection(this);
            cells = new CellRange(this);
            pictures = new ExcelPictureCollection(this);
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// All cells of the sheet; Cells[row, column] reads one of them.
        /// </summary>
        public CellRange Cells
        {
            get { return cells; }
        }

        public ExcelRowCollection Rows
        {
            get { return rows; }
        }

        public ExcelColumnCollection Columns
        {
            get { return columns; }
        }

        public ExcelPictureCollection Pictures
        {
            get { return pictures; }
        }

        /// <summary>
        /// The smallest range from A1 that holds every used cell, or null for an empty sheet. With
        /// ignoreCellsWithoutValue, cells that only carry a style do not count.
        /// </summary>
        public CellRange GetUsedCellRange(bool ignoreCellsWithoutValue)
        {
            int lastRow = -1;
            int lastColumn = -1;
            for (int row = 0; row < rows.Count; row++)
            {
                ExcelCellCollection rowCells = rows[row].GetCells();
                for (int column = 0; column < rowCells.Count; column++)
                {
                    ExcelCell cell = rowCells[column];
                    if (cell.Value != null || cell.Formula != null || cell.MergedRange != null || (!ignoreCellsWithoutValue && !cell.IsStyleDefault))
                    {
                        lastRow = Math.Max(lastRow, row);
                        lastColumn = Math.Max(lastColumn, column);
                    }
                }
            }
            if (lastRow < 0)
            {
                return null;
            }
            foreach (CellRange2 merged in mergedRanges)
            {
                lastRow = Math.Max(lastRow, merged.LastRowIndex);
                lastColumn = Math.Max(lastColumn, merged.LastColumnIndex);
            }
            return new CellRange(this, 0, 0, lastRow, lastColumn);
        }

        internal ExcelDocument GetDocument()
        {
            return parent.GetDocument();
        }

        internal ExcelDocument GetWorkbook()
        {
            return parent.GetDocument();
        }

        /// <summary>
        /// Address of the cell, found by looking the cell up in its row.
        /// </summary>
        internal string GetCellName(ExcelCell cell)
        {
            for (int row = 0; row < rows.Count; row++)
            {
                ExcelCellCollection rowCells = rows[row].GetCells();
                for (int column = 0; column < rowCells.Count; column++)
                {
                    if (object.ReferenceEquals(rowCells[column], cell))
                    {
                        return CellRange.RowColumnToPosition(row, column);
                    }
                }
            }
            throw new InvalidOperationException("The cell does not belong to this worksheet.");
        }

        internal ExcelCommentCollection GetComments()
        {
            return comments;
        }

        internal List<ExcelHyperlink> GetHyperlinks()
        {
            return hyperlinks;
        }

        internal List<CellRange2> GetMergedRanges()
        {
            return mergedRanges;
        }

        /// <summary>
        /// Attaches every cell of the range to it; a range that overlaps a merged one is refused.
        /// </summary>
        internal void AddMergedRange(CellRange2 range)
        {
            foreach (CellRange2 other in mergedRanges)
            {
                if (other.Overlaps(range))
                {
                    throw new ArgumentException("The range " + range + " overlaps the merged range " + other + ".");
                }
            }
            // The top-left cell goes first, so its value and style move into the range.
            rows[range.FirstRowIndex].GetCells()[range.FirstColumnIndex].AttachMergedRange(range);
            foreach (ExcelCell cell in range)
            {
                if (cell.MergedRange == null)
                {
                    cell.AttachMergedRange(range);
                }
            }
            mergedRanges.Add(range);
        }

        /// <summary>
        /// The top-left cell takes the value and style back; the other cells end up empty.
        /// </summary>
        internal void RemoveMergedRange(CellRange2 range)
        {
            mergedRanges.Remove(range);
            foreach (ExcelCell cell in range)
            {
                cell.SetMergedRange(null);
            }
            ExcelCell first = rows[range.FirstRowIndex].GetCells()[range.FirstColumnIndex];
            first.SetMergedRange(range);
            first.DetachMergedRange();
        }
    }
}
