namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Specifies the unit of measure for table width.
    /// </summary>
    public enum TableWidthUnit
    {
        /// <summary>
        /// Word processing application will determine the
        /// preferred width of this cell based on its contents and the contents of other cells in this table.
        /// </summary>
        Auto,

        /// <summary>
        /// Width measured in Point (1 Point = 1/72 Inch).
        /// </summary>
        Point,

        /// <summary>
        /// Width as percentage of container.
        /// </summary>
        Percentage
    }
}
