namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Crypto modes of the standard security handler, as iTextSharp's PdfWriter numbers them.
    /// </summary>
    internal static class PdfWriter
    {
        public const int STANDARD_ENCRYPTION_40 = iTextSharp.text.pdf.PdfWriter.STANDARD_ENCRYPTION_40;

        public const int STANDARD_ENCRYPTION_128 = iTextSharp.text.pdf.PdfWriter.STANDARD_ENCRYPTION_128;
    }
}
