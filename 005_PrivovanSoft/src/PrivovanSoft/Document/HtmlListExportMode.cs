namespace PrivovanSoft.Document
{
    /// <summary>
    /// How HtmlFlowingWriter writes list items.
    /// </summary>
    internal enum HtmlListExportMode
    {
        /// <summary>As ol/ul tags where the level's number format maps onto HTML numbering, else as text.</summary>
        Auto,
        /// <summary>The number or bullet as text at the start of the paragraph.</summary>
        AsInlineText,
        /// <summary>Always as ol/ul and li tags.</summary>
        ByHtmlTags
    }
}
