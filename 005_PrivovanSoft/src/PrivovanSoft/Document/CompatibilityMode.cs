namespace PrivovanSoft.Document
{
    /// <summary>
    /// Values of DocumentSettings.CompatibilityMode, the Word version a document is laid out
    /// for (OOXML: 12 = Word 2007).
    /// </summary>
    internal static class CompatibilityMode
    {
        public const int Word2007 = 12;
    }
}
