namespace PrivovanSoft.Document
{
    /// <summary>
    /// Whether a list style bullets or numbers its paragraphs (ListStyle.ListType).
    /// </summary>
    internal enum ListType
    {
        Number,
        Bullet
    }
}
