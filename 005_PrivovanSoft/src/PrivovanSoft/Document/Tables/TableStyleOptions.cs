using System;

namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Additional style options.
    /// </summary>
    [Flags]
    internal enum TableStyleOptions
    {
        /// <summary>
        /// No optional table style regions are applied.
        /// </summary>
        None = 0,

        /// <summary>
        /// Formatting for first table row.
        /// </summary>
        FirstRow = 1,

        /// <summary>
        /// Formatting for last  table row.
        /// </summary>
        LastRow = 2,

        /// <summary>
        /// Formatting for first table column.
        /// </summary>
        FirstColumn = 4,

        /// <summary>
        /// Formatting for last table column.
        /// </summary>
        LastColumn = 8,

        /// <summary>
        /// Formatting for odd and even rows (banded rows.).
        /// </summary>
        BandedRows = 16,

        /// <summary>
        /// Formatting for odd and even columns (banded columns.).
        /// </summary>
        BandedColumns = 32,

        /// <summary>
        /// All six region flags set, a combined value of 63; update it if a new flag is added.
        /// </summary>
        All = FirstRow | LastRow | FirstColumn | LastColumn | BandedRows | BandedColumns
    }

}
