namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Conditional formatting areas of a table style; WholeTable is zero and the default. Members
    /// are implicitly numbered, so the order must stay fixed for any code that stores or indexes by
    /// value. Banded entries come in odd/even pairs, followed by edge rows, columns and corner
    /// cells.
    /// </summary>
    public enum TableStyleFormatType
    {
        /// <summary>
        /// Whole Table
        /// </summary>
        WholeTable,

        /// <summary>
        /// Odd Numbered Banded Rows
        /// </summary>
        OddBandedRows,

        /// <summary>
        /// Even Numbered Banded Rows
        /// </summary>
        EvenBandedRows,

        /// <summary>
        /// Odd Numbered Banded Columns
        /// </summary>
        OddBandedColumns,

        /// <summary>
        /// Even Numbered Banded Columns
        /// </summary>
        EvenBandedColumns,

        /// <summary>
        /// First Column
        /// </summary>
        FirstColumn,

        /// <summary>
        /// Last Column
        /// </summary>
        LastColumn,

        /// <summary>
        /// First Row
        /// </summary>
        FirstRow,

        /// <summary>
        /// Last Row
        /// </summary>
        LastRow,

        /// <summary>
        /// Top Left Cell
        /// </summary>
        TopLeftCell,

        /// <summary>
        /// Top Right Cell
        /// </summary>
        TopRightCell,

        /// <summary>
        /// Bottom Left Cell
        /// </summary>
        BottomLeftCell,

        /// <summary>
        /// Bottom Right Cell
        /// </summary>
        BottomRightCell
    }
}
