using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for the COLINFO record
    /// </summary>
    [Flags]
    internal enum ColumnInfoOptions : ushort
    {
        /// <summary>
        /// Columns are hidden
        /// </summary>
        Hidden = 0x0001,

        /// <summary>
        /// Column width was specified by the user
        /// </summary>
        UserSet = 0x0002,

        /// <summary>
        /// Column width is a best fit value
        /// </summary>
        BestFit = 0x0004,

        /// <summary>
        /// Collapsed
        /// </summary>
        Collapsed = 0x1000
    }
}
