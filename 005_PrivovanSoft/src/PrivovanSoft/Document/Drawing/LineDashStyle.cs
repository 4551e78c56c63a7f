namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Dash pattern used when stroking a line.
    /// </summary>
    internal enum LineDashStyle
    {
        /// <summary>
        /// Solid
        /// </summary>
        Solid,

        /// <summary>
        /// Dotted line.
        /// </summary>
        Dot,

        /// <summary>
        /// Dashed
        /// </summary>
        Dash,

        /// <summary>
        /// Dash followed by one dot, repeated.
        /// </summary>
        DashDot,

        /// <summary>
        /// Dash followed by two dots, repeated.
        /// </summary>
        DashDotDot
    }
}
