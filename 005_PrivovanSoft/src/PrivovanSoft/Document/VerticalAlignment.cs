namespace PrivovanSoft.Document
{
    /// <summary>
    /// Vertical alignment of content in a table cell.
    /// </summary>
    internal enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
