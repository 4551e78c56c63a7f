/*
 * Holds one cell or rectangular area reference: first and last row and column, one flag per
 * coordinate, a range type, an extern id that locates the sheets for 3D types, and a whole-item
 * Relative flag. ParseRange fills it from address text. One CopyObject overload shifts a copy for
 * copying a formula, and the other moves a copy with a moved block of cells. GetRangeInfo and
 * Address read it back as numbers or as text. In the shifting overload, GetRangeInfo and Address,
 * the coordinates that take a shift are those whose flag is false: a non-Relative item gets the
 * shift written into the copy, while a Relative item keeps its stored values and adds the shift
 * when read. The moving overload gives an error range type to copies that leave rows 0..65535 or
 * columns 0..255, and GetRangeInfo reports those as failures.
 */
namespace cyvera.Formula
{
    /// <summary>
    /// Range item
    /// </summary>
    internal class SyntaxRangeItem
    {
        /// <summary>
        /// First Row
        /// </summary>
        private int firstRow;
        /// <summary>
        /// First Row is Relative
        /// </summary>
        private bool firstRowRel;
        /// <summary>
        /// Last Row
        /// </summary>
        private int lastRow;
        /// <summary>
        /// Last Row is Relative
        /// </summary>
        private bool lastRowRel;
        /// <summary>
        /// First Column
        /// </summary>
        private int firstCol;
        /// <summary>
        /// First Column is Relative
        /// </summary>
        private bool firstColRel;
        /// <summary>
        /// Last Column
        /// </summary>
        private int lastCol;
        /// <summary>
        /// Last Column is Relative
        /// </summary>
        private bool lastColRel;
        /// <summary>
        /// Range Type
        /// </summary>
        private SyntaxRangeType rangeType;
        /// <summary>
        /// External ID
        /// </summary>
        private int externId;
        /// <summary>
        /// Whole Range is relative
        /// </summary>
        private bool relative;

        /// <summary>
        /// Constructor
        /// </summary>
        public SyntaxRangeItem() { }

        /// <summary>
        /// External ID
        /// </summary>
        public int ExternId
        {
            set { externId = value; }
            get { return externId; }
        }

        /// <summary>
        /// Whole Range is relative
        /// </summary>
        public bool Relative
        {
            set { relative = value; }
            get { return relative; }
        }

        /// <summary>
        /// First Row
        /// </summary>
        public int FirstRow
        {
            set { firstRow = value; }
            get { return firstRow; }
        }

        /// <summary>
        /// First Row is Relative
        /// </summary>
        public bool FirstRowRel
        {
            set { firstRowRel = value; }
            get { return firstRowRel; }
        }

        /// <summary>
        /// Last Row
        /// </summary>
        public int LastRow
        {
            set { lastRow = value; }
            get { return isRange ? lastRow : firstRow; }
        }

        /// <summary>
        /// Last Row is Relative
        /// </summary>
        public bool LastRowRel
        {
            set { lastRowRel = value; }
            get { return isRange ? lastRowRel : firstRowRel; }
        }

        /// <summary>
        /// First Column
        /// </summary>
        public int FirstCol
        {
            set { firstCol = value; }
            get { return firstCol; }
        }

        /// <summary>
        /// First Column is Relative
        /// </summary>
        public bool FirstColRel
        {
            set { firstColRel = value; }
            get { return firstColRel; }
        }

        /// <summary>
        /// Range is an area, not a single cell
        /// </summary>
        public bool isRange
        {
            // Only RANGE2D and RANGE3D count as areas. For every other type, error types included,
            // the Last* getters return the first coordinate and first flag instead of the stored
            // last values.
            get { return RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D; }
        }

        /// <summary>
        /// Last Column
        /// </summary>
        public int LastCol
        {
            set { lastCol = value; }
            get { return isRange ? lastCol : firstCol; }
        }

        /// <summary>
        /// Last Column is Relative
        /// </summary>
        public bool LastColRel
        {
            set { lastColRel = value; }
            get { return isRange ? lastColRel : firstColRel; }
        }

        /// <summary>
        /// Range Type
        /// </summary>
        public SyntaxRangeType RangeType
        {
            set { rangeType = value; }
            get { return rangeType; }
        }

