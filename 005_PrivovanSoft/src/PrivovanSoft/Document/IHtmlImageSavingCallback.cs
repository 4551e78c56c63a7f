namespace PrivovanSoft.Document
{
    /// <summary>
    /// Called by the HTML writers for each picture they save (HtmlSaveOptions.ImageSavingCallback).
    /// The writers that call it are not in this build.
    /// </summary>
    internal interface IHtmlImageSavingCallback
    {
    }
}
