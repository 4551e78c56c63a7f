namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Line join style.
    /// </summary>
    internal enum LineJoinStyle
    {
        /// <summary>
        /// Cut corner.
        /// </summary>
        Bevel,

        /// <summary>
        /// Sharp corner.
        /// </summary>
        Miter,

        /// <summary>
        /// Round corner.
        /// </summary>
        Round
    }
}
