// Stand-in for the reader of Word 97-2003 .doc files that DocLoadOptions hands loading to
// (namespace PrivovanSoft.Document.Doc); no part holds that reader, which reads the binary Word
// format (an engine in itself). Every .doc load throws.
using System;
using System.IO;

namespace PrivovanSoft.Document.Doc
{
    internal sealed class DocReader : IDocumentReader
    {
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            throw new NotSupportedException("The Word 97-2003 (.doc) reader is not in the build.");
        }
    }
}
