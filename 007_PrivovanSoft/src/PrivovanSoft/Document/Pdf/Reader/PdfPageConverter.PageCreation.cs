/*
 * Turns the graphics collected for one PDF page into Word content and cleans that content up
 * first. CreatePage prepares the page. It detects a full-page background rectangle and drops text
 * and line pieces hidden under later opaque fills or lines. It optionally merges picture slices,
 * rasterizes dense vector figures and runs OCR on pictures. It then removes text under opaque
 * pictures and appends a new Section sized to the page. ShapeGrouping arranges _shapeItems into a
 * block of child blocks, the form that CreateShapeInlines and CreateAnchoredShapeInlines walk when
 * they turn blocks into floating shapes behind text through CreateShape's per-type dispatch.
 * UpdatePageMargins edits the page setup that CreatePage stores, so it must run after CreatePage
 * for the same page.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using DASM = PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        #region Convert to Word

        /// <summary>
        /// Wraps a table in a borderless shape whose text area holds the table content, placed
        /// relative to the parent frame b.
        /// </summary>
        private DASM.ShapeBase CreateTable(CTable a, CFrame b)
        {
            // Offsets are taken from the parent's top-left corner; y is b.Top - a.Top because PDF
            // y grows upward. Example: parent Top 700, table Top 650 gives y 50.
            DASM.Shape msh = new DASM.Shape(_document, new DASM.GroupLayout(new DASM.Point(a.Left - b.Left, b.Top - a.Top), new DASM.Size(a.Width, a.Height)));
            msh.Outline.Fill.SetEmpty();

            DASM.ShapeText textBox = msh.Text;
            // Zero margins and fit-text-to-shape keep the table inside exactly the frame's width
            // and height.
            textBox.AutoFit = DASM.ShapeAutoFit.FitTextToShape;
            textBox.Margins = new Padding(0);

            // The overload taking a block collection fills the text blocks, with the table passed
            // as both source and reference frame.
            CreateTable(textBox.Blocks, a, a);
            return msh;
        }

        /// <summary>
        /// Dispatches on the runtime type of the frame. Polygons, pictures, tables and word art get
        /// new shapes; a CShapeText reuses the shape it already holds and only gets a new position.
        /// Any other frame type yields null, which both callers skip.
        /// </summary>
        private DASM.ShapeBase CreateShape(CFrame item, CFrame parent)
        {
            if (item is CPolygon polygon)
            {
                return CreateShape(polygon, parent);
            }
            else if (item is CPicture pic)
            {
                return CreateShape(pic, parent);
            }
            else if (item is CShapeText shapeText)
            {
                DASM.Shape flShape = shapeText.Shape;
                // This assigns a new layout to the existing shape object, so it changes the shape
                // stored in shapeText itself.
                flShape.Layout = new DASM.GroupLayout(
                    new DASM.Point(shapeText.Left - parent.Left, parent.Top - shapeText.Top),
                    new DASM.Size(shapeText.Width, shapeText.Height));
                return flShape;
            }
            else if (item is CTable table)
            {
                return CreateTable(table, parent);
            }
            else if (item is CWordArt wordArt)
            {
                return CreateShape(wordArt, parent);
            }
            return null;
        }

        /// <summary>
        /// Builds one floating inline per shape for the page. Each element of block.list is treated
        /// as a CBlock, so the block must hold child blocks, as ShapeGrouping arranges. Vertical
        /// positions are measured from the page top.
        /// </summary>
        protected List<Inline> CreateShapeInlines(CBlock block, bool allowGroup)
        {
            List<Inline> result = new List<Inline>();
            DASM.ShapeBase shape;
            foreach (CBlock b in block.list)
            {
                // A child block with two or more items becomes one ShapeGroup when grouping is
                // allowed; otherwise each item floats on its own.
                if (allowGroup && b.ItemsCount > 1)
                {
                    // Sorting first makes the children go into the group in z-order, so later
                    // children draw above earlier ones.
                    b.SortByZOrder();
                    // Converts the PDF top edge to a distance from the page top. Example: page
                    // height 792 and block Top 700 give a vertical position of 92.
                    DASM.FloatingLayout layout = new DASM.FloatingLayout(
                        new HorizontalPosition(b.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
                        new VerticalPosition(pageSize.Height - b.Top, LengthUnit.Point, VerticalPositionAnchor.Page),
                        new DASM.Size(b.Width, b.Height)
                    );
                    layout.WrappingStyle = DASM.WrappingStyle.BehindText;
                    layout.AllowOverlap = true;
                    layout.LayoutInCell = false;
                    layout.ZOrder = (int)b.ZOrder;

                    DASM.ShapeGroup group = new DASM.ShapeGroup(_document, layout);
                    // Making the child coordinate space equal to the group's size keeps child
                    // offsets in points, one to one.
                    group.ChildSize = group.Layout.Size;

                    foreach (CFrame item in b.list)
                    {
                        // Children are positioned relative to the group block b, so their offsets
                        // start at the group's top-left corner.
                        DASM.ShapeBase sh = CreateShape(item, b);
                        if (sh != null)
                        {
                            group.ChildShapes.Add(sh);
                        }
                    }
                    result.Add(group);
                }
                else
                {
                    foreach (CFrame item in b.list)
                    {
                        // Passing the item as its own parent gives an offset of (0,0); the layout
                        // set below replaces it with a page position.
                        shape = CreateShape(item, item);
                        if (shape != null)
                        {
                            // Keeps the size CreateShape computed and replaces only the position,
                            // anchored to the page like the grouped case.
                            DASM.FloatingLayout layout = new DASM.FloatingLayout(
                                    new HorizontalPosition(item.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
                                    new VerticalPosition(pageSize.Height - item.Top, LengthUnit.Point, VerticalPositionAnchor.Page),
                                    shape.Layout.Size
                                );
                            layout.WrappingStyle = DASM.WrappingStyle.BehindText;
                            layout.AllowOverlap = true;
                            layout.LayoutInCell = false;
                            layout.ZOrder = (int)item.ZOrder;
                            shape.Layout = layout;
                            result.Add(shape);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same as CreateShapeInlines, except the vertical position is anchored to the paragraph
        /// and measured from bounds.Top instead of the page top. Each element of items must be a
        /// CBlock, or the typed foreach throws InvalidCastException.
        /// </summary>
        protected List<Inline> CreateAnchoredShapeInlines(List<CFrame> items, SKRect bounds, bool allowGroup)
        {
            List<Inline> result = new List<Inline>();
            DASM.ShapeBase shape;
            foreach (CBlock b in items)
            {
                if (allowGroup && b.ItemsCount > 1)
                {
                    b.SortByZOrder();
                    // Example: bounds.Top 500 and block Top 480 place the group 20 points below
                    // the paragraph anchor.
                    DASM.FloatingLayout layout = new DASM.FloatingLayout(
                        new HorizontalPosition(b.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
                        new VerticalPosition(bounds.Top - b.Top, LengthUnit.Point, VerticalPositionAnchor.Paragraph),
                        new DASM.Size(b.Width, b.Height)
                    );
                    layout.WrappingStyle = DASM.WrappingStyle.BehindText;
                    layout.AllowOverlap = true;
                    layout.LayoutInCell = false;
                    layout.ZOrder = (int)b.ZOrder;

                    DASM.ShapeGroup group = new DASM.ShapeGroup(_document, layout);
                    group.ChildSize = group.Layout.Size;

                    foreach (CFrame item in b.list)
                    {
                        DASM.ShapeBase sh = CreateShape(item, b);
                        if (sh != null)
                        {
                            group.ChildShapes.Add(sh);
                        }
                    }
                    result.Add(group);
                }
                else
                {
                    foreach (CFrame item in b.list)
                    {
                        shape = CreateShape(item, item);
                        if (shape != null)
                        {
                            DASM.FloatingLayout layout = new DASM.FloatingLayout(
                                    new HorizontalPosition(item.Left, LengthUnit.Point, HorizontalPositionAnchor.Page),
                                    new VerticalPosition(bounds.Top - item.Top, LengthUnit.Point, VerticalPositionAnchor.Paragraph),
                                    shape.Layout.Size
                                );
                            layout.WrappingStyle = DASM.WrappingStyle.BehindText;
                            layout.AllowOverlap = true;
                            layout.LayoutInCell = false;
                            layout.ZOrder = (int)item.ZOrder;
                            shape.Layout = layout;
                            result.Add(shape);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Normalizes _shapeItems into a block whose children are blocks, the form the inline
        /// builders iterate over.
        /// </summary>
        protected void ShapeGrouping()
        {
            if (_options.ShapeGrouping)
            {
                // With grouping on, GetIntersectingRegions with a 2-point tolerance forms the
                // child blocks, and the returned block replaces _shapeItems.
                CBlock rblock = GetIntersectingRegions(_shapeItems, 2f);
                _shapeItems.Clear();
                _shapeItems = rblock;
            }
            else
            {
                // Without grouping, every shape goes into one child block; the inline builders
                // then only group it if allowGroup is set and it holds more than one item.
                CBlock rblock = new CBlock();
                rblock.AddItems(_shapeItems);
                _shapeItems.Clear();
                _shapeItems.AddItem(rblock);
            }
        }

        /// <summary>
        /// Paints a non-white page background as a full-page filled rectangle placed in the
        /// section's default header. Any headers the section already had are replaced.
        /// </summary>
        private void CreateBackground(Section section)
        {
            Paragraph paragraph = new Paragraph(_document);
            // A 1-point paragraph mark keeps the header paragraph that carries the rectangle as
            // small as possible.
            paragraph.CharacterFormatForParagraphMark.Size = 1;
            // Anchored at page origin (0,0) with the full page size and z-order 0, behind text, so
            // everything else on the page draws over it.
            DASM.FloatingLayout background_layout = new DASM.FloatingLayout(
                    new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.Page),
                    new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.Page),
                    new DASM.Size(pageSize.Width, pageSize.Height)
                );
            background_layout.WrappingStyle = DASM.WrappingStyle.BehindText;
            background_layout.ZOrder = 0;

            DASM.Shape background_rectangle = new DASM.Shape(_document, background_layout);
            background_rectangle.Outline.Fill.SetEmpty();
            background_rectangle.Fill.SetSolid(this._pageBackground);
            paragraph.Inlines.Add(background_rectangle);

            HeaderFooter headerFooter = new HeaderFooter(_document, HeaderFooterType.HeaderDefault);
            headerFooter.Blocks.Add(paragraph);
            section.HeadersFooters.Clear();
            section.HeadersFooters.Add(headerFooter);
            // A zero header distance keeps the header from pushing body text down.
            section.PageSetup.PageMargins.Header = 0;
        }

        /// <summary>
        /// Widens the stored page margins so the text block fits, then snaps the block's edges to
        /// the resulting margins. An empty block changes nothing. Margins only shrink, never grow.
        /// The bottom margin and the block's bottom are always forced to 0.
        /// </summary>
        protected void UpdatePageMargins(CTextBlock textBlock)
        {
            if (textBlock.ItemsCount == 0)
                return;

            PageMargins margins = _defaultPageSetup.PageMargins;
            // Example: current left margin 72 and block Left 50 give margin 50 (after
            // NumericUtils.Round) and block Left 50; block Left 100 keeps margin 72 and moves the
            // block's Left to 72.
            margins.Left = System.Math.Min(margins.Left, NumericUtils.Round(20, textBlock.Left));
            textBlock.Left = (float)(margins.Left);
            // The right and top distances are measured from the page's right and top edges,
            // because PDF coordinates grow rightward and upward.
            margins.Right = System.Math.Min(margins.Right, NumericUtils.Round(20, pageSize.Width - textBlock.Right));
            textBlock.Right = pageSize.Width - (float)(margins.Right);
            margins.Top = System.Math.Min(margins.Top, NumericUtils.Round(20, pageSize.Height - textBlock.Top));
            textBlock.Top = pageSize.Height - (float)(margins.Top);
            margins.Bottom = 0;
            textBlock.Bottom = (float)(margins.Bottom);
        }

        /// <summary>
        /// Prepares one page and appends its section. The order matters: the background rectangle
        /// is removed before ZOrderOptimization, so it cannot erase text. OCR runs before
        /// RemoveTextBehindPictures, and PerformOCR removes the pictures it read, so their
        /// recognized text is not deleted afterwards.
        /// </summary>
        public virtual void CreatePage()
        {
            PageBackgroundDetection();
            ZOrderOptimization();

            // Picture merging, figure rasterization and OCR all produce or consume pictures, so
            // they run only when images are preserved.
            if (_options.PreserveImages)
            {
                if (_options.OptimizeImages && pictures.ItemsCount > 1)
                {
                    MergeSlicedPictures(pictures);
                }
                if (_options.RasterizeVectorGraphics)
                {
                    // Dense vector figures become pictures and are taken out of polygons by
                    // ComplexFiguresDetection.
                    CBlock complexFigures = ComplexFiguresDetection(polygons);
                    pictures.AddItems(complexFigures);
                }
                if (_options.OCROptions.OCRMode != OCRMode.Disabled)
                {
                    PerformOCR();
                }
            }
            // When OCR is disabled, pictures covering a large share of the page keep the text
            // lying over them.
            RemoveTextBehindPictures(_options.OCROptions.OCRMode == OCRMode.Disabled);

            // The first page gets a continuous section; every later page starts a new page.
            Section section = _document.Sections.LastOrDefault();
            if (section == null)
            {
                section = new Section(_document);
                section.PageSetup.SectionStart = SectionStart.Continuous;
            }
            else
            {
                bool hasHeader = section.HeadersFooters.Count > 0;
                section = new Section(_document);
                section.PageSetup.SectionStart = SectionStart.NewPage;
                // In Word documents a section without its own header uses the previous one's, so
                // an empty default header is added when the previous page had one.
                if (hasHeader)
                {
                    HeaderFooter hf = new HeaderFooter(_document, HeaderFooterType.HeaderDefault);
                    section.HeadersFooters.Add(hf);
                }
            }

            section.PageSetup.PageWidth = NumericUtils.Round(20, pageSize.Width);
            section.PageSetup.PageHeight = NumericUtils.Round(20, pageSize.Height);
            // Landscape is set only when the page is strictly wider than tall.
            if (pageSize.Width > pageSize.Height)
            {
                section.PageSetup.SetOrientation(Orientation.Landscape);
            }

            // Default margins for the paper type and orientation are cloned before editing, so the
            // returned object is not changed; without defaults, the section's own margins are
            // edited.
            PageMargins margins = PageMargins.GetDefaultMargins(section.PageSetup.PaperType, section.PageSetup.Orientation);
            if (margins != null)
            {
                margins = margins.Clone();
                section.PageSetup.PageMargins = margins;
            }
            else
            {
                margins = section.PageSetup.PageMargins;
            }
            // Header, footer and gutter distances are zeroed; UpdatePageMargins later adjusts the
            // other margins.
            margins.Footer = margins.Gutter = margins.Header = 0;

            if (!IsSameColor(_pageBackground, Color.White))
            {
                CreateBackground(section);
            }
            _document.Sections.Add(section);
            // Stored for UpdatePageMargins, which edits these margins in place.
            _defaultPageSetup = section.PageSetup;
        }

        /// <summary>
        /// Sends pictures to the OCR callback and brings the recognized text back onto this page.
        /// The callback receives PNG bytes and returns PDF bytes, which are parsed with a separate
        /// page converter. In Auto mode only the first picture large enough is read; in Enabled
        /// mode all right-angle pictures are composed into one image.
        /// </summary>
        protected void PerformOCR()
        {
            CBlock items = new();
            CPicture item;
            List<int> rotations = new();
            int rotation;
            for (int i = 0; i < this.pictures.ItemsCount; i++)
            {
                item = pictures[i] as CPicture;
                rotation = 0;
                // Only pictures turned within 3 degrees of 0, 90, 180 or 270 are candidates; a
                // picture at any other angle is skipped.
                if (System.Math.Abs(item.Angle - 270) <= 3)
                {
                    rotation = 270;
                }
                else if (System.Math.Abs(item.Angle - 180) <= 3)
                {
                    rotation = 180;
                }
                else if (System.Math.Abs(item.Angle - 90) <= 3)
                {
                    rotation = 90;
                }
                else if (System.Math.Abs(item.Angle - 360) <= 3 || System.Math.Abs(item.Angle) <= 3)
                {
                    rotation = 0;
                }
                else
                {
                    continue;
                }

                if (_options.OCROptions.OCRMode == OCRMode.Auto)
                {
                    float height = System.Math.Min(pageSize.Height, item.Top) - System.Math.Max(0, item.Bottom);
                    // Compares the picture's area clipped to the page with the page area. Example:
                    // a 600x800 page and a picture clipped to 590x400 give 236000/480000, about
                    // 0.49, checked against CharOverlapMinThresholdH.
                    if ((System.Math.Min(pageSize.Width, item.Right) - System.Math.Max(0, item.Left)) * height / (pageSize.Width * pageSize.Height) < CharOverlapMinThresholdH)
                    {
                        continue;
                    }
                    else
                    {
                        items.AddItem(item);
                        rotations.Add(rotation);
                        // Auto mode stops at the first picture that passes, so at most one picture
                        // is read.
                        break;
                    }
                }
                else
                {
                    // rotations stays parallel to items in insertion order; later steps depend on
                    // that pairing.
                    items.AddItem(item);
                    rotations.Add(rotation);
                }
            }

            if (items.ItemsCount == 0)
            {
                return;
            }

            // The union bounds of the chosen pictures define both the composite image and the area
            // the recognized text is mapped back into.
            items.ComputeBounds();
            SKBitmap bitmap = null;

            if (_options.OCROptions.OCRMode == OCRMode.Enabled)
            {
                int w = 0, h = 0;
                foreach (CPicture item1 in items.list)
                {
                    // Each picture's pixel size is scaled by items.Width / item1.Width, and the
                    // largest result sets the canvas. Example: union 400 wide, picture 200 wide
                    // with a 1000x500 bitmap give factor 2, so w 2000 and h 1000.
                    w = System.Math.Max(w, (int)(items.Width / item1.Width * item1.Picture.Width));
                    h = System.Math.Max(h, (int)(items.Width / item1.Width * item1.Picture.Height));
                }

                // A zero dimension, for example from a picture whose bitmap is empty, ends OCR
                // with the pictures left as they are.
                if (w == 0 || h == 0)
                {
                    return;
                }

                SKBitmap output = new(w, h, false);
                using SKCanvas canvas = new(output);
                {
                    canvas.Clear();
                    // The copy is taken before sorting, so each picture's rotation can still be
                    // found by its original index after SortByZOrder reorders items.
                    var collected = items.list.ToList();
                    items.SortByZOrder();
                    for (int i = 0; i < items.ItemsCount; i++)
                    {
                        item = items[i] as CPicture;
                        SKBitmap o = item.Picture;
                        rotation = rotations[collected.IndexOf(item)];
                        if (rotation != 0)
                        {
                            o = this.RotateImage(o, rotation);
                        }
                        // Offsets are measured from the union's top-left corner in points, with y
                        // flipped, while the size is the bitmap's pixel size. Example: union Left
                        // 50, Top 700 and picture Left 80, Top 650 with a 300x200 bitmap give the
                        // rectangle (30,50)-(330,250).
                        SKRect destinationRectangle = new SKRect((item.Left - items.Left), (items.Top - item.Top), (item.Left - items.Left) + o.Width, (items.Top - item.Top) + o.Height);
                        canvas.DrawImage(SKImage.FromBitmap(o), destinationRectangle);
                    }
                }
                bitmap = output;
            }
            else
            {
                // In Auto mode there is exactly one item, so its bitmap is used directly, rotated
                // upright if needed.
                bitmap = (items[0] as CPicture).Picture;
                rotation = rotations[0];
                if (rotation != 0)
                {
                    bitmap = this.RotateImage(bitmap, rotation);
                }
            }
            byte[] bytes = null;

            {
                using MemoryStream x = new();
                // The image goes to the callback as PNG; a null result means no text and ends OCR
                // with the pictures kept.
                bitmap.Encode(x, SKEncodedImageFormat.Png, 100);
                bytes = _options.OCROptions.Method.Invoke(x.ToArray());
                if (bytes == null)
                {
                    return;
                }
            }

            PdfContentReader crdr = new PdfContentReader(bytes);
            // The options show invisible text, so a text layer drawn in invisible render mode is
            // still collected, and they skip embedded fonts.
            PdfPageConverter pageConverter = new PdfPageConverter(this._document, new PdfLoadOptions() { PreserveEmbeddedFonts = PropertyState.Disabled, KeepCharScaleAndSpacing = false, ShowInvisibleText = true });
            PdfContentStreamProcessor processor = new PdfContentStreamProcessor(pageConverter, null, new PdfLoadOptions() { PreserveEmbeddedFonts = PropertyState.Disabled, KeepCharScaleAndSpacing = false, ShowInvisibleText = true });
            processor.PopulateXObjectDoHandlers();
            // Only page 1 of the returned PDF is read. Its boxes and size must be set before Reset
            // on the converter.
            pageConverter.mediaBox = crdr.GetMediaBox(1);
            pageConverter.cropBox = crdr.GetCropBox(1);
            pageConverter.pageSize = crdr.GetPageSizeWithRotation(1);
            pageConverter.pageRotation = crdr.GetPageRotation(1);
            pageConverter.Reset();
            processor.Reset();

            PdfDictionary pageResourcesDic = crdr.GetPageN(1).GetAsDict(PdfName.RESOURCES);

            GraphicsState gs = processor.Gs();
            float scaleX = items.Width / pageConverter.pageSize.Width;
            float scaleY = items.Height / pageConverter.pageSize.Height;
            // Scales the OCR page to the union's size and moves its origin to the union's
            // bottom-left corner. Example: union 300x400 at (50,100) and OCR page 600x800 give
            // scale 0.5, so OCR point (600,800) maps to (350,500).
            gs.ctm.Multiply(new DASM.Matrix(scaleX, 0, 0, scaleY, items.Left, items.Bottom), true);
            // Clipping to the crop box, transformed by the same CTM, discards OCR output outside
            // the mapped page area.
            gs.clippingPath.AddRect(pageConverter.cropBox, SKPathDirection.Clockwise);
            gs.clippingPath.Transform(SkiaExtensions.ToSKMatrix(gs.GetCTM()));

            processor.ProcessContent(ContentByteUtils.GetContentBytesForPage(crdr, 1), pageResourcesDic);

            // If nothing was recognized, the pictures stay and no text is added.
            if (pageConverter.text0.ItemsCount == 0)
                return;

            // Recognized text joins the page's unrotated text, and the pictures it came from are
            // dropped, so the page shows text instead of the scanned image.
            text0.AddItems(pageConverter.text0);
            pictures.RemoveItems(items.list);
        }

        #region Raster operations

        /// <summary>
        /// Rotates a bitmap by angle degrees onto a canvas sized to the rotated bounding box; a
        /// positive angle turns clockwise on Skia's y-down canvas.
        /// </summary>
        private SKBitmap RotateImage(SKBitmap src, double angle)
        {
            double rotationAngle = Math.PI * angle / 180.0;
            float radSin = (float)Math.Abs(Math.Sin(rotationAngle)), 
                radCos = (float)Math.Abs(Math.Cos(rotationAngle));

            int originalWidth = src.Width;
            int originalHeight = src.Height;
            // The bounding box uses |cos| and |sin|. Example: 90 degrees turns a 100x50 bitmap
            // into 50x100 (the cosine term truncates away).
            int newWidth = (int)(radCos * originalWidth + radSin * originalHeight);
            int newHeight = (int)(radCos * originalHeight + radSin * originalWidth);
            var rotatedImage = new SKBitmap(newWidth, newHeight, src.ColorType, src.AlphaType);

            using var g = new SKCanvas(rotatedImage);
            // Moves to the new center, rotates, then moves back by half the original size, so the
            // source is centered in the larger bitmap.
            g.Translate(newWidth / 2.0f, newHeight / 2.0f);
            g.RotateDegrees((float)angle);
            g.Translate(-originalWidth / 2.0f, -originalHeight / 2.0f);
            g.DrawBitmap(src, new SKPoint(0, 0));
            return rotatedImage;
        }
        #endregion

        /// <summary>
        /// Walks polygons in list order and compares each one with those before it, treating
        /// earlier items as lying underneath. Opaque filled rectangles remove lower text and cut
        /// away the covered parts of earlier rectangles. Solid horizontal or vertical lines merge
        /// with or trim earlier lines they cover. Indices i and j are adjusted whenever earlier
        /// items are removed or inserted.
        /// </summary>
        protected void ZOrderOptimization()
        {
            for (int i = 0; i < polygons.ItemsCount; i++)
            {
                CPolygon poly = polygons[i] as CPolygon;
                // Only a fill without stroke, drawn as a rectangle with full alpha, hides what
                // lies beneath it.
                if (!poly.stroke && poly.IsRectangle && poly.color.A == 255)
                {
                    // Removes text in the z-order range from 0 to the rectangle's z-order within
                    // its bounds.
                    text0.RemoveItems(0u, poly.ZOrder, poly.Bounds, false);
                    // Expresses the rectangle in the frame of text rotated by 90 degrees, with x'
                    // = y and y' = pageSize.Width - x for its corners.
                    SKRect rect = new SKRect(poly.Bottom, pageSize.Width - poly.Left, poly.Top, pageSize.Width - poly.Right);
                    text90.RemoveItems(0u, poly.ZOrder, rect, false);
                    // Frame for 270-degree text: x' = pageSize.Height - y and y' = x.
                    rect = new SKRect(pageSize.Height - poly.Top, poly.Right, pageSize.Height - poly.Bottom, poly.Left);
                    text270.RemoveItems(0u, poly.ZOrder, rect, false);

                    int j = 0;
                    while (j < i)
                    {
                        CPolygon other = polygons[j] as CPolygon;
                        if (other.IsRectangle && ((CFrame)other).IntersectWith(poly.Bounds, 0f))
                        {
                            // If poly spans the earlier rectangle's full width, that rectangle is
                            // replaced by the slices below and above poly that stick out by more
                            // than 1 point.
                            if (poly.Left <= other.Left && poly.Right >= other.Right)
                            {
                                int inserted = 0;
                                polygons.RemoveItem(j);
                                if (poly.Bottom - other.Bottom > 1f)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.PointsFromRectangle(new SKRect(other.Left, poly.Bottom, other.Left + other.Width, other.Bottom));
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    inserted++;
                                }
                                if (other.Top - poly.Top > 1f)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.PointsFromRectangle(new SKRect(other.Left, other.Top, other.Left + other.Width, poly.Top));
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    inserted++;
                                }
                                // Inserted pieces sit at j, so j skips them, and i, which still
                                // indexes poly, moves by inserted - 1. Example: two pieces make
                                // the list one longer, so i += 1; no pieces make it one shorter,
                                // so i -= 1.
                                j += inserted;
                                i += inserted - 1;
                                continue;
                            }
                            // If poly spans the earlier rectangle's full height, its left and
                            // right slices that extend more than 1 point past poly are kept
                            // instead.
                            if (poly.Bottom <= other.Bottom && poly.Top >= other.Top)
                            {
                                int inserted = 0;
                                polygons.RemoveItem(j);
                                if (poly.Left - other.Left > 1f)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.PointsFromRectangle(new SKRect(other.Left, other.Top, poly.Left, other.Top - other.Height));
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    inserted++;
                                }
                                if (other.Right - poly.Right > 1f)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.PointsFromRectangle(new SKRect(poly.Right, other.Top, other.Right, other.Top - other.Height));
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    inserted++;
                                }
                                j += inserted;
                                i += inserted - 1;
                                continue;
                            }
                        }
                        // j advances only when nothing was removed; after a removal, the next item
                        // has already shifted into j.
                        j++;
                    }
                }
                else if (poly.IsSolidHLine)
                {
                    // An earlier solid horizontal line counts as covered when the two overlap
                    // horizontally and its band, Top ± half its width, lies inside poly's band
                    // within 0.02. Example: poly at Top 100 and width 2 covers 99..101, so a line
                    // at Top 100.5 and width 1 (100..101) qualifies.
                    double halfWidth = poly.linewidth / 2d;
                    int j = 0;
                    while (j < i)
                    {
                        CPolygon other = polygons[j] as CPolygon;
                        double otherHalfWidth = other.linewidth / 2d;
                        if (other.IsSolidHLine && poly.Left < other.Right && poly.Right > other.Left
                            && other.Top + otherHalfWidth <= poly.Top + halfWidth + 0.02f
                            && other.Top - otherHalfWidth >= poly.Top - halfWidth - 0.02f)
                        {
                            int changed = 0;
                            polygons.RemoveItem(j);
                            // With identical width, color, dashing and double-line style the two
                            // lines merge: poly's ends are extended to cover the earlier line,
                            // which is dropped.
                            if (other.linewidth == poly.linewidth && other.color == poly.color && other.dasharray == poly.dasharray && other.doubleline == poly.doubleline)
                            {
                                if (other.Left < poly.Left)
                                {
                                    // The endpoint with the smaller X is the left end, so it takes
                                    // other.Left; the other endpoint takes other.Right below.
                                    if (poly.points[0].X < poly.points[1].X)
                                        poly.points[0].X = other.Left;
                                    else
                                        poly.points[1].X = other.Left;
                                    changed = 1;
                                }
                                if (other.Right > poly.Right)
                                {
                                    if (poly.points[0].X < poly.points[1].X)
                                        poly.points[1].X = other.Right;
                                    else
                                        poly.points[0].X = other.Right;
                                    changed = 1;
                                }
                                if (changed == 1)
                                {
                                    poly.CreateOrthoLines();
                                    poly.ComputeBounds();
                                }
                                // One earlier item was removed, so poly's index drops by one while
                                // j stays.
                                i--;
                            }
                            else
                            {
                                // With a different style, only the parts of the earlier line
                                // reaching beyond poly's left or right end survive, as new lines
                                // in the earlier style.
                                if (other.Left < poly.Left)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.points = new SKPoint[] { new SKPoint(other.Left, other.Top), new SKPoint(poly.Left, other.Top) };
                                    part.orthogonal = true;
                                    part.CreateOrthoLines();
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    changed++;
                                }
                                if (other.Right > poly.Right)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.points = new SKPoint[] { new SKPoint(poly.Right, other.Top), new SKPoint(other.Right, other.Top) };
                                    part.orthogonal = true;
                                    part.CreateOrthoLines();
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    changed++;
                                }
                                j += changed;
                                i += changed - 1;
                            }
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
                else if (poly.IsSolidVLine)
                {
                    // Vertical counterpart of the horizontal case: bands are compared on Left ±
                    // half width, and extension and trimming run along the Top and Bottom edges.
                    double halfWidth = poly.linewidth / 2d;
                    int j = 0;
                    while (j < i)
                    {
                        CPolygon other = polygons[j] as CPolygon;
                        double otherHalfWidth = other.linewidth / 2d;
                        if (other.IsSolidVLine && poly.Top > other.Bottom && poly.Bottom < other.Top
                            && other.Left + otherHalfWidth <= poly.Left + halfWidth + 0.02f
                            && other.Left - otherHalfWidth >= poly.Left - halfWidth - 0.02f)
                        {
                            int changed = 0;
                            polygons.RemoveItem(j);
                            // Same-style vertical lines merge; the endpoint with the larger Y
                            // takes other.Top, the smaller takes other.Bottom.
                            if (other.linewidth == poly.linewidth && other.color == poly.color && other.dasharray == poly.dasharray && other.doubleline == poly.doubleline)
                            {
                                if (other.Top > poly.Top)
                                {
                                    if (poly.points[0].Y < poly.points[1].Y)
                                        poly.points[1].Y = other.Top;
                                    else
                                        poly.points[0].Y = other.Top;
                                    changed = 1;
                                }
                                if (other.Bottom < poly.Bottom)
                                {
                                    if (poly.points[0].Y < poly.points[1].Y)
                                        poly.points[0].Y = other.Bottom;
                                    else
                                        poly.points[1].Y = other.Bottom;
                                    changed = 1;
                                }
                                if (changed == 1)
                                {
                                    poly.CreateOrthoLines();
                                    poly.ComputeBounds();
                                }
                                i--;
                            }
                            else
                            {
                                // Pieces of the earlier line above poly's top or below its bottom
                                // are kept in the earlier line's style.
                                if (other.Top > poly.Top)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.points = new SKPoint[] { new SKPoint(other.Left, poly.Top), new SKPoint(other.Left, other.Top) };
                                    part.orthogonal = true;
                                    part.CreateOrthoLines();
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    changed++;
                                }
                                if (other.Bottom < poly.Bottom)
                                {
                                    CPolygon part = new CPolygon(other);
                                    part.points = new SKPoint[] { new SKPoint(other.Left, other.Bottom), new SKPoint(other.Left, poly.Bottom) };
                                    part.orthogonal = true;
                                    part.CreateOrthoLines();
                                    part.ComputeBounds();
                                    polygons.InsertItem(part, j);
                                    changed++;
                                }
                                j += changed;
                                i += changed - 1;
                            }
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes unrotated text lying below opaque pictures turned at a right angle. A picture
        /// with transparent pixels may let text show through, so it removes nothing.
        /// </summary>
        protected void RemoveTextBehindPictures(bool skipFullPagePictures)
        {
            for (int i = 0; i < pictures.ItemsCount; i++)
            {
                CPicture picture = pictures[i] as CPicture;
                if (picture.HasTransparentPixels)
                    continue;

                if (System.Math.Abs(picture.Angle - 270) <= 3 || System.Math.Abs(picture.Angle - 180) <= 3 || System.Math.Abs(picture.Angle - 90) <= 3
                    || System.Math.Abs(picture.Angle - 360) <= 3 || System.Math.Abs(picture.Angle) <= 3)
                {
                    // When the flag is set, pictures covering at least CharOverlapMinThresholdH of
                    // the page area leave their text in place.
                    if (skipFullPagePictures)
                    {
                        float height = System.Math.Min(pageSize.Height, picture.Top) - System.Math.Max(0, picture.Bottom);
                        if ((System.Math.Min(pageSize.Width, picture.Right) - System.Math.Max(0, picture.Left)) * height / (pageSize.Width * pageSize.Height) >= CharOverlapMinThresholdH)
                        {
                            continue;
                        }
                    }
                    // Only text0 is filtered, in the z-order range from 0 to the picture's z-order
                    // within its bounds.
                    text0.RemoveItems(0u, picture.ZOrder, picture.Bounds, false);
                }
            }
        }

        /// <summary>
        /// Finds an unstroked rectangle covering the page to within 2 points on each axis; with
        /// several, the last one in the list wins. It and every polygon before it with z-order not
        /// above it are removed, and a non-white color becomes the page background.
        /// </summary>
        protected void PageBackgroundDetection()
        {
            CPolygon background = null;
            foreach (CPolygon polygon in polygons.list)
            {
                if (!polygon.stroke && polygon.IsRectangle)
                {
                    float height = System.Math.Min(pageSize.Height, polygon.Top) - System.Math.Max(0, polygon.Bottom);
                    // Extents are clipped to the page first, so a rectangle larger than the page
                    // still qualifies.
                    if (System.Math.Min(pageSize.Width, polygon.Right) - System.Math.Max(0, polygon.Left) >= pageSize.Width - 2f && height >= pageSize.Height - 2f)
                    {
                        background = polygon;
                    }
                }
            }

            if (background == null)
                return;

            // Counts the leading run of polygons up to the background's z-order; the removal
            // relies on polygons being ordered by z-order.
            int count = 0;
            while (count < polygons.ItemsCount && polygons[count].ZOrder <= background.ZOrder)
            {
                count++;
            }
            polygons.list.RemoveRange(0, count);

            // A white background leaves _pageBackground unchanged, so CreatePage adds no
            // background shape for it.
            if (IsSameColor(background.color, Color.White))
                return;

            _pageBackground = background.color;
        }

        /// <summary>
        /// Finds groups of polygons dense in line segments and rasterizes each group into a
        /// picture. Matched polygons are removed from source and the pictures are returned. Source
        /// is processed in runs of consecutive z-orders, and each run is split into intersecting
        /// regions.
        /// </summary>
        protected CBlock ComplexFiguresDetection(CBlock source)
        {
            CBlock result = new CBlock();
            CBlock layer = new CBlock();
            CBlock processed = new CBlock();
            for (int i = 0; i < source.ItemsCount; i++)
            {
                // Collects a run whose z-orders rise by exactly one from item to item, since
                // zorder advances with i. Example: z-orders 4, 5, 6, 9 put the first three into
                // the layer.
                for (uint zorder = source[i].ZOrder; i < source.ItemsCount && source[i].ZOrder == zorder; zorder++, i++)
                {
                    if (source[i].Width > cpxfiguremaxside || source[i].Height > cpxfiguremaxside)
                    {
                        CPolygon polygon = source[i] as CPolygon;
                        // A large item ends the run unless it has at least five lines per
                        // cpxfigureareaunit of area. Example: with unit 100 and area 400 it needs
                        // 20 lines.
                        if (polygon.LinesCount < (int)(polygon.Area / cpxfigureareaunit * 5f))
                        {
                            break;
                        }
                    }
                    layer.AddItem(source[i]);
                }

                // Items of the run touching within 2 points form regions, each a candidate figure.
                foreach (CBlock region in GetIntersectingRegions(layer, 2f).list)
                {
                    // Regions thinner than 5 points in either direction are never rasterized.
                    if (region.Width < 5f || region.Height < 5f)
                        continue;

                    int lines = 0;
                    foreach (CPolygon polygon in region.list)
                    {
                        lines += polygon.LinesCount;
                    }
                    // A region must reach cpxfigureminln lines and five lines per area unit.
                    // Example: area 2000 with unit 100 needs at least 100 lines.
                    if (lines >= cpxfigureminln && lines >= (int)(region.Area / cpxfigureareaunit * 5f))
                    {
                        CPicture picture = RasterizeFigure(region);
                        if (picture != null)
                        {
                            result.AddItem(picture);
                            // Only regions that actually became pictures are recorded for removal;
                            // when RasterizeFigure returns null, its polygons stay vector.
                            processed.list.AddRange(region.list);
                        }
                    }
                }
                layer.Clear();
            }
            // Removal happens after all runs, so indices into source stay valid while scanning.
            source.RemoveItems(processed.list);
            return result;
        }

    }
    #endregion
}
