namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Represents line styles (border, border of a shape, arrow, etc) the same like in Excel.
    /// </summary>
    public enum LineStyle
    {
        /// <summary>
        /// Line without border will be used.
        /// </summary>
        None = 0,

        /// <summary>
        /// Single thin line style will be used.
        /// </summary>
        Thin,

        /// <summary>
        /// Single medium line style will be used.
        /// </summary>
        Medium,

        /// <summary>
        /// Dashed line style will be used.
        /// </summary>
        Dashed,

        /// <summary>
        /// Dotted line style will be used.
        /// </summary>
        Dotted,

        /// <summary>
        /// Single thick line style will be used.
        /// </summary>
        Thick,

        /// <summary>
        /// Two lines with border (Double style) will be used.
        /// </summary>
        Double,

        /// <summary>
        /// Single hairline style will be used.
        /// </summary>
        Hair,

        /// <summary>
        /// Medium dashed line style will be used.
        /// </summary>
        MediumDashed,

        /// <summary>
        /// Dash-dot line style will be used.
        /// </summary>
        DashDot,

        /// <summary>
        /// Medium dash-dot line style will be used.
        /// </summary>
        MediumDashDot,

        /// <summary>
        /// Dash-dot-dot line style will be used.
        /// </summary>
        DashDotDot,

        /// <summary>
        /// Medium dash-dot-dot line style will be used.
        /// </summary>
        MediumDashDotDot,

        /// <summary>
        /// Slanted dash-dot line style will be used.
        /// </summary>
        SlantDashDot
    }
}
