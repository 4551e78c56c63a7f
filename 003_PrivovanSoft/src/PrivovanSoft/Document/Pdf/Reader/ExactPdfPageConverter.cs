/*
 * Rebuilds a PDF page so that every piece of text keeps its exact position. After base.CreatePage,
 * each text orientation (0, 90 and 270) is partitioned, laid out and split into single-line
 * paragraphs, and those are turned into shape text items. Pictures, polygons and wordarts then
 * join the same shape list, which is grouped and emitted as inlines of one new paragraph in the
 * last section. Horizontal text is treated exactly like rotated text here, so nothing flows as
 * ordinary paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using SD = System.Drawing;
using SW = System.Windows;
using SM = System.Windows.Media;

namespace PrivovanSoft.Document.Pdf.Reader
{
    #region ExactPdfPageConverter Class

    internal class ExactPdfPageConverter : PdfPageConverter
    {
        public override void CreatePage()
        {
            base.CreatePage();
            UnderlinesDetection(polygons, false);
            AppplyURIActions();

            // Rough partitioning by rectangles in order to separate lines with their different backgrounds.
            text0 = MakeRoughPartition(text0, 0, 6, false);
            // UpdatePageMargins needs the bounds from ComputeBounds, so the layout is measured
            // before the margins are updated.
            CTextBlock page = MakePageLayout(text0, true, 0);
            MakeSingleLineParagraphs(page);
            page.ComputeBounds();
            UpdatePageMargins(page);

            // float.MinValue is passed here too, as for rotated text, so horizontal lines become
            // shape text like everything else.
            CreateShapeTextItems(page, 0, float.MinValue);

            text90 = MakeRoughPartition(text90, 0, 6, false);
            CTextBlock blocks90 = MakePageLayout(text90, false, 90);
            MakeSingleLineParagraphs(blocks90);
            blocks90.ComputeBounds();
            CreateShapeTextItems(blocks90, 90, float.MinValue);

            text270 = MakeRoughPartition(text270, 0, 6, false);
            CTextBlock blocks270 = MakePageLayout(text270, false, 270);
            MakeSingleLineParagraphs(blocks270);
            blocks270.ComputeBounds();
            CreateShapeTextItems(blocks270, 270, float.MinValue);

            _shapeItems.AddItems(pictures);
            _shapeItems.AddItems(polygons);
            _shapeItems.AddItems(wordarts);
            ShapeGrouping();
            Section lastsection = _document.Sections.LastOrDefault();

            // Single paragraph with exact text flow is used
            // in order to keep the same "continuous string" of the text.
            Paragraph pr = new Paragraph(_document);
            // A section must already exist: LastOrDefault gives null for a document with no
            // sections, and this Add would then throw.
            lastsection.Blocks.Add(pr);

            // Convert shape items into inlines (shapes in drawing collections)
            List<Inline> sh = CreateShapeInlines(_shapeItems, _options.ShapeGrouping);
            if (sh.Count > 0)
            {
                foreach (Inline inline in sh)
                    pr.Inlines.Add(inline);
            }
        }

        public ExactPdfPageConverter(DocumentCore document, PdfLoadOptions options)
            : base(document, options)
        {
        }
    }

    #endregion
}
