namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Specifies different kinds of patterns of cell fill, so their background is looks in the Excel.
    /// </summary>
    /// <remarks>
    /// The fill pattern can be divided into three groups: Solid Fill; Gray fill; Striped fill.
    /// </remarks>
    public enum FillPattern
    {
        /// <summary>
        /// No cell background fill (like white one).
        /// </summary>
        None = 0,

        /// <summary>
        /// Solid cell fill. Foreground color will be used, see <see cref="CellStyle.FillPatternForegroundColor"/>
        /// </summary>
        Solid = 1,

        /// <summary>
        /// Gray cell fill pattern is used. In the cell fill, 6.25% is filled with ink, only 93.75% is blank space. 
        /// </summary>
        Gray6 = 18,

        /// <summary>
        /// Gray cell fill pattern is used. In the cell fill, 12.5% is filled with ink, only 87.50% is blank space. 
        /// </summary>
        Gray12 = 17,

        /// <summary>
        /// Gray cell fill pattern is used. In the cell fill, 25% is filled with ink, only 75% is blank space. 
        /// </summary>
        Gray25 = 4,

        /// <summary>
        /// Gray cell fill pattern is used. In the cell fill, 50% is filled with ink, only 50% is blank space. 
        /// </summary>
        Gray50 = 2,

        /// <summary>
        /// Gray cell fill pattern is used. In the cell fill, 75% is filled with ink, only 25% is blank space. 
        /// </summary>
        Gray75 = 3,

        /// <summary>
        /// Striped cell fill (horizontal stripes).
        /// </summary>
        HorizontalStripe = 5,

        /// <summary>
        /// Striped cell fill (vertical stripes).
        /// </summary>
        VerticalStripe = 6,

        /// <summary>
        /// Striped cell fill (diagonal stripes).
        /// </summary>
        DiagonalStripe = 8,

        /// <summary>
        /// Striped cell fill (reverse diagonal stripes).
        /// </summary>
        ReverseDiagonalStripe = 7,

        /// <summary>
        /// Striped cell fill (diagonal crosshatch).
        /// </summary>
        DiagonalCrosshatch = 9,

        /// <summary>
        /// Striped cell fill (thick diagonal crosshatch).
        /// </summary>
        ThickDiagonalCrosshatch = 10,

        /// <summary>
        /// Striped cell fill (thin horizontal stripes).
        /// </summary>
        ThinHorizontalStripe = 11,

        /// <summary>
        /// Striped cell fill (thin vertical stripes).
        /// </summary>
        ThinVerticalStripe = 12,

        /// <summary>
        /// Striped cell fill (thin reverse diagonal stripes).
        /// </summary>
        ThinReverseDiagonalStripe = 13,

        /// <summary>
        /// Striped cell fill (thin diagonal stripes).
        /// </summary>
        ThinDiagonalStripe = 14,

        /// <summary>
        /// Striped cell fill (thin horizontal crosshatch).
        /// </summary>
        ThinHorizontalCrosshatch = 15,

        /// <summary>
        /// Striped cell fill (thin diagonal crosshatch).
        /// </summary>
        ThinDiagonalCrosshatch = 16
    }
}
