/*
 * Wraps one paginated page and its index, and exposes its size, the content range it shows, its
 * element frames, and ways to rasterize or save it. Content maps the first and last section frames
 * on the page to a document range, and the private helpers walk a frame tree down to the first or
 * last content position it covers. For PDF options saving goes straight through the PDF writer.
 * For any other format the page is first written as PDF to memory, reloaded as a document and
 * saved again in the target format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Pdf.Writer;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a page in the rendered document.
    /// </summary>
    internal sealed class DocumentPage
    {
        private readonly Page page;
        /// <summary>
        /// Zero-based position assigned by DocumentPaginator in page order.
        /// </summary>
        private readonly int pageIndex;

        internal DocumentPage(Page p, int index)
        {
            page = p;
            pageIndex = index;
        }

        internal Page Page
        {
            get { return page; }
        }

        /// <summary>
        /// Gets the document content displayed on the current page.
        /// </summary>
        public ContentRange Content
        {
            get
            {
                // GetElementFrames is enumerated twice, once for each end. The range runs from the
                // first section frame's start to the last one's end, and with a single section
                // both ends come from the same frame.
                var first = GetElementFrames(ElementType.Section).FirstOrDefault();
                var last = GetElementFrames(ElementType.Section).LastOrDefault();
                if (first == null || last == null)
                    throw new InvalidOperationException("No sections occur on the current page.");

                return new ContentRange(first.Content.Start, last.Content.End);
            }
        }

        /// <summary>
        /// Gets the page setup.
        /// </summary>
        public PageSetup PageSetup
        {
            get { return page.PageSetup; }
        }

        /// <summary>
        /// Gets the width of the page body in points.
        /// </summary>
        public double Width
        {
            get { return page.Bounds.Width; }
        }

        /// <summary>
        /// Gets the height of the page body in points.
        /// </summary>
        public double Height
        {
            get { return page.Bounds.Height; }
        }

        /// <summary>
        /// Descends through a frame to the earliest position it shows. A character frame yields its
        /// run and character index, and a paragraph mark yields the position after the paragraph's
        /// inlines. Inline frames, master fragments and frames that are not containers yield the
        /// position before their whole element, and any other container recurses into its first
        /// child.
        /// </summary>
        private ContentPosition GetFirstPositionInFrame(FrameBase frame)
        {
            var cframe = frame as CharFrame;
            if (cframe != null)
                return new ContentPosition((Run)cframe.ParentElement, cframe.CharIndex);
            var pmf = frame as ParagraphMarkFrame;
            if (pmf != null)
                return new ContentPosition((frame.ParentElement as Paragraph).Inlines, ContentPositionType.After);
            var iframe = frame as InlineFrame;
            if (iframe != null || frame.IsMasterFragment || !(frame is FramesContainer))
                return new ContentPosition(frame.ParentElement, ContentPositionType.Before); // the whole element

            // Border frames are skipped; if no other child exists, the position before the element
            // is used.
            var firstFrame = (frame as FramesContainer).GetChildFrames().FirstOrDefault(f => !(f is RectangleBorderFrame));
            if (firstFrame != null)
                return GetFirstPositionInFrame(firstFrame);

            return new ContentPosition(frame.ParentElement, ContentPositionType.Before);
        }

        /// <summary>
        /// Mirrors GetFirstPositionInFrame for the end. A character frame yields CharIndex + 1, the
        /// position just after that character, so index 4 gives 5. A frame with no following
        /// fragment counts as ending after its whole element, and only a container whose element
        /// continues in a later fragment recurses into its last non-border child.
        /// </summary>
        private ContentPosition GetLastPositionInFrame(FrameBase frame)
        {
            var cframe = frame as CharFrame;
            if (cframe != null)
                return new ContentPosition((Run)cframe.ParentElement, cframe.CharIndex + 1);
            var iframe = frame as InlineFrame;
            if (iframe != null || !frame.HasFollowFragment || !(frame is FramesContainer))
                return new ContentPosition(frame.ParentElement, ContentPositionType.After); // the whole element

            var lastFrame = (frame as FramesContainer).GetChildFrames(true).LastOrDefault(f => !(f is RectangleBorderFrame));
            if (lastFrame != null)
                return GetLastPositionInFrame(lastFrame);

            return new ContentPosition(frame.ParentElement, ContentPositionType.After);
        }

        /// <summary>
        /// Gets page element frames.
        /// </summary>
        public IEnumerable<ElementFrame> GetElementFrames(params ElementType[] types)
        {
            return page.GetElementFramesInternal(types);
        }

        /// <summary>
        /// Forms the image of the current page.
        /// </summary>
        /// <param name="resolution">Image resolution in points (dpi).</param>
        /// <returns>A bitmap.</returns>
        public System.Drawing.Bitmap Rasterize(int resolution)
        {
            return Rasterize(resolution, PrivovanSoft.Document.Color.Auto);
        }

        /// <summary>
        /// Forms the image of the current page.
        /// </summary>
        /// <param name="resolution">Image resolution in points (dpi).</param>
        /// <param name="backgroundColor">Image background color.</param>
        /// <returns>A bitmap.</returns>
        public System.Drawing.Bitmap Rasterize(int resolution, PrivovanSoft.Document.Color backgroundColor)
        {
            var ir = new ImageRenderer();
            return ir.Rasterize(page, resolution, backgroundColor);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            // Only PDF is written directly from the page layout; PdfSaveOptions must supply a
            // writer, which is cast to PdfWriter.
            if (options is PdfSaveOptions)
            {
                var wr = options.Writer;
                if (wr == null)
                    throw new NotImplementedException();
                (wr as PdfWriter).SaveDocument(page, stream, options);
            }
            else
            {
                // Other formats take a round trip: the page is written with the default PDF
                // options into memory, then loaded back as a document that saves itself with the
                // requested options.
                using (MemoryStream ms = new MemoryStream())
                {
                    var wr = SaveOptions.PdfDefault.Writer;
                    if (wr == null)
                        throw new NotImplementedException();
                    (wr as PdfWriter).SaveDocument(page, ms, SaveOptions.PdfDefault);
                    // Writing leaves the stream at its end, so rewinding lets the loader read from
                    // the first byte.
                    ms.Position = 0;
                    var doc = DocumentCore.Load(ms, LoadOptions.PdfDefault);
                    doc.Save(stream, options);
                }
            }
        }

        public void Save(string fileName, SaveOptions options)
        {
            // File.Create creates the file or truncates an existing one, and the stream is
            // disposed after saving, even when Save throws.
            using (FileStream fs = File.Create(fileName))
                this.Save(fs, options);
        }

        public void Save(string fileName)
        {
            // Without options the page is saved as PDF with default PdfSaveOptions.
            this.Save(fileName, new PdfSaveOptions());
        }
    }
}
