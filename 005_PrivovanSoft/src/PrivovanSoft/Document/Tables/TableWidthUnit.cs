namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Specifies a table width unit.
    /// </summary>
    internal enum TableWidthUnit
    {
        /// <summary>
        /// Width is automatically determined by the amount of contents in each cell.
        /// </summary>
        Auto, 

        /// <summary>
        /// Specified in Points(1/72 inch).
        /// </summary>
        Point, 

        /// <summary>
        /// Width is expressed in percent.
        /// </summary>
        Percentage
    }
}
