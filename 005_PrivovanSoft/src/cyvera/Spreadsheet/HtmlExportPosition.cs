/*
 * Carries where one cell sits during HTML export: the exported range, the sheet row and column,
 * and separate row and column indices in the HTML output, so the two pairs can differ.
 */
using System;

namespace cyvera.Spreadsheet
{
    public class HtmlExportPosition
    {
        private CellRange range;
        private ExcelRow sheetRow;
        private int htmlRowIndex;

        /// <summary>
        /// Unlike the private row fields, these two are internal and not readonly, so code in the
        /// same assembly can reassign them after construction; SheetColumn and HtmlColumnIndex then
        /// report the new values.
        /// </summary>
        internal ExcelColumn sheetColumn;
        internal int htmlColumnIndex;



        public HtmlExportPosition(CellRange range, ExcelRow sheetRow, ExcelColumn sheetColumn, int htmlRowIndex, int htmlColumnIndex)
        {

            this.range = range;
            this.sheetRow = sheetRow;
            this.sheetColumn = sheetColumn;
            this.htmlRowIndex = htmlRowIndex;
            this.htmlColumnIndex = htmlColumnIndex;


        }


        public CellRange Range
        {
            get { return range; }
        }


        public ExcelRow SheetRow
        {
            get { return sheetRow; }
        }


        public ExcelColumn SheetColumn
        {
            get { return sheetColumn; }
        }


        public int HtmlRowIndex
        {
            get { return htmlRowIndex; }
        }


        public int HtmlColumnIndex
        {
            get { return htmlColumnIndex; }
        }
    }
}
