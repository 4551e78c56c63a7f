using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// The 'PdfAnnotation' class is a base class for the annotations of a page (links and form
    /// fields).
    /// </summary>
    internal abstract class PdfAnnotation : PdfObject
    {
        /// <summary>
        /// Bounds in PDF space: the origin at the bottom and a negative height, so Bottom is the
        /// lower and Top the upper edge (see PdfContentRenderer.CalcAnnotBounds).
        /// </summary>
        protected Rectangle _rect;

        protected PdfAnnotation(int objectNumber, Rectangle rect)
            : base(objectNumber)
        {
            _rect = rect;
        }
    }
}
