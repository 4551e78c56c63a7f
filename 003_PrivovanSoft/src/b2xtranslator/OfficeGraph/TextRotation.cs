namespace b2xtranslator.OfficeGraph
{
    /// <summary>
    /// Only Custom uses a separate rotation angle; the other members fix the orientation
    /// themselves.
    /// </summary>
    internal enum TextRotation
    {
        /// <summary>
        /// Use the custom rotation in trot. 
        /// </summary>
        Custom = 0,
        /// <summary>
        /// Use Vertical Text. 
        /// </summary>
        Stacked = 1,
        /// <summary>
        /// Rotate 90 Degree CounterClockwise. 
        /// </summary>
        CounterClockwise = 2,
        /// <summary>
        /// Rotate 90 Degree Clockwise. 
        /// </summary>
        Clockwise = 3
    }
}
