namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Text encodings of PDF strings; hands on to iTextSharp's PdfEncodings ("PDF" is
    /// PDFDocEncoding, "UnicodeBig" big-endian UTF-16 with its byte order mark).
    /// </summary>
    internal static class PdfEncodings
    {
        public static bool IsPdfDocEncoding(string text)
        {
            return iTextSharp.text.pdf.PdfEncodings.IsPdfDocEncoding(text);
        }

        public static byte[] ConvertToBytes(string text, string encoding)
        {
            return iTextSharp.text.pdf.PdfEncodings.ConvertToBytes(text, encoding);
        }
    }
}
