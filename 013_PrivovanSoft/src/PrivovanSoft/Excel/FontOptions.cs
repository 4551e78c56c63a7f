using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Represents the options associated with a font.
    /// </summary>
    [Flags]
    internal enum FontOptions : ushort
    {
        /// <summary>
        /// Italic font 
        /// </summary>
        Italic = 0x0002,

        /// <summary>
        /// Struck out font 
        /// </summary>
        Strikeout = 0x0008
    }
}
