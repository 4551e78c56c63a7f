namespace PrivovanSoft.Document
{
    /// <summary>
    /// Called by the HTML writers for each picture they save (HtmlSaveOptions.ImageSavingCallback).
    /// </summary>
    internal interface IHtmlImageSavingCallback
    {
        /// <summary>
        /// May change the picture's file name, or give the stream the picture is written to.
        /// </summary>
        void ImageSaving(HtmlImageSavingArgs args);
    }
}
