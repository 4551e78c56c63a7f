namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Specifies the overflow type for vertical text.
    /// </summary>
    internal enum TextVerticalOverflowType
    {
        /// <summary>
        /// Text overflows the text body vertically.
        /// </summary>
        Overflow,

        /// <summary>
        /// Text is clipped off vertically at the text body boundary.
        /// </summary>
        Clip,

        /// <summary>
        /// Text is continued as an ellipsis in an overflow state.
        /// </summary>
        Ellipsis
    }
}
