/*
 * Writes one laid-out page as a PDF page object. The page is first drawn into a
 * PdfContentRenderer. The page dictionary then gets its media box, resources, annotations and a
 * reference to a content stream, and that stream is written once the page object closes. Any
 * objects the renderer referenced follow it.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal class PdfPage : PdfObject
    {
        private Page _page;

        public override void Render(PdfWriter writer)
        {
            RenderState state = new RenderState();
            state.Options = new PaginatorOptions();
            state.Options.UpdateFields = true;
            state.Options.CreateFormFields = writer.Options.PreserveFormFields;
            state.Document = _page.ParentElement as DocumentCore;
            state.Page = _page;

            PdfContentRenderer renderer = new PdfContentRenderer(writer, this);
            // With the usual a,b,c,d,e,f reading, this matrix negates y and shifts it by the page
            // height, so on a page 842 high a point at y 0 lands at 842 and one at y 842 lands at
            // 0.
            _page.Render(renderer, state, new Drawing.Matrix(1, 0, 0, -1, 0, _page.Bounds.Height));

            writer.BeginObject(ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /Page");
            writer.WriteLine("/Parent 2 0 R");
            // At most two decimals are written, e.g. a width of 595.2756 becomes 595.28.
            writer.WriteLine(string.Format("/MediaBox [0 0 {0} {1}]",
                PdfWriter.DoubleToString2(_page.Bounds.Width),
                PdfWriter.DoubleToString2(_page.Bounds.Height)));

            renderer.RenderResources(true);
            renderer.RenderAnnotations();

            // The number is taken only after rendering and resources, so objects the renderer
            // allocated earlier get lower numbers. The stream itself is written after endobj
            // because PDF objects cannot nest.
            int contentObjectNumber = writer.NextObjectNumber();
            writer.WriteLine(string.Format("/Contents {0} 0 R", contentObjectNumber));

            writer.EndDict();
            writer.EndObject();

            writer.WritePdfStream(contentObjectNumber, renderer.GetContent());

            renderer.WriteReferencedObjects();
        }

        public PdfPage(int objectNumber, Page page)
            : base(objectNumber)
        {
            _page = page;
        }
    }
}
