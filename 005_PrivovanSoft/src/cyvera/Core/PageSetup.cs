/*
 * Holds a worksheet's print settings and writes them out as binary records. Plain settings such as
 * paper, orientation, margins, header and footer text, centering, gridlines, zoom and fit-to-page
 * counts live in private fields behind properties. The internal Process methods and
 * GetHeaderFooter append these settings as records to a BlobList, each buffer sized as a 4-byte
 * header plus its payload. Print area and repeated title rows and columns are not kept in fields.
 * They are read from and written to sheet-local defined names through the worksheet, and one
 * Print_Titles name holds both rows and columns joined by the formula list separator. Helper
 * methods convert between column letters, row numbers and $-prefixed range text.
 */
using System;
using System.Collections.Generic;

namespace cyvera.Core
{
    public class PageSetup : IPageSetup
    {
        /// <summary>
        /// Looked up with GetLocalName on the worksheet; PrintArea and PrintAreaDefined use this
        /// name, and every print-title read or write goes through GetPrintTitles with the other
        /// one.
        /// </summary>
        private const string NAME_PRINTAREA     = "Print_Area";
        private const string NAME_PRINTTITLES   = "Print_Titles";

        /// <summary>
        /// Source of the sheet-local defined names (GetLocalName and
        /// SheetDefinedNames.AddBuiltinName) that back PrintArea, PrintTitleRows and
        /// PrintTitleColumns; none of those members store their value in this class.
        /// </summary>
        private Worksheet   _worksheet;

        #region Private data

        /// <summary>
        /// Orientation of paper to print
        /// </summary>
        private XlPageOrientation   _Orientation           = XlPageOrientation.xlPortrait;
        /// <summary>
        /// Page printing order
        /// </summary>
        private XlOrder             _Order                 = XlOrder.xlDownThenOver;
        /// <summary>
        /// Paper size
        /// </summary>
        private XlPaperSize         _PaperSize             = XlPaperSize.xlPaperLetter;

        /// <summary>
        /// Whether to print with black and white cells
        /// </summary>
        private bool                _BlackAndWhite         = false;
        /// <summary>
        /// Whether to print in draft quality
        /// </summary>
        private bool                _Draft                 = false;
        /// <summary>
        /// Whether to print notes
        /// </summary>
        private bool                _PrintNotes            = false;
        /// <summary>
        /// Whether to print grid lines
        /// </summary>
        private bool                _PrintGridLines        = false;
        /// <summary>
        /// Written as a one-word record of 1 or 0 by ProcessHCenter.
        /// </summary>
        private bool                _CenterHorizontally    = false;

        /// <summary>
        /// Whether to center vertically
        /// </summary>
        private bool                _CenterVertically      = false;

        /// <summary>
        /// Whether to print headings
        /// </summary>
        private bool                _PrintHeadings         = false;

        /// <summary>
        /// Margins are stored as given, with no range check; header and footer margins go into the
        /// page-setup record as 8-byte doubles, and the other four each get their own 8-byte record
        /// through ProcessDoubleRecord.
        /// </summary>
        private double              _HeaderMargin          = 0.2;
        private double              _FooterMargin          = 0.2;
        private double              _BottomMargin          = 0.5;
        private double              _TopMargin             = 0.5;
        private double              _LeftMargin            = 0.75;
        private double              _RightMargin           = 0.75;
        /// <summary>
        /// Header and footer parts start empty so that HeaderString and HeaderFooterString leave
        /// out their &amp;L, &amp;C and &amp;R sections until text is set.
        /// </summary>
        private string              _LeftHeader            = "";
        private string              _CenterHeader          = "";
        private string              _RightHeader           = "";
        private string              _LeftFooter            = "";
        private string              _CenterFooter          = "";
        private string              _RightFooter           = "";

        /// <summary>
        /// Whether to size to a specific number of pages
        /// </summary>
        private bool                _FitToPages            = false;
        /// <summary>
        /// Number of printed pages high the worksheet is to print on
        /// </summary>
        private ushort              _FitToPagesTall        = 1;
        /// <summary>
        /// Number of printed pages wide the worksheet is to print on
        /// </summary>
        private ushort              _FitToPagesWide        = 1;

        /// <summary>
        /// Zoom (%) magnification of printed worksheet
        /// </summary>
        private ushort              _Zoom                 = 100;

        #endregion
        #region Public properties

        /// <summary>
        /// Page orientation
        /// </summary>
        public XlPageOrientation   Orientation
        {
            get { return _Orientation; }
            set { _Orientation =value;}
        }

        /// <summary>
        /// Page order
        /// </summary>
        public XlOrder   Order
        {
            get { return _Order; }
            set { _Order =value;}
        }

        /// <summary>
        /// Paper size
        /// </summary>
        public XlPaperSize PaperSize
        {
            get { return _PaperSize; }
            set { _PaperSize =value;}
        }

        /// <summary>
        /// Bottom margin
        /// </summary>
        public double BottomMargin
        {
            get { return _BottomMargin; }
            set { _BottomMargin =value;}
        }

