namespace PrivovanSoft.Document
{
    /// <summary>
    /// Format family of a load or save, as DocumentCore.CheckLicense checks it against the kind
    /// of licence key.
    /// </summary>
    internal enum SupportedFormats
    {
        Docx,
        Rtf,
        Pdf,
        Html,
        Xml,
        Txt,
        Images
    }
}
