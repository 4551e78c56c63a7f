/*
 * Handles an XObject stream and its indirect reference, given the content processor.
 */
using PrivovanSoft.Document.Pdf.Reader;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal interface IXObjectDoHandler
    {
        void HandleXObject(PdfContentStreamProcessor processor, PdfStream stream, PdfIndirectReference iref);
    }
}
