namespace PrivovanSoft.Document
{
    /// <summary>
    /// Package kind written by the DOCX writer.
    /// </summary>
    internal enum DocxFormat
    {
        Docx
    }
}
