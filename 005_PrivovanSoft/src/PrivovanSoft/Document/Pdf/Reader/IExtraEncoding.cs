/*
 * Converts a string or a single char to bytes, and bytes back to a string, for a named encoding.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal interface IExtraEncoding
    {
        byte[] CharToByte(string text, string encoding);

        byte[] CharToByte(char c, string encoding);

        string ByteToChar(byte[] data, string encoding);
    }
}
