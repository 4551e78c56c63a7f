namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Specifies how text in a shape is automatically sized.
    /// </summary>
    internal enum ShapeAutoFit
    {
        /// <summary>
        /// No AutFit.
        /// </summary>
        NoAutoFit,

        /// <summary>
        /// Fit text to shape.
        /// </summary>
        FitTextToShape,

        /// <summary>
        /// Fit shape to text.
        /// </summary>
        FitShapeToText
    }
}