        /// <summary>
        /// Top margin
        /// </summary>
        public double TopMargin
        {
            get { return _TopMargin; }
            set { _TopMargin =value;}
        }

        /// <summary>
        /// Left margin
        /// </summary>
        public double LeftMargin
        {
            get { return _LeftMargin; }
            set { _LeftMargin =value;}
        }

        /// <summary>
        /// Right margin
        /// </summary>
        public double RightMargin
        {
            get { return _RightMargin; }
            set { _RightMargin =value;}
        }

        /// <summary>
        /// Header margin
        /// </summary>
        public double HeaderMargin
        {
            get { return _HeaderMargin; }
            set { _HeaderMargin =value;}
        }

        /// <summary>
        /// Footer margin
        /// </summary>
        public double FooterMargin
        {
            get { return _FooterMargin; }
            set { _FooterMargin =value;}
        }

        /// <summary>
        /// Right header
        /// </summary>
        public string RightHeader
        {
            get { return _RightHeader; }
            set { _RightHeader =value;}
        }

        /// <summary>
        /// Center header
        /// </summary>
        public string CenterHeader
        {
            get { return _CenterHeader; }
            set { _CenterHeader =value;}
        }

        /// <summary>
        /// Left header
        /// </summary>
        public string LeftHeader
        {
            get { return _LeftHeader; }
            set { _LeftHeader =value;}
        }

        /// <summary>
        /// Right footer
        /// </summary>
        public string RightFooter
        {
            get { return _RightFooter; }
            set { _RightFooter =value;}
        }

        /// <summary>
        /// Center footer
        /// </summary>
        public string CenterFooter
        {
            get { return _CenterFooter; }
            set { _CenterFooter =value;}
        }
        /// <summary>
        /// Left footer
        /// </summary>
        public string LeftFooter
        {
            get { return _LeftFooter; }
            set { _LeftFooter =value;}
        }

        /// <summary>
        /// Whether to center horizontally
        /// </summary>
        public bool CenterHorizontally
        {
            get { return _CenterHorizontally; }
            set { _CenterHorizontally =value;}
        }

        /// <summary>
        /// Whether to center vertically
        /// </summary>
        public bool CenterVertically
        {
            get { return _CenterVertically; }
            set { _CenterVertically =value;}
        }

        /// <summary>
        /// Whether page fit
        /// </summary>
        public bool FitToPages
        {
            get { return _FitToPages; }
            set { _FitToPages =value;}
        }

        /// <summary>
        /// Tall pages that fit
        /// </summary>
        public int FitToPagesTall
        {
            get { return _FitToPagesTall; }
            set
            {
                // The accepted range is exactly that of the ushort field, so the cast cannot wrap;
                // e.g. 70000 throws. Any accepted value, 0 included, also switches fit-to-pages
                // on.
                if(value >= 0 && value <= 65535)
                {
                    _FitToPagesTall = (ushort)value;
                    _FitToPages = true;
                }
                else
                    throw new Exception("FitToPagesTall out of range");
            }
        }

        /// <summary>
        /// Wide pages that fit
        /// </summary>
        public int FitToPagesWide
        {
            get { return _FitToPagesWide; }
            set
            {
                // Same rule as FitToPagesTall: 0 to 65535 is stored and turns fit-to-pages on,
                // anything else throws.
                if(value >= 0 && value <= 65535)
                {
                    _FitToPagesWide = (ushort)value;
                    _FitToPages = true;
                }
                else
                    throw new Exception("FitToPagesWide out of range");
            }
        }

        /// <summary>
        /// Zoom and the fit-to-page setters switch each other's mode: setting Zoom clears the fit
        /// flag, and setting either page count sets it again, so the last call wins.
        /// </summary>
        public int Zoom
        {
            get { return _Zoom; }
            set
            {
                // A zero is treated as a request for the default, so Zoom = 0 stores 100 rather
                // than failing the range check below.
                if(value == 0)
                {
                    value = 100;
                }

                // Values outside 10 to 400 throw and leave both the zoom and the fit flag
                // unchanged; e.g. 5 throws, while 400 is stored.
                if(value >= 10 && value <= 400)
                {
                    _Zoom = (ushort)value;
                    _FitToPages = false;
                }
                else
                    throw new Exception(string.Format("Invalid Zoom value. Zoom must be between 10 and 400. Value={0}", value));
            }
        }

        /// <summary>
        /// Print gridlines
        /// </summary>
        public bool PrintGridLines
        {
            get { return _PrintGridLines; }
            set { _PrintGridLines =value;}
        }

        /// <summary>
        /// Print headings
        /// </summary>
        public bool PrintHeadings
        {
            get { return _PrintHeadings; }
            set { _PrintHeadings =value;}
        }

        /// <summary>
        /// Use black and white mode
        /// </summary>
        public bool BlackAndWhite
        {
            get { return _BlackAndWhite; }
            set { _BlackAndWhite =value;}
        }

        /// <summary>
        /// Whether to print with quick mode
        /// </summary>
        public bool Draft
        {
            get { return _Draft; }
            set { _Draft =value;}
        }

        /// <summary>
        /// Whether to print notes
        /// </summary>
        public bool PrintNotes
        {
            get { return _PrintNotes; }
            set { _PrintNotes =value;}
        }

