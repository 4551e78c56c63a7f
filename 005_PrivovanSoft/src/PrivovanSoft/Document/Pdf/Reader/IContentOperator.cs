/*
 * Handles one content-stream operator, given the processor, the operator literal and its operands.
 */
using System.Collections.Generic;
using PrivovanSoft.Document.Pdf.Reader;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal interface IContentOperator
    {
        void Invoke(PdfContentStreamProcessor processor, PdfLiteral operatorLiteral, List<PdfObject> operands);
    }
}
