namespace b2xtranslator.OpenXmlLib
{
    /// <summary>
    /// This class provides class constants for used DrawingML content types.
    /// These constants resemble the MIME types of each content you can add to
    /// an open XML packaging.
    /// </summary>
    internal static class DrawingMLContentTypes
    {
        /// <summary>
        /// Content type written into the package for chart parts; it must match the open XML string
        /// exactly or readers will reject the part.
        /// </summary>
        public const string Chart = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
    }
}
