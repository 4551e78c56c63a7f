using System.IO;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Reads a document of one format; LoadOptions.Reader gives the reader of its format.
    /// </summary>
    internal interface IDocumentReader
    {
        DocumentCore LoadDocument(Stream stream, LoadOptions options);
    }
}
