namespace PrivovanSoft.Document
{
    /// <summary>
    /// Horizontal alignment of a paragraph or a table.
    /// </summary>
    internal enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }
}
