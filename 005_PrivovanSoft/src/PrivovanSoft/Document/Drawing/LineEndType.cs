namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Type of line end.
    /// </summary>
    internal enum LineEndType
    {
        /// <summary>
        /// No end of line.
        /// </summary>
        None,

        /// <summary>
        /// End of line is filled triangle.
        /// </summary>
        Arrow,

        /// <summary>
        /// End of line is filled diamond.
        /// </summary>
        Diamond,

        /// <summary>
        /// End of line is circle.
        /// </summary>
        Oval, 
        /// <summary>
        /// End of line is stealth.
        /// </summary>
        StealthArrow, 

        /// <summary>
        /// End of line is filled triangle with short back edge.
        /// </summary>
        TriangleArrow

    }
}