        #region DEFINED NAMES HELPER FUNCTIONS

        /// <summary>
        /// RC1ToString
        /// </summary>
        private string RC1ToString(int Column)
        {
            // Only columns 1 to 256 are converted; anything else yields an empty string instead of
            // throwing.
            if(Column < 1 || Column > 256)
                return "";

            // Switches to a zero-based index so that index 0 maps to 'A' and index 25 to 'Z'.
            Column--;
            string result;
            // Two-letter case: e.g. column 28 becomes index 27, giving 27/26-1 = 0 ('A') and 27%26
            // = 1 ('B'), so "AB"; column 256 becomes index 255, giving 'I' and 'V', so "IV".
            if(Column > 25)
                result = string.Format("{0}{1}", (char)(Column / 26 - 1 + 'A'), (char)(Column % 26 + 'A'));
            else
                result = string.Format("{0}", (char)(Column + 'A'));
            
            return result;
        }

        /// <summary>
        /// RC1RC1ToString
        /// </summary>
        private string RC1RC1ToString(int Column1, int Column2)
        {
            // Builds a column-only range such as "$A:$C" for (1, 3); the two columns are not
            // reordered, and if either is out of 1..256 the whole result is empty.
            if(Column1 > 0 && Column2 > 0 && Column1 <= 256 && Column2 <= 256)
                return string.Format("${0}:${1}", RC1ToString(Column1), RC1ToString(Column2));
            else
                return "";
        }

        /// <summary>
        /// StringToRC1
        /// </summary>
        private int StringToRC1(string Column)
        {
            // Reads column letters as a base-26 number where A is 1; returns -1 for null, empty or
            // any non-letter character.
            int col;
            if(Column == null || Column == string.Empty)
            {
                return -1;
            }
            // Upper-casing lets lower-case input such as "ab" parse the same as "AB".
            Column = Column.ToUpper();
            col = 0;

            foreach(char c in Column)
            {
                // Each letter shifts the total by 26 and adds its value; e.g. "AB" gives 0*26+1 =
                // 1, then 1*26+2 = 28.
                if(c >= 'A' && c <= 'Z')
                    col = col * 26 + c - 'A' + 1;
                else
                    return -1;
            }
            // Still zero only if no letter was read, which the empty check above already excludes,
            // so this returns -1 in that case.
            if(col == 0)
                return -1;
            else
                return col;
        }

