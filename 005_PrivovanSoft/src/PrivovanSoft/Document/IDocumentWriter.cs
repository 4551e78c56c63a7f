using System.IO;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Writes a document in one format; SaveOptions.Writer gives the writer of its format.
    /// </summary>
    internal interface IDocumentWriter
    {
        void SaveDocument(DocumentCore document, Stream stream, SaveOptions options);
    }
}
