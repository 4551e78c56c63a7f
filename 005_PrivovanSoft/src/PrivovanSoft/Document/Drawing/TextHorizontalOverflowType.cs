namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Specifies the overflow type for horizontal text.
    /// </summary>
    internal enum TextHorizontalOverflowType
    {
        /// <summary>
        /// Text overflows the text body horizontally.
        /// </summary>
        Overflow,

        /// <summary>
        /// Text is clipped off horizontally at the text body boundary.
        /// </summary>
        Clip
    }
}
