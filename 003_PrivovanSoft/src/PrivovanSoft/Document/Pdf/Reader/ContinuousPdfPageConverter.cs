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
    #region ContinuousPdfPageConverter Class

    /// <summary>
    /// Continuous layout: rotated text and shapes are handled as in exact mode, but 0° text is
    /// grouped into multi-line paragraphs before becoming shape text items.
    /// </summary>
    internal class ContinuousPdfPageConverter : PdfPageConverter
    {
        public override void CreatePage()
        {
            base.CreatePage();
            UnderlinesDetection(polygons, false);
            AppplyURIActions();

            // Rough partitioning by rectangles in order to separate lines with their different backgrounds.
            text0 = MakeRoughPartition(text0, 0.7f, 6, true);
            CTextBlock page = MakePageLayout(text0, true, 0);
            MakeParagraphs(page);
            page.ComputeBounds();
            UpdatePageMargins(page);

            // Shape text matching is needed for continuous flow
            // in order to insert shape text into continuous paragraphs
            CreateShapeTextItems(page, 0, 2);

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

            // Shape items are added after all text items exist, and they are grouped once.
            _shapeItems.AddItems(pictures);
            _shapeItems.AddItems(polygons);
            _shapeItems.AddItems(wordarts);
            ShapeGrouping();
            // Requires at least one existing section.
            Section lastsection = _document.Sections.LastOrDefault();

            // Single paragraph with exact text flow is used
            // in order to keep the same "continuous string" of the text.
            Paragraph pr = new Paragraph(_document);
            lastsection.Blocks.Add(pr);

            // Convert shape items into inlines (shapes in drawing collections)
            List<Inline> sh = CreateShapeInlines(_shapeItems, _options.ShapeGrouping);
            if (sh.Count > 0)
            {
                foreach (Inline inline in sh)
                    pr.Inlines.Add(inline);
            }
        }

        public ContinuousPdfPageConverter(DocumentCore document, PdfLoadOptions options)
            : base(document, options)
        {
        }
    }

    #endregion
}
