/*
 * Holds one parsed cell or range reference, optionally with a sheet span reached through an
 * external id, and converts it between text, shifted copies and numeric coordinates. ParseRange
 * fills the fields from text such as "A1", "A1:B2" or "Sheet1:Sheet3!A1:B2", and classifies it by
 * the '!' and ':' it contains. The CopyObject overloads produce adjusted copies, and GetRangeInfo
 * and Address turn the stored values into numbers or text. When Relative is set, the current row
 * or column is added to each coordinate whose flag is false. When Relative is clear, only
 * coordinates whose flag is false move on copy.
 */
using System;

using cyvera.Core.Files.XLS.Attributes;

using System.Runtime.CompilerServices;


namespace cyvera.Formula
{
    public class SyntaxRangeItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyntaxRangeItem()
        {
        }

        /// <summary>
        /// Index passed to the external accessor to resolve the sheet or sheet span of 3-D
        /// references.
        /// </summary>
        public int ExternId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ext;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ext = value;
            }
        }
        public bool Relative
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _relative;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _relative = value;
            }
        }
        public int FirstRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _firstrow;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _firstrow = value;
            }
        }
        public bool FirstRowRel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _firstrow_rel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _firstrow_rel = value;
            }
        }
        public int LastRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // For single-cell types this getter and the other Last* getters mirror the first
                // cell, so callers can treat every reference as a rectangle; the stored last
                // values are then ignored.
                if (isRange)
                    return _lastrow;
                else
                    return _firstrow;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastrow = value;
            }
        }
        public bool LastRowRel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (isRange)
                    return _lastrow_rel;
                else
                    return _firstrow_rel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastrow_rel = value;
            }
        }
        public int FirstCol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _firstcol;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _firstcol = value;
            }
        }
        public bool FirstColRel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _firstcol_rel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _firstcol_rel = value;
            }
        }
        public bool isRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The error variants such as RANGE2DERR do not count as ranges, so their Last*
                // values fall back to the first cell.
                return (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D);
            }
        }
        public int LastCol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (isRange)
                    return _lastcol;
                else
                    return _firstcol;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastcol = value;
            }
        }
        public bool LastColRel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (isRange)
                    return _lastcol_rel;
                else
                    return _firstcol_rel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastcol_rel = value;
            }
        }
        public SyntaxRangeType RangeType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _rangetype;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _rangetype = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SyntaxRangeItem Clone()
        {
            // Copies every field one by one, so CopyObject can adjust the copy without changing
            // this item.
            SyntaxRangeItem result = new SyntaxRangeItem();

            result._ext = _ext; result._firstrow = _firstrow; result._lastrow = _lastrow; result._firstcol = _firstcol; result._lastcol = _lastcol;
            result._firstrow_rel = _firstrow_rel; result._lastrow_rel = _lastrow_rel; result._firstcol_rel = _firstcol_rel; result._lastcol_rel = _lastcol_rel;
            result._rangetype = _rangetype; result._ext = _ext; result._relative = _relative;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyntaxRangeItem CopyObject(int DeltaRow, int DeltaCol)
        {
            SyntaxRangeItem result;

            result = Clone();

            // Only coordinates whose flag is false move, and nothing moves at all when Relative is
            // set.
            if ((!FirstRowRel) && (!Relative))
                result.FirstRow += DeltaRow;

            if ((!FirstColRel) && (!Relative))
                result.FirstCol += DeltaCol;

            if (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D)
            {
                if ((!LastRowRel) && (!Relative))
                    result.LastRow += DeltaRow;

                if ((!LastColRel) && (!Relative))
                    result.LastCol += DeltaCol;
            }
            else
            {
                // A single-cell reference keeps Last* equal to First* in the copy.
                result.LastRowRel = result.FirstRowRel;
                result.LastColRel = result.FirstColRel;
                result.LastRow = result.FirstRow;
                result.LastCol = result.FirstCol;
            }

            if (!Relative)
            {
                int temp;
                // Shifting only one end can invert the range. For example, rows 3 (flag false) to
                // 8 (flag true) shifted by 10 become 13 and 8, which are swapped to 8..13. The
                // flags are swapped too, so each flag stays with its coordinate.
                if (result.LastRow < result.FirstRow)
                {
                    temp = result.FirstRow;
                    result.FirstRow = result.LastRow;
                    result.LastRow = temp;
                    if (result.FirstRowRel != result.LastRowRel)
                    {
                        result.FirstRowRel = !result.FirstRowRel;
                        result.LastRowRel = !result.LastRowRel;
                    }
                }
                if (result.LastCol < result.FirstCol)
                {
                    temp = result.FirstCol;
                    result.FirstCol = result.LastCol;
                    result.LastCol = temp;
                    if (result.FirstColRel != result.LastColRel)
                    {
                        result.FirstColRel = !result.FirstColRel;
                        result.LastColRel = !result.LastColRel;
                    }
                }
            }

            return result;
        }

        // http://msdn2.microsoft.com/en-us/library/0d476s6d(VS.80).aspx
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyntaxRangeItem CopyObject(int row1, int col1, int row2, int col2, int drow, int dcol)
        {
            // Adjusts the reference when cells from row1 or col1 onward are shifted by drow or
            // dcol inside the rectangle row1..row2, col1..col2. A row end moves only if it lies at
            // or after row1 and the reference's columns lie within col1..col2, and columns work
            // the same way with rows. A negative shift is clamped so the end stops at row1 or
            // col1. References spanning all rows 0..65535 or all columns 0..255 are not moved.
            SyntaxRangeItem result;
            int crow, ccol;

            result = Clone();
            crow = 0;
            if ((!Relative) && drow != 0 && row1 <= FirstRow && col1 <= FirstCol && col2 >= LastCol)
            {
                // Example: with FirstRow 10, row1 5 and drow -8, the row would land on 2, above
                // row1, so crow becomes 5-10=-5 and the row lands on 5.
                if (drow < 0 && FirstRow + drow < row1) crow = row1 - FirstRow; else crow = drow;
                if (FirstRow == 0 && LastRow == 65535) crow = 0;
            }
            result.FirstRow += crow;
            ccol = 0;
            if ((!Relative) && dcol != 0 && col1 <= FirstCol && row1 <= FirstRow && row2 >= LastRow)
            {
                if (dcol < 0 && FirstCol + dcol < col1) ccol = col1 - FirstCol; else ccol = dcol;
                if (FirstCol == 0 && LastCol == 255) ccol = 0;
            }
            result.FirstCol += ccol;
            if (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D)
            {
                crow = 0;
                if ((!Relative) && drow != 0)
                {
                    if (row1 <= LastRow && col1 <= FirstCol && col2 >= LastCol)
                    {
                        if (drow < 0 && LastRow + drow < row1) crow = row1 - LastRow; else crow = drow;
                    }
                    if (FirstRow == 0 && LastRow == 65535) crow = 0; // referencing to all rows returns always all rows
                }
                result.LastRow += crow;
                // Only the last row is capped at 65535; a first row or column past its limit is
                // left for the error check below.
                if (result.LastRow > 65535) result.LastRow = 65535;
                ccol = 0;
                if ((!Relative) && dcol != 0 && col1 <= LastCol && row1 <= FirstRow && row2 >= LastRow)
                {
                    if (dcol < 0 && LastCol + dcol < col1) ccol = col1 - LastCol; else ccol = dcol;
                    if (FirstCol == 0 && LastCol == 255) ccol = 0;
                }
                result.LastCol += ccol;
            }
            else
            {
                result.LastRowRel = result.FirstRowRel;
                result.LastColRel = result.FirstColRel;
                result.LastRow = result.FirstRow;
                result.LastCol = result.FirstCol;
            }
            // RangeType changes from RANGE to REF if both are the same
            if (result.RangeType == SyntaxRangeType.RANGE2D || result.RangeType == SyntaxRangeType.RANGE3D)
            {
                // A range whose two ends meet after the shift becomes a single-cell reference of
                // the same dimension, and the first-end flags are copied to the last end.
                if (result.FirstRow == result.LastRow && result.FirstCol == result.LastCol)
                {
                    result.LastRowRel = result.FirstRowRel;
                    result.LastColRel = result.FirstColRel;
                    if (result.RangeType == SyntaxRangeType.RANGE2D) result.RangeType = SyntaxRangeType.REF2D;
                    else result.RangeType = SyntaxRangeType.REF3D;
                }
            }
            // Error checking
            if ((!result.Relative) && ((int)result.RangeType < 4))
            {
                // Applies only to items without Relative whose range-type value is below 4. A
                // result that is inverted or outside rows 0..65535 and columns 0..255 becomes the
                // matching error type rather than being clamped.
                if (result.LastRow < result.FirstRow || result.LastCol < result.FirstCol
                    || result.FirstRow > 65535 || result.LastRow > 65535 || result.FirstCol > 255 || result.LastCol > 255
                    || result.FirstCol < 0 || result.FirstRow < 0)
                {
                    switch (result.RangeType)
                    {
                        case SyntaxRangeType.REF2D: result.RangeType = SyntaxRangeType.REF2DERR; break;
                        case SyntaxRangeType.RANGE2D: result.RangeType = SyntaxRangeType.RANGE2DERR; break;
                        case SyntaxRangeType.REF3D: result.RangeType = SyntaxRangeType.REF3DERR; break;
                        case SyntaxRangeType.RANGE3D: result.RangeType = SyntaxRangeType.RANGE3DERR; break;
                    }
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int Range2D(string Value)
        {
            // The text needs exactly one ':'. Each half is parsed straight into the first or last
            // fields, and the result is 1 on success and -1 otherwise, so the fields may be partly
            // written after a failure.
            string[] a = Value.Split(':');
            if (a.Length != 2) return -1;
            if (RangeUtils.ParseCellAddress(a[0], 1, out _firstrow, out _firstcol, out _firstrow_rel,
                out _firstcol_rel))
            {
                if (RangeUtils.ParseCellAddress(a[1], 2, out _lastrow, out _lastcol, out _lastrow_rel,
                    out _lastcol_rel)) return 1; else return -1;
            }
            else return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ParseRange(string Value, IExternalAccessor Extern)
        {
            string[] sheets;
            int result = 1;
            string[] cells;
            int ncells;

            // The type is decided from the text's punctuation before any parsing, and the parse
            // then follows that type; the return value is 1 for success and -1 for failure.
            RangeType = ParseRangeType(Value);
            switch (RangeType)
            {
                case SyntaxRangeType.REF2D:
                    if (!RangeUtils.ParseCellAddress(Value, 0, out _firstrow, out _firstcol, out _firstrow_rel,
                        out _firstcol_rel))
                        result = -1;
                    break;
                case SyntaxRangeType.RANGE2D:
                    result = Range2D(Value);
                    break;
                case SyntaxRangeType.REF3D:
                case SyntaxRangeType.RANGE3D:
                    // 3-D text must contain exactly one '!'; the part after it holds the cells and
                    // the part before it the sheet or sheet span.
                    sheets = Value.Split('!');
                    if (sheets.Length != 2)
                        return -1;
                    if (RangeType == SyntaxRangeType.REF3D)
                        result = (RangeUtils.ParseCellAddress(sheets[1], 0, out _firstrow, out _firstcol,
                            out _firstrow_rel, out _firstcol_rel) ? 1 : -1);
                    else result = Range2D(sheets[1]);
                    if (result != 1) return result;
                    // Get the sheet a little bit complicated: Sheet1:Sheet3!... or Sheet1:Sheet1!...
                    cells = sheets[0].Split(':');
                    ncells = cells.Length;
                    if (ncells < 1 || ncells > 2) return 1;
                    // A single sheet is passed as both the first and the last name, so "Sheet1!A1"
                    // and "Sheet1:Sheet1!A1" request the same id; a negative id fails the parse.
                    _ext = Extern.GetExternID(cells[0], (ncells == 2) ? cells[1] : cells[0]);
                    if (_ext < 0) return -1;
                    break;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SyntaxRangeType ParseRangeType(string Value)
        {
            SyntaxRangeType result;
            // Only a colon after the first '!' separates RANGE3D from REF3D, so "Sheet1:Sheet3!A1"
            // is REF3D, while "A1:B2" with no '!' is RANGE2D.
            int offs = Value.IndexOf('!');
            if (offs >= 0)
            {
                Value = Value.Substring(offs + 1, Value.Length - offs - 1);
                if (Value.IndexOf(':') >= 0) result = SyntaxRangeType.RANGE3D;
                else result = SyntaxRangeType.REF3D;
            }
            else
            {
                if (Value.IndexOf(':') >= 0) result = SyntaxRangeType.RANGE2D;
                else result = SyntaxRangeType.REF2D;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetRangeInfo(IExternalAccessor Extern, int CurSheetIndex, int CurRow, int CurCol, char mode,
            out int row1, out int col1, out int row2, out int col2, out int sheet1, out int sheet2)
        {
            // Mode 'B' returns the stored values without adding the current cell, even for
            // Relative items.
            row1 = FirstRow; col1 = FirstCol; row2 = LastRow; col2 = LastCol;
            if ((Relative) && (mode != 'B'))
            {
                if (!FirstRowRel) row1 += CurRow;
                if (!LastRowRel) row2 += CurRow;
                if (!FirstColRel) col1 += CurCol;
                if (!LastColRel) col2 += CurCol;
            }
            // 3-D types, including their error variants, take their sheet span from the external
            // accessor, and a failed lookup returns false; 2-D types use the current sheet for
            // both ends.
            if ((RangeType == SyntaxRangeType.REF3D) || (RangeType == SyntaxRangeType.RANGE3D)
                || (RangeType == SyntaxRangeType.REF3DERR) || (RangeType == SyntaxRangeType.RANGE3DERR))
            {
                int d;
                if (!Extern.GetSheetIndexes(_ext, out d, out sheet1, out sheet2)) return false;
            }
            else { sheet1 = CurSheetIndex; sheet2 = CurSheetIndex; }
            // Because sheets are resolved first, the error types still report their sheets, but
            // all coordinates are zeroed and the method returns false.
            if (RangeType == SyntaxRangeType.REF3DERR || RangeType == SyntaxRangeType.RANGE3DERR ||
                RangeType == SyntaxRangeType.REF2DERR || RangeType == SyntaxRangeType.RANGE2DERR)
            {
                row1 = row2 = col1 = col2 = 0;
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Address(IExternalAccessor Extern, int CurRow, int CurCol)
        {
            string result = string.Empty;
            int row1 = FirstRow;
            int col1 = FirstCol;

            // Relative offsets are applied as in GetRangeInfo, but with no mode that turns them
            // off.
            if (Relative && !FirstRowRel)
                row1 += CurRow;
            if (Relative && !FirstColRel)
                col1 += CurCol;

            try
            {
                // Only RANGE2D and RANGE3D are written as a range; every other type, including the
                // error variants, is written as its first cell.
                if (RangeType == SyntaxRangeType.RANGE2D || RangeType == SyntaxRangeType.RANGE3D)
                {
                    int row2 = LastRow;
                    int col2 = LastCol;

                    if ((Relative) && !LastRowRel)
                        row2 = row2 + CurRow;
                    if ((Relative) && !LastColRel)
                        col2 = col2 + CurCol;

                    result = RangeUtils.RangeAddress(row1, col1, row2, col2, FirstRowRel, FirstColRel, LastRowRel,
                        LastColRel);
                }
                else result = RangeUtils.CellAddress(row1, col1, FirstRowRel, FirstColRel);

                // The result takes the form "Sheet!A1". An unresolved external id throws, so the
                // catch below turns the whole address into "#REF!".
                if (RangeType == SyntaxRangeType.REF3D || RangeType == SyntaxRangeType.RANGE3D)
                {
                    string sheet;
                    if (Extern.GetSheetNames(_ext, out sheet))
                        result = String.Format("{0}!{1}", sheet, result);
                    else
                        throw new Exception("Invalid Extern index");
                }
            }
            catch
            {
                // Any exception from formatting or from the sheet lookup yields "#REF!" instead of
                // propagating to the caller.
                result = "#REF!";
            }
            return result;
        }

        private int _firstrow;
        private bool _firstrow_rel;
        private int _lastrow;
        private bool _lastrow_rel;
        private int _firstcol;
        private bool _firstcol_rel;
        private int _lastcol;
        private bool _lastcol_rel;
        private SyntaxRangeType _rangetype;
        /// <summary>
        /// Set by ParseRange for 3-D text or through ExternId; it is read only for 3-D types.
        /// </summary>
        private int _ext;
        private bool _relative;
    }

}
