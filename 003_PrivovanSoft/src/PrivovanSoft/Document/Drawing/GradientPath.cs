namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Explicit values keep these stable against reordering; Line is zero, so it is the default.
    /// </summary>
    public enum GradientPath
    {
        /// <summary>Gradient fill is along a Line.</summary>
        Line = 0,
        /// <summary>Gradient fill is along a Circle.</summary>
        Circle = 1,
        /// <summary>Gradient fill is along a Rectangle.</summary>
        Rect = 2,
        /// <summary>Gradient fills the shape The gradient is formatted to the exact bounds of the shape.</summary>
        Shape = 3
    }
}
