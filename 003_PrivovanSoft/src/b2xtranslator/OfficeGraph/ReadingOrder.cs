namespace b2xtranslator.OfficeGraph
{
    /// <summary>
    /// Specifies the reading order of the strText field of a Text object.
    /// </summary>
    internal enum ReadingOrder
    {
        /// <summary>
        /// Specifies that the spreadsheet application determines the reading order.
        /// </summary>
        Complex = 0,
        /// <summary>
        /// Specifies that the text is read starting the left edge of the object and ending at the right edge of the object.
        /// </summary>
        LeftToRight = 1,
        /// <summary>
        /// Specifies that the text is read starting the right edge of the object and ending at the left edge of the object.
        /// </summary>
        RightToLeft = 2
    } 
}
