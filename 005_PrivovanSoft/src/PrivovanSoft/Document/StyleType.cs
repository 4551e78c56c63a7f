namespace PrivovanSoft.Document
{
    /// <summary>
    /// Kind of a style.
    /// </summary>
    internal enum StyleType
    {
        Paragraph,
        Character,
        Table,
        List,
        User
    }
}
