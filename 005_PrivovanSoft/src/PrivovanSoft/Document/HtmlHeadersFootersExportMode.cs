namespace PrivovanSoft.Document
{
    /// <summary>
    /// Which headers and footers HtmlFlowingWriter writes around each part.
    /// </summary>
    internal enum HtmlHeadersFootersExportMode
    {
        /// <summary>No headers or footers.</summary>
        None,
        /// <summary>The default header and footer of each section.</summary>
        PerSection,
        /// <summary>The first-page header and footer of each section.</summary>
        FirstPageHeaderFooterPerSection,
        /// <summary>The first section's header and the last section's footer.</summary>
        FirstSectionHeaderLastSectionFooter
    }
}
