using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for the DEFAULTROWHEIGHT record.
    /// </summary>
    [Flags]
    internal enum DefaultRowHeightOptions : ushort
    {
        /// <summary>
        /// Row height and default font height do not match.
        /// </summary>
        Unsynced = 0x0001,

        /// <summary>
        /// Rows with an explicit height of 0 should be ignored.
        /// </summary>
        AllZeroHeight = 0x0002,

        /// <summary>
        /// Default space above all rows.
        /// </summary>
        SpaceAbove = 0x0004,

        /// <summary>
        /// Default space below all rows.
        /// </summary>
        SpaceBelow = 0x0008
    }
}
