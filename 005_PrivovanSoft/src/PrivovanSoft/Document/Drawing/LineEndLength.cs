namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Size of line end.
    /// </summary>
    internal enum LineEndLength
    {
        /// <summary>
        /// Small line end.
        /// </summary>
        Small, 

        /// <summary>
        /// Medium line end.
        /// </summary>
        Medium, 

        /// <summary>
        /// Big line end.
        /// </summary>
        Large
    }
}
