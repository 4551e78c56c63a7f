// Stand-in for 003's Document HTML reader (Document/Html/HTMLReader.cs). That file stays out of the
// build: it hands the HTML to the HTML-to-RTF engine (PrivovanSoft.HtmlToRtf and its page style)
// and reads the options' page through the PDF reader's PaperType and PageOrientation, none of which
// is in the build; that engine is left to the issue "HTML to PDF runs through DocumentCore".
// Until it lands, every HTML load (of a document or of content for a range) throws.
using System;
using System.Collections.Generic;
using System.IO;

namespace PrivovanSoft.Document.Html
{
    internal class HtmlReader : IDocumentReader
    {
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            throw new NotSupportedException("The Document HTML reader is not in the build.");
        }

        public IEnumerable<Element> LoadContent(DocumentCore document, string text, LoadOptions loadOptions)
        {
            throw new NotSupportedException("The Document HTML reader is not in the build.");
        }
    }
}
