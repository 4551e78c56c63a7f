namespace PrivovanSoft.Document
{
    /// <summary>
    /// How styles are taken over when elements are imported from another document.
    /// </summary>
    internal enum StyleImportingMode
    {
        KeepSourceFormatting,
        UseDestinationStyles,
        KeepDifferentStyles
    }
}