        /// <summary>
        /// StringToColumns
        /// </summary>
        private bool StringToColumns(string Str, out int Column1, out int Column2)
        {
            // Outputs are zeroed first so that every return path leaves them set.
            Column1 = Column2 = 0;

            // An empty string counts as success with both columns 0, meaning no column range.
            if(Str == null || Str == string.Empty)
                return true;

            string[] Splits = Str.Split(':');
            if(Splits != null && Splits.Length == 2)
            {
                // Leading '$' signs are dropped so that absolute and relative forms parse alike;
                // e.g. "$C:$A" gives "C" and "A".
                Splits[0] = Splits[0].TrimStart('$');
                Splits[1] = Splits[1].TrimStart('$');

                // A side that is only '$' or empty, as in ":B", is rejected.
                if(Splits[0].Length < 1 || Splits[1].Length < 1)
                    return false;

                Column1 = StringToRC1(Splits[0]);
                Column2 = StringToRC1(Splits[1]);

                // A failed side makes the whole parse fail and resets both outputs to 0.
                if(Column1 < 1 || Column2 < 1)
                {
                    Column1 = Column2 = 0;
                    return false;
                }

                // Puts the columns in ascending order; "$C:$A" ends as 1 and 3.
                if(Column1 > Column2)
                {
                    int temp = Column1;
                    Column1 = Column2;
                    Column2 = temp;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// StringToRows
        /// </summary>
        private bool StringToRows(string Str, out int Row1, out int Row2)
        {
            // Mirrors StringToColumns but expects numbers on both sides, e.g. "$5:$2" gives rows 2
            // and 5.
            Row1 = Row2 = 0;

            if(Str == null || Str == string.Empty)
                return true;

            string[] Splits = Str.Split(':');
            if(Splits != null && Splits.Length == 2)
            {
                Splits[0] = Splits[0].TrimStart('$');
                Splits[1] = Splits[1].TrimStart('$');

                if(Splits[0].Length < 1 || Splits[1].Length < 1)
                    return false;

                // Any conversion failure, such as "A:B", is caught and turned into zeros, which
                // the check below then reports as false.
                try
                {
                    Row1 = Convert.ToInt32(Splits[0]);
                    Row2 = Convert.ToInt32(Splits[1]);
                }
                catch
                {
                    Row1 = 0;
                    Row2 = 0;
                }

                // Zero or negative rows fail as well, and both outputs are reset.
                if(Row1 < 1 || Row2 < 1)
                {
                    Row1 = Row2 = 0;
                    return false;
                }

                if(Row1 > Row2)
                {
                    int temp = Row1;
                    Row1 = Row2;
                    Row2 = temp;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// RowsToString
        /// </summary>
        private string RowsToString(int Row1, int Row2)
        {
            // Rows outside 1..65536 give an empty string; otherwise the result is e.g. "$1:$3" for
            // (1, 3), with no reordering.
            if(Row1 < 1 || Row1 > 65536 || Row2 < 1 || Row2 > 65536)
                return "";
            else
                return string.Format("${0}:${1}", Row1, Row2);
        }

        /// <summary>
        /// StringToRC1
        /// </summary>
        private bool StringToRC1(string Str, out int Value1, out int Value2)
        {
            // Overload that forwards the whole parse to CellRange.StringToRC1 with the same
            // outputs.
            return CellRange.StringToRC1(Str, out Value1, out Value2);
        }

        /// <summary>
        /// StringToRC1RC1
        /// </summary>
        private bool StringToRC1RC1(string Str, out int Value1, out int Value2, out int Value3, out int Value4)
        {
            // All four outputs are zeroed so that the empty-input path below returns success with
            // an all-zero range.
            Value1 = Value3 = Value2 = Value4 = 0;

            if(Str == null || Str == string.Empty)
                return true;

            return CellRange.StringToRC1RC1(Str, out Value1, out Value2, out Value3, out Value4);
        }

        #endregion

        /// <summary>
        /// RC1ToString Column only
        /// </summary>
        public static string RC1ToString(int row, int col)
        {
            // The (0, 0) pair stands for no cell and gives an empty string.
            if (col == 0 && row == 0)
                return string.Empty;

            // Same zero-based letter mapping as the private column overload, but each part is
            // prefixed with '$' for an absolute reference.
            col--;
            string result;
            if (col > 25)
                result = string.Format("${0}{1}", (char)(col / 26 - 1 + 'A'), (char)(col % 26 + 'A'));
            else
                result = string.Format("${0}", (char)(col + 'A'));

            // Appends the absolute row; e.g. (5, 3) gives "$C" + "$5" = "$C$5".
            return result + "$" + Convert.ToString(row);
        }
        /// <summary>
        /// Joins two absolute cells, e.g. (1, 1, 10, 3) gives "$A$1:$C$10"; the corners are used in
        /// the order given.
        /// </summary>
        public static string RC1RC1ToString(int row1, int col1, int row2, int col2)
        {
            return RC1ToString(row1, col1) + ':' + RC1ToString(row2, col2);
        }

        #endregion

        /// <summary>
        /// Set the first column as the repeat column
        /// </summary>
        public void SetPrintTitleColumns() { SetPrintTitleColumns(1, 1); }

        /// <summary>
        /// Set the column as the repeat column
        /// </summary>
        public void SetPrintTitleColumns(int Column) { SetPrintTitleColumns(Column, 1); }

        /// <summary>
        /// Set the specific columns as repeat columns
        /// </summary>
        public void SetPrintTitleColumns(int ColumnStart, int ColumnCount)
        {
            // The last column, start + count - 1, must not pass 256; e.g. start 2 and count 3
            // reaches column 4 and is accepted.
            if(ColumnStart > 0 && ColumnCount > 0 && (ColumnStart + ColumnCount - 1) <= 256)
            {
                // RangeUtils.ColIndexToAddress is given zero-based indexes, so start 2 and count 3
                // pass 1 and 3.
                int col1 = ColumnStart - 1;
                int col2 = ColumnStart + ColumnCount - 2;
                PrintTitleColumns = string.Format("${0}:${1}", cyvera.Formula.RangeUtils.ColIndexToAddress(col1), Formula.RangeUtils.ColIndexToAddress(col2));
            }
            else if(ColumnCount == 0)
            {
                // A zero count clears the title columns; any other rejected input, such as a
                // negative count, leaves them unchanged and throws nothing.
                PrintTitleColumns = string.Empty;
            }
        }

        /// <summary>
        /// Set print area
        /// </summary>
        public void SetPrintArea(int row1, int col1, int row2, int col2)
        {
            // All four values must be in range; a single bad value throws, except the all-zero
            // case, which clears the print area.
            if(col1 > 0 && col1 <= 256 && col2 > 0 && col2 <= 256 && row1 > 0 && row1 <= 65536 && row2 > 0 && row2 <= 65536)
            {
                // Corners are normalised so the range always runs top-left to bottom-right; e.g.
                // (10, 3, 1, 1) becomes rows 1..10 and columns 1..3.
                if(row1 > row2)
                {
                    int temp = row1;
                    row1 = row2;
                    row2 = temp;
                }
                if(col1 > col2)
                {
                    int temp = col1;
                    col1 = col2;
                    col2 = temp;
                }
                // Stored through the PrintArea property as absolute text, e.g. "$A$1:$C$10".
                PrintArea = RC1RC1ToString(row1, col1, row2, col2);
            }
            else if(col1 == 0 && col2 == 0 && row1 == 0 && row2 == 0)
            {
                PrintArea = string.Empty;
            }
            else
                throw new Exception("Invalid PrintArea value");
        }

        /// <summary>
        /// Set the first row as the repeat row
        /// </summary>
        public void SetPrintTitleRows() { SetPrintTitleRows(1, 1); }

        /// <summary>
        /// Set the row as the repeating row
        /// </summary>
        public void SetPrintTitleRows(int Row) { SetPrintTitleRows(Row, 1); }

        /// <summary>
        /// Set the specific rows as repeat rows
        /// </summary>
        public void SetPrintTitleRows(int RowStart, int RowCount)
        {
            // The last row, start + count - 1, must not pass 65536; e.g. start 3 and count 2
            // stores "$3:$4".
            if(RowStart > 0 && RowCount > 0 && (RowStart + RowCount - 1) <= 65536)
            {
                int row1 = RowStart;
                int row2 = RowStart + RowCount - 1;
                PrintTitleRows = string.Format("${0}:${1}", row1, row2);
            }
            else if(RowCount == 0)
            {
                // A zero count clears the title rows; other rejected input leaves them unchanged
                // and throws nothing.
                PrintTitleRows = string.Empty;
            }
        }

        /// <summary>
        /// Keeps only the row-range pieces of a title list. It splits on the formula compiler's
        /// list separator and keeps pieces that start with a digit or with '$' followed by a digit.
        /// With a comma separator, "$1:$2,$A:$B" gives "$1:$2".
        /// </summary>
        private string FilterRange(string Str)
        {
            string Result = string.Empty;
            bool bFirst = true;
            if(Str == null)
                return Result;

            if(Str.Trim() == string.Empty)
                return Result;

            char separator = Factory.FormulaCompiler.ListSeparator;
            string[] Splits = Str.Split(separator);
            int Count = Splits.Length;
            for(int i = 0; i < Count; i++)
            {
                string str = Splits[i];
                // Pieces of one character or less are dropped, which also keeps the str[1] check
                // below inside the string.
                if(str.Length <= 1)
                    continue;

                // This test and the one in FilterColumn are exact opposites, so each piece longer
                // than one character lands in exactly one of the two results.
                if( (str[0] == '$' && char.IsDigit(str[1])) || char.IsDigit(str[0]))
                {
                    if(bFirst)
                    {
                        Result = str;
                        bFirst = false;
                    }
                    else
                        Result = Result + separator + str;
                }
            }
            return Result;
        }

        /// <summary>
        /// Counterpart of FilterRange that keeps the pieces not starting with a digit or '$'+digit,
        /// so "$1:$2,$A:$B" with a comma separator gives "$A:$B".
        /// </summary>
        private string FilterColumn(string Str)
        {
            string Result = string.Empty;
            bool bFirst = true;
            if(Str == null)
                return Result;

            if(Str.Trim() == string.Empty)
                return Result;

            char separator = Factory.FormulaCompiler.ListSeparator;
            string[] Splits = Str.Split(separator);
            int Count = Splits.Length;
            for(int i = 0; i < Count; i++)
            {
                string str = Splits[i];
                if(str.Length <= 1)
                    continue;
                if((str[0] != '$' || !char.IsDigit(str[1])) && !char.IsDigit(str[0]))
                {
                    if(bFirst)
                    {
                        Result = str;
                        bFirst = false;
                    }
                    else
                        Result = Result + separator + str;
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns the row part of the Print_Titles name, or an empty string when the name is
        /// absent or its text is a single character or shorter.
        /// </summary>
        private string PrintTitles_Row
        {
            get
            {
                DefinedName DefName = GetPrintTitles();
                if(DefName == null)
                    return string.Empty;

                string RefersTo = DefName.RefersTo;
                if(RefersTo.Length > 1)
                    RefersTo = RefersTo.Remove(0, 1);	// Remove the =
                else
                    RefersTo = string.Empty;

                RefersTo = FilterRange(RefersTo);
                return RefersTo;
            }
        }

        /// <summary>
        /// Same steps as PrintTitles_Row, but keeps the column part through FilterColumn.
        /// </summary>
        private string PrintTitles_Column
        {
            get
            {
                DefinedName DefName = GetPrintTitles();
                if(DefName == null)
                    return string.Empty;

                string RefersTo = DefName.RefersTo;
                if(RefersTo.Length > 1)
                    RefersTo = RefersTo.Remove(0, 1);	// Remove the =
                else
                    RefersTo = string.Empty;

                RefersTo = FilterColumn(RefersTo);
                return RefersTo;
            }
        }

        /// <summary>
        /// Creates, updates or deletes the Print_Titles name from one combined string; null or
        /// empty deletes the name if it exists.
        /// </summary>
        private void SetPrintTitles(string refersTo)
        {
            DefinedName DefName = GetPrintTitles();

            if(refersTo == null || refersTo == string.Empty)
            {
                if(DefName != null)
                    DefName.Delete();
            }
            else
            {
                if(DefName != null)
                {
                    // An existing name is given the text with a leading '=', while a new name is
                    // created below with the same MEMFUNC text but no '='.
                    string strFormula = string.Format("=MEMFUNC({0})", refersTo);
                    DefName.RefersTo = strFormula;
                }
                else
                {
                    string strFormula = string.Format("MEMFUNC({0})", refersTo);
                    // Adds a built-in sheet name with index 7; a null result is reported as an
                    // invalid value.
                    DefName = _worksheet.SheetDefinedNames.AddBuiltinName(7, strFormula);
                    if(DefName == null)
                        throw new Exception(string.Format("Invalid PrintTitles value \"{0}\"", refersTo));
                }
            }
        }

        /// <summary>
        /// Setting columns keeps the current row part: it reads the stored rows first and rebuilds
        /// the whole Print_Titles text.
        /// </summary>
        private void SetPrintTitleColumns(string refersTo)
        {
            string strRows = PrintTitles_Row;
            if(refersTo == null)
                refersTo = string.Empty;
            else
                refersTo = refersTo.Trim();
            if(strRows == null)
                strRows = string.Empty;
            else
                strRows = strRows.Trim();

            string Formula;
            // The separator is added only when both parts are present; e.g. rows "$1:$1" and
            // columns "$A:$B" with a comma separator give "$1:$1,$A:$B". If both are empty the
            // result is empty and SetPrintTitles deletes the name.
            if(strRows != string.Empty && refersTo != string.Empty)
                Formula = string.Format("{0}{1}{2}", strRows, Factory.FormulaCompiler.ListSeparator, refersTo);
            else
                Formula = string.Format("{0}{1}", strRows, refersTo);

            SetPrintTitles(Formula);
        }

        /// <summary>
        /// Mirror of SetPrintTitleColumns that keeps the stored column part; both builders put rows
        /// before columns.
        /// </summary>
        private void SetPrintTitleRows(string refersTo)
        {
            string strColumns = PrintTitles_Column;
            if(strColumns == null)
                strColumns = string.Empty;
            else
                strColumns = strColumns.Trim();
            if(refersTo == null)
                refersTo = string.Empty;
            else
                refersTo = refersTo.Trim();

            string Formula;
            if(refersTo != string.Empty && strColumns != string.Empty)
                Formula = string.Format("{0}{1}{2}", refersTo, Factory.FormulaCompiler.ListSeparator, strColumns);
            else
                Formula = string.Format("{0}{1}", refersTo, strColumns);

            SetPrintTitles(Formula);
        }
        
        /// <summary>
        /// Set column for print title columns
        /// </summary>
        public string PrintTitleColumns
        {
            get
            {
                return PrintTitles_Column;
            }
            set
            {
                // Any failure while setting is replaced by an exception whose message quotes the
                // rejected value.
                try
                {
                    SetPrintTitleColumns(value);
                }
                catch
                {
                    throw new Exception(string.Format("Invalid PrintTitleColumns value \"{0}\"", value));
                }
            }
        }

        
        /// <summary>
        /// Set the line for print title row
        /// </summary>
        public string PrintTitleRows
        {
            get
            {
                return PrintTitles_Row;
            }
            set
            {
                // Same wrapping as PrintTitleColumns, with the message naming PrintTitleRows.
                try
                {
                    SetPrintTitleRows(value);
                }
                catch
                {
                    throw new Exception(string.Format("Invalid PrintTitleRows value \"{0}\"", value));
                }
            }
        }
        /// <summary>
        /// Set the print area
        /// </summary>
        public string PrintArea
        {
            get
            {
                // Reads the sheet-local Print_Area name and returns its text without the first
                // character; a missing name or text of one character or less gives an empty
                // string.
                DefinedName Name = _worksheet.GetLocalName(NAME_PRINTAREA);
                if(Name != null)
                {
                    string RefersTo = Name.RefersTo;
                    if(RefersTo.Length > 1)
                        RefersTo = RefersTo.Remove(0, 1);	// Remove the =
                    else
                        RefersTo = string.Empty;

                    return RefersTo;
                }
                else
                    return string.Empty;
            }
            set
            {
                DefinedName Name = _worksheet.GetLocalName(NAME_PRINTAREA);
                // Null or empty removes the name; otherwise the text is wrapped as MEMFUNC(value),
                // with a leading '=' only when updating an existing name.
                if(value == null || value == string.Empty)
                {
                    if(Name != null)
                    {
                        Name.Delete();
                    }
                }
                else
                {
                    if(Name != null)
                    {
                        string strFormula = string.Format("=MEMFUNC({0})", value);
                        Name.RefersTo = strFormula;
                    }
                    else
                    {
                        string strFormula = string.Format("MEMFUNC({0})", value);
                        // Creates a built-in sheet name with index 6; a null result becomes an
                        // "Invalid PrintArea value" exception.
                        Name = _worksheet.SheetDefinedNames.AddBuiltinName(6, strFormula);
                        if(Name == null)
                            throw new Exception(string.Format("Invalid PrintArea value \"{0}\"", value));
                    }
                }
            }
        }

        /// <summary>
        /// Whether a print area is defined
        /// </summary>
        public bool PrintAreaDefined
        {
            get
            {
                DefinedName Name = _worksheet.GetLocalName(NAME_PRINTAREA);
                // True whenever the name exists, even if its text would read back as empty through
                // PrintArea.
                return (Name == null) ? false : true;
            }
        }

        /// <summary>
        /// Whether repeat rows are defined for printing
        /// </summary>
        public bool PrintTitleRowsDefined
        {
            get
            {
                string strRow = PrintTitleRows;
                // Depends on the filtered getter, so a Print_Titles name that holds only columns
                // still reports no title rows.
                return (strRow != string.Empty && strRow != null);
            }
        }

        /// <summary>
        /// Whether to set the repeat column when printing
        /// </summary>
        public bool PrintTitleColumnsDefined
        {
            get
            {
                // Same check on the column part; a name holding only rows reports no title
                // columns.
                string strRow = PrintTitleColumns;
                return (strRow != string.Empty && strRow != null);
            }
        }

        /// <summary>
        /// Single lookup point for the Print_Titles name shared by every title getter and setter.
        /// </summary>
        private DefinedName GetPrintTitles()
        {
            return _worksheet.GetLocalName(NAME_PRINTTITLES);
        }

        /// <summary>
        /// Only the null case has an effect, deleting an existing Print_Titles name; a non-null
        /// value is ignored.
        /// </summary>
        private void SetPrintTitles_Defined(DefinedName value)
        {
            DefinedName DefName = GetPrintTitles();
            if(value == null && DefName != null)
                DefName.Delete();
        }

        /// <summary>
        /// Writes record 0x0082 with a one-word payload (4-byte header + 2 = 6 bytes) holding 0
        /// when gridlines are printed and 1 when they are not, the opposite of ProcessGridSet.
        /// </summary>
        internal void ProcessWsbool(BlobList Coll, XlFileFormat fileFormat)
        {
            Blob wsbool = Coll.GetBuff(6);
            wsbool.AddBiffHeader(0x0082, 2);
            wsbool.AddWord((_PrintGridLines ? 0 : (ushort)1));
            Coll.Append(wsbool);
        }

        /// <summary>
        /// Writes record 0x002B with a one-word payload of 1 when gridlines are printed and 0
        /// otherwise.
        /// </summary>
        internal void ProcessGridSet(BlobList Coll, XlFileFormat fileFormat)
        {
            Blob GridSet = Coll.GetBuff(6);
            GridSet.AddBiffHeader(0x002B, 2);
            GridSet.AddWord(_PrintGridLines ? 1 : (ushort)0);

            Coll.Append(GridSet);
        }

        /// <summary>
        /// Writes record 0x002A with a one-word payload of 1 when headings are printed and 0
        /// otherwise.
        /// </summary>
        internal void ProcessPrintHeaders(BlobList Coll, XlFileFormat fileFormat)
        {
            Blob PrintHeaders = Coll.GetBuff(6);
            PrintHeaders.AddBiffHeader(0x002A, 2);
            PrintHeaders.AddWord(_PrintHeadings ? 1 : 0);

            Coll.Append(PrintHeaders);
        }
        /// <summary>
        /// Shared writer for the margin records: a 12-byte buffer holding a 4-byte header with
        /// length 8 and the value as an 8-byte double.
        /// </summary>
        private void ProcessDoubleRecord(BlobList Coll, double Value, ushort Record)
        {
            Blob Head = Coll.GetBuff(12);
            Head.AddBiffHeader(Record, 8);
            Head.AddDouble(Value);
            Coll.Append(Head);
        }

        /// <summary>
        /// Writes the bottom margin under record 0x0029; it is called first by GetHeaderFooter.
        /// </summary>
        private void SaveMargin(BlobList Coll, XlFileFormat fileFormat)  // Bottom
        {
            ProcessDoubleRecord(Coll, _BottomMargin, 0x0029);
        }

        /// <summary>
        /// Writes the top margin under record 0x0028.
        /// </summary>
        private void ProcessMargins_TopMargin(BlobList Coll, XlFileFormat fileFormat)
        {
            ProcessDoubleRecord(Coll, _TopMargin, 0x0028);
        }

        /// <summary>
        /// Writes the left margin under record 0x0026.
        /// </summary>
        private void ProcessMargins_LeftMargin(BlobList Coll, XlFileFormat fileFormat)
        {
            ProcessDoubleRecord(Coll, _LeftMargin, 0x0026);
        }

        /// <summary>
        /// Writes the right margin under record 0x0027.
        /// </summary>
        private void ProcessMargins_RightMargin(BlobList Coll, XlFileFormat fileFormat)
        {
            ProcessDoubleRecord(Coll, _RightMargin, 0x0027);
        }

        /// <summary>
        /// Writes record 0x0084 with a one-word payload of 1 when vertical centering is on and 0
        /// otherwise.
        /// </summary>
        private void ProcessVCenter(BlobList Coll, XlFileFormat fileFormat)
		{
			Blob VCenter = Coll.GetBuff(6);
			VCenter.AddBiffHeader(0x0084, 2);
			VCenter.AddWord(_CenterVertically ? 1 : 0);
			Coll.Append(VCenter);
		}

        /// <summary>
        /// Writes record 0x0083 with a one-word payload of 1 when horizontal centering is on and 0
        /// otherwise.
        /// </summary>
        private void ProcessHCenter(BlobList Coll, XlFileFormat fileFormat)
		{
			Blob HCenter = Coll.GetBuff(6);
			HCenter.AddBiffHeader(0x0083, 2);
			HCenter.AddWord(_CenterHorizontally ? 1 : 0);
			Coll.Append(HCenter);
		}

        /// <summary>
        /// Builds the footer text from the three footer parts, each tagged &amp;L, &amp;C or &amp;R
        /// and left out when empty; e.g. left "A" and right "B" give "&amp;LA&amp;RB".
        /// </summary>
        private string HeaderFooterString
        {
            get
            {
                string HF = "";
                if(_LeftFooter != string.Empty)
                    HF = HF + "&L" + _LeftFooter;
                if(_CenterFooter != string.Empty)
                    HF = HF + "&C" + _CenterFooter;
                if(_RightFooter != string.Empty)
                    HF = HF + "&R" + _RightFooter;
                return HF;
            }
        }

        /// <summary>
        /// Same construction as HeaderFooterString but from the three header parts.
        /// </summary>
        private string HeaderString
        {
            get
            {
                string HF = "";
                if(_LeftHeader != string.Empty)
                    HF = HF + "&L" + _LeftHeader;
                if(_CenterHeader != string.Empty)
                    HF = HF + "&C" + _CenterHeader;
                if(_RightHeader != string.Empty)
                    HF = HF + "&R" + _RightHeader;
                return HF;
            }
        }

        // Writes the header (0x0014) or the footer (0x0015) record with the given text.
        private void ProcessHeader(BlobList Coll, XlFileFormat fileFormat, int recordType, string strHF)
		{
            // The count is in characters; it equals the byte count only in the one-byte Excel 5
            // layout.
            int byteCount = strHF.Length;
            int byteSize;

            // Excel 5: 4-byte header + 1 length byte + one byte per character. Other formats:
            // 4-byte header + 2-byte length + 1 flag byte + two bytes per character. For "&CPage"
            // (6 characters) that is 11 or 19 bytes, with payloads of 7 or 15.
            if(fileFormat == XlFileFormat.xlExcel5)
                byteSize = 5 + byteCount;
            else
                byteSize = 7 + byteCount * 2;
            Blob Header = Coll.GetBuff(byteSize);
            Header.AddBiffHeader(recordType, byteSize - 4);
            if(fileFormat == XlFileFormat.xlExcel5)
            {
                Header.AddByte((byte)byteCount);
                Header.AddAnsiString(strHF);
            }
            else
            {
                // The wide layout stores the character count as a word, then a flag byte of 1,
                // then the characters as wide text.
                Header.AddWord((ushort)byteCount);
                Header.AddByte(1);
                Header.AddWideString(strHF);
            }
            Coll.Append(Header);
		}

        /// <summary>
        /// Writes record 0x00A1 with a 34-byte payload (38-byte buffer): paper size, zoom, a
        /// constant word, fit width, fit height, an option-flag word, two constant words, the
        /// header and footer margins as doubles, and a final constant word.
        /// </summary>
        internal void ProcessPageSetup(BlobList Coll, XlFileFormat fileFormat)
		{
            Blob	PageSetup = Coll.GetBuff(38);
            PageSetup.AddBiffHeader(0x00A1, 34);
            PageSetup.AddWord((int)_PaperSize);
            PageSetup.AddWord(_Zoom);
            PageSetup.AddWord(1);
            PageSetup.AddWord(_FitToPagesWide);
            PageSetup.AddWord(_FitToPagesTall);
            // Packs the options into one word: Order's integer value at bit 0, Orientation shifted
            // left by 1, then black-and-white at bit 3, draft at bit 4 and notes at bit 5. With
            // both enum values 0, black-and-white and draft on give 8 | 16 = 24.
            PageSetup.AddWord(
				(int)_Order |
				((int)_Orientation << 1) |
				((_BlackAndWhite ? 1 : 0) << 3) |
				((_Draft ? 1 : 0) << 4) |
				((_PrintNotes ? 1 : 0) << 5));
            PageSetup.AddWord(600);
            PageSetup.AddWord(600);
            PageSetup.AddDouble(_HeaderMargin);
            PageSetup.AddDouble(_FooterMargin);
            PageSetup.AddWord(1);
            Coll.Append(PageSetup);
		}

        /// <summary>
        /// This writes the bottom, top, right and left margin records, then the vertical and
        /// horizontal centering records, then the header text, then the footer text built by
        /// HeaderFooterString.
        /// </summary>
        internal void GetHeaderFooter(BlobList Coll, XlFileFormat fileFormat)
		{
			// Margin
			SaveMargin(Coll, fileFormat); // Bottom
			ProcessMargins_TopMargin(Coll, fileFormat);
			ProcessMargins_RightMargin(Coll, fileFormat);
			ProcessMargins_LeftMargin(Coll, fileFormat);

			// Center
			ProcessVCenter(Coll, fileFormat);
			ProcessHCenter(Coll, fileFormat);

			// Header string
			ProcessHeader(Coll, fileFormat, 0x0014, HeaderString);

			// Footer string
			ProcessHeader(Coll, fileFormat, 0x0015, HeaderFooterString);
		}
    }
}
