namespace b2xtranslator.OfficeGraph
{
    /// <summary>
    /// Specifies constants that define the vertical alignment for the text.
    /// </summary>
    internal enum VerticalAlignment
    {
        /// <summary>
        /// Aligns text with the top of its bounding rectangle.
        /// </summary>
        Top = 1,
        /// <summary>
        /// Centers text vertically between the top and bottom of its
        /// bounding rectangle.
        /// </summary>
        Middle = 2,
        /// <summary>
        /// Aligns text with the bottom of its bounding rectangle.
        /// </summary>
        Bottom = 3,
        /// <summary>
        /// For multiline text, the text is justified vertically within its bounding rectangle.
        /// For single-line it behaves the same as None.
        /// </summary>
        Justify = 4,
        /// <summary>
        /// Multiline text is aligned both vertically and horizontally within its bounding rectangle. Specifies that
        /// horizontal alignment is also distributed in addition to vertical alignment.
        /// </summary>
        Distributed = 7
    }
}
