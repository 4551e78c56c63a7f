namespace PrivovanSoft.Document
{
    /// <summary>
    /// Specifies the borders of table cells.
    /// </summary>
    internal enum SingleBorderType
    {
        /// <summary>
        /// Specifies the left border.
        /// </summary>
        Left = 0,

        /// <summary>
        /// Specifies the top border.
        /// </summary>
        Top = 1,

        /// <summary>
        /// Specifies the right border.
        /// </summary>
        Right = 2,

        /// <summary>
        /// Specifies the bottom border.
        /// </summary>
        Bottom = 3,

        /// <summary>
        /// Specifies internal horizontal borders.
        /// </summary>
        InsideHorizontal = 4,

        /// <summary>
        /// Specifies internal vertical borders.
        /// </summary>
        InsideVertical = 5,

        /// <summary>
        /// Specifies Diagonal Down border. 
        /// </summary>
        DiagonalDown = 6,

        /// <summary>
        /// Specifies Diagonal Up border.
        /// </summary>
        DiagonalUp = 7,
    }
}
