/*
 * Converts positioned PDF page content into an editable, mostly flowing word-processing document.
 * ConvertToDocument copies the metadata and then handles each selected page in turn. It renders
 * the content and marks text runs, images and shapes that lie under link annotations. It then
 * opens a section sized to the page and, depending on the conversion kind, either turns upright
 * text into paragraphs, tables and column sections or keeps everything as absolutely placed
 * shapes. Images, drawings, grids and rotated text collect in one floatingItems collection per
 * page; paragraphs take the items beside them as anchors, and what remains goes page-anchored into
 * a single paragraph. TextRunWriter merges equally styled characters into runs and turns measured
 * width differences into character spacing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using SkiaSharp;

/// <summary>
/// Builds an editable document from the laid-out content of PDF pages.
/// </summary>
internal sealed class PageConverter
{
    /// <summary>
    /// Import options read throughout. AdjustSpacing switches on all offset, scaling and spacing
    /// work, while GroupShapes and AnchorShapes control how floating content is grouped and
    /// anchored.
    /// </summary>
    private readonly PdfImportSettings settings;
    private readonly DocumentCore document;
    /// <summary>
    /// Setup of the page being converted. ConvertToDocument assigns it before any mapping, and
    /// AddContinuousSection, AddPageBackground and the page-level floating mapping read the page
    /// size and columns from it.
    /// </summary>
    private PageSetup pageSetup;
    /// <summary>
    /// Floating content of the current page, held as groups once GroupFloatingItems has run.
    /// Paragraph mapping removes the groups it anchors, and Map(bool) maps the rest and clears the
    /// collection so nothing is carried into the next page. GroupFloatingItems replaces the
    /// instance, so the field cannot be readonly.
    /// </summary>
    private ElementCollection3 floatingItems;

    /// <summary>
    /// Instances are created only by ConvertToDocument, which shares one converter, and with it
    /// pageSetup and floatingItems, across all pages of a document.
    /// </summary>
    private PageConverter(DocumentCore document, PdfImportSettings settings)
    {
        this.document = document;
        this.settings = settings;
        floatingItems = new ElementCollection3();
    }

    // Font used where the source font cannot be referenced by name.
    private static readonly FontFace3 defaultFontFace = FontCatalog.Current()[StringTable.Get(-1806867985)];

    /// <summary>
    /// Turns an image tile into a Picture. When the tile carries a link, it instead becomes an
    /// invisible carrier shape whose text holds a hyperlink around an inline picture. The pixels
    /// are encoded once into the stream from which either picture is built.
    /// </summary>
    private ShapeBase Map(RasterTile tile, Element2 origin)
    {
        using var stream = new MemoryStream();
        BitmapDescriptor bitmap = tile.GetBitmap();
        // When IsVisible() is false and Tint() is RawPixels, the raw pixel array is wrapped
        // directly, as 8-bit gray when IsFlipped() and as RGBA otherwise, with unpremultiplied
        // alpha, and encoded with quality 90. Every other bitmap is first converted by
        // SkiaConversions and encoded with 100.
        if (!bitmap.IsVisible() && bitmap.Tint() == ImageFormat.RawPixels)
        {
            using SKBitmap raw = BitmapEncoder.CreateBitmap(
                bitmap.Pixels(),
                bitmap.Width(),
                bitmap.Height(),
                bitmap.IsFlipped() ? SKColorType.Gray8 : SKColorType.Rgba8888,
                SKAlphaType.Unpremul);
            BitmapEncoder.Encode(raw, stream, 90);
        }
        else
        {
            using SKBitmap converted = SkiaConversions.ToSkiaBitmap(bitmap);
            BitmapEncoder.EncodeConverted(converted, stream, 100);
        }

        // Source y values grow upward while document positions grow downward, so the vertical
        // offset is origin.Top() minus the tile's top. For example, an origin top of 700 and a
        // tile top of 650 place the picture 50 points down. Width and height are used unchanged.
        var position = new Point(tile.Left() - origin.Left(), origin.Top() - tile.Top());
        var size = new Size(tile.Width(), tile.Height());
        // Without a link the picture itself is the shape, with no outline and the tile's rotation
        // with its sign reversed.
        if (tile.Link() == null)
        {
            return new Picture(document, new GroupLayout(position, size), stream)
            {
                Outline = { Width = 0d },
                Rotation = -tile.Rotation()
            };
        }

        // A linked tile is wrapped in a carrier shape with no outline or fill that takes the
        // position and rotation. Its margin-free text, set to rotate with the shape, holds one
        // paragraph whose hyperlink contains an inline picture built from the same encoded stream.
        var sh = new Shape(document, new GroupLayout(position, size));
        sh.Outline.Width = 0d;
        sh.Outline.Fill.SetEmpty();
        sh.Fill.SetEmpty();
        sh.Rotation = -tile.Rotation();

        var par = new Paragraph(document);
        var picture = new Picture(document, new InlineLayout(new Size(tile.Width(), tile.Height())), stream);
        par.Inlines.Add(new Hyperlink(document, tile.Link().Url(), new Inline[] { picture }));
        sh.Text.Margins = new Padding(0d);
        sh.Text.RotateWithShape = true;
        sh.Text.Blocks.Add(par);
        return sh;
    }

    /// <summary>
    /// Builds a custom-geometry shape from the polyline's points, converted into coordinates inside
    /// the polyline's own box with y flipped. Stroked polylines get an outline with colour, width,
    /// cap, join and dash; unstroked ones are filled instead. Points() must hold at least one
    /// point, because the first one is read unconditionally.
    /// </summary>
    private ShapeBase Map(Element3 polyline, Element2 origin)
    {
        var sh = new Shape(document, new InlineLayout(new Size(polyline.Width(), polyline.Height())));
        sh.Outline.Fill.SetEmpty();
        Point2D[] points = polyline.Points();
        CustomPath cPath = sh.Geometry.SetCustom().AddPath(new Size(polyline.Width(), polyline.Height()));
        // Each point is made relative to the box's left and top. With left 100 and top 500, the
        // point (130, 480) becomes (30, 20).
        cPath.MoveTo(new Point(points[0].X() - polyline.Left(), polyline.Top() - points[0].Y()));
        for (int i = 1; i < points.Length; i++)
        {
            cPath.AddLine(new Point(points[i].X() - polyline.Left(), polyline.Top() - points[i].Y()));
        }
        // The path is closed only when it has at least two points and the last point equals the
        // first; open polylines stay open.
        if (points.Length > 1 && points[0] == points[points.Length - 1])
        {
            cPath.ClosePath();
        }
        // Stroked polylines paint the outline with the colour and alpha. Unstroked ones are filled
        // with that colour, and their outline fill stays empty as set above.
        if (polyline.IsStroked())
        {
            Pen cout = sh.Outline;
            cout.Fill.SetSolid(DocumentExtensions.ToColor(polyline.PaintColor(), polyline.PaintAlpha()));
            cout.Width = polyline.StrokeWidth();
            // Only Round and Square caps and Round and Bevel joins are carried over. Every other
            // kind falls back to Flat caps and Miter joins.
            switch (polyline.LineCap())
            {
                case LineCapKind.Round:
                    cout.CapStyle = LineCapStyle.Round;
                    break;
                case LineCapKind.Square:
                    cout.CapStyle = LineCapStyle.Square;
                    break;
                default:
                    cout.CapStyle = LineCapStyle.Flat;
                    break;
            }
            // Any non-empty dash pattern becomes the generic Dash style; the pattern's own lengths
            // are not transferred.
            cout.DashStyle = !polyline.DashPattern().IsEmpty()
                ? LineDashStyle.Dash
                : LineDashStyle.Solid;
            switch (polyline.LineJoin())
            {
                case LineJoinKind.Round:
                    cout.JoinStyle = LineJoinStyle.Round;
                    break;
                case LineJoinKind.Bevel:
                    cout.JoinStyle = LineJoinStyle.Bevel;
                    break;
                default:
                    cout.JoinStyle = LineJoinStyle.Miter;
                    break;
            }
        }
        else
        {
            sh.Fill.SetSolid(DocumentExtensions.ToColor(polyline.PaintColor(), polyline.PaintAlpha()));
        }

        var position = new Point(polyline.Left() - origin.Left(), origin.Top() - polyline.Top());
        var size = new Size(polyline.Width(), polyline.Height());
        // The inline layout set at construction only sized the path. An unlinked shape replaces it
        // with a position relative to origin. A linked shape keeps it and sits as an inline inside
        // a hyperlink in a transparent carrier, which takes the position instead, in the same way
        // as a linked image tile.
        if (polyline.Link() == null)
        {
            sh.Layout = new GroupLayout(position, size);
            return sh;
        }
        var par = new Shape(document, new GroupLayout(position, size));
        par.Outline.Width = 0d;
        par.Outline.Fill.SetEmpty();
        par.Fill.SetEmpty();
        var para = new Paragraph(document);
        para.Inlines.Add(new Hyperlink(document, polyline.Link().Url(), new Inline[] { sh }));
        par.Text.Margins = new Padding(0d);
        par.Text.RotateWithShape = true;
        par.Text.Blocks.Add(para);
        return par;
    }

    /// <summary>
    /// Puts a grid's table inside a shape placed relative to origin, with no outline and zero text
    /// margins. Autofit is FitTextToShape here, whereas text records use FitShapeToText. The table
    /// is built against the grid's own Bounds().
    /// </summary>
    private ShapeBase Map(Grid grid, Element2 origin)
    {
        var sh = new Shape(
            document,
            new GroupLayout(
                new Point(grid.Left() - origin.Left(), origin.Top() - grid.Top()),
                new Size(grid.Width(), grid.Height())));
        sh.Outline.Fill.SetEmpty();
        ShapeText shText = sh.Text;
        shText.AutoFit = ShapeAutoFit.FitTextToShape;
        shText.Margins = new Padding(0d);
        Map(shText.Blocks, grid.Bounds(), grid);
        return sh;
    }

    /// <summary>
    /// Chooses the mapping by runtime type: polylines, image tiles, text records and grids each
    /// produce a shape. Any other type yields null, and every caller skips null shapes.
    /// </summary>
    private ShapeBase Map(Element2 item, Element2 origin)
    {
        if (item is Element3 polyline)
        {
            return Map(polyline, origin);
        }
        if (item is RasterTile tile)
        {
            // A tile whose bitmap has zero width or height yields null instead of an empty
            // picture.
            if (tile.GetBitmap().Width() == 0 || tile.GetBitmap().Height() == 0)
            {
                return null;
            }
            return Map(tile, origin);
        }
        if (item is ObjectRecord record)
        {
            // Right angles are expressed through text direction inside an unrotated shape over the
            // record's box: 90 reads bottom to top and 270 reads top to bottom. Every other angle,
            // 180 included, keeps left-to-right text and turns the whole shape by the negated
            // angle.
            double rotation = 0d;
            TextDirection textDirection;
            Layout layout;
            switch (record.Rotation())
            {
                case 0:
                    textDirection = TextDirection.LeftToRight;
                    layout = new GroupLayout(
                        new Point(record.Left() - origin.Left(), origin.Top() - record.Top()),
                        new Size(record.Width(), record.Height()));
                    break;
                case 90:
                    textDirection = TextDirection.BottomToTop;
                    layout = new GroupLayout(
                        new Point(record.Left() - origin.Left(), origin.Top() - record.Top()),
                        new Size(record.Width(), record.Height()));
                    break;
                case 270:
                    textDirection = TextDirection.TopToBottom;
                    layout = new GroupLayout(
                        new Point(record.Left() - origin.Left(), origin.Top() - record.Top()),
                        new Size(record.Width(), record.Height()));
                    break;
                default:
                    {
                        textDirection = TextDirection.LeftToRight;
                        rotation = -record.Rotation();
                        // Unrotated bounds are placed around the centre of the rotated box.
                        var center = new Point2D(
                            (record.Left() + record.Right()) / 2d,
                            (record.Bottom() + record.Top()) / 2d);
                        // GetObjectData supplies the unrotated size. SetBounds rewrites the
                        // record's bounds to that size, centred on the rotated box's centre. For a
                        // rotated box spanning x from 100 to 140, the centre x is 120, so an
                        // unrotated width of 80 gives a left edge of 80.
                        BoundingBox bounds = record.GetObjectData();
                        record.SetBounds(BoundingBox.Create(
                            center.X() - bounds.Width() / 2d,
                            center.Y() - bounds.Height() / 2d,
                            bounds.Width(),
                            bounds.Height()));
                        // The position is read after SetBounds, so it refers to the recentred box.
                        // The record keeps these new bounds after this call, so mapping it again
                        // would start from them.
                        var position = new Point(record.Left() - origin.Left(), origin.Top() - record.Top());
                        bounds = record.GetObjectData();
                        layout = new GroupLayout(position, new Size(bounds.Width(), bounds.Height()));
                        break;
                    }
            }
            var sh = new Shape(document, layout) { Rotation = rotation };
            sh.Outline.Fill.SetEmpty();
            ShapeText shText = sh.Text;
            // The record's content is mapped as flowing blocks against its GetObjectData() bounds,
            // with no column break.
            shText.AutoFit = ShapeAutoFit.FitShapeToText;
            shText.Margins = new Padding(0d);
            shText.TextDirection = textDirection;
            Map(shText.Blocks, record.GetObjectData(), record, false);
            return sh;
        }
        if (item is Grid grid)
        {
            return Map(grid, origin);
        }
        return null;
    }

    /// <summary>
    /// Maps every floating group still left on the page. Vertical offsets are measured from the
    /// page height and anchored to the page; for example, a page height of 792 and a group top of
    /// 700 give 92. The collection is then emptied for the next page.
    /// </summary>
    private List<Inline> Map(bool groupShapes)
    {
        List<Inline> result = MapFloating(floatingItems.Items(), groupShapes, pageSetup.PageHeight, VerticalPositionAnchor.Page);
        floatingItems.Clear();
        return result;
    }

    /// <summary>
    /// Maps floating groups collected beside one paragraph. Their vertical offset is measured from
    /// the band's top and anchored to the paragraph, and the GroupShapes setting decides whether
    /// groups become shape groups.
    /// </summary>
    private List<Inline> Map(List<Element2> groups, BoundingBox band)
    {
        return MapFloating(groups, settings.GroupShapes(), band.Top(), VerticalPositionAnchor.Paragraph);
    }

    /// <summary>
    /// Turns floating groups into inlines. referenceTop and anchor fix the vertical frame, either
    /// the page height with page anchoring or a band top with paragraph anchoring. Horizontal
    /// positions are the page x of the item or group. Every produced layout wraps behind text, may
    /// overlap, and is not laid out in a table cell.
    /// </summary>
    private List<Inline> MapFloating(
        IEnumerable<Element2> groups,
        bool groupShapes,
        double referenceTop,
        VerticalPositionAnchor anchor)
    {
        var inlines = new List<Inline>();
        // Every entry is cast to ElementCollection3, so callers must pass groups, which is what
        // GroupFloatingItems turns floatingItems into. Any other element type throws
        // InvalidCastException.
        foreach (ElementCollection3 group in groups)
        {
            // A group of more than one item becomes a single ShapeGroup sized to the group's
            // refreshed bounds. Its children are mapped relative to the group, and ChildSize is
            // set equal to the layout size, the same units in which the child positions were
            // computed.
            if (groupShapes && group.Count() > 1)
            {
                group.UpdateBounds();
                var floatingLayout = new FloatingLayout(
                    new HorizontalPosition(group.Left(), LengthUnit.Point, HorizontalPositionAnchor.Page),
                    new VerticalPosition(referenceTop - group.Top(), LengthUnit.Point, anchor),
                    new Size(group.Width(), group.Height()));
                floatingLayout.WrappingStyle = WrappingStyle.BehindText;
                floatingLayout.AllowOverlap = true;
                floatingLayout.LayoutInCell = false;
                // Z-order comes from the source group and is truncated to int; the children keep
                // their listed order inside the group.
                floatingLayout.ZOrder = (int)group.ZOrder();
                var pdn = new ShapeGroup(document, floatingLayout);
                pdn.ChildSize = pdn.Layout.Size;
                foreach (Element2 child in group.Items())
                {
                    ShapeBase shape = Map(child, group);
                    if (shape != null)
                    {
                        pdn.ChildShapes.Add(shape);
                    }
                }
                inlines.Add(pdn);
            }
            else
            {
                // Without grouping, each item is mapped against itself, which yields position
                // (0,0). Its layout is then replaced by a floating one at the item's page x and a
                // vertical offset of referenceTop minus its top. Items that map to null are
                // dropped.
                foreach (Element2 item in group.Items())
                {
                    ShapeBase shape = Map(item, item);
                    if (shape == null)
                    {
                        continue;
                    }
                    var floatingLayout = new FloatingLayout(
                        new HorizontalPosition(item.Left(), LengthUnit.Point, HorizontalPositionAnchor.Page),
                        new VerticalPosition(referenceTop - item.Top(), LengthUnit.Point, anchor),
                        shape.Layout.Size);
                    floatingLayout.WrappingStyle = WrappingStyle.BehindText;
                    floatingLayout.AllowOverlap = true;
                    floatingLayout.LayoutInCell = false;
                    floatingLayout.ZOrder = (int)item.ZOrder();
                    shape.Layout = floatingLayout;
                    inlines.Add(shape);
                }
            }
        }
        return inlines;
    }

    /// <summary>
    /// Sets one side of a cell's borders from a source edge; a null edge, or one whose Section() is
    /// empty, leaves that side untouched. Visible() selects the dashed style and single is used
    /// otherwise. The colour comes from Section() and Scale(), and the width is RawRatio() rounded
    /// with factor 20.
    /// </summary>
    private void Map(ZoomState border, MultipleBorderTypes borderType, MultipleBorders multiBorders)
    {
        if (border == null || border.Section().IsEmpty())
        {
            return;
        }

        BorderStyle borderStyle = border.Visible()
            ? BorderStyle.Dashed
            : BorderStyle.Single;

        multiBorders.SetBorders(
            borderType,
            borderStyle,
            DocumentExtensions.ToColor(border.Section(), border.Scale()),
            UnitRounding.Round(20d, border.RawRatio()));
    }

    /// <summary>
    /// Appends a table built from the grid to blocks. The indent is the grid's distance from the
    /// area's left edge, auto-resizing is off, and every cell is unpadded with a preferred width in
    /// points, so the measured geometry is kept.
    /// </summary>
    private void Map(BlockCollection blocks, BoundingBox area, Grid grid)
    {
        var t = new Table(document);
        blocks.Add(t);
        t.TableFormat.IndentFromLeft = UnitRounding.Round(20d, grid.Left() - area.Left());
        t.TableFormat.Alignment = HorizontalAlignment.Left;
        t.TableFormat.AutomaticallyResizeToFitContents = false;
        t.TableFormat.DefaultCellPadding = new Padding(0d);
        // Source rows map one to one onto table rows. Heights are exact, and rows neither break
        // across pages nor repeat as headers.
        for (int ir = 0; ir < grid.Rows().Count; ir++)
        {
            Document3 sourceRow = grid.Rows()[ir];
            var row = new TableRow(document);
            t.Rows.Add(row);
            row.RowFormat.Height = new TableRowHeight(UnitRounding.Round(20d, sourceRow.Height()), HeightRule.Exact);
            row.RowFormat.RepeatOnEachPage = false;
            row.RowFormat.AllowBreakAcrossPages = false;
            int ic = 0;
            // ic indexes the source row's cells but advances by each layout's RowSpan(), which the
            // cell also receives as its ColumnSpan. A layout covering several slots therefore
            // yields one cell, and the covered slots are skipped; with RowSpan 2 at ic 0, the next
            // cell read is at ic 2.
            while (ic < sourceRow.Cells().Count)
            {
                CellLayout cellLayout = sourceRow.Cells()[ic].Layout();
                var cell = new TableCell(document);
                row.Cells.Add(cell);
                cell.CellFormat.PreferredWidth = new TableWidth(
                    UnitRounding.Round(20d, cellLayout.Width()),
                    TableWidthUnit.Point);
                if (!sourceRow.Cells()[ic].Background().IsEmpty())
                {
                    cell.CellFormat.BackgroundColor = DocumentExtensions.ToColor(
                        sourceRow.Cells()[ic].Background(),
                        sourceRow.Cells()[ic].BackgroundAlpha());
                }
                // Cell rotations of 90 and 270 become vertical text directions; every other value
                // reads left to right.
                switch (cellLayout.Rotation())
                {
                    case 90:
                        cell.CellFormat.TextDirection = TextDirection.BottomToTop;
                        break;
                    case 270:
                        cell.CellFormat.TextDirection = TextDirection.TopToBottom;
                        break;
                    default:
                        cell.CellFormat.TextDirection = TextDirection.LeftToRight;
                        break;
                }
                cell.CellFormat.Padding = new Padding(0d);
                Map(cellLayout.LeftBorder(), MultipleBorderTypes.Left, cell.CellFormat.Borders);
                Map(cellLayout.RightBorder(), MultipleBorderTypes.Right, cell.CellFormat.Borders);
                // Column2() holds the first row a layout covers and ColumnSpan() the number of
                // rows it covers. Only on that first row does the cell receive its RowSpan, top
                // border and content. On later rows a content-free cell with the same horizontal
                // span is emitted, so every row keeps the same cell positions.
                if (cellLayout.Column2() == ir)
                {
                    cell.RowSpan = cellLayout.ColumnSpan();
                    cell.ColumnSpan = cellLayout.RowSpan();
                    Map(cellLayout.TopBorder2(), MultipleBorderTypes.Top, cell.CellFormat.Borders);
                    if (cellLayout.Fill() != null)
                    {
                        Map(cell.Blocks, cellLayout.Fill().Bounds(), cellLayout.Fill(), false);
                    }
                }
                else
                {
                    cell.ColumnSpan = cellLayout.RowSpan();
                }
                // The bottom border goes on the last covered row. With Column2 2 and ColumnSpan 3,
                // the top border is drawn on row 2 and the bottom border on row 4.
                if (cellLayout.Column2() + cellLayout.ColumnSpan() - 1 == ir)
                {
                    Map(cellLayout.BottomBorder2(), MultipleBorderTypes.Bottom, cell.CellFormat.Borders);
                }
                ic += cellLayout.RowSpan();
            }
        }
    }

    /// <summary>
    /// Consumes the consecutive runs of the line, starting at i, that share the same LinkArea
    /// instance and writes them into one hyperlink. It leaves i on the first run after them, so the
    /// caller cancels its own loop increment. The last resolved font is passed back through
    /// sourceFontRec, and the shared style object is updated in place.
    /// </summary>
    private Hyperlink Map(LayoutBlock block, TextLineBox line, ref int i, ref EmbeddedFont sourceFontRec, ref TextStyle xmlFontRec)
    {
        LinkArea link = (line[i] as TableCellFormat2).GetBackground();
        var hl = new Hyperlink(document, link.Url())
        {
            IsBookmarkLink = link.IsBookmark()
        };
        // A separate writer keeps the hyperlink's display runs, and the spacing groups spread over
        // them, apart from the paragraph's own runs.
        var writer = new TextRunWriter(document, hl.DisplayInlines, settings.AdjustSpacing());
        // cc carries the rounding remainder between the offsets and adjustments computed for this
        // link's runs.
        double cc = 0d;
        while (i < line.Items().Count && ReferenceEquals((line[i] as TableCellFormat2).GetBackground(), link))
        {
            var run = line[i] as TableCellFormat2;
            sourceFontRec = ResolveRunFont(run);
            ApplyRunStyle(xmlFontRec, run, sourceFontRec, line);
            // Content-free runs are spaces. This run and the following runs inside the link that
            // ContinuesSpaceRun accepts are merged into one stretch, from this run's left to the
            // last one's right, and written as spaces of the measured width.
            if (run.IsContentEmpty())
            {
                double spaceWidth = GetSpaceWidth(sourceFontRec) * run.GetTopPadding();
                i++;
                double right = run.Right();
                while (i < line.Items().Count && ReferenceEquals((line[i] as TableCellFormat2).GetBackground(), link))
                {
                    var next = (TableCellFormat2)line.Items()[i];
                    // right first moves to the next run's left, so a stretch that stops at a
                    // different run still covers the gap up to it.
                    right = next.Left();
                    if (!ContinuesSpaceRun(next, run))
                    {
                        break;
                    }
                    right = next.Right();
                    i++;
                }
                // A stretch that reaches the end of the line is lengthened by line.Bottom(), but
                // only when the block is not justified and spacing is adjusted; the same rule as
                // SetTrailingOffset uses for last runs.
                if (i >= line.Items().Count && block.Alignment() != Direction.Justify && settings.AdjustSpacing())
                {
                    right += line.Bottom();
                }
                FillWithSpaces(writer, xmlFontRec, spaceWidth, right - run.Left(), ref cc);
                // The inner loop already stands on the first unconsumed run, so i is stepped back
                // to cancel the increment at the end of the outer loop.
                i--;
            }
            else
            {
                SetTrailingOffset(block, line, i, run, xmlFontRec, ref cc);
                double adjustment = FitRunWidth(run, sourceFontRec, xmlFontRec, ref cc);
                WriteRunText(writer, run, sourceFontRec, xmlFontRec, adjustment);
            }
            i++;
        }
        // The text is flushed before ApplySpacing, so the runs of the last group exist when its
        // pending spacing is spread over them.
        writer.FlushText();
        if (settings.AdjustSpacing())
        {
            writer.ApplySpacing();
        }
        return hl;
    }

    /// <summary>
    /// A run flagged by GetIsWrapped() whose font is not italic is switched to the italic variant
    /// of its family, keeping its boldness, taken from the font catalog. When the family or the
    /// variant is missing, the run keeps its own font.
    /// </summary>
    private static EmbeddedFont ResolveRunFont(TableCellFormat2 run)
    {
        EmbeddedFont font = run.GetBorder();
        if (run.GetIsWrapped() && !font.IsItalic())
        {
            font = FontCatalog.Current()[font.FamilyName()]?.GetVariant(true, font.IsBold()) ?? font;
        }
        return font;
    }

    /// <summary>
    /// Writes a run's formatting into the shared style object, overwriting the previous run's
    /// values. All four family slots take the font's family name, Kerning takes GetTopPadding()
    /// with a minimum of 1, Hidden takes IsBold(), and Scaling is GetMarginBottom() minus the
    /// line's CharacterSpacing(). Weight and Offset reset to 100 and 0, so FitRunWidth and
    /// SetTrailingOffset start fresh.
    /// </summary>
    private static void ApplyRunStyle(TextStyle style, TableCellFormat2 run, EmbeddedFont font, TextLineBox line)
    {
        style.FontName = font.FamilyName();
        style.EastAsiaFamily = font.FamilyName();
        style.HighAnsiFamily = font.FamilyName();
        style.AsciiFamily = font.FamilyName();
        style.Kerning = Math.Max(1d, run.GetTopPadding());
        style.Italic = font.IsItalic();
        style.Hidden = font.IsBold();
        style.Underline = DocumentExtensions.ToUnderlineType(run.GetAlignment());
        style.Engrave = run.GetIsMerged();
        style.BackColor = DocumentExtensions.ToColor(run.GetShading(), run.GetRightPadding());
        style.Shadow = run.HasVisibleBorder();
        style.Scaling = UnitRounding.Round(2d, run.GetMarginBottom() - line.CharacterSpacing());
        style.Weight = 100;
        style.Offset = 0d;
    }

    /// <summary>
    /// True when next is another content-free run with the same font instance and the same size,
    /// underline, engrave, shading and scaling sources as run. Such a run would produce an
    /// identical style, so both can be written as one stretch of spaces.
    /// </summary>
    private static bool ContinuesSpaceRun(TableCellFormat2 next, TableCellFormat2 run)
    {
        return next.IsContentEmpty()
            && ReferenceEquals(next.GetBorder(), run.GetBorder())
            && next.GetTopPadding() == run.GetTopPadding()
            && next.GetAlignment() == run.GetAlignment()
            && next.GetIsMerged() == run.GetIsMerged()
            && next.GetShading() == run.GetShading()
            && next.GetMarginBottom() == run.GetMarginBottom();
    }

    /// <summary>
    /// With AdjustSpacing on, the style's Offset becomes the gap from this run to the next item of
    /// the line, so the following text starts where it did in the source. For example, a run ending
    /// at 210 before an item starting at 214.5 gets 4.5 before rounding. A zero gap leaves Offset
    /// at 0. The last run of a non-justified block gets line.Bottom().
    /// </summary>
    private void SetTrailingOffset(LayoutBlock block, TextLineBox line, int index, TableCellFormat2 run, TextStyle style, ref double remainder)
    {
        if (index < line.Count() - 1)
        {
            double breadthRequested = line[index + 1].Left() - run.Right();
            if (settings.AdjustSpacing() && breadthRequested != 0d)
            {
                style.Offset = UnitRounding.Round(20d, breadthRequested, ref remainder);
            }
        }
        else if (block.Alignment() != Direction.Justify && settings.AdjustSpacing())
        {
            style.Offset = UnitRounding.Round(20d, line.Bottom(), ref remainder);
        }
    }

    /// <summary>
    /// Scales the run horizontally when its natural width is close to the measured one
    /// and returns the spacing still needed to match it.
    /// </summary>
    private double FitRunWidth(TableCellFormat2 run, EmbeddedFont font, TextStyle style, ref double remainder)
    {
        if (!settings.AdjustSpacing())
        {
            return 0d;
        }
        // The natural width is the sum of the font's advance widths over the run's codes, with
        // missing widths counting as zero. A symbol font with a single code uses just that code.
        // The sum is then multiplied by the run's GetTopPadding() size.
        TextBuffer text = run.GetParent();
        double glyphWidth = font.IsSymbolFont() && text.SingleCode().HasValue
            ? font.GetWidth(text.SingleCode().Value).GetValueOrDefault(0d)
            : text.Codes().Sum(code => font.GetWidth(code).GetValueOrDefault(0d));
        double breadthRun = glyphWidth * run.GetTopPadding();
        // A run with no measurable width cannot be scaled and gets no adjustment.
        if (breadthRun == 0d)
        {
            return 0d;
        }
        // scale compares the measured width with the natural one. For example, a natural width of
        // 50 and a measured width of 55 give 110, which is within 25 of 100, so Weight becomes 110
        // and nothing remains to adjust. A measured width of 80 gives 160, so Weight stays 100 and
        // the full 30-point difference is returned, rounded with the carried remainder.
        double scale = run.Width() / breadthRun * 100d;
        if (Math.Abs(100d - scale) <= 25d)
        {
            int percent = (int)Math.Round(scale);
            style.Weight = percent;
            return UnitRounding.Round(20d, run.Width() - breadthRun * percent / 100d, ref remainder);
        }
        return UnitRounding.Round(20d, run.Width() - breadthRun, ref remainder);
    }

    /// <summary>
    /// Writes the run's characters through the writer with the current style, spreading the width
    /// adjustment that FitRunWidth returned over them.
    /// </summary>
    private static void WriteRunText(TextRunWriter writer, TableCellFormat2 run, EmbeddedFont font, TextStyle style, double adjustment)
    {
        TextBuffer text = run.GetParent();
        // A symbol font with a single code writes that code as one character carrying the whole
        // adjustment, which keeps it consistent with how FitRunWidth measured it.
        if (font.IsSymbolFont() && text.SingleCode().HasValue)
        {
            writer.WriteChar((char)text.SingleCode().Value, style, adjustment);
            return;
        }
        // Each character gets an equal share of the adjustment; 3 points over 6 characters gives
        // 0.5 each. For empty text the division yields infinity or NaN, but the loop then writes
        // nothing.
        adjustment /= text.Text().Length;
        foreach (char ch in text.Text())
        {
            writer.WriteChar(ch, style, adjustment);
        }
    }

    /// <summary>
    /// Fills a vertical gap with empty paragraphs of exact line height, trying heights from
    /// upperLimit down to lowerLimit, and returns how many it added. verticalOffset is reduced by
    /// what was consumed and holds the rounding leftover on return. With a gap of 31 and limits 12
    /// and 6, this gives paragraphs of 12, 12 and 7 and returns 3.
    /// </summary>
    private int Map(BlockCollection bc, ref double verticalOffset, int upperLimit, int lowerLimit, bool prependDummyPara)
    {
        TextStyle formatting;
        // The spacer style starts from the last paragraph's mark with its decorations removed.
        // When the block list does not end in a paragraph, a plain style in the default font is
        // used instead.
        if (!(bc.LastOrDefault() is Paragraph p))
        {
            formatting = new TextStyle();
            formatting.FontName = defaultFontFace.Name();
            formatting.EastAsiaFamily = formatting.FontName;
            formatting.HighAnsiFamily = formatting.FontName;
            formatting.AsciiFamily = formatting.FontName;
        }
        else
        {
            formatting = p.CharacterFormatForParagraphMark.GetTextStyle().Clone();
            formatting.BackColor = Color.Empty;
            formatting.Hidden = false;
            formatting.Italic = false;
            formatting.Underline = UnderlineType.None;
            // A mark font that is already in the document's font registry, where embedded fonts
            // are registered, is swapped for the default font in all four slots.
            if (document.FontRegistry().Contains(formatting.FontName)
                || document.FontRegistry().Contains(formatting.AsciiFamily)
                || document.FontRegistry().Contains(formatting.HighAnsiFamily)
                || document.FontRegistry().Contains(formatting.EastAsiaFamily))
            {
                formatting.FontName = defaultFontFace.Name();
                formatting.EastAsiaFamily = formatting.FontName;
                formatting.HighAnsiFamily = formatting.FontName;
                formatting.AsciiFamily = formatting.FontName;
            }
        }
        var dummyPP = new ParagraphStyle2();
        int span = 0;
        Paragraph p2 = null;
        // Larger heights are used first and each height repeats while it fits. With a gap of 29.5,
        // two 12-point paragraphs leave 5.5, which is below 6, so the remainder is handled below.
        for (int i = upperLimit; i >= lowerLimit; i--)
        {
            while (verticalOffset >= i)
            {
                p2 = new Paragraph(document);
                bc.Add(p2);
                dummyPP.LineSpacingRule = LineSpacingRule.Exactly;
                dummyPP.LineSpacing = i;
                dummyPP.SpaceAfter = 0d;
                dummyPP.SpaceBefore = 0d;
                p2.ParagraphFormat.SetParagraphStyle(dummyPP.Clone());
                // Kerning is set to the line height, so each spacer's mark size follows its
                // spacing.
                formatting.Kerning = i;
                p2.CharacterFormatForParagraphMark.SetTextStyle(formatting.Clone());
                span++;
                verticalOffset -= i;
            }
        }
        // A leftover of at least 0.05 is absorbed. If spacers were added, it becomes the last
        // spacer's SpaceAfter, so 5.5 becomes SpaceAfter 5.5. If none were added, it becomes one
        // extra spacer of that exact height, but only when prependDummyPara allows it. Otherwise
        // the leftover stays in verticalOffset for the caller.
        if (verticalOffset >= 0.05)
        {
            if (p2 == null)
            {
                if (prependDummyPara)
                {
                    p2 = new Paragraph(document);
                    bc.Add(p2);
                    // The mark size is at least 1 point, so a 0.3-point gap still yields a valid
                    // paragraph mark.
                    formatting.Kerning = Math.Max(1d, UnitRounding.Round(verticalOffset));
                    p2.CharacterFormatForParagraphMark.SetTextStyle(formatting.Clone());
                    dummyPP.LineSpacingRule = LineSpacingRule.Exactly;
                    double rest = 0d;
                    dummyPP.LineSpacing = UnitRounding.Round(20d, verticalOffset, ref rest);
                    verticalOffset = rest;
                    dummyPP.SpaceAfter = 0d;
                    dummyPP.SpaceBefore = 0d;
                    p2.ParagraphFormat.SetParagraphStyle(dummyPP.Clone());
                    span++;
                }
            }
            else
            {
                double rest = 0d;
                dummyPP.SpaceAfter = UnitRounding.Round(20d, verticalOffset, ref rest);
                verticalOffset = rest;
                dummyPP.SpaceBefore = 0d;
                p2.ParagraphFormat.SetParagraphStyle(dummyPP.Clone());
            }
        }
        return span;
    }

    /// <summary>
    /// Writes spaces covering width. Without AdjustSpacing, only whole spaces are written and the
    /// fraction is dropped: a width of 25 with 6-point spaces gives 4 spaces.
    /// </summary>
    private void FillWithSpaces(TextRunWriter writer, TextStyle style, double spaceWidth, double width, ref double remainder)
    {
        int count = (int)(width / spaceWidth);
        if (settings.AdjustSpacing())
        {
            // Long stretches use plain spaces plus one final space whose Offset holds the
            // leftover. A width of 25 with 6-point spaces writes 3 spaces, then one with offset 25
            // mod 6 = 1, so 18 + 6 + 1 = 25. That Offset is not rounded, and the remainder is not
            // used.
            if (count > 3)
            {
                style.Offset = 0d;
                writer.WriteSpaces(count - 1, style, 0d);
                width %= spaceWidth;
                style.Offset = width;
                writer.WriteSpaces(1, style, 0d);
                return;
            }
            // Short stretches become one space whose Offset is the width minus one space width,
            // which may be negative. A width of 10 gives an offset of 4, and a width of 4 gives
            // -2.
            if (width > 0d)
            {
                style.Offset = UnitRounding.Round(20d, width - spaceWidth, ref remainder);
                writer.WriteSpaces(1, style, 0d);
            }
        }
        else if (count > 0)
        {
            writer.WriteSpaces(count, style, 0d);
        }
    }

    /// <summary>
    /// Bridges a gap of a line with a tab where the gap is long, sharing left tab stops across the
    /// paragraph's lines. Every stop in format.Tabs must have an entry in tabStarts, which records
    /// the leftmost start of the text tabbing to it. Stops are added only here, together with their
    /// entry.
    /// </summary>
    private void FillWithTab(
        TextRunWriter writer,
        ParagraphFormat format,
        TextStyle style,
        bool fontUsable,
        BoundingBox area,
        LayoutBlock block,
        TextLineBox line,
        Dictionary<TabStop, double> tabStarts,
        double spaceWidth,
        double start,
        double end,
        bool firstLine,
        ref double remainder)
    {
        // When the source font is not registered in the catalog, the tab is written in the default
        // font, matching its italic and bold state.
        void WriteTab()
        {
            if (fontUsable)
            {
                writer.WriteSpecial(SpecialCharacterType.Tab, style);
            }
            else
            {
                TextStyle tabStyle = style.Clone();
                ApplyDefaultFont(tabStyle);
                writer.WriteSpecial(SpecialCharacterType.Tab, tabStyle);
            }
        }

        // On later lines, start is shifted by how far the line's left edge lies from the block's
        // text left.
        if (!firstLine)
        {
            start += ((Element2)line).Left() - block.TextLeft();
        }
        double gap;
        // Gaps of 10 points or less, or too short for more than 3 spaces, are written as spaces.
        // On the first line, a gap that crosses the block's text left is first bridged to it with
        // a tab, and the loop then re-examines the remaining part.
        while (true)
        {
            gap = end - start;
            if (!(gap > 10d) || (int)(gap / spaceWidth) <= 3)
            {
                FillWithSpaces(writer, style, spaceWidth, gap, ref remainder);
                return;
            }
            if (!firstLine || !(start < block.TextLeft()) || !(end >= block.TextLeft()))
            {
                break;
            }
            // Reach the hanging indent of the first line with a tab.
            WriteTab();
            start = block.TextLeft();
        }
        // Both ends are rounded and measured from the area's left edge, the same frame the
        // paragraph's indents use.
        double from = UnitRounding.Round(20d, start - area.Left());
        double to = UnitRounding.Round(20d, end - area.Left());
        // The first stop at or beyond the gap's start decides. If the gap ends before that stop's
        // recorded start, a new stop is inserted at the gap's end. If it ends within 1 point of
        // the stop, the stop is reused and its start widened. Any other end falls back to spaces.
        foreach (TabStop stop in format.Tabs.GetSorted())
        {
            if (stop.Position >= from)
            {
                double stopStart = tabStarts[stop];
                if (to < stopStart)
                {
                    var added = new TabStop(to, TabStopAlignment.Left);
                    format.Tabs.Add(added);
                    tabStarts[added] = from;
                }
                else
                {
                    if (Math.Abs(to - stop.Position) > 1d)
                    {
                        FillWithSpaces(writer, style, spaceWidth, gap, ref remainder);
                        return;
                    }
                    tabStarts[stop] = Math.Min(stopStart, from);
                }
                WriteTab();
                // A tab lands exactly on a stop, so the accumulated rounding remainder is
                // discarded.
                remainder = 0d;
                return;
            }
        }
        // When no stop lies at or beyond the gap's start, a new left stop is placed at the gap's
        // end.
        var tab = new TabStop(to, TabStopAlignment.Left);
        format.Tabs.Add(tab);
        tabStarts[tab] = from;
        WriteTab();
        remainder = 0d;
    }

    /// <summary>
    /// Fills a paragraph from a layout block: indents, alignment and line spacing come from the
    /// block's geometry within area, and the runs of every line go through one writer. Tabs are
    /// used only for left or justified blocks when allowTabs is set.
    /// </summary>
    private void Map(Paragraph paragraph, BoundingBox area, LayoutBlock block, bool allowTabs)
    {
        ParagraphStyle2 parameter = paragraph.ParagraphFormat.GetParagraphStyle().Clone();
        parameter.FirstLineIndent = 0d;
        parameter.KeepLinesTogether = false;
        bool useTabs = false;
        // Left and justified blocks get a first-line indent of FirstLineLeft() minus TextLeft(),
        // so a block whose first line starts 18 points further left gets -18. Right and centred
        // blocks keep no first-line indent.
        switch (block.Alignment())
        {
            case Direction.Left:
            case Direction.Justify:
                parameter.FirstLineIndent = UnitRounding.Round(20d, block.FirstLineLeft() - block.TextLeft());
                useTabs = allowTabs;
                parameter.LeftIndent = UnitRounding.Round(20d, block.TextLeft() - area.Left());
                // A single-line block gets a right indent of -1 and keeps its current alignment.
                // Justified blocks keep 1 point more room on the right than left-aligned ones.
                if (block.Items().Count == 1)
                {
                    parameter.RightIndent = -1d;
                }
                else if (block.Alignment() == Direction.Left)
                {
                    parameter.RightIndent = UnitRounding.Round(20d, area.Right() - block.TextRight());
                    parameter.Alignment = HorizontalAlignment.Left;
                }
                else
                {
                    parameter.RightIndent = UnitRounding.Round(20d, area.Right() - block.TextRight() - 1d);
                    parameter.Alignment = HorizontalAlignment.Justify;
                }
                break;
            case Direction.Right:
                parameter.LeftIndent = UnitRounding.Round(20d, block.TextLeft() - area.Left());
                parameter.RightIndent = UnitRounding.Round(20d, area.Right() - block.TextRight());
                parameter.Alignment = HorizontalAlignment.Right;
                break;
            case Direction.Center:
                parameter.LeftIndent = UnitRounding.Round(20d, block.TextLeft() - area.Left());
                parameter.RightIndent = UnitRounding.Round(20d, area.Right() - block.TextRight());
                parameter.Alignment = HorizontalAlignment.Center;
                break;
        }
        // A positive block line spacing is a multiple, rounded with factor 240, so 1.15 becomes a
        // Multiple rule. Zero or negative values are exact heights taken as absolute values, so
        // -14 becomes exactly 14.
        if (block.LineSpacing() > 0d)
        {
            parameter.LineSpacingRule = LineSpacingRule.Multiple;
            parameter.LineSpacing = UnitRounding.Round(240d, block.LineSpacing());
        }
        else
        {
            parameter.LineSpacingRule = LineSpacingRule.Exactly;
            parameter.LineSpacing = UnitRounding.Round(20d, Math.Abs(block.LineSpacing()));
        }
        paragraph.ParagraphFormat.SetParagraphStyle(parameter);

        var targetRec = new TextStyle();
        EmbeddedFont sourceFontRec = null;
        var pdn = new TextRunWriter(document, paragraph.Inlines, settings.AdjustSpacing());
        // tabStarts exists only when tabs are used; FillWithTab is called only on that path, so it
        // never receives null.
        Dictionary<TabStop, double> tabStarts = null;
        if (useTabs)
        {
            tabStarts = new Dictionary<TabStop, double>();
        }
        for (int lineIndex = 0; lineIndex < block.Items().Count; lineIndex++)
        {
            var line = block.Items()[lineIndex] as TextLineBox;
            double parameterCC = 0d;
            // The rounding remainder and last font are reset per line, so offsets on one line do
            // not depend on the line before.
            sourceFontRec = null;
            for (int verOffs = 0; verOffs < line.Items().Count; verOffs++)
            {
                var aAwsLR = line[verOffs] as TableCellFormat2;
                // Linked runs are handed to the hyperlink mapping, which consumes all consecutive
                // runs of the same link and leaves the index past them; the decrement offsets the
                // loop's increment.
                if (aAwsLR.GetBackground() != null)
                {
                    pdn.WriteInline(Map(block, line, ref verOffs, ref sourceFontRec, ref targetRec));
                    verOffs--;
                    continue;
                }
                sourceFontRec = ResolveRunFont(aAwsLR);
                ApplyRunStyle(targetRec, aAwsLR, sourceFontRec, line);
                // A content-free run and the following runs that ContinuesSpaceRun accepts form
                // one stretch, ending at the right of the last merged run or at the left of the
                // run that stopped it. At the line's end, a non-justified block with spacing
                // adjustment adds line.Bottom().
                if (aAwsLR.IsContentEmpty())
                {
                    double spaceWidth = GetSpaceWidth(sourceFontRec) * aAwsLR.GetTopPadding();
                    verOffs++;
                    double aAwsLineRightmost = aAwsLR.Right();
                    for (; verOffs < line.Items().Count; verOffs++)
                    {
                        var next = (TableCellFormat2)line.Items()[verOffs];
                        aAwsLineRightmost = next.Left();
                        if (!ContinuesSpaceRun(next, aAwsLR))
                        {
                            break;
                        }
                        aAwsLineRightmost = next.Right();
                    }
                    if (verOffs >= line.Items().Count && block.Alignment() != Direction.Justify && settings.AdjustSpacing())
                    {
                        aAwsLineRightmost += line.Bottom();
                    }
                    // Stretches that end before the block's text right may become tabs; others,
                    // and every stretch when tabs are off, are written as spaces. The index is
                    // then stepped back because the inner loop already stands on the next
                    // unconsumed run.
                    if (useTabs && aAwsLineRightmost < block.TextRight())
                    {
                        FillWithTab(
                            pdn,
                            paragraph.ParagraphFormat,
                            targetRec,
                            sourceFontRec.IsRegistered(),
                            area,
                            block,
                            line,
                            tabStarts,
                            spaceWidth,
                            aAwsLR.Left(),
                            aAwsLineRightmost,
                            lineIndex == 0,
                            ref parameterCC);
                    }
                    else
                    {
                        FillWithSpaces(pdn, targetRec, spaceWidth, aAwsLineRightmost - aAwsLR.Left(), ref parameterCC);
                    }
                    verOffs--;
                }
                else
                {
                    SetTrailingOffset(block, line, verOffs, aAwsLR, targetRec, ref parameterCC);
                    double adjustment = FitRunWidth(aAwsLR, sourceFontRec, targetRec, ref parameterCC);
                    WriteRunText(pdn, aAwsLR, sourceFontRec, targetRec, adjustment);
                }
            }
        }
        pdn.FlushText();
        if (settings.AdjustSpacing())
        {
            pdn.ApplySpacing();
        }
        // The paragraph mark takes the style of the last run written. If no run set a font, or the
        // last font is not registered in the catalog, the mark switches to the default font.
        if (sourceFontRec == null || !sourceFontRec.IsRegistered())
        {
            ApplyDefaultFont(targetRec);
        }
        // The paragraph mark carries no decoration or spacing of its own.
        targetRec.Underline = UnderlineType.None;
        targetRec.Engrave = false;
        targetRec.Weight = 100;
        targetRec.Offset = 0d;
        paragraph.CharacterFormatForParagraphMark.SetTextStyle(targetRec.Clone());
    }

    /// <summary>
    /// Picks the default face's variant for the style's italic flag and Hidden, which ApplyRunStyle
    /// fills from IsBold(), falling back to the regular variant. All four family slots are set to
    /// it.
    /// </summary>
    private void ApplyDefaultFont(TextStyle style)
    {
        EmbeddedFont font = defaultFontFace.GetVariant(style.Italic.GetValueOrDefault(), style.Hidden.GetValueOrDefault())
            ?? defaultFontFace.GetRegular();
        style.FontName = font.FamilyName();
        style.EastAsiaFamily = font.FamilyName();
        style.HighAnsiFamily = font.FamilyName();
        style.AsciiFamily = font.FamilyName();
    }

    /// <summary>
    /// Maps the elements of a column or area in order: each vertical gap becomes spacer paragraphs
    /// and SpaceBefore, layout blocks become paragraphs, and grids become tables. columnBreak
    /// starts the content in a new column, and the first paragraph emitted carries the break.
    /// </summary>
    private void Map(BlockCollection bc, BoundingBox area, ElementList aAwsBase, bool columnBreak)
    {
        // Floating items are anchored to paragraphs here only when the list is a column of a
        // column group.
        bool inColumns = aAwsBase.Parent() != null && aAwsBase.Parent().Kind() == GroupKind.Columns;
        var boundRec = new List<Element2>();

        for (int height = 0; height < aAwsBase.Count(); height++)
        {
            Element2 aAws = aAwsBase[height];
            // The gap is the distance from the previous element's bottom, or from the area's top
            // for the first element, to this element's top.
            double upperLimit = height > 0
                ? aAwsBase[height - 1].Bottom() - aAws.Top()
                : area.Top() - aAws.Top();
            int availableLines = 0;
            if (upperLimit >= 0.05)
            {
                if (!inColumns)
                {
                    // Spacers of 12 down to 6 points fill the gap. A leftover that no spacer can
                    // absorb is prepended as its own spacer only before non-paragraph elements,
                    // because a paragraph can take it as SpaceBefore instead.
                    availableLines = Map(bc, ref upperLimit, 12, 6, !(aAws is LayoutBlock));
                }
                else
                {
                    availableLines = Map(bc, ref upperLimit, 12, 6, columnBreak || !(aAws is LayoutBlock));
                    // In a column, a pending column break goes into the first spacer this element
                    // produced, so the break comes before the spacing and the spacing starts the
                    // new column.
                    if (columnBreak && availableLines > 0)
                    {
                        var first = (Paragraph)bc[bc.Count - availableLines];
                        first.Inlines.Add(new SpecialCharacter(document, SpecialCharacterType.ColumnBreak));
                        columnBreak = false;
                    }
                }
            }
            // A leftover under 0.05 is dropped from the spacing. Otherwise it is rounded, and the
            // rounding error comes back in shift. The element is moved by shift, so the next gap
            // is measured from where this element now lies.
            double shift = 0d;
            if (upperLimit < 0.05)
            {
                shift = upperLimit;
                upperLimit = 0d;
            }
            else
            {
                upperLimit = UnitRounding.Round(20d, upperLimit, ref shift);
            }
            aAws.Top(aAws.Top() + shift);
            aAws.Bottom(aAws.Bottom() + shift);
            if (aAws is LayoutBlock line)
            {
                var p = new Paragraph(document);
                bc.Add(p);
                p.ParagraphFormat.SpaceBefore = upperLimit;
                p.ParagraphFormat.SpaceAfter = 0d;
                // A column break still pending because no spacer was emitted goes at the start of
                // the paragraph itself.
                if (columnBreak)
                {
                    p.Inlines.Add(new SpecialCharacter(document, SpecialCharacterType.ColumnBreak));
                    columnBreak = false;
                }
                // Anchoring is skipped for the first element of a column when no spacer precedes
                // it.
                if (settings.AnchorShapes() && inColumns)
                {
                    if (height > 0 || availableLines > 0)
                    {
                        // The band covers the paragraph, its space before, and the space down to
                        // the next non-paragraph element, or to the area's bottom for the last
                        // element. Floating items intersecting it move from floatingItems into
                        // this paragraph, with positions measured from the band's top.
                        double bottomW = 0d;
                        if (height == aAwsBase.Count() - 1)
                        {
                            bottomW = line.Bottom() - area.Bottom();
                        }
                        else if (!(aAwsBase[height + 1] is LayoutBlock))
                        {
                            bottomW = line.Bottom() - aAwsBase[height + 1].Top();
                        }
                        BoundingBox trec = BoundingBox.Create(
                            area.Left(),
                            line.Top() + upperLimit,
                            area.Width(),
                            -line.Height() - upperLimit - bottomW);
                        // Anchor the floating items beside this paragraph to it.
                        if (floatingItems.CollectIntersecting(boundRec, trec, false, false) > 0)
                        {
                            floatingItems.RemoveItems(boundRec);
                            foreach (Inline swh in Map(boundRec, trec))
                            {
                                p.Inlines.Add(swh);
                            }
                            boundRec.Clear();
                        }
                    }
                }
                Map(p, area, line, true);
            }
            else if (aAws is Grid grid)
            {
                // A table cannot hold the column break, so a 1-point exact paragraph carrying only
                // the break is inserted before it.
                if (columnBreak)
                {
                    var latestPara = new Paragraph(document);
                    bc.Add(latestPara);
                    latestPara.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
                    latestPara.ParagraphFormat.LineSpacing = 1d;
                    latestPara.ParagraphFormat.SpaceBefore = 0d;
                    latestPara.ParagraphFormat.SpaceAfter = 0d;
                    latestPara.Inlines.Add(new SpecialCharacter(document, SpecialCharacterType.ColumnBreak));
                    columnBreak = false;
                }
                // The grid is moved by the remaining gap before it becomes a table, because no
                // paragraph is there to carry it as SpaceBefore.
                aAws.Top(aAws.Top() + upperLimit);
                aAws.Bottom(aAws.Bottom() + upperLimit);
                Map(bc, area, grid);
            }
        }
    }

    /// <summary>
    /// Adds a section that continues on the same page and copies the current page setup, so size
    /// and margins match. A single-column request resets the text columns to 1.
    /// </summary>
    private Section AddContinuousSection(bool singleColumn)
    {
        var section = new Section(document);
        document.Sections.Add(section);
        section.PageSetup = pageSetup.Clone();
        if (singleColumn)
        {
            section.PageSetup.TextColumns = new TextColumnCollection(1);
        }
        section.PageSetup.SectionStart = SectionStart.Continuous;
        return section;
    }

    /// <summary>
    /// Maps a page's top-level content into the last section, opening continuous sections whenever
    /// the flow switches between single-column content and column groups. Gaps become spacer
    /// paragraphs and SpaceBefore in the same way as within columns.
    /// </summary>
    private void Map(ElementList page)
    {
        Section section = document.Sections.LastOrDefault();
        var boundRec = new List<Element2>();
        for (int i = 0; i < page.Count(); i++)
        {
            Element2 item = page[i];
            // The gap is measured from the previous item's bottom, or from the page's top for the
            // first item.
            double gap = i > 0 ? page[i - 1].Bottom() - item.Top() : page.Top() - item.Top();
            if (item is ElementList columns && columns.Kind() == GroupKind.Columns)
            {
                double offset;
                if (gap >= 0.05)
                {
                    // When a gap precedes a column group and the current section already has
                    // several columns, the spacers go into a fresh single-column section so they
                    // span the page width.
                    if (section.PageSetup.TextColumns.Count > 1)
                    {
                        section = AddContinuousSection(true);
                        Map(section.Blocks, ref gap, 12, 6, true);
                    }
                    else
                    {
                        // In a single-column section, a gap too short for any spacer is added to
                        // the last paragraph's SpaceAfter. When there is no last paragraph, a
                        // spacer is forced instead.
                        var last = section.Blocks.LastOrDefault() as Paragraph;
                        if (Map(section.Blocks, ref gap, 12, 6, last == null) == 0 && last != null)
                        {
                            double rest = 0d;
                            last.ParagraphFormat.SpaceAfter = last.ParagraphFormat.SpaceAfter + UnitRounding.Round(20d, gap, ref rest);
                            gap = rest;
                        }
                    }
                    offset = gap;
                    // The leftover of the gap moves the column group, and the group gets its own
                    // continuous section, whose column count is set below.
                    section = AddContinuousSection(false);
                }
                else
                {
                    offset = gap;
                    // Without a gap, the first item reuses the page's section, and any later item
                    // opens a new continuous one.
                    if (i > 0)
                    {
                        section = AddContinuousSection(false);
                    }
                }
                columns.Top(columns.Top() + offset);
                columns.Bottom(columns.Bottom() + offset);
                // The section gets one unevenly spaced column per source column. Each column is
                // stretched to the group's vertical extent and mapped, with a column break before
                // every column after the first.
                section.PageSetup.TextColumns = new TextColumnCollection(columns.Items().Count);
                section.PageSetup.TextColumns.EvenlySpaced = false;
                TextColumnCollection textColumns = section.PageSetup.TextColumns;
                for (int c = 0; c < columns.Items().Count; c++)
                {
                    var column = columns.Items()[c] as ElementList;
                    column.Top(columns.Top());
                    column.Bottom(columns.Bottom());
                    textColumns[c].Width = UnitRounding.Round(20d, column.Width());
                    if (c < columns.Items().Count - 1)
                    {
                        // Space after a column is the distance to the next column's left. Columns
                        // ending at 290 and starting at 322 give 32 before rounding; the last
                        // column gets 0.
                        textColumns[c].SpaceAfter = UnitRounding.Round(20d, columns.Items()[c + 1].Left() - column.Right());
                    }
                    else
                    {
                        textColumns[c].SpaceAfter = 0d;
                    }
                    Map(section.Blocks, column.Bounds(), column, c > 0);
                    if (column.Count() > 0)
                    {
                        // The group's bottom becomes the smaller of its bottom and the bottom of
                        // the column's last element, and the next item's gap is measured from this
                        // value.
                        columns.Bottom(Math.Min(columns.Bottom(), column[column.Count() - 1].Bottom()));
                    }
                }
            }
            else
            {
                // Single-column content after a column group needs a new single-column continuous
                // section.
                if (section.PageSetup.TextColumns.Count > 1)
                {
                    section = AddContinuousSection(true);
                }
                if (gap >= 0.05)
                {
                    Map(section.Blocks, ref gap, 12, 6, !(item is LayoutBlock));
                }
                // As in column mapping, a leftover below 0.05 only shifts the item, and larger
                // gaps are rounded with the error applied as a shift.
                double shift = 0d;
                if (gap < 0.05)
                {
                    shift = gap;
                    gap = 0d;
                }
                else
                {
                    gap = UnitRounding.Round(20d, gap, ref shift);
                }
                item.Top(item.Top() + shift);
                item.Bottom(item.Bottom() + shift);
                if (item is LayoutBlock block)
                {
                    var p = new Paragraph(document);
                    p.ParagraphFormat.SpaceBefore = gap;
                    p.ParagraphFormat.SpaceAfter = 0d;
                    section.Blocks.Add(p);
                    // The band covers the paragraph, its space before, and the space down to the
                    // next non-paragraph item or the page's bottom. Floating items intersecting it
                    // are removed from floatingItems and anchored to this paragraph.
                    if (settings.AnchorShapes())
                    {
                        double below = 0d;
                        if (i == page.Count() - 1)
                        {
                            below = block.Bottom() - page.Bottom();
                        }
                        else if (!(page[i + 1] is LayoutBlock))
                        {
                            below = block.Bottom() - page[i + 1].Top();
                        }
                        BoundingBox band = BoundingBox.Create(
                            page.Left(),
                            block.Top() + gap,
                            page.Width(),
                            -block.Height() - gap - below);
                        if (floatingItems.CollectIntersecting(boundRec, band, true, true) > 0)
                        {
                            floatingItems.RemoveItems(boundRec);
                            foreach (Inline inline in Map(boundRec, band))
                            {
                                p.Inlines.Add(inline);
                            }
                            boundRec.Clear();
                        }
                    }
                    // Indents are measured against the whole page's bounds, which FitMargins
                    // aligned with the margins.
                    Map(p, page.Bounds(), block, true);
                }
                else if (item is Grid grid)
                {
                    // The grid is moved by the remaining gap, which no paragraph carries here.
                    item.Top(item.Top() + gap);
                    item.Bottom(item.Bottom() + gap);
                    Map(section.Blocks, page.Bounds(), grid);
                }
            }
        }
    }

    /// <summary>
    /// Gives a section a page-coloured background: a full-page shape behind text, anchored at the
    /// page's top left corner, inside a 1-point paragraph in a new default header. Any existing
    /// headers are removed first, and the header distance is set to 0.
    /// </summary>
    private void AddPageBackground(Section section, Color color)
    {
        var p = new Paragraph(document);
        p.CharacterFormatForParagraphMark.Size = 1d;
        var floatingLayout = new FloatingLayout(
            new HorizontalPosition(0d, LengthUnit.Point, HorizontalPositionAnchor.Page),
            new VerticalPosition(0d, LengthUnit.Point, VerticalPositionAnchor.Page),
            new Size(pageSetup.PageWidth, pageSetup.PageHeight));
        floatingLayout.WrappingStyle = WrappingStyle.BehindText;
        floatingLayout.ZOrder = 0;
        var sh = new Shape(document, floatingLayout);
        sh.Outline.Fill.SetEmpty();
        sh.Fill.SetSolid(color);
        p.Inlines.Add(sh);
        var header = new HeaderFooter(document, HeaderFooterType.HeaderDefault);
        header.Blocks.Add(p);
        section.HeadersFooters.Clear();
        section.HeadersFooters.Add(header);
        section.PageSetup.PageMargins.Header = 0d;
    }

    /// <summary>
    /// Width of the space character (code 32) in the font, taken as 0.6 when the font has none;
    /// callers multiply it by the font size. The method is also passed as a delegate to the layout
    /// helpers.
    /// </summary>
    private static double GetSpaceWidth(EmbeddedFont record)
    {
        return record.GetWidth(32).GetValueOrDefault(0.6);
    }

    /// <summary>
    /// Shrinks the margins to the content and stretches the content box to the new margin edges. A
    /// default left margin of 90 with content starting at 54 gives a margin of 54. With content
    /// starting at 120, the margin stays 90 and the content box extends left to 90. The bottom
    /// margin and content bottom are both set to 0.
    /// </summary>
    private static void FitMargins(ElementList content, PageSetup setup, PageMargins margins)
    {
        double left = Math.Min(margins.Left, UnitRounding.Round(20d, content.Left()));
        content.Left(left);
        margins.Left = left;
        margins.Right = Math.Min(margins.Right, UnitRounding.Round(20d, setup.PageWidth - content.Right()));
        content.Right(setup.PageWidth - margins.Right);
        margins.Top = Math.Min(margins.Top, UnitRounding.Round(20d, setup.PageHeight - content.Top()));
        content.Top(setup.PageHeight - margins.Top);
        content.Bottom(0d);
        margins.Bottom = 0d;
    }

    /// <summary>
    /// Builds paragraph hierarchies from the text rotated by 90 and by 270 degrees and assigns them
    /// into floatingItems, so rotated text is placed as floating content rather than in the flow.
    /// </summary>
    private void AssignRotatedText(SkiaRenderer renderer)
    {
        PathLayoutHelpers.AssignBlockIndices(
            PathLayoutHelpers.BuildHierarchy(renderer.GetRotated90Items(), 0d, 6d, false, false, true, 90, floatingItems, GetSpaceWidth),
            90,
            double.MinValue,
            floatingItems);
        PathLayoutHelpers.AssignBlockIndices(
            PathLayoutHelpers.BuildHierarchy(renderer.GetRotated270Items(), 0d, 6d, false, false, true, 270, floatingItems, GetSpaceWidth),
            270,
            double.MinValue,
            floatingItems);
    }

    /// <summary>
    /// Ensures floatingItems holds groups, as MapFloating requires. Clustering forms groups of
    /// items with a distance argument of 2. Otherwise every item goes into one group, which
    /// MapFloating maps item by item unless grouping is requested.
    /// </summary>
    private void GroupFloatingItems(bool cluster)
    {
        if (cluster)
        {
            ElementCollection3 clustered = floatingItems.Cluster(2d);
            floatingItems.Clear();
            floatingItems = clustered;
        }
        else
        {
            var all = new ElementCollection3();
            all.AddFrom(floatingItems);
            floatingItems = new ElementCollection3();
            floatingItems.Add(all);
        }
    }

    /// <summary>
    /// Appends the page-anchored floating inlines to the anchor paragraph. When a bookmark name
    /// exists, an empty bookmark is placed at the very start, ahead of those inlines.
    /// </summary>
    private static void AddToAnchor(DocumentCore document, Paragraph anchor, List<Inline> inlines, string bookmarkName)
    {
        foreach (Inline inline in inlines)
        {
            anchor.Inlines.Add(inline);
        }
        if (!string.IsNullOrEmpty(bookmarkName))
        {
            anchor.Inlines.Insert(0, new BookmarkStart(document, bookmarkName));
            anchor.Inlines.Insert(1, new BookmarkEnd(document, bookmarkName));
        }
    }

    /// <summary>
    /// Creates the document, copies the PDF's info fields where present, and converts each selected
    /// page with one shared converter, font cache and shader cache. Progress is reported after
    /// every page.
    /// </summary>
    public static DocumentCore ConvertToDocument(DocumentModel model, PdfImportSettings settings)
    {
        var document = new DocumentCore();
        if (model.Info().Title() != null)
        {
            document.Properties.BuiltIn[BuiltInDocumentProperty.Title] = model.Info().Title();
        }
        if (model.Info().Author() != null)
        {
            document.Properties.BuiltIn[BuiltInDocumentProperty.Author] = model.Info().Author();
        }
        if (model.Info().Subject() != null)
        {
            document.Properties.BuiltIn[BuiltInDocumentProperty.Subject] = model.Info().Subject();
        }
        if (model.Info().Created().HasValue)
        {
            // Dates are converted to UTC and formatted with a string from StringTable.
            document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated]
                = model.Info().Created().Value.ToUniversalTime().ToString(StringTable.Get(-1806772954));
        }
        if (model.Info().Modified().HasValue)
        {
            document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved]
                = model.Info().Modified().Value.ToUniversalTime().ToString(StringTable.Get(-1806772954));
        }
        if (model.Info().Keywords() != null)
        {
            document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords] = model.Info().Keywords();
        }

        var converter = new PageConverter(document, settings);
        // Paragraph spacing defaults to 0 because all vertical distances are written explicitly as
        // spacers, SpaceBefore and SpaceAfter.
        document.DefaultParagraphFormat.SpaceAfter = 0d;
        document.DefaultParagraphFormat.SpaceBefore = 0d;
        document.Settings.CompatibilityMode = 14;

        int pageCount = model.Pages().Count;
        int firstPage, lastPage, selectedPages;
        // Page numbers are zero-based indexes. Without a list, the range starts at StartPage and
        // is clipped to the last page; StartPage 2 with PageCount 10 on a 5-page file gives pages
        // 2 to 4, so 3 pages.
        if (settings.PageNumbers() == null || settings.PageNumbers().Length < 1)
        {
            firstPage = settings.StartPage();
            lastPage = Math.Min(settings.StartPage() + settings.PageCount() - 1, pageCount - 1);
            selectedPages = lastPage - firstPage + 1;
        }
        else
        {
            // With a list, the range spans its smallest and largest valid entries, and pages
            // outside the list are skipped in the loop. The list {4, 1, 9} on a 6-page file gives
            // a range of 1 to 4 and 2 selected pages.
            firstPage = Math.Max(0, settings.PageNumbers().Min());
            lastPage = Math.Min(pageCount - 1, settings.PageNumbers().Where(n => n < pageCount).DefaultIfEmpty(-1).Max());
            selectedPages = settings.PageNumbers().Count(n => n < pageCount);
        }

        // One resolved font per source face, so each embedded font is registered in the document
        // only once.
        var fontCache = new Dictionary<FontFace2, EmbeddedFont>();

        // Resolves a source face to the font used for measuring and naming. Embedded faces are
        // registered as new document fonts when EmbedFonts is set; every other case, and every
        // failed embedding, uses the face's fallback. Both outcomes are cached.
        EmbeddedFont ResolveFontFace(FontFace2 face)
        {
            if (fontCache.TryGetValue(face, out EmbeddedFont font))
            {
                return font;
            }
            if (settings.EmbedFonts() && face.Source() != null && face.IsEmbedded())
            {
                // Simple fonts start from their encoding's glyph map. If the font file has no (0,
                // 3) char map, codes from the first of (3, 10), (3, 1) and (1, 0) that exists are
                // added when they have a non-zero glyph and are not already mapped.
                GlyphMap glyphs = face is SimpleFontFace simple ? simple.Encoding() : new GlyphMap();
                if (face.Source().File().GetCharMap(0, 3) == null)
                {
                    GlyphMap charMap = face.Source().File().GetCharMap(3, 10)
                        ?? face.Source().File().GetCharMap(3, 1)
                        ?? face.Source().File().GetCharMap(1, 0);
                    if (charMap != null)
                    {
                        foreach (int code in charMap.Codes())
                        {
                            int glyph = charMap[code];
                            if (glyph != 0 && !glyphs.Contains(code))
                            {
                                glyphs[code] = glyph;
                            }
                        }
                    }
                }

                // The base name is taken from the file's family name, then the PostScript name,
                // then the base font name, using the first that is not blank. FontNameParser then
                // reduces it.
                string baseName = FontNameParser.Parse(
                    !string.IsNullOrWhiteSpace(face.Source().File().FamilyName())
                        ? face.Source().File().FamilyName()
                        : !string.IsNullOrWhiteSpace(face.Source().PostScriptName())
                            ? face.Source().PostScriptName()
                            : face.Source().BaseFontName(),
                    out _,
                    out _);
                var random = new Random();
                string name;
                // A random tag keeps the name apart from the fonts already registered.
                do
                {
                    // The name is six random capital letters, a StringTable string and the base
                    // name. Names are drawn until one is not already in the registry.
                    name = string.Concat(
                        string.Join(string.Empty, Enumerable.Range(0, 6).Select(_ => ((char)random.Next(65, 90)).ToString())),
                        StringTable.Get(-1806754308),
                        baseName);
                }
                while (document.FontRegistry().Contains(name));

                // Only a successfully created font is registered under the unique name and cached.
                // If creation returns null, the fallback below is used.
                font = face.Source().File().CreateFont(name, glyphs, new int[] { 3, 65536, 196609 });
                if (font != null)
                {
                    document.FontRegistry()[name] = new FontFace3(name, new EmbeddedFont[] { font });
                    fontCache.Add(face, font);
                    return font;
                }
            }
            font = face.Fallback().Resolve();
            fontCache.Add(face, font);
            return font;
        }

        using (var shaders = new ShaderCache())
        {
            int done = 0;
            for (int pageIndex = firstPage; pageIndex <= lastPage; pageIndex++)
            {
                // When an explicit list is given, indexes inside the range but not in the list are
                // skipped without being rendered.
                if (settings.PageNumbers() != null
                    && settings.PageNumbers().Length != 0
                    && !settings.PageNumbers().Contains(pageIndex))
                {
                    continue;
                }
                PdfPage page = model.Pages()[pageIndex];
                Bounds pageSize = page.Size();
                SkiaRenderer renderer = SkiaRenderer.CreateRenderer(
                    (ContentCanvas)page.Content(),
                    null,
                    page.Transform(),
                    true,
                    settings.AnalyzeText(),
                    settings.IncludeInvisibleText(),
                    settings.ClipContent(),
                    shaders,
                    ResolveFontFace);

                var found = new List<Element2>();
                // Only link annotations with a destination, or with a URI or go-to action, are
                // used. Upright text runs intersecting a link's rectangle get it as their
                // background, which paragraph mapping later turns into hyperlinks.
                foreach (LinkAnnotation annotation in page.Annotations()
                    .OfType<LinkAnnotation>()
                    .Where(a => a.Destination() != null
                        || a.Actions().Any(action => action is UriAction || action is GoToAction || action is GoToRemoteAction)))
                {
                    var link = new LinkArea(annotation, BoundingBox.From(annotation.Rectangle()));
                    found.Clear();
                    if (renderer.GetUprightItems().CollectIntersecting(found, link.Bounds(), true, true) > 0)
                    {
                        foreach (TableCellFormat2 run in found.OfType<TableCellFormat2>())
                        {
                            run.SetBackground(link);
                        }
                    }
                    // With LinkGraphics on, images and shapes intersecting the link, judged with
                    // 0.95 arguments, also receive it and are later wrapped in hyperlinks.
                    if (settings.LinkGraphics())
                    {
                        found.Clear();
                        if (renderer.GetImageList().CollectIntersecting(found, link.Bounds(), true, true, 0.95f, 0.95f) > 0)
                        {
                            foreach (Element2 image in found)
                            {
                                ((RasterTile)image).SetLink(link);
                            }
                        }
                        found.Clear();
                        if (renderer.GetShapeList().CollectIntersecting(found, link.Bounds(), true, true, 0.95f, 0.95f) > 0)
                        {
                            foreach (Element2 shape in found)
                            {
                                ((Element3)shape).SetLink(link);
                            }
                        }
                    }
                }

                // When the page object has a target, its reference number and generation form a
                // bookmark name, so links into this page can find it.
                IndirectObject target = ((ContextHost)NodeResolver.Resolve(page)).Target();
                string bookmarkName = target == null
                    ? null
                    : $"{StringTable.Get(-1807015949)}{target.Reference().Number()}{StringTable.Get(-1806768541)}{target.Reference().Generation()}";

                // The last page-sized geometry gives the background colour and alpha; overlapping
                // segments and aligned ticks are cleaned up before the layout is built.
                CellAlignment background = PathLayoutHelpers.PickLastGeometry(renderer, pageSize, out double backgroundAlpha);
                PathLayoutHelpers.ResolveSegmentOverlaps(renderer);
                if (settings.AnalyzeText())
                {
                    if (settings.MergeRuns())
                    {
                        PathLayoutHelpers.MergeTextRuns(renderer);
                    }
                    if (settings.DetectClusters())
                    {
                        PathLayoutHelpers.CollectClusters(renderer);
                    }
                }
                PathLayoutHelpers.RemoveAlignedTicks(renderer, pageSize, true);

                // The first page's section starts continuously and later pages start a new page.
                // When the previous section had headers, an empty default header is added to the
                // new one.
                Section section = document.Sections.LastOrDefault();
                if (section == null)
                {
                    section = new Section(document);
                    section.PageSetup.SectionStart = SectionStart.Continuous;
                }
                else
                {
                    bool hadHeader = section.HeadersFooters.Count > 0;
                    section = new Section(document);
                    section.PageSetup.SectionStart = SectionStart.NewPage;
                    if (hadHeader)
                    {
                        section.HeadersFooters.Add(new HeaderFooter(document, HeaderFooterType.HeaderDefault));
                    }
                }
                document.Sections.Add(section);
                PageSetup ps = section.PageSetup;
                // The converter's pageSetup must point at this page's setup before any mapping,
                // because continuous sections and the background copy it.
                converter.pageSetup = ps;
                ps.PageWidth = UnitRounding.Round(20d, pageSize.Width());
                ps.PageHeight = UnitRounding.Round(20d, pageSize.Height());
                // Pages wider than they are tall are set to landscape.
                if (pageSize.Width() > pageSize.Height())
                {
                    ps.SetOrientation(Orientation.Landscape);
                }
                // Default margins for the paper type and orientation are cloned so changes do not
                // alter the shared defaults. Gutter, header and footer distances are zeroed, and
                // FitMargins shrinks the rest.
                PageMargins margins = PageMargins.GetDefault(ps.PaperType, ps.Orientation);
                if (margins != null)
                {
                    margins = margins.Clone();
                    ps.PageMargins = margins;
                }
                else
                {
                    margins = ps.PageMargins;
                }
                margins.Gutter = 0d;
                margins.Footer = 0d;
                margins.Header = 0d;
                // A background is added only when the picked geometry is not empty and differs
                // from Presets2.One.
                if (!background.IsEmpty() && !PathLayoutHelpers.GeometriesEqual(background, Presets2.One))
                {
                    converter.AddPageBackground(section, DocumentExtensions.ToColor(background, backgroundAlpha));
                }

                switch (settings.ConversionKind())
                {
                    // Flowing conversion: images, matched decoration grids, shapes and rotated
                    // text become floating items, while upright text, and grids when tables are
                    // detected, are built into a hierarchy and mapped as paragraphs, tables and
                    // columns.
                    case PdfConversionKind.Flowing:
                        {
                            converter.floatingItems.AddFrom(renderer.GetImageList());
                            PathLayoutHelpers.TakeMatchingGrids(renderer.GetDecorationList(), converter.floatingItems);
                            if (settings.DetectTables())
                            {
                                // Detected grids are deduplicated, and the distinct and matching
                                // ones are added to the floating items. All detected grids are
                                // also added to the upright items, so they take part in the
                                // flowing hierarchy.
                                List<Grid> grids = PathLayoutHelpers.FindGrids(renderer, converter.floatingItems, GetSpaceWidth);
                                if (grids.Count > 0)
                                {
                                    List<Grid> distinct = PathLayoutHelpers.RemoveDuplicateGrids(grids);
                                    List<Grid> matched = PathLayoutHelpers.TakeMatchingGrids(grids, converter.floatingItems);
                                    converter.floatingItems.Items().AddRange(distinct);
                                    converter.floatingItems.Items().AddRange(matched);
                                    renderer.GetUprightItems().Items().AddRange(grids);
                                }
                            }
                            PathLayoutHelpers.ProcessCandidateRuns(renderer, false, 0.6);
                            converter.floatingItems.AddFrom(renderer.GetShapeList());
                            converter.AssignRotatedText(renderer);
                            ElementList content = PathLayoutHelpers.BuildHierarchy(
                                renderer.GetUprightItems(), 0d, 6d, true, true, false, 0, converter.floatingItems, GetSpaceWidth);
                            if (content.Count() > 0)
                            {
                                FitMargins(content, ps, margins);
                                // The outer columns of each column group are stretched to the
                                // content's left and right edges. Every other column is widened by
                                // 0.05 on its right, and all columns take the content's full
                                // height.
                                foreach (ElementList columns in content.Items()
                                    .Where(e => e is ElementList list && list.Kind() == GroupKind.Columns))
                                {
                                    for (int c = 0; c < columns.Items().Count; c++)
                                    {
                                        var column = columns[c] as ElementList;
                                        if (c == 0)
                                        {
                                            column.Left(content.Left());
                                        }
                                        if (c == columns.Items().Count - 1)
                                        {
                                            column.Right(content.Right());
                                        }
                                        else
                                        {
                                            column.Right(column.Right() + 0.05);
                                        }
                                        column.Top(content.Top());
                                        column.Bottom(content.Bottom());
                                    }
                                }
                            }
                            // Grouping happens after the content is built, so paragraph mapping
                            // can anchor whole groups.
                            converter.GroupFloatingItems(settings.GroupShapes());
                            converter.Map(content);
                            if (content.Count() > 0)
                            {
                                // When the content's bottom exceeds the last item's bottom by more
                                // than 0.05, that amount is subtracted from the bottom margin of
                                // every section of this page.
                                double unused = content.Bottom() - content.Items().Last().Bottom();
                                if (unused > 0.05)
                                {
                                    for (int s = document.Sections.IndexOf(section); s < document.Sections.Count; s++)
                                    {
                                        PageMargins sectionMargins = document.Sections[s].PageSetup.PageMargins;
                                        sectionMargins.Bottom = UnitRounding.Round(20d, sectionMargins.Bottom - unused);
                                    }
                                }
                            }
                            // Every section of the page except the last receives a closing empty
                            // paragraph.
                            for (int s = document.Sections.IndexOf(section); s < document.Sections.Count - 1; s++)
                            {
                                document.Sections[s].Blocks.Add(new Paragraph(document));
                            }
                            Paragraph anchor = null;
                            // The leftover floating items go into the page's first paragraph, or
                            // into a new one when the page produced none, together with the page
                            // bookmark.
                            for (int s = document.Sections.IndexOf(section); s < document.Sections.Count && anchor == null; s++)
                            {
                                anchor = document.Sections[s].Blocks
                                    .GetChildElements(true, new[] { ElementType.Paragraph })
                                    .FirstOrDefault() as Paragraph;
                            }
                            if (anchor == null)
                            {
                                anchor = new Paragraph(document);
                                section.Blocks.Add(anchor);
                            }
                            AddToAnchor(document, anchor, converter.Map(settings.GroupShapes()), bookmarkName);
                            break;
                        }
                    // Continuous conversion keeps upright text out of the flow: its hierarchy is
                    // assigned into floating items and placed as shapes anchored to a single empty
                    // paragraph, with shape grouping as set.
                    case PdfConversionKind.Continuous:
                        {
                            converter.floatingItems.AddFrom(renderer.GetImageList());
                            PathLayoutHelpers.TakeMatchingGrids(renderer.GetDecorationList(), converter.floatingItems);
                            PathLayoutHelpers.ProcessCandidateRuns(renderer, false, 0.6);
                            converter.floatingItems.AddFrom(renderer.GetShapeList());
                            ElementList content = PathLayoutHelpers.BuildHierarchy(
                                renderer.GetUprightItems(), 0d, 6d, true, true, false, 0, converter.floatingItems, GetSpaceWidth);
                            if (content.Count() > 0)
                            {
                                FitMargins(content, ps, margins);
                                // The 2 passed here differs from the double.MinValue used for
                                // Exact and for rotated text.
                                PathLayoutHelpers.AssignBlockIndices(content, 0, 2d, converter.floatingItems);
                            }
                            converter.AssignRotatedText(renderer);
                            converter.GroupFloatingItems(settings.GroupShapes());
                            var anchor = new Paragraph(document);
                            section.Blocks.Add(anchor);
                            AddToAnchor(document, anchor, converter.Map(settings.GroupShapes()), bookmarkName);
                            break;
                        }
                    // Exact conversion works like Continuous but builds the hierarchy with
                    // different flags and never groups shapes.
                    case PdfConversionKind.Exact:
                        {
                            converter.floatingItems.AddFrom(renderer.GetImageList());
                            PathLayoutHelpers.TakeMatchingGrids(renderer.GetDecorationList(), converter.floatingItems);
                            PathLayoutHelpers.ProcessCandidateRuns(renderer, false, 0.6);
                            converter.floatingItems.AddFrom(renderer.GetShapeList());
                            ElementList content = PathLayoutHelpers.BuildHierarchy(
                                renderer.GetUprightItems(), 0d, 6d, false, true, true, 0, converter.floatingItems, GetSpaceWidth);
                            if (content.Count() > 0)
                            {
                                FitMargins(content, ps, margins);
                                PathLayoutHelpers.AssignBlockIndices(content, 0, double.MinValue, converter.floatingItems);
                            }
                            converter.AssignRotatedText(renderer);
                            converter.GroupFloatingItems(false);
                            var anchor = new Paragraph(document);
                            section.Blocks.Add(anchor);
                            AddToAnchor(document, anchor, converter.Map(false), bookmarkName);
                            break;
                        }
                }
                // done counts only converted pages, so progress runs from 1 to selectedPages.
                settings.ReportProgress(++done, selectedPages);
            }
        }
        return document;
    }

    /// <summary>
    /// Collects characters into runs of equal formatting and spreads the
    /// measured extra width of a word over its runs.
    /// </summary>
    private sealed class TextRunWriter
    {
        private readonly DocumentCore document;
        private readonly InlineCollection inlines;
        private readonly StringBuilder text;
        /// <summary>
        /// Style of the buffered text; null when nothing is buffered, so the next character always
        /// starts a new run.
        /// </summary>
        private TextStyle style;
        private readonly bool adjustSpacing;
        /// <summary>
        /// Number of characters in the current spacing group, the divisor for pendingSpacing.
        /// </summary>
        private int spacedChars;
        /// <summary>
        /// Index in inlines of the first run of the current spacing group, or -1 when no group is
        /// open.
        /// </summary>
        private int firstSpacedIndex;
        /// <summary>
        /// Extra width accumulated by the current group, spread over its runs by ApplySpacing.
        /// </summary>
        private double pendingSpacing;

        public TextRunWriter(DocumentCore document, InlineCollection inlines, bool adjustSpacing)
        {
            this.document = document;
            this.inlines = inlines;
            text = new StringBuilder();
            style = null;
            this.adjustSpacing = adjustSpacing;
            pendingSpacing = 0d;
            spacedChars = 0;
            firstSpacedIndex = -1;
        }

        /// <summary>
        /// Appends a character to the buffered run, starting a new run whenever the style differs.
        /// Characters below space become a tab or line-break special character, or are dropped.
        /// </summary>
        public void WriteChar(char ch, TextStyle charStyle, double spacing)
        {
            if (ch < ' ')
            {
                if (ch == '\t')
                {
                    WriteSpecial(SpecialCharacterType.Tab, charStyle);
                }
                else if (ch == '\n')
                {
                    WriteSpecial(SpecialCharacterType.LineBreak, charStyle);
                }
                return;
            }
            if (adjustSpacing)
            {
                // With spacing adjustment on, each separator closes the previous group and opens a
                // new one that contains itself and the characters after it. This spreads a word's
                // measured extra width over that word.
                if (CharClass.IsSeparator(ch))
                {
                    FlushText();
                    ApplySpacing();
                }
                if (firstSpacedIndex == -1)
                {
                    firstSpacedIndex = inlines.Count;
                }
                spacedChars++;
                pendingSpacing += spacing;
            }
            // Style comparison uses Equals, and a clone is stored so later changes to the caller's
            // shared style object do not alter buffered text.
            if (style == null || !style.Equals(charStyle))
            {
                FlushText();
                style = charStyle.Clone();
            }
            text.Append(ch);
        }

        /// <summary>
        /// Writes count spaces one by one, so each joins the current spacing group like any other
        /// character.
        /// </summary>
        public void WriteSpaces(int count, TextStyle charStyle, double spacing)
        {
            while (count-- > 0)
            {
                WriteChar(' ', charStyle, spacing);
            }
        }

        /// <summary>
        /// Special characters close the buffered run and the spacing group first, so ApplySpacing
        /// only meets runs in the range it changes.
        /// </summary>
        public void WriteSpecial(SpecialCharacterType type, TextStyle charStyle)
        {
            FlushText();
            if (adjustSpacing)
            {
                ApplySpacing();
            }
            var special = new SpecialCharacter(document, type);
            special.CharacterFormat.SetTextStyle(charStyle.Clone());
            inlines.Add(special);
        }

        /// <summary>
        /// Inserts a finished inline, such as a hyperlink, after closing the buffered run and the
        /// spacing group, so that group never spans it.
        /// </summary>
        public void WriteInline(Inline inline)
        {
            FlushText();
            if (adjustSpacing)
            {
                ApplySpacing();
            }
            inlines.Add(inline);
        }

        /// <summary>
        /// Adds an equal share of the group's pending spacing to the Spacing of each run from the
        /// group's first run to the end. A group of 4 characters with 2 points pending adds 0.5 to
        /// each run, with rounding error carried from run to run. The group is closed even when
        /// nothing is pending.
        /// </summary>
        public void ApplySpacing()
        {
            if (pendingSpacing != 0d)
            {
                double perChar = pendingSpacing / spacedChars;
                double remainder = 0d;
                for (int i = firstSpacedIndex; i < inlines.Count; i++)
                {
                    var run = inlines[i] as Run;
                    run.CharacterFormat.Spacing = UnitRounding.Round(20d, run.CharacterFormat.Spacing + perChar, ref remainder);
                }
                pendingSpacing = 0d;
            }
            spacedChars = 0;
            firstSpacedIndex = -1;
        }

        /// <summary>
        /// Turns the buffered text into a run with the buffered style and clears the style, so the
        /// next character opens a new run.
        /// </summary>
        public void FlushText()
        {
            if (text.Length > 0)
            {
                var run = new Run(document, text.ToString());
                run.CharacterFormat.SetTextStyle(style);
                inlines.Add(run);
                text.Clear();
            }
            style = null;
        }
    }
}
