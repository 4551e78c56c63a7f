namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for saving a document as HTML that flows, without page layout.
    /// </summary>
    internal sealed class HtmlFlowingSaveOptions : HtmlSaveOptions
    {
        public HtmlFlowingSaveOptions() : base()
        {
        }

        internal override IDocumentWriter Writer
        {
            // A new writer is returned on each access.
            get { return new Html.HtmlFlowingWriter(); }
        }

        /// <summary>
        /// Where the document is split into parts, one HTML file each; not split by default.
        /// </summary>
        public HtmlSplitCriteria SplitCriteria { get; set; }

        /// <summary>
        /// Deepest heading level that starts a part when splitting at heading paragraphs.
        /// </summary>
        public int SplitHeadingLevel { get; set; }

        /// <summary>
        /// Called for each part of a split document.
        /// </summary>
        public IHtmlDocumentPartSavingCallback PartSavingCallback { get; set; }

        /// <summary>
        /// Writes a page that links the parts, even when there is one part.
        /// </summary>
        public bool BuildNavigationPage { get; set; }

        /// <summary>
        /// How list items are written.
        /// </summary>
        public HtmlListExportMode ListExportMode { get; set; }

        /// <summary>
        /// Which headers and footers are written; none by default.
        /// </summary>
        public HtmlHeadersFootersExportMode HeadersFootersExportMode { get; set; }
    }
}