        /// <summary>
        /// Get a new copy
        /// </summary>
        /// <returns>A new copy</returns>
        private SyntaxRangeItem Duplicate()
        {
            // All eleven fields are copied directly, bypassing the Last* getters, so stored last
            // values survive even for single-cell types.
            return new SyntaxRangeItem
            {
                firstRow = firstRow, lastRow = lastRow, firstCol = firstCol, lastCol = lastCol, firstRowRel = firstRowRel, lastRowRel = lastRowRel, firstColRel = firstColRel, lastColRel = lastColRel, rangeType = rangeType,
                externId = externId, relative = relative
            };
        }

        /// <summary>
        /// Make copy range with changing
        /// </summary>
        /// <param name="rowShift">row shift</param>
        /// <param name="colShift">column shift</param>
        /// <returns>A new copy</returns>
        public SyntaxRangeItem CopyObject(int rowShift, int colShift)
        {
            int rowSwap;
            int colSwap;
            SyntaxRangeItem copy = Duplicate();

            // A coordinate is shifted only when its own flag is false and Relative is false. A
            // Relative item keeps its stored coordinates here and gets the shift later, in
            // GetRangeInfo or Address.
            if (!FirstRowRel && !Relative)
                copy.FirstRow += rowShift;
            if (!FirstColRel && !Relative)
                copy.FirstCol += colShift;
            if (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D)
            {
                if (!LastRowRel && !Relative)
                    copy.LastRow += rowShift;
                if (!LastColRel && !Relative)
                    copy.LastCol += colShift;
            }
            else
            {
                // For single references, the last coordinates and flags are overwritten with the
                // first ones. The stored values therefore stay consistent if the copy's type later
                // becomes an area.
                copy.LastRowRel = copy.FirstRowRel;
                copy.LastColRel = copy.FirstColRel;
                copy.LastRow = copy.FirstRow;
                copy.LastCol = copy.FirstCol;
            }
            // Shifting one end of an area but not the other can reverse it. In that case the
            // coordinates are swapped, and if the two flags differ they swap as well. Example:
            // rows 2 (flag false) to 4 (flag true) with rowShift 5 give 7..4, which becomes 4..7
            // with the first flag true and the last flag false.
            if (!Relative)
            {
                if (copy.LastRow < copy.FirstRow)
                {
                    rowSwap = copy.FirstRow;
                    copy.FirstRow = copy.LastRow;
                    copy.LastRow = rowSwap;
                    if (copy.FirstRowRel != copy.LastRowRel)
                    {
                        copy.FirstRowRel = !copy.FirstRowRel;
                        copy.LastRowRel = !copy.LastRowRel;
                    }
                }
                if (copy.LastCol < copy.FirstCol)
                {
                    colSwap = copy.FirstCol;
                    copy.FirstCol = copy.LastCol;
                    copy.LastCol = colSwap;
                    if (copy.FirstColRel != copy.LastColRel)
                    {
                        copy.FirstColRel = !copy.FirstColRel;
                        copy.LastColRel = !copy.LastColRel;
                    }
                }
            }
            return copy;
        }

