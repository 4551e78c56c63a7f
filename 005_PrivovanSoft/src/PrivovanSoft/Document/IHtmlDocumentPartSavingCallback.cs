namespace PrivovanSoft.Document
{
    /// <summary>
    /// Called by HtmlFlowingWriter for each part of a split document
    /// (HtmlFlowingSaveOptions.PartSavingCallback).
    /// </summary>
    internal interface IHtmlDocumentPartSavingCallback
    {
        /// <summary>
        /// May change the part's file name, or give the stream the part is written to.
        /// </summary>
        void PartSaving(HtmlDocumentPartSavingArgs args);
    }
}
