namespace PrivovanSoft.Document
{
    /// <summary>
    /// Whether text is recognised in pictures of a loaded PDF.
    /// </summary>
    internal enum OCRMode
    {
        Disabled,
        Enabled,
        Auto
    }
}
