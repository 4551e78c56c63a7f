// Stand-in for 003's Document PDF writer (Pdf/Writer/PdfWriter.cs and the files beside it).
// Those files stay out of the build: they rest on a PDF object, font-subsetting and encryption
// engine (PdfObject, PdfAnnotation, PdfImage, PdfExtGState, TrueTypeFontSubSet, Reader.PdfEncryption,
// Reader.PdfEncodings, ...) that stands in no part and is left to the issue "HTML to PDF runs
// through DocumentCore". Until it lands, every save through this writer throws.
using System;
using System.IO;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal class PdfWriter : IDocumentWriter
    {
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            throw new NotImplementedException("The Document PDF writer is not in the build.");
        }

        public void SaveDocument(Page page, Stream stream, SaveOptions options)
        {
            throw new NotImplementedException("The Document PDF writer is not in the build.");
        }
    }
}
