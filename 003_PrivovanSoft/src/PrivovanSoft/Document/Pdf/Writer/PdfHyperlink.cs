/*
 * Writes one link annotation object. Its rectangle comes from the base annotation, and its target
 * comes from the Hyperlink: an internal page destination for bookmark links, or a URI action
 * otherwise.
 */
using System;

using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal sealed class PdfHyperlink : PdfAnnotation
    {
        private Hyperlink _hyperlink;

        public override void Render(PdfWriter writer)
        {
            writer.BeginObject(this.ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /Annot");
            writer.WriteLine("/Subtype /Link");
            if (writer.Options.Compliance == PdfCompliance.PDF_A)
            {
                writer.WriteLine("/F 4");
            }
            writer.WriteLine(string.Format("/Rect [{0} {1} {2} {3}]",
                PdfWriter.DoubleToString2(this._rect.Left),
                PdfWriter.DoubleToString2(this._rect.Bottom),
                PdfWriter.DoubleToString2(this._rect.Right),
                PdfWriter.DoubleToString2(this._rect.Top)));

            // The zero-width border style together with the zero /Border array keeps viewers from
            // drawing a frame around the clickable area.
            writer.WriteLine("/BS <<");

            writer.WriteLine("  /Type /Border");
            writer.WriteLine("  /W 0");

            writer.WriteLine(">>");

            writer.WriteLine("/Border [ 0 0 0 ]");

            if (_hyperlink.IsBookmarkLink)
            {
                if (writer.Pages.Count > 0)
                {
                    // Clamps the requested page into 1..Count. PageIndex 0 gives page 1, and
                    // PageIndex 12 with 10 pages gives page 10. With no pages at all, no /Dest is
                    // written.
                    int pageNumber = Math.Min(writer.Pages.Count, Math.Max(1, _hyperlink.PageIndex));
                    writer.WriteLine("/Dest [ " + writer.Pages[pageNumber - 1].ToString() + " 0 R /XYZ null null 0 ]");
                }
            }
            else
            {
                writer.WriteLine("/A <<");

                writer.WriteLine("  /S /URI");
                // The address goes through GetPdfString, so it is written as a PDF string rather
                // than raw text.
                writer.WriteLine(string.Format("  /URI {0}", writer.GetPdfString(_hyperlink.Address)));

                writer.WriteLine(">>");
            }

            writer.EndDict();
            writer.EndObject();
        }

        public PdfHyperlink(int objectNumber, Rectangle rect, Hyperlink hyperlink)
            : base(objectNumber, rect)
        {
            this._hyperlink = hyperlink;
        }
    }
}
