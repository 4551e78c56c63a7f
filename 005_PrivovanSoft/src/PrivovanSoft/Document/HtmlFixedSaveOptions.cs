namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for saving a document as HTML with every page laid out as on paper.
    /// </summary>
    internal sealed class HtmlFixedSaveOptions : HtmlSaveOptions
    {
        public HtmlFixedSaveOptions() : base()
        {
            this.PageCount = int.MaxValue;
            this.SelectedPages = new int[0];
        }

        internal override IDocumentWriter Writer
        {
            // A new writer is returned on each access.
            get { return new Html.HtmlFixedWriter(); }
        }

        /// <summary>
        /// Index of the first page to save, from 0.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Number of pages to save; all from PageIndex on by default.
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// Indexes of the pages to save; when set, PageIndex and PageCount are not used.
        /// </summary>
        public int[] SelectedPages { get; set; }

        /// <summary>
        /// Space above and below each page, in points.
        /// </summary>
        public double PageMargins { get; set; }

        /// <summary>
        /// Draws a thin black border around each page.
        /// </summary>
        public bool PageBorder { get; set; }
    }
}
