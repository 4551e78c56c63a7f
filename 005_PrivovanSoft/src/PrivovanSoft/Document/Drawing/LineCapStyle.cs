namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Line cap style.
    /// </summary>
    internal enum LineCapStyle
    {
        /// <summary>
        /// The cap is flat at the path's endpoint.
        /// </summary>
        Flat,

        /// <summary>
        /// The cap is round.
        /// </summary>
        Round,

        /// <summary>
        /// The cap is rectangular (extending past the path point).
        /// </summary>
        Square
    }
}
