/*
 * Converts a PDF into a DocumentCore, page by page. Both overloads pick a page converter from the
 * conversion mode and wrap it in a content stream processor. For each page in the requested range,
 * they set the page geometry, reset both objects, apply zoom and crop clipping to the graphics
 * state, run the page's content stream, and call CreatePage. The stream overload also opens the
 * PDF with an optional password, copies known Info entries into built-in properties, and forces a
 * garbage collection every 100 converted pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfReader : IDocumentReader
    {
        /// <summary>
        /// Converts pages of a reader that is already open. Document properties are not copied
        /// here.
        /// </summary>
        public DocumentCore LoadDocument(PdfContentReader doc, LoadOptions options)
        {
            DocumentCore dc = new DocumentCore();
            dc.DefaultParagraphFormat.SpaceAfter = 0;
            dc.DefaultParagraphFormat.SpaceBefore = 0;
            dc.Settings.CompatibilityMode = 14;

            PdfLoadOptions o = (PdfLoadOptions)options;
            // The font mapping in the options is cleared at the start of every load, so mappings
            // from an earlier load do not carry over.
            o.EmbeddedFontMapping.Clear();

            // A PDF with no pages yields an empty document that keeps the default settings above.
            if (doc.NumberOfPages == 0)
                return dc;

            //select converter
            PdfPageConverter converter = null;
            switch (o.ConversionMode)
            {
                case PdfConversionMode.Flowing:
                    converter = new FlowingPdfPageConverter(dc, o);
                    break;
                case PdfConversionMode.Continuous:
                    converter = new ContinuousPdfPageConverter(dc, o);
                    break;
                case PdfConversionMode.Exact:
                    converter = new ExactPdfPageConverter(dc, o);
                    break;
            }

           
            PdfContentStreamProcessor contentProcessor = new PdfContentStreamProcessor(converter, dc, o);
            contentProcessor.PopulateXObjectDoHandlers();

            int first;
            int last;
            // PageIndex is zero-based and pages are one-based. For example, PageIndex=2 and
            // PageCount=3 in a ten-page file give pages 3 to 5, and both ends are clamped to the
            // page count.
            if (o.SelectedPages.Length == 0)
                { 
                    first = Math.Min(o.PageIndex + 1, doc.NumberOfPages);
                    last = Math.Min(o.PageIndex + o.PageCount, doc.NumberOfPages);
                }
            else
                {
                    // With SelectedPages, the loop spans the lowest to the highest selected index,
                    // clamped to [1, page count], and the test inside the loop skips pages that
                    // were not selected. For example, {4,1} in a three-page file gives a range of
                    // 2 to 3, and only page 2 is converted.
                    first = Math.Min(Math.Max(1, o.SelectedPages.Min() + 1), doc.NumberOfPages);
                    last = Math.Min(Math.Max(1, o.SelectedPages.Max() + 1), doc.NumberOfPages);
                }
            for (int pageNr = first; pageNr <= last; ++pageNr)
            {
                if (o.SelectedPages.Length == 0 || o.SelectedPages.Any(page => page == pageNr - 1))
                    {   
                        converter.mediaBox = doc.GetMediaBox(pageNr);

                        converter.cropBox = doc.GetCropBox(pageNr);

                        //Get page’s dimensions, with 90, 180 or 270-degree rotation applied
                        converter.pageSize = doc.GetPageSizeWithRotation(pageNr);

                        converter.pageRotation = doc.GetPageRotation(pageNr);

                        // Pages whose scaled longest side passes 550 are shrunk. zoom simplifies
                        // to 550/maxRadius. For example, a side of 2000 gives maxRadius=705.6 and
                        // zoom of about 0.78. The boxes are scaled with their Left and Top kept
                        // fixed.
                        float maxRadius = Math.Max(converter.pageSize.Width, converter.pageSize.Height) * 0.3528f;
                        float zoom = 1.0f;
                        if (maxRadius > 550f)
                        {
                            zoom = 1.0f - (maxRadius - 550f) / maxRadius;
                            converter.mediaBox = new SKRect(
                                converter.mediaBox.Left, converter.mediaBox.Top,
                                converter.mediaBox.Left + converter.mediaBox.Width * zoom,
                                converter.mediaBox.Top + converter.mediaBox.Height * zoom);
                            converter.cropBox = new SKRect(
                                converter.cropBox.Left, converter.cropBox.Top,
                                converter.cropBox.Left + converter.cropBox.Width * zoom,
                                converter.cropBox.Top + converter.cropBox.Height * zoom);
                            converter.pageSize.Width *= zoom;
                            converter.pageSize.Height *= zoom;
                        }

                        // The geometry is assigned before the resets, and the zoom and crop clip
                        // are applied to the graphics state fetched after contentProcessor.Reset,
                        // ahead of ProcessContent.
                        converter.Reset();
                        contentProcessor.Reset();
                        PdfDictionary page_dict = doc.GetPageN(pageNr);
                        PdfDictionary resources = page_dict.GetAsDict(PdfName.RESOURCES);
                        converter.uriActions = doc.GetPageURIActions(page_dict);
                        PRIndirectReference ref_page = doc.GetPageOrigRef(pageNr);
                        // The anchor name is built from the object number and generation of the
                        // page's indirect reference. It is null when there is no such reference.
                        converter.PageAnchor = ref_page != null ?
                            "PDF_PAGE_" + ref_page.Number + "_" + ref_page.Generation : null;

                        GraphicsState gs = contentProcessor.Gs();
                        // Scales all content by the same zoom factor as the boxes, so drawn
                        // positions stay inside the shrunken page.
                        gs.ctm.Multiply(new PrivovanSoft.Document.Drawing.Matrix(zoom, 0, 0, zoom, 0, 0), true);
                        gs.clippingPath.AddRect(converter.cropBox,
                            SkiaSharp.SKPathDirection.Clockwise);

                        byte[] contentBytes =
                            ContentByteUtils.GetContentBytesForPage(doc, pageNr);
                        contentProcessor.ProcessContent(contentBytes, resources);
                        converter.CreatePage();

                        // Progress is measured against the whole first-to-last range. With
                        // SelectedPages, the reported numbers can therefore skip values.
                        o.InvokeNotifyPageProgress(pageNr - first + 1, last - first + 1);
                    }
            }
            return dc;
        }

        /// <summary>
        /// Opens the PDF from a stream and converts it in the same way as the other overload, with
        /// metadata copying and periodic collection added.
        /// </summary>
        public DocumentCore LoadDocument(System.IO.Stream content, LoadOptions options)
        {
            DocumentCore dc = new DocumentCore();
            dc.DefaultParagraphFormat.SpaceAfter = 0;
            dc.DefaultParagraphFormat.SpaceBefore = 0;
            dc.Settings.CompatibilityMode = 14;

            PdfLoadOptions o = (PdfLoadOptions)options;
            o.EmbeddedFontMapping.Clear();
            byte[] password = null;
            // The password is converted from UTF-16 to ASCII bytes. Under Encoding.ASCII, any
            // character outside ASCII becomes '?'.
            if (!string.IsNullOrEmpty(o.Password))
            {
                byte[] bytesArrivedFromClient = Encoding.Unicode.GetBytes(o.Password);
                password = Encoding.Convert(Encoding.Unicode, Encoding.ASCII, bytesArrivedFromClient); 

            }
            PdfContentReader doc = new PdfContentReader(content, password);

            // Returns before any metadata is read when the PDF has no pages.
            if (doc.NumberOfPages == 0)
                return dc;

            // Only these eight Info keys are copied, and dates are stored as their raw strings.
            // Any other key is ignored.
            Dictionary<string, string> info = doc.Info;
            BuiltInDocumentPropertiesDictionary bd = dc.Properties.BuiltIn;
            foreach (KeyValuePair<string, string> entry in info)
            {
                switch (entry.Key)
                {
                    case "Title":
                        bd[BuiltInDocumentProperty.Title] = entry.Value;
                        break;
                    case "Author":
                        bd[BuiltInDocumentProperty.Author] = entry.Value;
                        break;
                    case "Subject":
                        bd[BuiltInDocumentProperty.Subject] = entry.Value;
                        break;
                    case "Keywords":
                        bd[BuiltInDocumentProperty.Keywords] = entry.Value;
                        break;
                    case "Creator":
                        bd[BuiltInDocumentProperty.Creator] = entry.Value;
                        break;
                    case "Producer":
                        bd[BuiltInDocumentProperty.Producer] = entry.Value;
                        break;
                    case "CreationDate":
                        bd[BuiltInDocumentProperty.DateContentCreated] = entry.Value;
                        break;
                    case "ModDate":
                        bd[BuiltInDocumentProperty.DateLastSaved] = entry.Value;
                        break;
                }
            }
            //select converter
            PdfPageConverter converter = null;
            switch (o.ConversionMode)
            {
                case PdfConversionMode.Flowing:
                    converter = new FlowingPdfPageConverter(dc, o);
                    break;
                case PdfConversionMode.Continuous:
                    converter = new ContinuousPdfPageConverter(dc, o);
                    break;
                case PdfConversionMode.Exact:
                    converter = new ExactPdfPageConverter(dc, o);
                    break;
            }


            PdfContentStreamProcessor contentProcessor = new PdfContentStreamProcessor(converter, dc, o);
            contentProcessor.PopulateXObjectDoHandlers();

            int first;
            int last;
            if (o.SelectedPages.Length == 0)
            {
                first = Math.Min(o.PageIndex + 1, doc.NumberOfPages);
                last = Math.Min(o.PageIndex + o.PageCount, doc.NumberOfPages);
            }
            else
            {
                first = Math.Min(Math.Max(1, o.SelectedPages.Min() + 1), doc.NumberOfPages);
                last = Math.Min(Math.Max(1, o.SelectedPages.Max() + 1), doc.NumberOfPages);
            }
            int count = 0;
            for (int pageNr = first; pageNr <= last; ++pageNr)
            {
                if (o.SelectedPages.Length == 0 || o.SelectedPages.Any(page => page == pageNr - 1))
                {
                    converter.mediaBox = doc.GetMediaBox(pageNr);

                    converter.cropBox = doc.GetCropBox(pageNr);

                    //Get page’s dimensions, with 90, 180 or 270-degree rotation applied
                    converter.pageSize = doc.GetPageSizeWithRotation(pageNr);
                    
                    converter.pageRotation = doc.GetPageRotation(pageNr);

                    float maxRadius = Math.Max(converter.pageSize.Width, converter.pageSize.Height) * 0.3528f;
                    float zoom = 1.0f;
                    if (maxRadius > 550f)
                    {
                        zoom = 1.0f - (maxRadius - 550f) / maxRadius;
                        converter.mediaBox = new SKRect(
                            converter.mediaBox.Left, converter.mediaBox.Top,
                            converter.mediaBox.Left + converter.mediaBox.Width * zoom,
                            converter.mediaBox.Top + converter.mediaBox.Height * zoom);
                        converter.cropBox = new SKRect(
                            converter.cropBox.Left, converter.cropBox.Top,
                            converter.cropBox.Left + converter.cropBox.Width * zoom,
                            converter.cropBox.Top + converter.cropBox.Height * zoom);
                        converter.pageSize.Width *= zoom;
                        converter.pageSize.Height *= zoom;
                    }
                    converter.Reset();
                    contentProcessor.Reset();
                    PdfDictionary page_dict = doc.GetPageN(pageNr);
                    PdfDictionary resources = page_dict.GetAsDict(PdfName.RESOURCES);
                    converter.uriActions = doc.GetPageURIActions(page_dict);
                    PRIndirectReference ref_page = doc.GetPageOrigRef(pageNr);
                    converter.PageAnchor = ref_page != null ?
                        "PDF_PAGE_" + ref_page.Number + "_" + ref_page.Generation : null;

                    GraphicsState gs = contentProcessor.Gs();
                    gs.ctm.Multiply(new PrivovanSoft.Document.Drawing.Matrix(zoom, 0, 0, zoom, 0, 0), true);
                    gs.clippingPath.AddRect(converter.cropBox,
                        SkiaSharp.SKPathDirection.Clockwise);

                    byte[] contentBytes =
                         ContentByteUtils.GetContentBytesForPage(doc, pageNr);
                    contentProcessor.ProcessContent(contentBytes, resources);
                    converter.CreatePage();
                    // After every 100 converted pages, a full collection is forced and the counter
                    // restarts.
                    if (++count >= 100)
                    {
                        GC.Collect();
                        count = 0;
                    }
                    o.InvokeNotifyPageProgress(pageNr - first + 1, last - first + 1);
                }
            }
            return dc;
        }
      }
}
