using OfficeOpenXml;
using System.Drawing;
using PrivovanSoft.ExcelToDocument.Classes;

namespace PrivovanSoft.ExcelToDocument.Helpers
{    
    class TableHelper
    {
        /// <summary>
        /// This method checks, is merged cell in table, is the cell within table or not, and in addition it gets merged information within the table 
        /// </summary>
        /// <param name="TableCellsRange"></param>
        /// <param name="WorkSheetMergedCellsRange"></param>
        /// <returns></returns>
        public static CellsRange GetMergedCellInTable(CellsRange TableCellsRange, ExcelAddress WorkSheetMergedCellsRange)
        {            
            // Start and End both begin at zero, so an axis that no branch below sets keeps 0..0 on
            // that axis.
            CellsRange CR = new CellsRange() { Start = new Address(), End = new Address() };
            // A merged range that covers the table's whole column span is clipped to the table's
            // own columns.
            if ((WorkSheetMergedCellsRange.Start.Column <= TableCellsRange.Start.Column) && (WorkSheetMergedCellsRange.End.Column >= TableCellsRange.End.Column))
            {
                CR.Start.Column = TableCellsRange.Start.Column;
                CR.End.Column = TableCellsRange.End.Column;
            }
            if ((WorkSheetMergedCellsRange.Start.Row <= TableCellsRange.Start.Row) && (WorkSheetMergedCellsRange.End.Row >= TableCellsRange.End.Row))
            {
                CR.Start.Row = TableCellsRange.Start.Row;
                CR.End.Row = TableCellsRange.End.Row;
            }
            // A merged range that lies strictly inside the table keeps its own columns.
            if ((WorkSheetMergedCellsRange.Start.Column > TableCellsRange.Start.Column) && (WorkSheetMergedCellsRange.End.Column < TableCellsRange.End.Column))
            {
                CR.Start.Column = WorkSheetMergedCellsRange.Start.Column;
                CR.End.Column = WorkSheetMergedCellsRange.End.Column;
            }
            if ((WorkSheetMergedCellsRange.Start.Row > TableCellsRange.Start.Row) && (WorkSheetMergedCellsRange.End.Row < TableCellsRange.End.Row))
            {
                CR.Start.Row = WorkSheetMergedCellsRange.Start.Row;
                CR.End.Row = WorkSheetMergedCellsRange.End.Row;
            }
            //------------------------------------------
            if ((WorkSheetMergedCellsRange.Start.Column > TableCellsRange.Start.Column) && (WorkSheetMergedCellsRange.End.Column >= TableCellsRange.End.Column))
            {
                CR.Start.Column = WorkSheetMergedCellsRange.Start.Column;
                CR.End.Column = TableCellsRange.End.Column;
            }
            if ((WorkSheetMergedCellsRange.Start.Row > TableCellsRange.Start.Row) && (WorkSheetMergedCellsRange.End.Row >= TableCellsRange.End.Row))
            {
                CR.Start.Row = WorkSheetMergedCellsRange.Start.Row;
                CR.End.Row = TableCellsRange.End.Row;
            }
            // Example: table columns 3..8 and merged columns 1..5 give 3..5.
            if ((WorkSheetMergedCellsRange.Start.Column <= TableCellsRange.Start.Column) && (WorkSheetMergedCellsRange.End.Column < TableCellsRange.End.Column))
            {
                CR.Start.Column = TableCellsRange.Start.Column;
                CR.End.Column = WorkSheetMergedCellsRange.End.Column;
            }
            if ((WorkSheetMergedCellsRange.Start.Row <= TableCellsRange.Start.Row) && (WorkSheetMergedCellsRange.End.Row < TableCellsRange.End.Row))
            {
                CR.Start.Row = TableCellsRange.Start.Row;
                CR.End.Row = WorkSheetMergedCellsRange.End.Row;
            }
            //---------------------------------------------------
            //Some MergedCells were out of table
            if ((CR.Start.Column > CR.End.Column) || (CR.Start.Row > CR.End.Row))
            {
                CR.Start.Column = CR.Start.Row = CR.End.Column = CR.End.Row = 0;
            }
            return CR;
        }
        /// <summary>
        /// This method returns width of merged cell
        /// 1 - default width, 0 - cell was already merged
        /// </summary>
        /// <param name="MySheet"></param>
        /// <param name="Cell"></param>
        /// <returns></returns>
        public static int CheckMergedCellInRow(ExcelWorksheet MySheet, Address Cell)
        {
            // 1 is returned when no merged range starts at or covers this row.
            var ExistWithinMergedCells = 1;
            // The loop stops at the first matching range, so the result depends on the order of
            // MergedCells.
            foreach (var MergedAddress in MySheet.MergedCells)
            {
                var curMergedCell = new ExcelAddress(MergedAddress);
                //get width of merged cell
                if (Cell.Row == curMergedCell.Start.Row)
                {
                    // Example: a merge over rows 4..6 gives 3 for row 4.
                    ExistWithinMergedCells = curMergedCell.End.Row - curMergedCell.Start.Row + 1;
                    break;
                }
                //check, is this cell already exist in previous merged cell?
                if (Cell.Row > curMergedCell.Start.Row && Cell.Row <= curMergedCell.End.Row)
                {
                    ExistWithinMergedCells = 0;
                    break;
                }
            }
            return ExistWithinMergedCells;
        }
            /// <summary>
            /// This method returns width of merged cell
            /// 1 - default width, 0 - cell was already merged
            /// </summary>
            /// <param name="MySheet"></param>
            /// <param name="Cell"></param>
            /// <returns></returns>
        public static int CheckMergedCellInColumn(ExcelWorksheet MySheet, Address Cell)
        {
            // Same rule as CheckMergedCellInRow, applied to columns.
            var ExistWithinMergedCells = 1;
            foreach (var MergedAddress in MySheet.MergedCells)
            {
                var curMergedCell = new ExcelAddress(MergedAddress);
                //get width of merged cell
                if (Cell.Column == curMergedCell.Start.Column)
                {
                    // Example: a merge over columns 2..5 gives 4 for column 2.
                    ExistWithinMergedCells = curMergedCell.End.Column - curMergedCell.Start.Column + 1;
                    break;
                }
                //check, is this cell already exist in previous merged cell?
                if (Cell.Column > curMergedCell.Start.Column && Cell.Column <= curMergedCell.End.Column)
                {
                    ExistWithinMergedCells = 0;
                    break;
                }
            }
            return ExistWithinMergedCells;
        }
        /// <summary>
        /// Returns (1,1) for an unmerged cell, the full span for a merge's top-left cell, and (0,0)
        /// for any other cell of the merge; ExAddress is set to the last range
        /// seen that contains the cell.
        /// </summary>
        public static Size CheckMergedCell(ExcelWorksheet MySheet, Address Cell, ref ExcelAddress ExAddress)
        {
            //create default size  
            var MergedSize = new Size(1, 1);

            foreach (var MergedAddress in MySheet.MergedCells)
            {
                //get size
                var curMergedCell = new ExcelAddress(MergedAddress);
                // This is checked before the break tests, so ExAddress is still set when the loop
                // stops on this same range.
                if ((Cell.Column >= curMergedCell.Start.Column) && (Cell.Column <= curMergedCell.End.Column) &&
                    (Cell.Row >= curMergedCell.Start.Row) && (Cell.Row <= curMergedCell.End.Row))
                {
                    ExAddress.Address = MergedAddress;
                }
                if ((Cell.Column == curMergedCell.Start.Column) && (Cell.Row == curMergedCell.Start.Row))
                {
                    MergedSize.Width = curMergedCell.End.Column - curMergedCell.Start.Column + 1;
                    MergedSize.Height = curMergedCell.End.Row - curMergedCell.Start.Row + 1;
                    break;
                }
                //check whether this cell exist like merged with previously merged cells
                if ((Cell.Column >= curMergedCell.Start.Column) && (Cell.Column <= curMergedCell.End.Column) &&
                    (Cell.Row >= curMergedCell.Start.Row) && (Cell.Row <= curMergedCell.End.Row))
                {
                    MergedSize.Width = 0;
                    MergedSize.Height = 0;
                    break;
                }
            }
            return MergedSize;
        }
    }
}
