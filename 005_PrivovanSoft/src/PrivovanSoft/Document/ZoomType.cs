namespace PrivovanSoft.Document
{
    /// <summary>
    /// Zoom kind of the document view (RTF \viewzk 0 to 3).
    /// </summary>
    internal enum ZoomType
    {
        None,
        FullPage,
        BestFit,
        TextFit
    }
}
