namespace PrivovanSoft.Document
{
    /// <summary>
    /// Where a content position lies: before its element (or at the start of its collection),
    /// after it (or at the end of its collection), or inside it at a character offset (runs).
    /// </summary>
    internal enum ContentPositionType
    {
        Before,
        After,
        Inside
    }
}
