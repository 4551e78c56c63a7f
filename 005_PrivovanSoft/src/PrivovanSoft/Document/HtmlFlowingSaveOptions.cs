namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for saving a document as flowing HTML, without page breaks.
    /// </summary>
    internal sealed class HtmlFlowingSaveOptions : HtmlSaveOptions
    {
        public HtmlFlowingSaveOptions() : base()
        {
        }

        /// <summary>
        /// The flowing HTML writer (003's Html/HtmlFlowingWriter.cs) is not in this build, so
        /// there is no writer and DocumentCore.Save throws NotSupportedException.
        /// </summary>
        internal override IDocumentWriter Writer
        {
            get { return null; }
        }
    }
}
