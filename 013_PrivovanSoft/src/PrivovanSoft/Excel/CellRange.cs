using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Rectangular block of worksheet cells. Indexes are zero-based and the bounds inclusive.
    /// Setters act on the merged cell when the range is exactly one merged region, and otherwise on
    /// every cell.
    /// </summary>
    public class CellRange : ExcelRange, IEnumerable
    {
        private int firstRow;
        private int firstColumn;
        private int lastRow;
        private int lastColumn;

        /// <summary>
        /// The whole sheet.
        /// </summary>
        internal CellRange(ExcelWorksheet worksheet)
            : this(worksheet, 0, 0, ExcelDocument.maxRows - 1, ExcelDocument.maxColumns - 1)
        {
        }

        internal CellRange(ExcelWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
            : base(worksheet)
        {
            if (firstRow < 0 || firstColumn < 0)
            {
                throw new ArgumentOutOfRangeException("firstRow", "Row and column indexes must not be negative.");
            }
            if (lastRow < firstRow || lastColumn < firstColumn)
            {
                throw new ArgumentOutOfRangeException("lastRow", "The last row and column must not come before the first ones.");
            }
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        public int FirstRowIndex
        {
            get { return firstRow; }
        }

        public int FirstColumnIndex
        {
            get { return firstColumn; }
        }

        public int LastRowIndex
        {
            get { return lastRow; }
        }

        public int LastColumnIndex
        {
            get { return lastColumn; }
        }

        internal int Width
        {
            get { return lastColumn - firstColumn + 1; }
        }

        internal int Height
        {
            get { return lastRow - firstRow + 1; }
        }

        /// <summary>
        /// Address of the top-left cell, for example "A1".
        /// </summary>
        public string StartPosition
        {
            get { return RowColumnToPosition(firstRow, firstColumn); }
        }

        /// <summary>
        /// Address of the bottom-right cell.
        /// </summary>
        public string EndPosition
        {
            get { return RowColumnToPosition(lastRow, lastColumn); }
        }

        /// <summary>
        /// Cell at the given offsets from the top-left corner of the range.
        /// </summary>
        public ExcelCell this[int rowOffset, int columnOffset]
        {
            get
            {
                int row = firstRow + rowOffset;
                int column = firstColumn + columnOffset;
                if (row < firstRow || row > lastRow || column < firstColumn || column > lastColumn)
                {
                    throw new ArgumentOutOfRangeException("rowOffset", "The cell lies outside the range.");
                }
                return GetWorksheet().Rows[row].GetCells()[column];
            }
        }

        /// <summary>
        /// Cell by its index in row-major order: with 3 columns, index 7 is row offset 2, column
        /// offset 1.
        /// </summary>
        internal ExcelCell GetCellAt(int index)
        {
            return this[index / Width, index % Width];
        }

        /// <summary>
        /// A block of this range given by absolute indexes.
        /// </summary>
        public CellRange GetSubrange(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            if (firstRow < this.firstRow || firstColumn < this.firstColumn || lastRow > this.lastRow || lastColumn > this.lastColumn)
            {
                throw new ArgumentOutOfRangeException("firstRow", "The subrange lies outside the range.");
            }
            return new CellRange(GetWorksheet(), firstRow, firstColumn, lastRow, lastColumn);
        }

        /// <summary>
        /// Merging a range that overlaps another merged range throws. Unmerging gives the value and
        /// style back to the top-left cell.
        /// </summary>
        public bool Merged
        {
            get
            {
                return GetMergedRange() != null;
            }
            set
            {
                CellRange2 merged = GetMergedRange();
                if (merged != null)
                {
                    if (!value)
                    {
                        GetWorksheet().GetDocument().CheckCellCount(Height, Width);
                        GetWorksheet().RemoveMergedRange(merged);
                    }
                }
                else if (value)
                {
                    GetWorksheet().GetDocument().CheckCellCount(Height, Width);
                    GetWorksheet().AddMergedRange(new CellRange2(this));
                }
            }
        }

        /// <summary>
        /// The merged region whose size matches this range exactly, else null.
        /// </summary>
        private CellRange2 GetMergedRange()
        {
            CellRange2 merged = this[0, 0].MergedRange as CellRange2;
            if (merged != null && !merged.Equals(this))
            {
                merged = null;
            }
            return merged;
        }

        internal bool Overlaps(CellRange other)
        {
            return firstRow <= other.lastRow && other.firstRow <= lastRow && firstColumn <= other.lastColumn && other.firstColumn <= lastColumn;
        }

        public override void SetBorders(MultipleBorders multipleBorders, SKColor lineColor, LineStyle lineStyle)
        {
            CellRange2 merged = GetMergedRange();
            if (merged != null)
            {
                merged.SetBorders(multipleBorders, lineColor, lineStyle);
                return;
            }
            // Outer edges go to the cells on the edge, inner edges to the cells on both sides.
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    MultipleBorders borders = multipleBorders & MultipleBorders.Diagonal;
                    if ((multipleBorders & MultipleBorders.Top) != 0 && row == firstRow)
                        borders |= MultipleBorders.Top;
                    if ((multipleBorders & MultipleBorders.Bottom) != 0 && row == lastRow)
                        borders |= MultipleBorders.Bottom;
                    if ((multipleBorders & MultipleBorders.Left) != 0 && column == firstColumn)
                        borders |= MultipleBorders.Left;
                    if ((multipleBorders & MultipleBorders.Right) != 0 && column == lastColumn)
                        borders |= MultipleBorders.Right;
                    if (borders != MultipleBorders.None)
                    {
                        GetWorksheet().Rows[row].GetCells()[column].SetBorders(borders, lineColor, lineStyle);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the top-left cell; writes every cell of the range.
        /// </summary>
        public override object Value
        {
            get
            {
                return this[0, 0].Value;
            }
            set
            {
                CellRange2 merged = GetMergedRange();
                if (merged != null)
                {
                    merged.Value = value;
                    return;
                }
                foreach (ExcelCell cell in this)
                {
                    cell.Value = value;
                }
            }
        }

        public override string Formula
        {
            get
            {
                return this[0, 0].Formula;
            }
            set
            {
                CellRange2 merged = GetMergedRange();
                if (merged != null)
                {
                    merged.Formula = value;
                    return;
                }
                foreach (ExcelCell cell in this)
                {
                    cell.Formula = value;
                }
            }
        }

        public override CellStyle Style
        {
            get
            {
                return this[0, 0].Style;
            }
            set
            {
                CellRange2 merged = GetMergedRange();
                if (merged != null)
                {
                    merged.Style = value;
                    return;
                }
                foreach (ExcelCell cell in this)
                {
                    cell.Style = value;
                }
            }
        }

        public override bool IsStyleDefault
        {
            get
            {
                foreach (ExcelCell cell in this)
                {
                    if (!cell.IsStyleDefault)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public override ExcelComment Comment
        {
            get { return this[0, 0].Comment; }
            set { this[0, 0].Comment = value; }
        }

        /// <summary>
        /// Cells in row-major order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    yield return GetWorksheet().Rows[row].GetCells()[column];
                }
            }
        }

        public override bool Equals(object obj)
        {
            CellRange other = obj as CellRange;
            return other != null && firstRow == other.firstRow && firstColumn == other.firstColumn && lastRow == other.lastRow && lastColumn == other.lastColumn;
        }

        public override int GetHashCode()
        {
            return firstRow ^ firstColumn ^ lastRow ^ lastColumn;
        }

        /// <summary>
        /// A single cell prints as one address, a block as two joined by a colon.
        /// </summary>
        public override string ToString()
        {
            if (firstRow == lastRow && firstColumn == lastColumn)
            {
                return StartPosition;
            }
            return StartPosition + ":" + EndPosition;
        }

        /// <summary>
        /// Column letters followed by the one-based row number: (0, 0) is "A1", (9, 27) is "AB10".
        /// </summary>
        public static string RowColumnToPosition(int row, int column)
        {
            return ColumnIndexToName(column) + (row + 1).ToString();
        }

        /// <summary>
        /// Reverse of RowColumnToPosition; "$" marks are skipped.
        /// </summary>
        public static void PositionToRowColumn(string position, out int row, out int column)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }
            string text = position.Replace("$", string.Empty).ToUpperInvariant();
            int i = 0;
            column = 0;
            while (i < text.Length && text[i] >= 'A' && text[i] <= 'Z')
            {
                column = column * 26 + (text[i] - 'A' + 1);
                i++;
            }
            int number;
            if (i == 0 || i == text.Length || !int.TryParse(text.Substring(i), out number) || number < 1)
            {
                throw new ArgumentException("\"" + position + "\" is not a cell address.", "position");
            }
            column--;
            row = number - 1;
        }

        /// <summary>
        /// Bijective base 26: 0 is "A", 25 is "Z", 26 is "AA".
        /// </summary>
        internal static string ColumnIndexToName(int column)
        {
            StringBuilder name = new StringBuilder();
            int value = column + 1;
            while (value > 0)
            {
                int rest = (value - 1) % 26;
                name.Insert(0, (char)('A' + rest));
                value = (value - 1) / 26;
            }
            return name.ToString();
        }

        internal static void ExportXml(CellRange range, string path, XmlExportOptions options, bool indent)
        {
            XmlExportOptions.Export(range, path, options, indent);
        }

        internal static void ExportXml(CellRange range, XmlTextWriter writer, XmlExportOptions options, bool asDocument)
        {
            XmlExportOptions.Export(range, writer, options, asDocument);
        }
    }
}