        /// <summary>
        /// Make copy range with changing
        /// </summary>
        /// <param name="firstMovedRow">fcrow - first moved row</param>
        /// <param name="firstMovedCol">fccol - first moved column</param>
        /// <param name="lastMovedRow">lcrow - last moved row</param>
        /// <param name="lastMovedCol">lccol - last moved column</param>
        /// <param name="rowOffset">roff - moving to</param>
        /// <param name="colOffset">coff -moving to</param>
        /// <returns>A new copy</returns>
        public SyntaxRangeItem CopyObject(int firstMovedRow, int firstMovedCol, int lastMovedRow, int lastMovedCol, int rowOffset, int colOffset)
        {
            int rowDelta;
            int colDelta;
            SyntaxRangeItem copy = Duplicate();
            rowDelta = 0;

            if (!Relative)
            {
                // The first row moves only when it lies at or after the block's first row and the
                // reference's columns lie within the block's columns. The block's last row is not
                // checked here. All tests use this item's original coordinates, not the copy's.
                if (rowOffset != 0 && firstMovedRow <= FirstRow && firstMovedCol <= FirstCol && lastMovedCol >= LastCol)
                {
                    // A negative offset is clamped so the row cannot land above the block's first
                    // row. For example, FirstRow 10, firstMovedRow 8 and rowOffset -5 give 5 < 8,
                    // so rowDelta = 8 - 10 = -2 and the row becomes 8.
                    if (rowOffset < 0 && FirstRow + rowOffset < firstMovedRow)
                        rowDelta = firstMovedRow - FirstRow;
                    else
                        rowDelta = rowOffset;
                    // A reference spanning every row, 0 to 65535, keeps its rows however the block
                    // moves.
                    if (FirstRow == 0 && LastRow == 65535)
                        rowDelta = 0;
                }
            }
            copy.FirstRow += rowDelta;
            colDelta = 0;
            if (!Relative)
            {
                if (colOffset != 0 && firstMovedCol <= FirstCol && firstMovedRow <= FirstRow && lastMovedRow >= LastRow)
                {
                    if (colOffset < 0 && FirstCol + colOffset < firstMovedCol)
                        colDelta = firstMovedCol - FirstCol;
                    else
                        colDelta = colOffset;
                    // In the same way, a reference spanning every column, 0 to 255, keeps its
                    // columns.
                    if (FirstCol == 0 && LastCol == 255)
                        colDelta = 0;
                }
            }
            copy.FirstCol += colDelta;
            if (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D)
            {
                rowDelta = 0;
                if (!Relative)
                {
                    if (rowOffset != 0)
                    {
                        // The last row moves whenever it lies at or after the block's first row,
                        // even if the first row does not. An area crossing the block's top edge
                        // therefore stretches: rows 2..10, with a block starting at row 5 moved by
                        // +3 and covering its columns, become 2..13.
                        if (firstMovedRow <= LastRow && firstMovedCol <= FirstCol && lastMovedCol >= LastCol)
                        {
                            if (rowOffset < 0 && LastRow + rowOffset < firstMovedRow)
                                rowDelta = firstMovedRow - LastRow;
                            else
                                rowDelta = rowOffset;
                        }
                        if (FirstRow == 0 && LastRow == 65535)
                            rowDelta = 0;
                    }
                }
                copy.LastRow += rowDelta;
                // Only the last row is capped, at 65535. Other out-of-range values are left for
                // the error check below.
                if (copy.LastRow > 65535)
                    copy.LastRow = 65535;
                colDelta = 0;
                if (!Relative)
                {
                    if (colOffset != 0 && firstMovedCol <= LastCol && firstMovedRow <= FirstRow && lastMovedRow >= LastRow)
                    {
                        if (colOffset < 0 && LastCol + colOffset < firstMovedCol)
                            colDelta = firstMovedCol - LastCol;
                        else
                            colDelta = colOffset;
                        if (FirstCol == 0 && LastCol == 255)
                            colDelta = 0;
                    }
                }
                copy.LastCol += colDelta;
            }
            else
            {
                // Single references copy their first coordinates and flags into the last ones, as
                // in the shifting overload.
                copy.LastRowRel = copy.FirstRowRel;
                copy.LastColRel = copy.FirstColRel;
                copy.LastRow = copy.FirstRow;
                copy.LastCol = copy.FirstCol;
            }
            if (copy.RangeType == SyntaxRangeType.RANGE2D || copy.RangeType == SyntaxRangeType.RANGE3D)
            {
                // An area whose two ends now meet is reduced to a single reference, REF2D or
                // REF3D, with its last flags set to match the first.
                if (copy.FirstRow == copy.LastRow && copy.FirstCol == copy.LastCol)
                {
                    copy.LastRowRel = copy.FirstRowRel;
                    copy.LastColRel = copy.FirstColRel;
                    if (copy.RangeType == SyntaxRangeType.RANGE2D)
                        copy.RangeType = SyntaxRangeType.REF2D;
                    else
                        copy.RangeType = SyntaxRangeType.REF3D;
                }
            }
            // A non-relative copy gets the matching error type if it is now reversed, extends past
            // row 65535 or column 255, or has a negative first coordinate. Its coordinates are
            // kept, and GetRangeInfo later zeroes them and returns false.
            if (!copy.Relative)
            {
                if (copy.RangeType == SyntaxRangeType.REF2D || copy.RangeType == SyntaxRangeType.RANGE2D ||
                    copy.RangeType == SyntaxRangeType.REF3D || copy.RangeType == SyntaxRangeType.RANGE3D)
                {
                    if (copy.LastRow < copy.FirstRow || copy.LastCol < copy.FirstCol ||
                        copy.FirstRow > 65535 || copy.LastRow > 65535 ||
                        copy.FirstCol > 255 || copy.LastCol > 255 ||
                        copy.FirstCol < 0 || copy.FirstRow < 0)
                    {
                        switch (copy.RangeType)
                        {
                            case SyntaxRangeType.REF2D:
                                copy.RangeType = SyntaxRangeType.REF2DERR;
                                break;
                            case SyntaxRangeType.RANGE2D:
                                copy.RangeType = SyntaxRangeType.RANGE2DERR;
                                break;
                            case SyntaxRangeType.REF3D:
                                copy.RangeType = SyntaxRangeType.REF3DERR;
                                break;
                            case SyntaxRangeType.RANGE3D:
                                copy.RangeType = SyntaxRangeType.RANGE3DERR;
                                break;
                        }
                    }
                }
            }
            return copy;
        }

