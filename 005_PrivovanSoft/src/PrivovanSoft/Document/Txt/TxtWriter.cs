/*
 * Saves a document as plain text. List items are calculated first, then the content's text is
 * written in the chosen encoding, with TxtSaveOptions.ParagraphBreak between paragraphs.
 */
using System.IO;
using System.Text;

namespace PrivovanSoft.Document.Txt
{
    internal class TxtWriter : IDocumentWriter
    {
        #region IDocumentWriter Members

        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            TxtSaveOptions so = (TxtSaveOptions)options;

            document.CalculateListItems(false);

            // The writer is flushed but not disposed, so the caller's stream is not closed here.
            StreamWriter writer = new StreamWriter(stream, so.Encoding);
            writer.Write(document.Content.GetText(so.ParagraphBreak, false, false, false, false));
            writer.Flush();
        }

        #endregion
    }
}
