/*
 * An IOException subtype whose only constructor passes a message to the base.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    using System.IO;

    internal class BadPasswordException : IOException
    {
        public BadPasswordException(string message) : base(message)
        {
        }
    }
}