        /// <summary>
        /// Parse range address
        /// </summary>
        /// <param name="address">range address</param>
        /// <returns>result</returns>
        private int ParseArea(string address)
        {
            // Exactly one colon is required: "A1:B2" splits into two parts, while "A1:B2:C3"
            // splits into three and fails. Both ParseCellAddress calls write straight into the
            // fields, and the second runs only if the first succeeds.
            string[] parts = address.Split(':');
            if (parts.Length != 2)
                return -1;
            if (RangeUtils.ParseCellAddress(parts[0], 1, out firstRow, out firstCol, out firstRowRel, out firstColRel)
                && RangeUtils.ParseCellAddress(parts[1], 2, out lastRow, out lastCol, out lastRowRel, out lastColRel))
                return 1;
            else
                return -1;
        }

        /// <summary>
        /// Parse Range from string
        /// </summary>
        /// <param name="text">string representation of range</param>
        /// <param name="accessor">external accessor for ranges</param>
        /// <returns>1 on success, -1 on error</returns>
        public int ParseRange(string text, IExternalAccessor accessor)
        {
            int result = 1;

            // The type is decided from the shape of the text before any parsing, and it stays set
            // even if parsing then fails.
            rangeType = DetectRangeType(text);
            switch (rangeType)
            {
                case SyntaxRangeType.REF2D:
                    if (!RangeUtils.ParseCellAddress(text, 0, out firstRow, out firstCol, out firstRowRel, out firstColRel))
                        result = -1;
                    break;
                case SyntaxRangeType.RANGE2D:
                    result = ParseArea(text);
                    break;
                case SyntaxRangeType.REF3D:
                case SyntaxRangeType.RANGE3D:
                    {
                        // A 3D address must contain exactly one '!'. The part after it is parsed
                        // as a cell or an area, depending on the detected type.
                        string[] parts = text.Split('!');
                        if (parts.Length != 2) return -1;
                        if (rangeType == SyntaxRangeType.REF3D)
                        {
                            result = RangeUtils.ParseCellAddress(parts[1], 0, out firstRow, out firstCol, out firstRowRel, out firstColRel) ? 1 : -1;
                        }
                        else
                        {
                            result = ParseArea(parts[1]);
                        }
                        if (result != 1) return result;

                        // The sheet part may name one sheet or a first:last span. "S1:S3!A1" asks
                        // GetExternID for ("S1","S3"), while "S1!A1" passes "S1" twice. A negative
                        // id fails.
                        string[] sheets = parts[0].Split(':');
                        int sheetCount = sheets.Length;
                        if (sheetCount<1 || sheetCount>2) return 1;

                        externId = accessor.GetExternID(sheets[0], sheetCount == 2 ? sheets[1] : sheets[0]);
                        if (externId < 0)
                            return -1;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Find range type by string
        /// </summary>
        /// <param name="text">Range as string</param>
        /// <returns>Range type</returns>
        private SyntaxRangeType DetectRangeType(string text)
        {
            // Only the text after '!' is checked for a colon, so a colon in a sheet span does not
            // make an area: "S1:S3!A1" is REF3D, while "A1:B2" is RANGE2D.
            int bangPos = text.IndexOf('!');
            if (bangPos >= 0)
            {
                text = text.Substring(bangPos + 1, text.Length - bangPos - 1);
                return text.IndexOf(':') < 0 ? SyntaxRangeType.REF3D : SyntaxRangeType.RANGE3D;
            }
            return text.IndexOf(':') < 0 ? SyntaxRangeType.REF2D : SyntaxRangeType.RANGE2D;
        }

        /// <summary>
        /// Get range bounds and sheet indexes
        /// </summary>
        /// <param name="accessor">ext accessor</param>
        /// <param name="sheet">sheet number for current sheet</param>
        /// <param name="rowShift">row shift</param>
        /// <param name="colShift">column shift</param>
        /// <param name="mode">'B' - no shift; other values apply the shift</param>
        /// <param name="row1">first row</param>
        /// <param name="col1">first column</param>
        /// <param name="row2">last row</param>
        /// <param name="col2">last column</param>
        /// <param name="sheet1">first sheet</param>
        /// <param name="sheet2">last sheet</param>
        /// <returns>true on success</returns>
        public bool GetRangeInfo(IExternalAccessor accessor, int sheet, int rowShift, int colShift, char mode, out int row1, out int col1, out int row2, out int col2, out int sheet1, out int sheet2)
        {
            row1 = FirstRow;
            col1 = FirstCol;
            row2 = LastRow;
            col2 = LastCol;
            // Mode 'B' returns the stored coordinates unchanged. Any other mode adds the shift to
            // each coordinate of a Relative item whose flag is false, the same rule Address uses.
            // row2 and col2 come from the Last* getters, so a single cell reports equal first and
            // last values.
            if (Relative && mode != 'B')
            {
                if (!FirstRowRel)
                    row1 += rowShift;
                if (!LastRowRel)
                    row2 += rowShift;
                if (!FirstColRel)
                    col1 += colShift;
                if (!LastColRel)
                    col2 += colShift;
            }
            // 3D types, including their error forms, resolve their sheets through the extern id.
            // If that lookup fails, the method returns false with the row and column outputs
            // already filled.
            if (RangeType == SyntaxRangeType.REF3D || RangeType == SyntaxRangeType.RANGE3D ||
                RangeType == SyntaxRangeType.REF3DERR || RangeType == SyntaxRangeType.RANGE3DERR)
            {
                int book;
                if (!accessor.GetSheetIndexes(externId, out book, out sheet1, out sheet2))
                    return false;
            }
            else
            {
                sheet1 = sheet;
                sheet2 = sheet;
            }
            // Error types zero every coordinate and return false, but sheet1 and sheet2 have
            // already been set above.
            if (RangeType == SyntaxRangeType.REF3DERR || RangeType == SyntaxRangeType.RANGE3DERR ||
                RangeType == SyntaxRangeType.REF2DERR || RangeType == SyntaxRangeType.RANGE2DERR)
            {
                row1 = 0;
                col1 = 0;
                row2 = 0;
                col2 = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get address range as string
        /// </summary>
        /// <param name="accessor">ext accessor</param>
        /// <param name="rowShift">shift rows</param>
        /// <param name="colShift">shift cols</param>
        /// <returns>Address text</returns>
        public string Address(IExternalAccessor accessor, int rowShift, int colShift)
        {
            string address;
            int row = FirstRow;
            int col = FirstCol;
            // The shift rule is the same as in GetRangeInfo, but there is no mode switch.
            if (Relative && !FirstRowRel)
                row += rowShift;
            if (Relative && !FirstColRel)
                col += colShift;
            try
            {
                if (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D)
                {
                    int endRow = LastRow;
                    int endCol = LastCol;
                    if (Relative && !LastRowRel)
                        endRow += rowShift;
                    if (Relative && !LastColRel)
                        endCol += colShift;
                    address = RangeUtils.RangeAddress(row, col, endRow, endCol,
                        FirstRowRel, FirstColRel, LastRowRel, LastColRel);
                }
                else
                {
                    address = RangeUtils.CellAddress(row, col, FirstRowRel, FirstColRel);
                }
                // Only REF3D and RANGE3D get a sheet prefix. Error types are formatted as a bare
                // single cell from their first coordinates.
                if (RangeType == SyntaxRangeType.REF3D || RangeType == SyntaxRangeType.RANGE3D)
                {
                    string sheetNames;
                    if (accessor.GetSheetNames(externId, out sheetNames))
                        address = string.Format(t.ani(-1437954698), sheetNames, address);
                    else
                        throw new System.Exception(t.ani(-1437609406));
                }
                return address;
            }
            catch
            {
                // Any exception, including the one thrown when sheet names cannot be resolved,
                // returns the fixed fallback string instead of propagating.
                return t.ani(-1438019310);
            }
        }
    }
}
