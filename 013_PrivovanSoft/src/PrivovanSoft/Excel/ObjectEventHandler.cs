namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Handler told about a related file while a document is read.
    /// </summary>
    internal delegate void ObjectEventHandler(object sender, RelatedFileEventArgs args);
}
