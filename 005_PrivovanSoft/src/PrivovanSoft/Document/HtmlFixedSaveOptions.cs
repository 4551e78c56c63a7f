namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for saving a document as HTML with every page laid out as on paper.
    /// </summary>
    internal sealed class HtmlFixedSaveOptions : HtmlSaveOptions
    {
        public HtmlFixedSaveOptions() : base()
        {
        }

        /// <summary>
        /// The fixed-layout HTML writer (003's Html/HtmlFixedWriter.cs) is not in this build, so
        /// there is no writer and DocumentCore.Save throws NotSupportedException.
        /// </summary>
        internal override IDocumentWriter Writer
        {
            get { return null; }
        }
    }
}
