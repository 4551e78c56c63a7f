namespace PrivovanSoft.Document
{
    /// <summary>
    /// Whether a table fragment without rows still takes part in the page layout.
    /// </summary>
    internal enum EmptyTableDisplayMode
    {
        Visible,
        Hidden
    }
}
