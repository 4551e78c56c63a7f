namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for loading a PDF document.
    /// </summary>
    internal sealed class PdfLoadOptions : LoadOptions
    {
        public PdfLoadOptions()
        {
        }

        /// <summary>
        /// The PDF reading engine (003's PdfDocumentLoader and its page converter) is not in this
        /// build, so there is no reader and DocumentCore.Load throws NotSupportedException.
        /// </summary>
        internal override IDocumentReader Reader
        {
            get { return null; }
        }
    }
}
