using System.IO;
using System.Text;

namespace PrivovanSoft.Document.Txt
{
    /// <summary>
    /// TXT writer.
    /// </summary>
    internal class TxtWriter : IDocumentWriter
    {
        /// <summary>
        /// Writes a single document.
        /// </summary>
        /// <param name="stream">Output stream.</param>
        /// <param name="document">Document.</param>
        /// <param name="options">Save options.</param>
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            TxtSaveOptions txtOptions = (TxtSaveOptions)options;
            // The writer is flushed and never disposed, so the caller's stream stays open.
            StreamWriter writer = new StreamWriter(stream, txtOptions.Encoding);
            // Only the text is written, with paragraphs separated by ParagraphBreak.
            writer.Write(document.Content.GetText(txtOptions.ParagraphBreak, false, false, false, false));
            writer.Flush();
        }
    }
}
