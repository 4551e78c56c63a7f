namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Style formatting type
    /// </summary>
    internal enum TableStyleFormatType
    {
        /// <summary>
        /// Formatting to apply to whole table1.
        /// </summary>
        WholeTable,

        /// <summary>
        /// Formatting to apply to rows of first banded row.
        /// </summary>
        OddBandedRows,

        /// <summary>
        /// Forrmatting to apply to rows of second banded row.
        /// </summary>
        EvenBandedRows,

        /// <summary>
        /// Formatting to apply to columns of first banded row.
        /// </summary>
        OddBandedColumns,

        /// <summary>
        /// Forrmatting to apply to columns of second banded row.
        /// </summary>
        EvenBandedColumns,

        /// <summary>
        /// Formatting to apply to first column.
        /// </summary>
        FirstColumn,

        /// <summary>
        /// Formatting to apply to las column.
        /// </summary>
        LastColumn,

        /// <summary>
        /// Formatting to apply to first row.
        /// </summary>
        FirstRow,

        /// <summary>
        /// Formatting to apply to last row.
        /// </summary>
        LastRow,

        /// <summary>
        /// Formatting to apply to cell at intersection of first row and first column.
        /// </summary>
        TopLeftCell,

        /// <summary>
        /// Formatting to apply to cell at intersection of first row and last column.
        /// </summary>
        TopRightCell,

        /// <summary>
        /// Formatting to apply to cell at intersection of last row and first column.
        /// </summary>
        BottomLeftCell,

        /// <summary>
        /// Formatting to apply to cell at intersection of last row and last column.
        /// </summary>
        BottomRightCell
    }
}
