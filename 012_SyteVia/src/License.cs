namespace SyteVia
{
    /// <summary>
    /// The licence keys that Helper hands to the library. Placeholders: put the purchased keys here.
    /// </summary>
    internal static class License
    {
        public const string PdfFocus = "YOUR_PDFFOCUS_KEY";
        public const string Document = "YOUR_DOCUMENT_KEY";
    }
}
