namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Enumerates side for wrap.
    /// </summary>
    internal enum WrapSide
    {
        /// <summary>
        /// Draw text on both sides.
        /// </summary>
        Both, 

        /// <summary>
        /// Draw text on the left.
        /// </summary>
        Left, 

        /// <summary>
        /// Draw text on the right.
        /// </summary>
        Right, 
        /// <summary>
        /// Draw text on the larget side.
        /// </summary>
        Largest
    }
}
