using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Represents Borders collection.
    /// </summary>
    [Flags]
    public enum MultipleBorders
    {
        /// <summary>
        /// No border.
        /// </summary>
        None = 0,

        /// <summary>
        /// Top border.
        /// </summary>
        Top = 1,

        /// <summary>
        /// Bottom border.
        /// </summary>
        Bottom = 2,

        /// <summary>
        /// Left border.
        /// </summary>
        Left = 4,

        /// <summary>
        /// Right border.
        /// </summary>
        Right = 8,

        /// <summary>
        /// Diagonal border that is directed upwards.
        /// </summary>
        DiagonalUp = 16,

        /// <summary>
        /// Diagonal border that is directed downwards.
        /// </summary>
        DiagonalDown = 32,

        /// <summary>
        /// Horizontal border.
        /// </summary>
        Horizontal = Top | Bottom,

        /// <summary>
        /// Vertical border.
        /// </summary>
        Vertical = Left | Right,

        /// <summary>
        /// Diagonal border.
        /// </summary>
        Diagonal = DiagonalDown | DiagonalUp,

        /// <summary>
        /// Border around.
        /// </summary>
        Outside = Horizontal | Vertical,

        /// <summary>
        /// All borders.
        /// </summary>
        All = Outside | Diagonal
    }
}
