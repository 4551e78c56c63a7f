/*
 * Converts a parsed page collection into a flowing word-processing DocumentModel. CreateDocument
 * walks the selected pages. For each page it renders a layout, ties link regions to the text runs,
 * images and paths they cover, opens a section sized to the page, and groups the layout's layers
 * into a block hierarchy according to the storage mode. AddPageContent and AddBlocks then turn the
 * blocks, top to bottom, into spacing paragraphs, column sections, text paragraphs (FillParagraph
 * with TextRunWriter) and tables (AddTable). Items left in floatingRoot become positioned shapes
 * through BuildFloatingShapes, BuildShapes and CreateShape, so pageSetup and floatingRoot must be
 * set for the page before any of these run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;

internal sealed partial class PageLayoutBuilder
{
    #region Vars.

    /// <summary>
    /// Options read throughout the build. GetSortKeys turns on the extra-width and justification
    /// arithmetic in the text writers. GetIndented chooses whether floating items are clustered
    /// into groups. GetWriteBom decides whether floating items overlapping a paragraph are moved
    /// inline into it.
    /// </summary>
    private readonly SerializerSettings settings;
    /// <summary>
    /// Target model that every node created here is attached to. CreateDocument creates it and
    /// returns it.
    /// </summary>
    private readonly DocumentModel document;
    /// <summary>
    /// Page settings of the section opened for the current page. CreateDocument assigns this before
    /// laying out the page. AddPageContent clones it for every new section, and SetPageBackground
    /// and BuildFloatingShapes read its width and height.
    /// </summary>
    private PageSetup pageSetup;
    /// <summary>
    /// Pool of items not yet placed in the flow. CreateDocument replaces it for each page.
    /// AddBlocks and AddPageContent remove the items they move inline, and whatever remains becomes
    /// shapes in BuildFloatingShapes. The constructor gives it an empty node so it is never null.
    /// </summary>
    private LayoutNode5 floatingRoot;

    #endregion

    /// <summary>
    /// Only CreateDocument creates an instance. That one instance is reused for every page of the
    /// document, with pageSetup and floatingRoot replaced per page.
    /// </summary>
    private PageLayoutBuilder(DocumentModel document, SerializerSettings settings)
    {
        this.document = document;
        this.settings = settings;
        this.floatingRoot = new LayoutNode5();
    }

    /// <summary>
    /// Fallback font family, looked up once in the resolver catalog under an embedded name.
    /// ApplyFallbackFont and AddSpacingParagraphs use its names whenever a run's own font is not to
    /// be carried into a format.
    /// </summary>
    private static readonly FontGlyph defaultFont = FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)];

    /// <summary>
    /// Re-encodes the image into a memory stream and builds a picture shape at the image's offset
    /// inside container. When a link region was attached to the image, it returns a transparent
    /// shape holding a paragraph whose hyperlink wraps a same-sized picture instead.
    /// </summary>
    private SceneNode2 CreateImageShape(ScopedContext image, LayoutItem container)
    {
        ByteChunk @jf = image.Origin();
        using (var ms = new MemoryStream())
        {
            // When Z() is false and khj() reports DCTDecode, raw pixel data is rebuilt and saved
            // as JPEG at quality 90. Every other case goes through PathFlattener and is saved as
            // PNG at quality 100.
            if (!@jf.Z())
            {
                if (@jf.khj().HasValue && @jf.khj().Value == FilterType.DCTDecode)
                {
                    // Width and height come from khi() and khl(). These are the same values
                    // CreateShape checks for zero before calling here. u() selects one-channel
                    // Gray8 over four-channel Rgba8888.
                    using (var @sKBitmap = BitmapExtensions.CreateBitmapFromBytes(@jf.khk(), @jf.khi(), @jf.khl(), @jf.u() ? SKColorType.Gray8 : SKColorType.Rgba8888, SKAlphaType.Unpremul))
                    {
                        BitmapExtensions.SaveJpeg(@sKBitmap, ms, 90);
                    }
                }
                else
                {
                    using (var @sKBitmap = PathFlattener.ToSkiaBitmap(@jf))
                    {
                        BitmapExtensions.SavePng(@sKBitmap, ms, 100);
                    }
                }
            }
            else
            {
                using (var @sKBitmap = PathFlattener.ToSkiaBitmap(@jf))
                {
                    BitmapExtensions.SavePng(@sKBitmap, ms, 100);
                }
            }

            // Parent() is set by CreateDocument only when the image lies inside a link region.
            // Without one, the picture element itself is positioned and returned.
            if (image.Parent() == null)
            {
                // Offsets are measured from container's top-left corner. Vertical coordinates grow
                // upward, so the top offset is container top minus image top. Example: container
                // top 700 and image top 650 give a downward offset of 50.
                var @sk = new ContainerElement4(this.document, new ReferencePair(new Point2D(image.GetLeft() - container.GetLeft(), container.GetTop() - image.GetTop()), new SizeD(image.GetWidth(), image.GetHeight())), ms);

                @sk.Paint().SetScale(0d);
                // The layer value is used as the rotation angle, negated for the output shape.
                @sk.SetRotation(-image.GetLayer());

                return @sk;
            }

            // The outer shape carries the position and rotation. Its paint and transform are
            // cleared so that only its effects content, the hyperlink paragraph, is visible.
            var @xObjectContent = new DrawableShape(this.document, new ReferencePair(new Point2D(image.GetLeft() - container.GetLeft(), container.GetTop() - image.GetTop()), new SizeD(image.GetWidth(), image.GetHeight())));

            @xObjectContent.Paint().SetScale(0d);
            @xObjectContent.Paint().Owner().Z();
            @xObjectContent.GetTransform().Z();
            @xObjectContent.SetRotation(-image.GetLayer());

            var @table = new ControlNode(this.document);

            // The inner picture gets only a size, not a position, because it sits inside the outer
            // shape's paragraph.
            var @shape2 = new ContainerElement4(this.document, new SizeGeometry(new SizeD(image.GetWidth(), image.GetHeight())), ms);
            @table.Context2().Add(new HyperlinkField(this.document, image.Parent().DescribeLocation(), new NodeAxis[] { @shape2 }));

            // Zero padding keeps the linked picture flush with the outer shape's edges.
            @xObjectContent.Effects().SetPadding(new Margins(0d));
            @xObjectContent.Effects().SetEnabled(true);
            @xObjectContent.Effects().GetContext().Add(@table);

            return @xObjectContent;
        }
    }

    /// <summary>
    /// Builds a vector shape from the path's point list, in a box the size of the path. The stroke
    /// or fill comes from the path's paint data. When kbg() holds a link region, the shape is
    /// wrapped in a transparent positioned shape containing a hyperlink, as for images.
    /// </summary>
    private SceneNode2 CreatePathShape(StrokedPath path, LayoutItem container)
    {
        var @xObjectContent = new DrawableShape(this.document, new SizeGeometry(new SizeD(path.GetWidth(), path.GetHeight())));
        @xObjectContent.Paint().Owner().Z();
        // The path builder is created with the path's own size. All points below are expressed
        // relative to the path box, not the page.
        var @pathUtility = @xObjectContent.Context2().olj().Z(new SizeD(path.GetWidth(), path.GetHeight()));

        // Points use GetWidth as x and GetHeight as y. They are shifted so that the path's left
        // and top become the origin, and y is flipped. Example: path left 100 and top 500 map the
        // point (130, 480) to (30, 20).
        @pathUtility.Z(new Point2D(path.Z()[0].GetWidth() - path.GetLeft(), path.GetTop() - path.Z()[0].GetHeight()));

        // The first point was used for the starting move. Each later point adds a segment with
        // u(point).
        for (int i = 1; i < path.Z().Length; i++)
        {
            @pathUtility.u(new Point2D(path.Z()[i].GetWidth() - path.GetLeft(), path.GetTop() - path.Z()[i].GetHeight()));
        }

        // The figure is closed only when there are at least two points and the first entry == the
        // last entry. A single-point path stays open.
        if (path.Z().Length > 1 && path.Z()[0] == path.Z()[path.Z().Length - 1])
        {
            @pathUtility.u();
        }

        // kaz() selects the stroke branch, which maps colour, width, cap, dash and join. Otherwise
        // the colour is applied through GetTransform() as a fill.
        if (path.kaz())
        {
            var @pathElement = @xObjectContent.Paint();

            @pathElement.Owner().Z(ConversionExtensions.ToColor(path.kba(), path.kbb()));
            @pathElement.SetScale(path.u());

            // Line caps other than Round and Square fall back to Flat.
            switch (path.kbc())
            {
                case LineCap.Round:
                    @pathElement.SetFooterStyle(KkKind.Round);
                    break;
                case LineCap.Square:
                    @pathElement.SetFooterStyle(KkKind.Square);
                    break;
                default:
                    @pathElement.SetFooterStyle(KkKind.Flat);
                    break;
            }

            // When kbe().llc() is false the stroke is dashed. Every other case is drawn solid.
            @pathElement.SetHeaderStyle(path.kbe().llc() == false ? DashStyle.Dash : DashStyle.Solid);

            // Line joins other than Round and Bevel fall back to Miter.
            switch (path.kbd())
            {
                case LineJoin.Round:
                    @pathElement.SetZoomMode(GlowEffect.Round);
                    break;
                case LineJoin.Bevel:
                    @pathElement.SetZoomMode(GlowEffect.Bevel);
                    break;
                default:
                    @pathElement.SetZoomMode(GlowEffect.Miter);
                    break;
            }

        }
        else
        {
            @xObjectContent.GetTransform().Z(ConversionExtensions.ToColor(path.kba(), path.kbb()));
        }

        // Without a link the path shape itself gets the position relative to container. The linked
        // branch below instead gives the position to the wrapper, and the inner shape keeps only
        // its size.
        if (path.kbg() == null)
        {
            @xObjectContent.SetOwner(new ReferencePair(new Point2D(path.GetLeft() - container.GetLeft(), container.GetTop() - path.GetTop()), new SizeD(path.GetWidth(), path.GetHeight())));

            return @xObjectContent;
        }

        // The wrapper has zero stroke scale and cleared paint and transform, so only its effects
        // content, the hyperlink around the path shape, renders.
        var @pdfXObjectContent = new DrawableShape(this.document, new ReferencePair(new Point2D(path.GetLeft() - container.GetLeft(), container.GetTop() - path.GetTop()), new SizeD(path.GetWidth(), path.GetHeight())));

        @pdfXObjectContent.Paint().SetScale(0d);
        @pdfXObjectContent.Paint().Owner().Z();
        @pdfXObjectContent.GetTransform().Z();

        var @tb = new ControlNode(this.document);
        @tb.Context2().Add(new HyperlinkField(this.document, path.kbg().DescribeLocation(), new NodeAxis[] { @xObjectContent }));

        @pdfXObjectContent.Effects().SetPadding(new Margins(0d));
        @pdfXObjectContent.Effects().SetEnabled(true);
        @pdfXObjectContent.Effects().GetContext().Add(@tb);

        return @pdfXObjectContent;
    }

    /// <summary>
    /// Wraps a table in a shape positioned relative to container. Its effects content is filled by
    /// AddTable, centred vertically and with zero padding.
    /// </summary>
    private SceneNode2 CreateTableShape(Grid2 table, LayoutItem container)
    {
        // The cast to LayoutItem selects the coordinate accessor. On Grid2 itself GetLeft()
        // returns the row list that AddTable iterates.
        var @pdfXObjectContent = new DrawableShape(this.document, new ReferencePair(new Point2D(((LayoutItem)table).GetLeft() - container.GetLeft(), container.GetTop() - table.GetTop()), new SizeD(table.GetWidth(), table.GetHeight())));

        @pdfXObjectContent.Paint().Owner().Z();

        var @pdfResources = @pdfXObjectContent.Effects();

        @pdfResources.SetJustification(Justification.Middle);
        @pdfResources.SetPadding(new Margins(0d));

        // The table's own bounds are passed as the area, so any indent AddTable computes is
        // measured against the table itself.
        this.AddTable(@pdfResources.GetContext(), table.GetBounds(), table);

        return @pdfXObjectContent;
    }

    /// <summary>
    /// Dispatches on the item's runtime type to the matching shape builder. It returns null for
    /// images with a zero dimension and for types it does not handle, and every caller skips nulls.
    /// </summary>
    private SceneNode2 CreateShape(LayoutItem item, LayoutItem container)
    {
        if (item is StrokedPath)
        {
            return this.CreatePathShape((StrokedPath)item, container);
        }
        else if (item is ScopedContext)
        {
            var @oF = (ScopedContext)item;

            // khi() and khl() are the bitmap dimensions used in CreateImageShape. A zero in either
            // would produce an empty bitmap, so the item is dropped.
            if (@oF.Origin().khi() == 0 || @oF.Origin().khl() == 0)
            {
                return null;
            }

            return this.CreateImageShape(@oF, container);
        }
        else if (item is Block)
        {
            var @tG = (Block)item;
            var posX = 0d;
            FontWeight2 direction;
            ElementFactory3 area;

            // Layers 0, 90 and 270 keep the block's box and only set the text direction. Any other
            // angle rotates the whole shape instead.
            switch (@tG.GetLayer())
            {
                case 0:
                    direction = FontWeight2.Horizontal;
                    area = new ReferencePair(new Point2D(@tG.GetLeft() - container.GetLeft(), container.GetTop() - @tG.GetTop()), new SizeD(@tG.GetWidth(), @tG.GetHeight()));
                    break;
                case 90:
                    direction = FontWeight2.BottomToTop;
                    area = new ReferencePair(new Point2D(@tG.GetLeft() - container.GetLeft(), container.GetTop() - @tG.GetTop()), new SizeD(@tG.GetWidth(), @tG.GetHeight()));
                    break;
                case 270:
                    direction = FontWeight2.TopToBottom;
                    area = new ReferencePair(new Point2D(@tG.GetLeft() - container.GetLeft(), container.GetTop() - @tG.GetTop()), new SizeD(@tG.GetWidth(), @tG.GetHeight()));
                    break;
                default:
                    direction = FontWeight2.Horizontal;
                    // For other angles the shape is rotated by the negated layer. The block's
                    // bounds are rebuilt around the old centre using the size from
                    // GetOrientation().
                    posX = -@tG.GetLayer();

                    // Centre of the current box. Example: left 100, right 200, bottom 300, top 400
                    // give (150, 350).
                    var position = new PageSize((@tG.GetLeft() + @tG.GetRight()) / 2d, (@tG.GetBottom() + @tG.GetTop()) / 2d);

                    // With GetOrientation() giving U() 80 and b() 20, the example centre yields
                    // Rectangle.Z(110, 340, 80, 20). This mutates the block, so later reads of its
                    // position see the new box.
                    @tG.SetBounds(Rectangle.Z(position.GetWidth() - @tG.GetOrientation().U() / 2d, position.GetHeight() - @tG.GetOrientation().b() / 2d, @tG.GetOrientation().U(), @tG.GetOrientation().b()));

                    area = new ReferencePair(new Point2D(@tG.GetLeft() - container.GetLeft(), container.GetTop() - @tG.GetTop()), new SizeD(@tG.GetOrientation().U(), @tG.GetOrientation().b()));
                    break;
            }

            var @pdfXObjectContent = new DrawableShape(this.document, area);

            @pdfXObjectContent.SetRotation(posX);

            @pdfXObjectContent.Paint().Owner().Z();

            var @pdfResources = @pdfXObjectContent.Effects();

            @pdfResources.SetJustification(Justification.Bottom);
            @pdfResources.SetPadding(new Margins(0d));
            @pdfResources.SetDirection(direction);

            // Block content is laid out through the same AddBlocks path as page bodies, with
            // GetOrientation() as the area and no column break pending.
            this.AddBlocks(@pdfResources.GetContext(), @tG.GetOrientation(), (SegmentChain)@tG, false);

            return @pdfXObjectContent;
        }
        else if (item is Grid2)
        {
            return this.CreateTableShape((Grid2)item, container);
        }

        return null;
    }

    /// <summary>
    /// Turns every group left in floatingRoot into page-anchored shapes. When groupShapes is set, a
    /// group with several children becomes one ShapeGroup whose children are placed relative to it.
    /// Otherwise each child gets its own anchor.
    /// </summary>
    private List<NodeAxis> BuildFloatingShapes(bool groupShapes)
    {
        var retVal = new List<NodeAxis>();

        foreach (LayoutNode5 pdfResources in this.floatingRoot.GetChildren())
        {
            // Single-child groups are never wrapped, even when grouping is on, because a group
            // adds nothing there.
            if (groupShapes && pdfResources.GetChildCount() > 1)
            {
                // Children are sorted by order first, so the group's child list keeps that order.
                pdfResources.SortByOrder();

                // Horizontal position is absolute from the page's left edge. Vertical position is
                // the page height minus the group's top, which turns the upward y axis into a
                // distance from the top. Example: page height 792 and top 700 give 92.
                var pdfPath = new RenderSettings(new Matrix(pdfResources.GetLeft(), UnitKind.Page, AlignmentKind.Absolute), new AxisSpec(this.pageSetup.Height() - pdfResources.GetTop(), UnitKind.Page, Fill.Page), new SizeD(pdfResources.GetWidth(), pdfResources.GetHeight()));

                pdfPath.Handler(ClipMode.BehindText);
                pdfPath.IsEnabled(true);
                pdfPath.IsDirty(false);
                // The item's generation value is cast to int and passed to Count on the anchor.
                pdfPath.Count((int)pdfResources.GetGeneration());

                var @pdfShape = new ShapeGroup(this.document, pdfPath);
                @pdfShape.Bounds(@pdfShape.GetOwner().Source());

                foreach (LayoutItem pdfShape2 in pdfResources.GetChildren())
                {
                    // The group is passed as the container, so each child's offsets are measured
                    // inside the group box.
                    var @pdfUniversalGroup = this.CreateShape(pdfShape2, pdfResources);

                    if (@pdfUniversalGroup != null)
                    {
                        @pdfShape.Children().Add(@pdfUniversalGroup);
                    }
                }

                retVal.Add(@pdfShape);
            }
            else
            {
                foreach (LayoutItem child in pdfResources.GetChildren())
                {
                    // Passing the child as its own container makes the offsets zero. The anchor
                    // created below carries the whole position.
                    var xObjectContent = this.CreateShape(child, child);

                    if (xObjectContent != null)
                    {
                        // The anchor takes its size from the shape's own geometry, via Source() on
                        // the owner set at construction.
                        var @pdfPath = new RenderSettings(new Matrix(child.GetLeft(), UnitKind.Page, AlignmentKind.Absolute), new AxisSpec(this.pageSetup.Height() - child.GetTop(), UnitKind.Page, Fill.Page), xObjectContent.GetOwner().Source());

                        @pdfPath.Handler(ClipMode.BehindText);
                        @pdfPath.IsEnabled(true);
                        @pdfPath.IsDirty(false);
                        @pdfPath.Count((int)child.GetGeneration());

                        xObjectContent.SetOwner(@pdfPath);

                        retVal.Add(xObjectContent);
                    }
                }

            }
        }

        return retVal;
    }

    /// <summary>
    /// Same construction as BuildFloatingShapes, for groups moved inline into a paragraph. The
    /// vertical offset is measured from area.kum() with Fill.Paragraph instead of the page height.
    /// Grouping is controlled by GetIndented rather than a parameter.
    /// </summary>
    private List<NodeAxis> BuildShapes(List<LayoutItem> groups, Rectangle area)
    {
        var retVal = new List<NodeAxis>();

        // groups come from CollectOverlappingFiltered on floatingRoot. Every element is cast to
        // LayoutNode5, so only group nodes may appear in the list.
        foreach (LayoutNode5 pdfResources2 in groups)
        {
            if (this.settings.GetIndented() && pdfResources2.GetChildCount() > 1)
            {
                pdfResources2.SortByOrder();

                var pdfPath = new RenderSettings(new Matrix(pdfResources2.GetLeft(), UnitKind.Page, AlignmentKind.Absolute), new AxisSpec(area.kum() - pdfResources2.GetTop(), UnitKind.Page, Fill.Paragraph), new SizeD(pdfResources2.GetWidth(), pdfResources2.GetHeight()));

                pdfPath.Handler(ClipMode.BehindText);
                pdfPath.IsEnabled(true);
                pdfPath.IsDirty(false);
                pdfPath.Count((int)pdfResources2.GetGeneration());

                var @pdfShape = new ShapeGroup(this.document, pdfPath);
                @pdfShape.Bounds(@pdfShape.GetOwner().Source());

                foreach (LayoutItem pdfShape in pdfResources2.GetChildren())
                {
                    var @pdfUniversalGroup = this.CreateShape(pdfShape, pdfResources2);

                    if (@pdfUniversalGroup != null)
                    {
                        @pdfShape.Children().Add(@pdfUniversalGroup);
                    }
                }

                retVal.Add(@pdfShape);
            }
            else
            {
                foreach (LayoutItem child in pdfResources2.GetChildren())
                {
                    var xObjectContent = this.CreateShape(child, child);

                    if (xObjectContent != null)
                    {
                        var @pdfPath = new RenderSettings(new Matrix(child.GetLeft(), UnitKind.Page, AlignmentKind.Absolute), new AxisSpec(area.kum() - child.GetTop(), UnitKind.Page, Fill.Paragraph), xObjectContent.GetOwner().Source());

                        @pdfPath.Handler(ClipMode.BehindText);
                        @pdfPath.IsEnabled(true);
                        @pdfPath.IsDirty(false);
                        @pdfPath.Count((int)child.GetGeneration());

                        xObjectContent.SetOwner(@pdfPath);
                        retVal.Add(xObjectContent);
                    }
                }
            }
        }

        return retVal;
    }

    /// <summary>
    /// Adds one border side to target. Borders that are null, or whose source reports ksh(), are
    /// skipped. CheckEnabled() picks a double line over a single one.
    /// </summary>
    private void ApplyBorder(Border border, BorderFlag side, FlagValueSet target)
    {
        if (border == null || border.GetSource().ksh())
        {
            return;
        }

        EdgeKind w8 = border.CheckEnabled() ? EdgeKind.Double : EdgeKind.Single;

        // Colour combines the border source with its weight. GetLevel() is passed through
        // TruncateToStep with step 20.
        target.UpdateFlagsDefault(side, w8, ConversionExtensions.ToColor(border.GetSource(), border.GetWeight()), RoundingHelper.TruncateToStep(20d, border.GetLevel()));
    }

    /// <summary>
    /// Emits a table into items. There is one row per entry of table.GetLeft() and one cell per
    /// distinct cell data object in each row. Merged cells are handled by column-span stepping and
    /// by start-row checks for vertical spans.
    /// </summary>
    private void AddTable(ScopeList items, Rectangle area, Grid2 table)
    {
        var @tableGraphic = new SequenceNode(this.document);
        // The table node is added before its rows are built, so it takes its place in items ahead
        // of anything added afterwards.
        items.Add(@tableGraphic);

        // The table indent is the table's left minus area.kuj(), stepped by 20. Left alignment,
        // zero margins and Z(false) are set alongside.
        @tableGraphic.Binding().Z(RoundingHelper.TruncateToStep(20d, ((LayoutItem)table).GetLeft() - area.kuj()));
        @tableGraphic.Binding().Z(HorizontalAlign.Left);
        @tableGraphic.Binding().Z(false);
        @tableGraphic.Binding().Z(new Margins(0d));

        for (var rr2 = 0; rr2 < table.GetLeft().Count; rr2++)
        {
            var pdfTableRow = table.GetLeft()[rr2];

            var yb = new ContainerNode(this.document);
            @tableGraphic.Items().Add(yb);

            // Each row height is exact, taken from the row's GetScale() with step 20. The two
            // following calls set its flags to false.
            yb.GetChildList().Z(new MeasureValue(RoundingHelper.TruncateToStep(20d, pdfTableRow.GetScale()), CellKind.Exact));
            yb.GetChildList().C(false);
            yb.GetChildList().Z(false);

            var rc3 = 0;

            // rc3 indexes the row's item list and is advanced by the column span Order() of each
            // cell. A cell spanning three columns is therefore visited once, and Order() must be
            // at least 1 for the loop to progress.
            while (rc3 < pdfTableRow.GetItems().Count)
            {
                var pdfTableCell = pdfTableRow.GetItems()[rc3];
                // jpn() gives the cell data shared by every position the cell covers, which
                // supplies size, borders and spans. The fill colour comes from the item itself
                // through jpk() and jpl().
                var pdfTableCell2 = pdfTableCell.jpn();

                var pdfText = new GroupNode2(this.document);
                yb.Context2().Add(pdfText);

                pdfText.GetAppearance().Z(new Alignment(RoundingHelper.TruncateToStep(20d, pdfTableCell2.GetWidth()), LengthUnit.Point));
                // A fill colour is set only when jpk() does not report ksh().
                if (pdfTableCell.jpk().ksh() == false)
                {
                    pdfText.GetAppearance().Z(ConversionExtensions.ToColor(pdfTableCell.jpk(), pdfTableCell.jpl()));
                }

                // Layers 90 and 270 map to vertical text directions. Any other value gives
                // horizontal text.
                switch (pdfTableCell2.GetLayer())
                {
                    case 90:
                        pdfText.GetAppearance().Z(FontWeight2.BottomToTop);
                        break;
                    case 270:
                        pdfText.GetAppearance().Z(FontWeight2.TopToBottom);
                        break;
                    default:
                        pdfText.GetAppearance().Z(FontWeight2.Horizontal);
                        break;
                }


                pdfText.GetAppearance().Z(new Margins(0d));

                // These two sides are applied in every row the cell covers, under the flags shown.
                // The remaining sides depend on whether this is the cell's first or last row.
                this.ApplyBorder(pdfTableCell2.LeftSpacing(), BorderFlag.Left, pdfText.GetAppearance().ocd());
                this.ApplyBorder(pdfTableCell2.TopSpacing(), BorderFlag.Right, pdfText.GetAppearance().ocd());

                // Rows() is the cell's starting row. Only there does the cell get its row span,
                // its third border and its content, so a vertically merged cell's text is written
                // exactly once.
                if (pdfTableCell2.Rows() == rr2)
                {
                    pdfText.SetRowCount(pdfTableCell2.Span());
                    pdfText.SetColumnCount(pdfTableCell2.Order());

                    this.ApplyBorder(pdfTableCell2.RightSpacing(), BorderFlag.Top, pdfText.GetAppearance().ocd());

                    if (pdfTableCell2.Frame() != null)
                    {
                        this.AddBlocks(pdfText.GetChildren(), pdfTableCell2.Frame().GetBounds(), pdfTableCell2.Frame(), false);
                    }
                }
                else
                {
                    // Rows covered by a vertical span after its start get only the column count,
                    // keeping the grid aligned without repeating content.
                    pdfText.SetColumnCount(pdfTableCell2.Order());
                }

                // The bottom border goes only on the last row of a vertical span. Example: a cell
                // starting at row 2 with Span 3 gets it at row 2 + 3 - 1 = 4.
                if (pdfTableCell2.Rows() + pdfTableCell2.Span() - 1 == rr2)
                {
                    this.ApplyBorder(pdfTableCell2.BottomSpacing(), BorderFlag.Bottom, pdfText.GetAppearance().ocd());
                }

                rc3 += pdfTableCell2.Order();
            }
        }
    }

    /// <summary>
    /// Collects consecutive runs of line that share the same GetWrapping() link object into one
    /// HyperlinkField. It formats them exactly as FillParagraph does. On return index points at the
    /// first run after the link, and font and format hold the last run's values, which the caller
    /// keeps using.
    /// </summary>
    private HyperlinkField CreateHyperlink(CumulativeSeries paragraph, TextLine line, ref int index, ref FontReader font, ref PageRequest format)
    {
        var pdfAdd1 = ((TextRun)line[index]);
        var pdfTag = pdfAdd1.GetWrapping();

        var pdfXObject = new HyperlinkField(this.document, pdfTag.DescribeLocation());

        pdfXObject.Ancestors(pdfTag.HasLocation());

        // The writer appends into the hyperlink's own children. Its justify flag follows
        // GetSortKeys, like the paragraph writer.
        var pdfTextPaginator = new TextRunWriter(this.document, pdfXObject.Children(), this.settings.GetSortKeys());

        // Accumulated rounding error, carried across every TruncateToStepWithError call for this
        // link so leftovers are not lost.
        var num = 0d;

        // Comparison is by reference on the wrapping object, so two adjacent links to the same
        // target stay separate when they are different objects.
        while (index < line.GetChildren().Count && ((TextRun)line[index]).GetWrapping() == pdfTag)
        {
            var @pdfAdd = ((TextRun)line[index]);

            font = @pdfAdd.GetPaint();

            // A run marked selected in a non-bold font is switched to the catalog family's
            // Select(true, …) variant. When the catalog lacks the family or Select returns null,
            // the original font is kept.
            if (@pdfAdd.GetSelected() && !font.IsBoldWeight())
            {
                font = FontFallbackResolver.GetCatalog()[font.FamilyName()]?.Select(true, font.HasEmbeddingRestriction()) ?? font;
            }

            // All four font keys get the same family name, so every script slot uses one font.
            format.PrimaryKey = font.FamilyName();
            format.SecondaryKey = font.FamilyName();
            format.TertiaryKey = font.FamilyName();
            format.QuaternaryKey = font.FamilyName();

            // The font size u() is floored at 1, so a zero-size run still produces a usable
            // format.
            format.LoadFactor = Math.Max(1d, @pdfAdd.u());
            format.IsPreloaded = font.IsBoldWeight();
            format.IsSliding = font.HasEmbeddingRestriction();
            format.Mode = ConversionExtensions.ToAlignment(@pdfAdd.GetAlignment());
            format.IsAsync = @pdfAdd.GetEnabled();
            format.ExpiryPolicy = ConversionExtensions.ToColor(@pdfAdd.GetDecoration(), @pdfAdd.y());
            format.IsSecure = @pdfAdd.HasUsableFont();
            // Vertical offset is the run's D() minus the line's orientation value, with step 2.
            format.RetryDelay = RoundingHelper.TruncateToStep(2d, @pdfAdd.D() - ((SegmentChain)line).GetOrientation());
            // format is one object reused for every run. These two values are reset here because
            // the branches below change them only for particular runs.
            format.MaxEntries = 100;
            format.Threshold = 0;

            // HasNoFont runs are treated as whitespace. They are merged with following matching
            // runs and emitted as spaces sized to the font's space advance.
            if (@pdfAdd.HasNoFont())
            {
                // Glyph 32 is the space character. 0.6 is used when the font gives no advance, and
                // the result is scaled by the run size. Example: advance 0.25 at size 12 gives 3
                // per space.
                var num1 = font.GetAdvance(32) ?? 0.6;

                var strokeWidth = num1 * @pdfAdd.u();

                index++;
                var num2 = @pdfAdd.GetRight();

                while (index < line.GetChildren().Count && ((TextRun)line[index]).GetWrapping() == pdfTag)
                {
                    var pdfAdd3 = ((TextRun)line.GetChildren()[index]);
                    // num2 moves to the next run's left before the match test, so the gap measured
                    // includes any spacing up to a non-matching run.
                    num2 = pdfAdd3.GetLeft();

                    // Merging stops at the first run that has a font or differs in paint, size,
                    // alignment, enabled flag, decoration or offset.
                    if (pdfAdd3.HasNoFont() == false || pdfAdd3.GetPaint() != @pdfAdd.GetPaint() || pdfAdd3.u() != @pdfAdd.u() || pdfAdd3.GetAlignment() != @pdfAdd.GetAlignment() || pdfAdd3.GetEnabled() != @pdfAdd.GetEnabled() || pdfAdd3.GetDecoration() != @pdfAdd.GetDecoration()
                        || pdfAdd3.D() != @pdfAdd.D())
                    {
                        break;
                    }

                    num2 = pdfAdd3.GetRight();
                    index++;
                }

                // When the link ends the line of a non-justified paragraph, line.y() is added to
                // the span.
                if (index >= line.GetChildren().Count && paragraph.GetLayout() != Alignment6.Justify && this.settings.GetSortKeys())
                {
                    num2 += line.y();
                }

                this.WriteRepeatedSpaces(pdfTextPaginator, format, strokeWidth, num2 - @pdfAdd.GetLeft(), ref num);

                // Steps back one, because the outer loop's index++ would otherwise skip the first
                // non-matching run.
                index--;
            }
            else
            {
                // The gap between this run's right edge and the next run's left becomes Threshold,
                // with rounding error kept in num. On the last run of a non-justified line,
                // line.y() is used instead.
                if (index < line.GetChildCount() - 1)
                {
                    double num3 = ((TextRun)line[index + 1]).GetLeft() - @pdfAdd.GetRight();

                    if (this.settings.GetSortKeys() && num3 != 0d)
                    {
                        format.Threshold = RoundingHelper.TruncateToStepWithError(20d, num3, ref num);
                    }
                }
                else if (paragraph.GetLayout() != Alignment6.Justify && this.settings.GetSortKeys())
                {
                    format.Threshold = RoundingHelper.TruncateToStepWithError(20d, line.y(), ref num);
                }

                var num4 = 0d;

                if (this.settings.GetSortKeys())
                {
                    // Natural width of the run is the sum of glyph advances from the current font.
                    // Missing advances count as 0.
                    var widthReader = new GlyphWidthReader();
                    widthReader.fontMetrics = font;

                    double num5;

                    // Without HasSymbolCMap, or without a single code in Z().Count(), the width is
                    // summed per character index. Otherwise the advance of that one code is used.
                    if (font.HasSymbolCMap() == false || @pdfAdd.Z().Count() == null)
                    {
                        num5 = @pdfAdd.Z().CharIndexes().Select(new Func<int, double>(widthReader.GetGlyphWidth)).Sum();
                    }
                    else
                    {
                        num5 = font.GetAdvance(@pdfAdd.Z().Count().Value) ?? 0d;
                    }

                    // Natural width is scaled by the run size. A zero result skips the stretch
                    // calculation, so no division by zero occurs.
                    var num6 = num5 * @pdfAdd.u();

                    if (num6 != 0d)
                    {
                        // The ratio of actual to natural width, in percent. Example: actual 44 and
                        // natural 40 give 110.
                        var num7 = @pdfAdd.GetWidth() / num6 * 100d;

                        // Within 75–125 percent the rounded ratio goes into MaxEntries, and only
                        // the residue becomes extra width. Example: at 110 the residue is 44 − 40
                        // × 110 / 100 = 0. At 150 MaxEntries stays 100 and the whole difference
                        // becomes extra width.
                        if (Math.Abs(100 - num7) <= 25)
                        {
                            var num8 = (int)Math.Round(num7);

                            format.MaxEntries = num8;
                            num4 = RoundingHelper.TruncateToStepWithError(20d, @pdfAdd.GetWidth() - (num6 * num8 / 100d), ref num);
                        }
                        else
                        {
                            num4 = RoundingHelper.TruncateToStepWithError(20d, @pdfAdd.GetWidth() - num6, ref num);
                        }
                    }
                }

                if (font.HasSymbolCMap() == false || @pdfAdd.Z().Count() == null)
                {
                    // The extra width is split evenly over the run's characters and handed to the
                    // writer, which distributes it when justifying.
                    var num9 = num4 / @pdfAdd.Z().Chars().Length;

                    foreach (var c in @pdfAdd.Z().Chars())
                    {
                        pdfTextPaginator.WriteChar(c, format, num9);
                    }
                }
                else
                {
                    // The symbol-map case writes the single code as one character and gives it all
                    // the extra width.
                    pdfTextPaginator.WriteChar(((char)@pdfAdd.Z().Count().Value), format, num4);
                }
            }
            index++;
        }

        // Pending text is flushed before any justification, so JustifyLine sees every run of the
        // link.
        pdfTextPaginator.FlushText();

        if (this.settings.GetSortKeys())
        {
            pdfTextPaginator.JustifyLine();
        }

        return pdfXObject;
    }

    /// <summary>
    /// Fills a vertical gap of space with empty paragraphs of exact line height, largest first from
    /// maxSize down to minSize. space is reduced by what was used, and the return value is the
    /// number of paragraphs added. AddBlocks relies on that count to find the first one.
    /// </summary>
    private int AddSpacingParagraphs(ScopeList items, ref double space, int maxSize, int minSize, bool allowFiller)
    {
        // The font of the new paragraphs is taken from the last paragraph's mark format when there
        // is one. Otherwise defaultFont is used.
        var @v = items.LastOrDefault() as ControlNode;
        PageRequest retVal;

        if (@v == null)
        {
            retVal = new PageRequest();

            retVal.PrimaryKey = defaultFont.Name();
            retVal.SecondaryKey = retVal.PrimaryKey;
            retVal.TertiaryKey = retVal.PrimaryKey;
            retVal.QuaternaryKey = retVal.PrimaryKey;
        }
        else
        {
            // Colour, the two flags and the alignment are reset, so spacing lines do not carry
            // visible styling from the text above.
            retVal = @v.SecondaryLink().Z().GetOwner();

            retVal.ExpiryPolicy = Color.q;
            retVal.IsSliding = false;
            retVal.IsPreloaded = false;
            retVal.Mode = Alignment2.None;

            // If any font key names an entry of the resource cache, where ResolveFont registers
            // generated fonts, the default font is used instead.
            if (this.document.GetResourceCache().kvh(retVal.PrimaryKey) || this.document.GetResourceCache().kvh(retVal.QuaternaryKey)
                || this.document.GetResourceCache().kvh(retVal.TertiaryKey) || this.document.GetResourceCache().kvh(retVal.SecondaryKey))
            {
                retVal.PrimaryKey = defaultFont.Name();
                retVal.SecondaryKey = retVal.PrimaryKey;
                retVal.TertiaryKey = retVal.PrimaryKey;
                retVal.QuaternaryKey = retVal.PrimaryKey;
            }
        }

        // u2 and retVal are each one object reused for every paragraph. They are handed over
        // through SetValues and Z with GetOwner() each time.
        var u2 = new TextStyle();

        var retVal2 = 0;
        ControlNode uc = null;
        // Greedy fill. Example: space 31 gives two paragraphs of 12 (leaving 7) and one of 7,
        // returning 3 with space 0. The same u2 keeps the last height i, which the remainder step
        // below reuses.
        for (var i = maxSize; i >= minSize; i--)
        {
            for (; space >= i; space -= i)
            {
                uc = new ControlNode(this.document);
                items.Add(uc);

                u2.Alignment = AlignmentMode.Exact;
                u2.Width = i;
                u2.Spacing = 0;
                u2.Margin = 0;

                uc.PrimaryLink().SetValues(u2.GetOwner());

                retVal.LoadFactor = i;
                uc.SecondaryLink().Z(retVal.GetOwner());

                retVal2++;
            }
        }

        // A remainder of 0.05 or more is handled below. When paragraphs were added, it becomes
        // Spacing on the last one. When none were added, it becomes a single filler paragraph only
        // if allowFiller is set.
        if (space >= 0.05)
        {
            if (uc == null)
            {
                if (allowFiller)
                {
                    uc = new ControlNode(this.document);
                    items.Add(uc);

                    // The filler's font size is the remainder rounded to the nearest half, floored
                    // at 1.
                    retVal.LoadFactor = Math.Max(1d, RoundingHelper.RoundToNearestHalf(space));
                    uc.SecondaryLink().Z(retVal.GetOwner());

                    u2.Alignment = AlignmentMode.Exact;

                    var num = 0d;

                    // The filler height is the stepped remainder, and what the stepping could not
                    // represent is written back to space.
                    u2.Width = RoundingHelper.TruncateToStepWithError(20d, space, ref num);
                    space = num;
                    u2.Spacing = 0;
                    u2.Margin = 0;
                    uc.PrimaryLink().SetValues(u2.GetOwner());
                    retVal2++;
                }
            }
            else
            {
                var num2 = 0d;

                // The leftover becomes Spacing on the last paragraph. Example: space 25 gives two
                // paragraphs of 12, and the remaining 1 becomes that Spacing.
                u2.Spacing = RoundingHelper.TruncateToStepWithError(20d, space, ref num2);
                space = num2;
                u2.Margin = 0;
                uc.PrimaryLink().SetValues(u2.GetOwner());
            }
        }

        return retVal2;
    }

    /// <summary>
    /// Writes spaces covering span, each spaceWidth wide. Without GetSortKeys it writes the whole
    /// count (example: span 30, width 6 gives 5 spaces). With it, more than three spaces means
    /// count − 1 plain ones and a last one whose Threshold is the remainder (span 32 gives 4 + 1
    /// with 2). Otherwise one space carries span − spaceWidth, stepped with error.
    /// </summary>
    private void WriteRepeatedSpaces(TextRunWriter writer, PageRequest format, double spaceWidth, double span, ref double error)
    {
        var num = (int)(span / spaceWidth);

        if (this.settings.GetSortKeys())
        {
            if (num > 3)
            {
                format.Threshold = 0;
                // Threshold is zeroed first because format may still carry a gap value from the
                // previous run.
                writer.WriteSpaces(num - 1, format, 0);
                span %= spaceWidth;

                format.Threshold = span;
                writer.WriteSpaces(1, format, 0);

                return;
            }

            if (span > 0)
            {
                format.Threshold = RoundingHelper.TruncateToStepWithError(20d, span - spaceWidth, ref error);
                writer.WriteSpaces(1, format, 0);
            }
        }
        else if (num > 0)
        {
            writer.WriteSpaces(num, format, 0);
        }
    }

    /// <summary>
    /// Writes the gap from start to end either as spaces or as a tab. Tab stops are added to or
    /// reused from the paragraph style's entries, and tabStops maps each stop to the smallest start
    /// position that used it. A stop is reused only when it lies within 1 unit of end, and error is
    /// cleared after every tab.
    /// </summary>
    private void WriteTabStop(TextRunWriter writer, ObjectStyle style, PageRequest format, bool keepFont, Rectangle area, CumulativeSeries paragraph, TextLine line, Dictionary<AngleValue, double> tabStops, double spaceWidth, double start, double end, bool firstLine, ref double error)
    {
        // Positions on later lines are shifted by the line's left minus the paragraph's
        // GetLastChild().
        if (firstLine == false)
        {
            start += line.GetLeft() - paragraph.GetLastChild();
        }

        double num;

        while (true)
        {
            num = end - start;

            // Gaps of 10 or less, or that fit no more than three spaces, are written as spaces.
            // Example: gap 20 with space width 6 is 3 spaces, so no tab is used.
            if (!(num > 10d) || (int)(num / spaceWidth) <= 3)
            {
                this.WriteRepeatedSpaces(writer, format, spaceWidth, num, ref error);
                return;
            }

            // On the first line, a gap that crosses GetLastChild() first gets a tab up to that
            // position, and the loop measures the rest from there.
            if (!firstLine || !(start < paragraph.GetLastChild()) || !(end >= paragraph.GetLastChild()))
            {
                break;
            }

            // Symbol fonts keep their own format for tabs. Otherwise a fallback-font format from
            // format.GetOwner() is used.
            if (keepFont)
            {
                writer.WriteBreak(BreakKind.Tab, format);
            }
            else
            {
                var @v = format.GetOwner();
                this.ApplyFallbackFont(@v);

                writer.WriteBreak(BreakKind.Tab, @v);
            }

            start = paragraph.GetLastChild();
        }

        // Start and end are made relative to area.kuj() and stepped by 20, the same units as the
        // stop positions compared below.
        var num2 = RoundingHelper.TruncateToStep(20d, start - area.kuj());
        var num3 = RoundingHelper.TruncateToStep(20d, end - area.kuj());

        // The first stop at or beyond the start decides the result: a new stop, reuse, or fallback
        // to spaces.
        foreach (var pdfTabStop in style.GetEntries().u())
        {
            if (pdfTabStop.nen() >= num2)
            {
                var num4 = tabStops[pdfTabStop];

                // When the gap ends before the smallest start that used this stop, a new left stop
                // is added at the gap's end and recorded with this start.
                if (num3 < num4)
                {
                    var pdfTabStop3 = new AngleValue(num3, AngleUnit.Left);
                    style.GetEntries().Z(pdfTabStop3);

                    tabStops[pdfTabStop3] = num2;
                }
                else
                {
                    // A stop more than 1 unit away from the end would misplace the text, so spaces
                    // are written instead.
                    if (Math.Abs(num3 - pdfTabStop.nen()) > 1)
                    {
                        this.WriteRepeatedSpaces(writer, format, spaceWidth, num, ref error);
                        return;
                    }

                    tabStops[pdfTabStop] = Math.Min(num4, num2);
                }

                if (keepFont)
                {
                    writer.WriteBreak(BreakKind.Tab, format);
                }
                else
                {
                    var @value = format.GetOwner();

                    this.ApplyFallbackFont(@value);

                    writer.WriteBreak(BreakKind.Tab, @value);
                }

                // The tab absorbs the position exactly, so accumulated rounding error is dropped.
                error = 0d;
                return;
            }
        }

        // When no stop lies at or beyond the start, a new left stop is created at the gap's end.
        var pdfTabStop2 = new AngleValue(num3, AngleUnit.Left);
        style.GetEntries().Z(pdfTabStop2);

        tabStops[pdfTabStop2] = num2;

        if (keepFont)
        {
            writer.WriteBreak(BreakKind.Tab, format);
        }
        else
        {
            var @value2 = format.GetOwner();

            this.ApplyFallbackFont(@value2);

            writer.WriteBreak(BreakKind.Tab, @value2);
        }

        error = 0d;
    }

    /// <summary>
    /// Builds one paragraph from a CumulativeSeries of lines. It sets alignment, indents and line
    /// spacing from the series relative to area, then writes every run through one TextRunWriter.
    /// Linked runs go through CreateHyperlink, and whitespace runs become spaces or tabs. Finally
    /// the last run format, reset, becomes the paragraph mark format.
    /// </summary>
    private void FillParagraph(ControlNode paragraph, Rectangle area, CumulativeSeries lines, bool allowTabStops)
    {
        var tb = paragraph.PrimaryLink().GetContext().GetOwner();

        tb.Padding = 0;

        tb.Underline = false;

        var useTabStops = false;

        switch (lines.GetLayout())
        {
            case Alignment6.Left:
            case Alignment6.Justify:
                // For left and justified paragraphs, Padding is orientation minus GetLastChild()
                // and Opacity is GetLastChild() minus the area's kuj(). Only these layouts may use
                // tab stops.
                tb.Padding = RoundingHelper.TruncateToStep(20d, lines.GetOrientation() - lines.GetLastChild());
                useTabStops = allowTabStops;
                tb.Opacity = RoundingHelper.TruncateToStep(20d, lines.GetLastChild() - area.kuj());

                // A single-line paragraph gets Height −1 and keeps the default anchor. Justified
                // paragraphs subtract an extra 1 before stepping.
                if (lines.GetChildren().Count == 1)
                {
                    tb.Height = -1;
                }
                else if (lines.GetLayout() == Alignment6.Left)
                {
                    tb.Height = RoundingHelper.TruncateToStep(20d, area.kul() - lines.SortByBottom());
                    tb.Anchor = HorizontalAlign.Left;
                }
                else
                {
                    tb.Height = RoundingHelper.TruncateToStep(20d, area.kul() - lines.SortByBottom() - 1d);
                    tb.Anchor = HorizontalAlign.Justify;
                }

                break;
            case Alignment6.Right:
                tb.Opacity = RoundingHelper.TruncateToStep(20d, lines.GetLastChild() - area.kuj());
                tb.Height = RoundingHelper.TruncateToStep(20d, area.kul() - lines.SortByBottom());
                tb.Anchor = HorizontalAlign.Right;
                break;
            case Alignment6.Center:
                tb.Opacity = RoundingHelper.TruncateToStep(20d, lines.GetLastChild() - area.kuj());
                tb.Height = RoundingHelper.TruncateToStep(20d, area.kul() - lines.SortByBottom());
                tb.Anchor = HorizontalAlign.Center;
                break;
        }

        // A positive SortByWidth() gives Multiple spacing with step 240. Zero or negative gives
        // Exact spacing from its absolute value with step 20.
        if (lines.SortByWidth() > 0d)
        {
            tb.Alignment = AlignmentMode.Multiple;
            tb.Width = RoundingHelper.TruncateToStep(240d, lines.SortByWidth());
        }
        else
        {
            tb.Alignment = AlignmentMode.Exact;
            tb.Width = RoundingHelper.TruncateToStep(20d, Math.Abs(lines.SortByWidth()));
        }

        paragraph.PrimaryLink().SetValues(tb);
        // One format object is reused for every run. Each run rewrites all its fields before use.
        var pdfText = new PageRequest();

        // Holds the current font for glyph width lookups. Its cached delegate reads currentFont at
        // call time, so switching fonts needs no new delegate.
        var @v = new RunWidthReader();

        var tw3 = new TextRunWriter(this.document, paragraph.Context2(), this.settings.GetSortKeys());

        Dictionary<AngleValue, double> dictionary = null;

        // The dictionary exists only when tab stops are allowed. WriteTabStop is never called
        // otherwise.
        if (useTabStops)
        {
            dictionary = new Dictionary<AngleValue, double>();
        }

        for (var num = 0; num < lines.GetChildren().Count; num++)
        {
            var @pjj = lines.GetChildren()[num] as TextLine;

            var num2 = 0d;
            // Error and font are reset per line, so rounding leftovers never cross lines.
            @v.currentFont = null;

            for (var num3 = 0; num3 < @pjj.GetChildren().Count; num3++)
            {
                var @pjj2 = ((TextRun)@pjj[num3]);

                if (@pjj2.GetWrapping() != null)
                {
                    // CreateHyperlink consumes the whole linked group and leaves num3 on the next
                    // run. The decrement cancels the loop's increment.
                    tw3.AddElement(this.CreateHyperlink(lines, @pjj, ref num3, ref @v.currentFont, ref pdfText));
                    num3--;
                    continue;
                }

                @v.currentFont = @pjj2.GetPaint();

                if (@pjj2.GetSelected() && !@v.currentFont.IsBoldWeight())
                {
                    @v.currentFont = FontFallbackResolver.GetCatalog()[@v.currentFont.FamilyName()]?.Select(true, @v.currentFont.HasEmbeddingRestriction()) ?? @v.currentFont;
                }

                pdfText.PrimaryKey = @v.currentFont.FamilyName();
                pdfText.SecondaryKey = @v.currentFont.FamilyName();
                pdfText.TertiaryKey = @v.currentFont.FamilyName();
                pdfText.QuaternaryKey = @v.currentFont.FamilyName();

                pdfText.LoadFactor = Math.Max(1d, @pjj2.u());
                pdfText.IsPreloaded = @v.currentFont.IsBoldWeight();
                pdfText.IsSliding = @v.currentFont.HasEmbeddingRestriction();
                pdfText.Mode = ConversionExtensions.ToAlignment(@pjj2.GetAlignment());
                pdfText.IsAsync = @pjj2.GetEnabled();
                pdfText.ExpiryPolicy = ConversionExtensions.ToColor(@pjj2.GetDecoration(), @pjj2.y());
                pdfText.IsSecure = @pjj2.HasUsableFont();
                pdfText.RetryDelay = RoundingHelper.TruncateToStep(2d, @pjj2.D() - ((SegmentChain)@pjj).GetOrientation());
                pdfText.MaxEntries = 100;
                pdfText.Threshold = 0;

                if (@pjj2.HasNoFont())
                {
                    var num4 = @v.currentFont.GetAdvance(32) ?? 0.6;

                    var strokeWidth = num4 * @pjj2.u();

                    num3++;

                    var num5 = @pjj2.GetRight();

                    while (num3 < @pjj.GetChildren().Count)
                    {
                        var @pjj3 = ((TextRun)@pjj.GetChildren()[num3]);
                        num5 = @pjj3.GetLeft();

                        if (@pjj3.HasNoFont() == false || @pjj3.GetPaint() != @pjj2.GetPaint() || @pjj3.u() != @pjj2.u() || @pjj3.GetAlignment() != @pjj2.GetAlignment() || @pjj3.GetEnabled() != @pjj2.GetEnabled() || @pjj3.GetDecoration() != @pjj2.GetDecoration()
                            || @pjj3.D() != @pjj2.D())
                        {
                            break;
                        }

                        num5 = @pjj3.GetRight();
                        num3++;
                    }

                    if (num3 >= @pjj.GetChildren().Count && lines.GetLayout() != Alignment6.Justify && this.settings.GetSortKeys())
                    {
                        num5 += @pjj.y();
                    }

                    // A merged gap becomes a tab only when tab stops are enabled and the gap ends
                    // before SortByBottom(). The run's font decides whether the tab keeps its
                    // format.
                    if (useTabStops && num5 < lines.SortByBottom())
                    {
                        this.WriteTabStop(tw3, paragraph.PrimaryLink(), pdfText, @v.currentFont.IsSymbolFont(), area, lines, @pjj, dictionary, strokeWidth, @pjj2.GetLeft(), num5, num == 0, ref num2);
                    }
                    else
                    {
                        this.WriteRepeatedSpaces(tw3, pdfText, strokeWidth, num5 - @pjj2.GetLeft(), ref num2);
                    }

                    // Same compensation as in CreateHyperlink: num3 already points past the merged
                    // runs.
                    num3--;
                }
                else
                {
                    if (num3 < @pjj.GetChildCount() - 1)
                    {
                        var num6 = ((TextRun)@pjj[num3 + 1]).GetLeft() - @pjj2.GetRight();

                        if (this.settings.GetSortKeys() && num6 != 0d)
                        {
                            pdfText.Threshold = RoundingHelper.TruncateToStepWithError(20d, num6, ref num2);
                        }
                    }
                    else if (lines.GetLayout() != Alignment6.Justify && this.settings.GetSortKeys())
                    {
                        pdfText.Threshold = RoundingHelper.TruncateToStepWithError(20d, @pjj.y(), ref num2);
                    }

                    var num7 = 0d;

                    if (this.settings.GetSortKeys())
                    {
                        double num8;

                        if (@v.currentFont.HasSymbolCMap() == false || @pjj2.Z().Count() == null)
                        {
                            // The width delegate is created once per reader and reused for every
                            // run.
                            num8 = @pjj2.Z().CharIndexes().Select(@v.widthSelector ?? (@v.widthSelector = new Func<int, double>(@v.GetCurrentGlyphWidth))).Sum();
                        }
                        else
                        {
                            num8 = @v.currentFont.GetAdvance(@pjj2.Z().Count().Value) ?? 0d;
                        }

                        var num9 = num8 * @pjj2.u();

                        if (num9 != 0d)
                        {
                            var num10 = @pjj2.GetWidth() / num9 * 100d;

                            if (Math.Abs(100 - num10) <= 25)
                            {
                                var num11 = (int)Math.Round(num10);

                                pdfText.MaxEntries = num11;
                                num7 = RoundingHelper.TruncateToStepWithError(20d, @pjj2.GetWidth() - (num9 * num11 / 100d), ref num2);
                            }
                            else
                            {
                                num7 = RoundingHelper.TruncateToStepWithError(20d, @pjj2.GetWidth() - num9, ref num2);
                            }
                        }
                    }

                    if (@v.currentFont.HasSymbolCMap() == false || @pjj2.Z().Count() == null)
                    {
                        var num12 = num7 / @pjj2.Z().Chars().Length;

                        foreach (var c in @pjj2.Z().Chars())
                        {
                            tw3.WriteChar(c, pdfText, num12);
                        }
                    }
                    else
                    {
                        tw3.WriteChar(((char)@pjj2.Z().Count().Value), pdfText, num7);
                    }
                }
            }
        }

        tw3.FlushText();

        if (this.settings.GetSortKeys())
        {
            tw3.JustifyLine();
        }

        // The paragraph mark format takes the fallback font unless the last font was a symbol
        // font. Alignment, the enabled flag, MaxEntries and Threshold are reset so the mark
        // carries no run-specific adjustments.
        if (pdfText != null)
        {
            if (@v.currentFont == null || @v.currentFont.IsSymbolFont() == false)
            {
                this.ApplyFallbackFont(pdfText);
            }

            pdfText.Mode = Alignment2.None;
            pdfText.IsAsync = false;
            pdfText.MaxEntries = 100;
            pdfText.Threshold = 0;

            paragraph.SecondaryLink().Z(pdfText.GetOwner());
        }
    }

    /// <summary>
    /// Replaces the four font keys with the defaultFont variant matching the format's two flags,
    /// treating missing flags as false. When Select finds no variant, NoFlagMatch() is used.
    /// </summary>
    private void ApplyFallbackFont(PageRequest format)
    {
        var @i = defaultFont.Select(format.IsPreloaded.GetValueOrDefault(), format.IsSliding.GetValueOrDefault()) ?? defaultFont.NoFlagMatch();

        format.PrimaryKey = @i.FamilyName();
        format.SecondaryKey = @i.FamilyName();
        format.TertiaryKey = @i.FamilyName();
        format.QuaternaryKey = @i.FamilyName();
    }

    /// <summary>
    /// Lays out block's children top to bottom into items. Each vertical gap is filled with spacing
    /// paragraphs, and text series become paragraphs and grids become tables. When needsBreak is
    /// set, the first paragraph produced also gets a column break, so the output for a new column
    /// starts there.
    /// </summary>
    private void AddBlocks(ScopeList items, Rectangle area, SegmentChain block, bool needsBreak)
    {
        // Inside a Columns parent, fillers are always allowed while a break is pending. The
        // floating-shape pull-in also applies only there.
        var y2 = block.GetParent() != null && block.GetParent().GetKind() == ConfigKind.Columns;

        var list = new List<LayoutItem>();

        for (var num = 0; num < block.GetChildCount(); num++)
        {
            var @efb = block[num];

            double num2;

            if (num > 0)
            {
                // Vertical coordinates grow upward, so a gap is the previous bottom minus this
                // top. Example: previous bottom 500 and top 480 give 20. The first child measures
                // from area.kum().
                num2 = block[num - 1].GetBottom() - @efb.GetTop();
            }
            else
            {
                num2 = area.kum() - @efb.GetTop();
            }

            var rr = 0;

            if (num2 >= 0.05)
            {
                if (y2 == false)
                {
                    // A following text series can absorb a leftover through its own spacing
                    // before, so a filler paragraph is allowed only for other item types.
                    rr = this.AddSpacingParagraphs(items, ref num2, 12, 6, (@efb is CumulativeSeries) == false);
                }
                else
                {
                    rr = this.AddSpacingParagraphs(items, ref num2, 12, 6, needsBreak || (@efb is CumulativeSeries) == false);

                    if (needsBreak && rr > 0)
                    {
                        // The spacing paragraphs were just appended, so Count − rr is the first of
                        // them, and it receives the pending column break.
                        var v = ((ControlNode)items[items.Count - rr]);

                        var a6 = new LineBreak(this.document, BreakKind.Column);

                        v.Context2().Add(a6);

                        needsBreak = false;
                    }
                }
            }

            double rr2 = 0;

            // Gaps under 0.05 are dropped, and their amount moves the item instead. Larger gaps
            // are stepped, and the unrepresented remainder shifts the item.
            if (num2 < 0.05)
            {
                rr2 = num2;
                num2 = 0;
            }
            else
            {
                num2 = RoundingHelper.TruncateToStepWithError(20d, num2, ref rr2);
            }

            // Shifting both edges keeps the height. The next child's gap is then measured from the
            // adjusted position.
            @efb.SetTop(@efb.GetTop() + rr2);
            @efb.SetBottom(@efb.GetBottom() + rr2);

            var a7 = @efb as CumulativeSeries;

            if (a7 != null)
            {
                var @v2 = new ControlNode(this.document);
                items.Add(@v2);

                // The remaining gap becomes the paragraph's width setting, with font size 0.
                @v2.PrimaryLink().SetWidth(num2);
                @v2.PrimaryLink().SetFontSize(0);

                if (needsBreak)
                {
                    var a5 = new LineBreak(this.document, BreakKind.Column);
                    @v2.Context2().Add(a5);

                    needsBreak = false;
                }

                // The first child is skipped when no spacing paragraph came before it. The band
                // checked runs from the top of the gap to the next non-text item or the area's
                // kuk() edge.
                if (this.settings.GetWriteBom() & y2)
                {
                    if (num > 0 || rr > 0)
                    {
                        var num3 = 0d;

                        if (num == block.GetChildCount() - 1)
                        {
                            num3 = a7.GetBottom() - area.kuk();
                        }
                        else if ((block[num + 1] is CumulativeSeries) == false)
                        {
                            num3 = a7.GetBottom() - block[num + 1].GetTop();
                        }

                        // The band spans the area width and has a negative height, built as
                        // Rectangle.Z(left, top of gap, width, −(height + gap + gap below)).
                        var shapeArea = Rectangle.Z(area.kuj(), a7.GetTop() + num2, area.U(), -a7.GetHeight() - num2 - num3);

                        // Floating items overlapping the band are removed from the pool and
                        // inserted into this paragraph, positioned relative to the band, so they
                        // are not emitted again later.
                        if (this.floatingRoot.CollectOverlappingFiltered(list, shapeArea, false, false) > 0)
                        {
                            this.floatingRoot.RemoveItems(list);

                            foreach (var child in this.BuildShapes(list, shapeArea))
                            {
                                @v2.Context2().Add(child);
                            }

                            list.Clear();
                        }
                    }
                }

                this.FillParagraph(@v2, area, a7, true);
            }
            else if (@efb is Grid2)
            {
                // A table cannot carry the column break itself, so an exact-height empty paragraph
                // with zero width and font size holds it.
                if (needsBreak)
                {
                    var spacer = new ControlNode(this.document);
                    items.Add(spacer);

                    spacer.PrimaryLink().SetUnit(AlignmentMode.Exact);

                    spacer.PrimaryLink().SetScale(1);
                    spacer.PrimaryLink().SetWidth(0);
                    spacer.PrimaryLink().SetFontSize(0);

                    var a6 = new LineBreak(this.document, BreakKind.Column);
                    spacer.Context2().Add(a6);

                    needsBreak = false;
                }

                // The table is moved by the stepped gap, which lowers it within the column.
                @efb.SetTop(@efb.GetTop() + num2);
                @efb.SetBottom(@efb.GetBottom() + num2);

                this.AddTable(items, area, ((Grid2)@efb));
            }
        }
    }

    /// <summary>
    /// Lays out a page body into sections of the document. A Columns child gets its own continuous
    /// section whose column definitions follow the child's columns. Other children go into a
    /// single-column section, opening a new one after a multi-column section. Spacing, paragraphs
    /// and tables follow the same rules as AddBlocks.
    /// </summary>
    private void AddPageContent(SegmentChain body)
    {
        var list = new List<LayoutItem>();

        // CreateDocument adds the page's section before calling here, so the last section is the
        // current page's.
        var section = this.document.Context2().LastOrDefault();

        for (int i = 0; i < body.GetChildCount(); i++)
        {
            LayoutItem a3 = body[i];

            // The gap to the first child is measured from the body's top.
            var num = (i > 0) ? body[i - 1].GetBottom() - a3.GetTop() : body.GetTop() - a3.GetTop();

            var columns = a3 as SegmentChain;

            if (columns != null && columns.GetKind() == ConfigKind.Columns)
            {
                var num2 = 0d;

                if (num >= 0.05)
                {
                    // A gap before a column block that follows another multi-column section is
                    // filled in a fresh single-column continuous section.
                    if (section.FillStyleValue().PaperSource().Count > 1)
                    {
                        section = new RootGroup(this.document);
                        this.document.Context2().Add(section);

                        section.Z(this.pageSetup.Clone());
                        section.FillStyleValue().PaperSource(new TrackCollection(1));
                        section.FillStyleValue().Scaling(DisplayType.Continuous);
                        this.AddSpacingParagraphs(section.Items(), ref num, 12, 6, true);
                    }
                    else
                    {
                        var v = section.Items().LastOrDefault() as ControlNode;

                        // When no spacing paragraph fits and a previous paragraph exists, the
                        // stepped gap is added to that paragraph's font size. The unused remainder
                        // is kept in num.
                        if (this.AddSpacingParagraphs(section.Items(), ref num, 12, 6, v == null) == 0 && v != null)
                        {
                            var num3 = 0d;

                            v.PrimaryLink().SetFontSize(v.PrimaryLink().GetFontSize() + RoundingHelper.TruncateToStepWithError(20d, num, ref num3));

                            num = num3;
                        }
                    }

                    num2 = num;

                    // The column block always gets a new continuous section after a gap.
                    section = new RootGroup(this.document);
                    this.document.Context2().Add(section);

                    section.Z(this.pageSetup.Clone());
                    section.FillStyleValue().Scaling(DisplayType.Continuous);
                }
                else
                {
                    num2 = num;

                    // Without a gap, the first child reuses the page's section. Later column
                    // blocks still get a section of their own.
                    if (i > 0)
                    {
                        section = new RootGroup(this.document);
                        this.document.Context2().Add(section);
                        section.Z(this.pageSetup.Clone());
                        section.FillStyleValue().Scaling(DisplayType.Continuous);
                    }
                }

                num = 0;

                // The whole unrounded gap moves the block, since the spacing above has already
                // consumed it.
                columns.SetTop(columns.GetTop() + num2);
                columns.SetBottom(columns.GetBottom() + num2);

                // One column definition per child. Z(false) is applied to the collection before
                // widths and gaps are set.
                section.FillStyleValue().PaperSource(new TrackCollection(columns.GetChildren().Count));
                section.FillStyleValue().PaperSource().Z(false);
                var c8 = section.FillStyleValue().PaperSource();

                for (int j = 0; j < columns.GetChildren().Count; j++)
                {
                    var a2 = columns.GetChildren()[j] as SegmentChain;

                    a2.SetTop(columns.GetTop());
                    a2.SetBottom(columns.GetBottom());

                    // Each column width comes from the child's width. The gap to the next column's
                    // left edge becomes its spacing, and the last column gets 0.
                    c8[j].u(RoundingHelper.TruncateToStep(20d, a2.GetWidth()));

                    if (j < columns.GetChildren().Count - 1)
                    {
                        c8[j].Z(RoundingHelper.TruncateToStep(20d, columns.GetChildren()[j + 1].GetLeft() - a2.GetRight()));
                    }
                    else
                    {
                        c8[j].Z(0d);
                    }

                    // Every column after the first starts with a column break carried by its first
                    // paragraph or spacer.
                    this.AddBlocks(section.Items(), a2.GetBounds(), a2, j > 0);

                    if (a2.GetChildCount() > 0)
                    {
                        // The block's bottom rises to the lowest column end it finds. body[i −
                        // 1].GetBottom() for the next child then measures from the content.
                        columns.SetBottom(Math.Min(columns.GetBottom(), a2[a2.GetChildCount() - 1].GetBottom()));
                    }
                }
            }
            else
            {
                // Ordinary content after a multi-column section needs a single-column continuous
                // section.
                if (section.FillStyleValue().PaperSource().Count > 1)
                {
                    section = new RootGroup(this.document);
                    this.document.Context2().Add(section);

                    section.Z(this.pageSetup.Clone());
                    section.FillStyleValue().PaperSource(new TrackCollection(1));

                    section.FillStyleValue().Scaling(DisplayType.Continuous);
                }

                if (num >= 0.05)
                {
                    this.AddSpacingParagraphs(section.Items(), ref num, 12, 6, ((a3 is CumulativeSeries) == false));
                }

                var posY = 0d;

                // Same remainder rule as AddBlocks: tiny gaps move the item, and larger ones are
                // stepped with the leftover applied as a shift.
                if (num < 0.05)
                {
                    posY = num;

                    num = 0;
                }
                else
                {
                    num = RoundingHelper.TruncateToStepWithError(20d, num, ref posY);
                }

                a3.SetTop(a3.GetTop() + posY);

                a3.SetBottom(a3.GetBottom() + posY);

                var a2 = a3 as CumulativeSeries;

                if (a2 != null)
                {
                    var tb = new ControlNode(this.document);

                    tb.PrimaryLink().SetWidth(num);
                    tb.PrimaryLink().SetFontSize(0);

                    section.Items().Add(tb);

                    // With GetWriteBom, floating items overlapping the paragraph's band are moved
                    // into it. The band reaches the next non-text child or the body's bottom.
                    if (this.settings.GetWriteBom())
                    {
                        var num2 = 0d;

                        if (i == body.GetChildCount() - 1)
                        {
                            num2 = a2.GetBottom() - body.GetBottom();
                        }
                        else if ((body[i + 1] is CumulativeSeries) == false)
                        {
                            num2 = a2.GetBottom() - body[i + 1].GetTop();
                        }

                        var area = Rectangle.Z(body.GetLeft(), a2.GetTop() + num, body.GetWidth(), -a2.GetHeight() - num - num2);

                        if (this.floatingRoot.CollectOverlappingFiltered(list, area, true, true) > 0)
                        {
                            this.floatingRoot.RemoveItems(list);

                            foreach (var child in this.BuildShapes(list, area))
                            {
                                tb.Context2().Add(child);
                            }

                            list.Clear();
                        }
                    }

                    this.FillParagraph(tb, body.GetBounds(), a2, true);
                }
                else
                {
                    var a4 = a3 as Grid2;
                    if (a4 != null)
                    {
                        // The table is moved by the stepped gap before it is emitted.
                        a3.SetTop(a3.GetTop() + num);
                        a3.SetBottom(a3.GetBottom() + num);

                        this.AddTable(section.Items(), body.GetBounds(), a4);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Paints the page with color. A page-sized rectangle anchored at the page origin behind the
    /// text is placed in a paragraph inside a new default header group, which replaces any existing
    /// groups. The margin set through y(0) is then zeroed.
    /// </summary>
    private void SetPageBackground(RootGroup section, Color color)
    {
        var pdfTableGraphic = new ControlNode(this.document);

        pdfTableGraphic.SecondaryLink().C(1d);

        var path = new RenderSettings(new Matrix(0d, UnitKind.Page, AlignmentKind.Absolute), new AxisSpec(0d, UnitKind.Page, Fill.Page), new SizeD(this.pageSetup.Width(), this.pageSetup.Height()));
        path.Handler(ClipMode.BehindText);
        path.Count(0);

        var @xObjectContent = new DrawableShape(this.document, path);
        @xObjectContent.Paint().Owner().Z();

        @xObjectContent.GetTransform().Z(color);

        pdfTableGraphic.Context2().Add(@xObjectContent);

        var header = new ItemGroup2(this.document, HeaderFooterSlot.Default);
        header.Items().Add(pdfTableGraphic);

        section.Groups().Clear();
        section.Groups().Add(header);
        section.FillStyleValue().Margins().y(0d);
    }

    /// <summary>
    /// Width of the space glyph (code 32) from the font, or 0.6 when the font has none. Layout
    /// helpers use it to estimate word gaps.
    /// </summary>
    private static double GetSpaceWidthRatio(FontReader font)
    {
        var x = font.GetAdvance(32) ?? 0.6;

        return x;
    }

    /// <summary>
    /// Entry point. Copies metadata, picks the page range from options, and builds one or more
    /// sections per selected page. It reports progress through RaiseChanged after each page. The
    /// three storage modes differ in how much content flows as paragraphs versus fixed shapes.
    /// </summary>
    public static DocumentModel CreateDocument(Document4 source, SerializerSettings options)
    {
        // Per-call state. The page count, settings and font cache live here because the delegates
        // created below are bound to it.
        var @x = new PageLayoutBuilder.DocumentContext();

        @x.settings = options;
        @x.document = new DocumentModel();

        if (source.GetMetadata().b() != null)
        {
            @x.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title] = source.GetMetadata().b();
        }

        if (source.GetMetadata().Z() != null)
        {
            @x.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Author] = source.GetMetadata().Z();
        }

        if (source.GetMetadata().U() != null)
        {
            @x.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Subject] = source.GetMetadata().U();
        }

        {
            var builder = new PageLayoutBuilder(@x.document, @x.settings);

            if (source.GetMetadata().kug() != null)
            {
                // Dates are converted to UTC and formatted with an embedded format string.
                @x.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.CreationDate] = source.GetMetadata().kug().Value.ToUniversalTime().ToString(EmbeddedStrings.GetString(-1352123986));
            }

            if (source.GetMetadata().kui() != null)
            {
                @x.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.LastModifiedOn] = source.GetMetadata().kui().Value.ToUniversalTime().ToString(EmbeddedStrings.GetString(-1352123986));
            }

            if (source.GetMetadata().C() != null)
            {
                @x.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Keywords] = source.GetMetadata().C();
            }

            // Document-wide paragraph spacing defaults are zeroed, so only the spacing paragraphs
            // created here add vertical space. Z on numbering gets 14.
            @x.document.GetParagraphFormat().y(0);
            @x.document.GetParagraphFormat().U(0);
            @x.document.GetNumbering().u(14);

            var num = 0;

            @x.pageCount = source.GetPageCollection().Count;

            int start;
            int end;
            // Without offsets, pages run from StartIndex for BlockSize pages, clipped to the last
            // page. Example: start 2, block 5, four pages gives 2..3 and a total of 2.
            if (@x.settings.GetOffsets() == null || @x.settings.GetOffsets().Length < 1)
            {
                start = @x.settings.GetStartIndex();
                end = Math.Min(@x.settings.GetStartIndex() + @x.settings.GetBlockSize() - 1, @x.pageCount - 1);

                num = end - start + 1;
            }
            else
            {
                // With offsets, the range spans the smallest offset (floored at 0) to the largest
                // offset below the page count. Example: offsets {1, 5, 3} with four pages give
                // 1..3, and the total counts 2.
                start = @x.settings.GetOffsets().Min();
                start = Math.Max(0, start);

                end = @x.settings.GetOffsets().Where(new Func<int, bool>(@x.IsPageIndexValid)).Max();
                end = Math.Min(@x.pageCount - 1, end);

                num = @x.settings.GetOffsets().Count(new Func<int, bool>(@x.IsPageIndexIncluded));
            }

            // Caches resolved fonts per style, so each font is built at most once per document.
            @x.ihl = new Dictionary<StyleBase, FontReader>();

            var fontResolver = new Func<StyleBase, FontReader>(@x.ResolveFont);

            var processed = 0;

            // One shader cache serves every page and is disposed after the last one.
            using (var systemFont = new ShaderCache())
            {
                for (var index = start; index <= end; index++)
                {
                    // Pages inside the range but not listed in the offsets are skipped.
                    if (@x.settings.GetOffsets() == null || @x.settings.GetOffsets().Length == 0 || @x.settings.GetOffsets().Contains(index))
                    {
                        var rs = source.GetPageCollection()[index];
                        var cG = rs.GetScaledSize();

                        var uF2 = SkiaRenderer.Create((ChartLayout)rs.GetCachedView(), default(Rectangle?), rs.GetTransformMatrix(), true, @x.settings.GetStrictMode(), @x.settings.GetValidateOnWrite(), @x.settings.GetPreserveReferences(), systemFont, fontResolver);

                        var list = new List<LayoutItem>();

                        // Link regions that pass ShouldKeepItem are attached to every text run
                        // whose box overlaps them. CreateHyperlink later groups those runs.
                        foreach (var qI2 in rs.GetParent().OfType<ColorStyle2>().Where(ElementFilters.itemFilter ?? (ElementFilters.itemFilter = new Func<ColorStyle2, bool>(ElementFilters.Instance.ShouldKeepItem))))
                        {
                            var tF2 = new GlyphRun2(qI2, Rectangle.Z(qI2.meq()));

                            if (uF2.GetFillLayer().CollectOverlappingFiltered(list, tF2.GetSource(), true, true) > 0)
                            {
                                foreach (var odF5 in list.OfType<TextRun>())
                                {
                                    odF5.Z(tF2);
                                }
                            }

                            // With GetFlushOnClose, images and items from the text layer that
                            // overlap a region by the 0.95 ratios also receive the link, which
                            // CreateImageShape and CreatePathShape turn into hyperlinks.
                            if (@x.settings.GetFlushOnClose())
                            {
                                if (uF2.GetImageLayer().CollectOverlappingWithRatios(list, tF2.GetSource(), true, true, 0.95f, 0.95f) > 0)
                                {
                                    foreach (var imageItem in list)
                                    {
                                        ((ScopedContext)imageItem).Parent(tF2);
                                    }
                                }

                                if (uF2.GetTextLayer().CollectOverlappingWithRatios(list, tF2.GetSource(), true, true, 0.95f, 0.95f) > 0)
                                {
                                    foreach (var pathItem in list)
                                    {
                                        ((StrokedPath)pathItem).Z(tF2);
                                    }
                                }
                            }
                        }

                        var xH2 = ((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)rs)).GetEmpty();

                        // When the page has xH2, text combines two embedded strings with its
                        // Info() width and height. It is later inserted as an image reference and
                        // bookmark at the start of the paragraph holding the floating shapes.
                        var text = xH2 == null ? null : $"{EmbeddedStrings.GetString(-1351780789)}{xH2.Info().GetWidth()}{EmbeddedStrings.GetString(-1352135955)}{xH2.Info().GetHeight()}";

                        // The background colour and its companion value are found before
                        // overlapping regions are carved and skewed pictures removed.
                        var MF2 = PageLayout.FindBackgroundColour(uF2, cG, out double num3);

                        PageLayout.CarveOverlappingRegions(uF2);

                        // Picture bands and dense clusters are grouped only in strict mode, each
                        // behind its own setting.
                        if (@x.settings.GetStrictMode())
                        {
                            if (@x.settings.GetIncludeHeader())
                            {
                                PageLayout.GroupPictureBands(uF2);
                            }

                            if (@x.settings.GetUseCompression())
                            {
                                PageLayout.CollectDenseClusters(uF2);
                            }
                        }

                        PageLayout.RemoveSkewedPictures(uF2, cG, true);

                        var parent = @x.document.Context2().LastOrDefault();
                        // The first page opens a continuous section. Later pages open a new-page
                        // section, and get an empty default header group when the previous section
                        // had any groups.
                        if (parent == null)
                        {
                            parent = new RootGroup(@x.document);
                            parent.FillStyleValue().Scaling(DisplayType.Continuous);
                        }
                        else
                        {
                            var num4 = parent.Groups().Count > 0;

                            parent = new RootGroup(@x.document);
                            parent.FillStyleValue().Scaling(DisplayType.NewPage);

                            if (num4)
                            {
                                var yP3 = new ItemGroup2(@x.document, HeaderFooterSlot.Default);
                                parent.Groups().Add(yP3);
                            }
                        }

                        @x.document.Context2().Add(parent);

                        // pageSetup must point at this page's section before SetPageBackground or
                        // layout runs, since both read it.
                        builder.pageSetup = parent.FillStyleValue();
                        var @pdfPageContent = builder.pageSetup;

                        // Page size is stepped by 20 from the scaled size. A wider-than-tall page
                        // is marked landscape.
                        @pdfPageContent.Width(RoundingHelper.TruncateToStep(20d, cG.Width()));
                        @pdfPageContent.Height(RoundingHelper.TruncateToStep(20d, cG.Height()));

                        if (cG.Width() > cG.Height())
                        {
                            @pdfPageContent.Orientation2(CqFlag.Landscape);
                        }

                        // Margins come from the detected paper size's defaults when bQ.Z finds
                        // one. Otherwise the section's current margins are kept.
                        var area = bQ.Z(@pdfPageContent.DetectPaperSize(), @pdfPageContent.Orientation());

                        if (area != null)
                        {
                            area = area.mcp();
                            @pdfPageContent.Margins(area);
                        }
                        else
                        {
                            area = @pdfPageContent.Margins();
                        }

                        var posX = 0d;

                        // Three margin sides, set through C, u and y, are zeroed. Only the content
                        // box check below narrows U, b and D.
                        area.C(posX);
                        area.u(posX);
                        area.y(posX);

                        // A background is painted only when the colour is not ksh() and differs
                        // from PresetVectors.C.
                        if (MF2.ksh() == false && PageLayout.AreColoursEqual(MF2, PresetVectors.C) == false)
                        {
                            builder.SetPageBackground(parent, ConversionExtensions.ToColor(MF2, num3));
                        }

                        // Each page starts with an empty pool, so shapes never leak between pages.
                        builder.floatingRoot = new LayoutNode5();

                        switch (@x.settings.CreateInstance())
                        {
                            // Flowing mode places images, shapes, vertical text and detected
                            // tables in the floating pool. Horizontal text flows as paragraphs,
                            // and whatever AddPageContent does not pull inline is anchored to the
                            // page's first paragraph.
                            case StorageMode.Flowing:

                                builder.floatingRoot.AddChildren(uF2.GetImageLayer());
                                PageLayout.ConvertSourceSegments(uF2.GetShapeLayer(), builder.floatingRoot);

                                if (@x.settings.GetEmitDefaults())
                                {
                                    // Detected tables are also added to the fill layer, so the
                                    // main hierarchy below sees them. Unique and matching entries
                                    // go into the pool.
                                    var list2 = PageLayout.FindTables(uF2, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio)));

                                    if (list2.Count > 0)
                                    {
                                        var uniqueTables = PageLayout.RemoveDuplicateTables(list2);
                                        var matchingTables = PageLayout.ExtractMatchingTables(list2, builder.floatingRoot);

                                        builder.floatingRoot.GetChildren().AddRange(uniqueTables);
                                        builder.floatingRoot.GetChildren().AddRange(matchingTables);

                                        uF2.GetFillLayer().GetChildren().AddRange(list2);
                                    }
                                }

                                PageLayout.AssignCaptions(uF2, false, 0.6);

                                builder.floatingRoot.AddChildren(uF2.GetTextLayer());

                                // Text rotated 90 and 270 is grouped into blocks inside the pool,
                                // not the flow.
                                PageLayout.GroupStripsIntoBlocks(PageLayout.BuildHierarchy(uF2.GetStrokeLayer(), 0d, 6.0, false, false, true, 90, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio))), 90, double.MinValue, builder.floatingRoot);
                                PageLayout.GroupStripsIntoBlocks(PageLayout.BuildHierarchy(uF2.GetClipLayer(), 0d, 6.0, false, false, true, 270, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio))), 270, double.MinValue, builder.floatingRoot);

                                var tF3 = PageLayout.BuildHierarchy(uF2.GetFillLayer(), 0d, 6.0, true, true, false, 0, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio)));

                                // Margins only shrink to fit the content, never grow. The content
                                // box is snapped to the resulting margins, its bottom set to 0,
                                // and margin Z zeroed.
                                if (tF3.GetChildCount() > 0)
                                {
                                    var left = Math.Min(area.U(), RoundingHelper.TruncateToStep(20d, tF3.GetLeft()));
                                    tF3.SetLeft(left);
                                    area.U(left);
                                    area.b(Math.Min(area.b(), RoundingHelper.TruncateToStep(20d, @pdfPageContent.Width() - tF3.GetRight())));
                                    tF3.SetRight(@pdfPageContent.Width() - area.b());
                                    area.D(Math.Min(area.D(), RoundingHelper.TruncateToStep(20d, @pdfPageContent.Height() - tF3.GetTop())));
                                    tF3.SetTop(@pdfPageContent.Height() - area.D());
                                    tF3.SetBottom(0d);
                                    area.Z(0d);

                                    var fixedBlocks = tF3.GetChildren().Where(ElementFilters.blockFilter ?? (ElementFilters.blockFilter = new Func<LayoutItem, bool>(ElementFilters.Instance.IsFixedBlock)));

                                    // Column blocks span the full content width. The first column
                                    // starts at the box's left, the last ends at its right, inner
                                    // columns grow by 0.05, and all share the box's top and
                                    // bottom.
                                    foreach (SegmentChain fixedBlock in fixedBlocks)
                                    {
                                        for (var qAj6 = 0; qAj6 < fixedBlock.GetChildren().Count; qAj6++)
                                        {
                                            var qAj7 = fixedBlock[qAj6] as SegmentChain;

                                            if (qAj6 == 0)
                                            {
                                                qAj7.SetLeft(tF3.GetLeft());
                                            }

                                            if (qAj6 == fixedBlock.GetChildren().Count - 1)
                                            {
                                                qAj7.SetRight(tF3.GetRight());
                                            }
                                            else
                                            {
                                                qAj7.SetRight(qAj7.GetRight() + 0.05);
                                            }

                                            qAj7.SetTop(tF3.GetTop());
                                            qAj7.SetBottom(tF3.GetBottom());
                                        }
                                    }
                                }

                                // With GetIndented, pooled items are clustered by distance 2.
                                // Otherwise they are wrapped as one group, since BuildShapes and
                                // BuildFloatingShapes expect group nodes.
                                if (@x.settings.GetIndented())
                                {
                                    var pdfParagraph = builder.floatingRoot.ClusterByDistance(2d);
                                    builder.floatingRoot.ClearChildren();

                                    builder.floatingRoot = pdfParagraph;
                                }
                                else
                                {
                                    var pdfParagraph = new LayoutNode5();
                                    pdfParagraph.AddChildren(builder.floatingRoot);

                                    builder.floatingRoot = new LayoutNode5();
                                    builder.floatingRoot.AddChild(pdfParagraph);
                                }

                                builder.AddPageContent(tF3);

                                if (tF3.GetChildCount() > 0)
                                {
                                    // Space left below the last block reduces the bottom margin of
                                    // every section from this page onward.
                                    var num6 = tF3.GetBottom() - tF3.GetChildren().Last().GetBottom();

                                    if (num6 > 0.05)
                                    {
                                        for (var k = @x.document.Context2().IndexOf(parent); k < @x.document.Context2().Count; k++)
                                        {
                                            var @pdfPageContent2 = @x.document.Context2()[k].FillStyleValue().Margins();

                                            @pdfPageContent2.Z(RoundingHelper.TruncateToStep(20d, @pdfPageContent2.Z() - num6));
                                        }
                                    }
                                }

                                // Every section of this page except the last gets an empty
                                // paragraph at its end.
                                for (var num7 = @x.document.Context2().IndexOf(parent); num7 < @x.document.Context2().Count - 1; num7++)
                                {
                                    @x.document.Context2()[num7].Items().Add(new ControlNode(@x.document));
                                }

                                ControlNode uc = null;

                                // The first paragraph found from this page's section onward
                                // anchors the remaining floating shapes. One is created when none
                                // exists.
                                for (var num8 = @x.document.Context2().IndexOf(parent); num8 < @x.document.Context2().Count && uc == null; num8++)
                                {
                                    uc = @x.document.Context2()[num8].Items().Z(true, new NodeKind[]
                                    {
                                        NodeKind.Paragraph
                                    }).FirstOrDefault() as ControlNode;
                                }

                                if (uc == null)
                                {
                                    uc = new ControlNode(@x.document);
                                    parent.Items().Add(uc);
                                }

                                var list3 = builder.BuildFloatingShapes(@x.settings.GetIndented());

                                if (list3.Count > 0)
                                {
                                    foreach (var qI3 in list3)
                                    {
                                        uc.Context2().Add(qI3);
                                    }
                                }

                                if (string.IsNullOrEmpty(text) == false)
                                {
                                    uc.Context2().Insert(0, new ImageReference(@x.document, text));
                                    uc.Context2().Insert(1, new BookmarkNode(@x.document, text));
                                }

                                break;
                            // Continuous mode puts all content, including the main text blocks,
                            // into the floating pool. The page becomes one paragraph holding
                            // shapes.
                            case StorageMode.Continuous:

                                builder.floatingRoot.AddChildren(uF2.GetImageLayer());
                                PageLayout.ConvertSourceSegments(uF2.GetShapeLayer(), builder.floatingRoot);

                                PageLayout.AssignCaptions(uF2, false, 0.6);

                                builder.floatingRoot.AddChildren(uF2.GetTextLayer());

                                var qAj10 = PageLayout.BuildHierarchy(uF2.GetFillLayer(), 0d, 6.0, true, true, false, 0, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio)));

                                if (qAj10.GetChildCount() > 0)
                                {
                                    var left = Math.Min(area.U(), RoundingHelper.TruncateToStep(20d, qAj10.GetLeft()));
                                    qAj10.SetLeft(left);
                                    area.U(left);
                                    area.b(Math.Min(area.b(), RoundingHelper.TruncateToStep(20d, @pdfPageContent.Width() - qAj10.GetRight())));
                                    qAj10.SetRight(@pdfPageContent.Width() - area.b());
                                    area.D(Math.Min(area.D(), RoundingHelper.TruncateToStep(20d, @pdfPageContent.Height() - qAj10.GetTop())));
                                    qAj10.SetTop(@pdfPageContent.Height() - area.D());
                                    qAj10.SetBottom(0d);
                                    area.Z(0d);

                                    // The main blocks are grouped into the pool with distance 2.
                                    PageLayout.GroupStripsIntoBlocks(qAj10, 0, 2d, builder.floatingRoot);
                                }

                                PageLayout.GroupStripsIntoBlocks(PageLayout.BuildHierarchy(uF2.GetStrokeLayer(), 0d, 6.0, false, false, true, 90, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio))), 90, double.MinValue, builder.floatingRoot);
                                PageLayout.GroupStripsIntoBlocks(PageLayout.BuildHierarchy(uF2.GetClipLayer(), 0d, 6.0, false, false, true, 270, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio))), 270, double.MinValue, builder.floatingRoot);

                                if (@x.settings.GetIndented())
                                {
                                    var pdfParagraph2 = builder.floatingRoot.ClusterByDistance(2.0);

                                    builder.floatingRoot.ClearChildren();

                                    builder.floatingRoot = pdfParagraph2;
                                }
                                else
                                {
                                    var pdfParagraph2 = new LayoutNode5();
                                    pdfParagraph2.AddChildren(builder.floatingRoot);

                                    builder.floatingRoot = new LayoutNode5();
                                    builder.floatingRoot.AddChild(pdfParagraph2);
                                }

                                var pdfTabStop = new ControlNode(@x.document);
                                parent.Items().Add(pdfTabStop);

                                var list4 = builder.BuildFloatingShapes(@x.settings.GetIndented());

                                if (list4.Count > 0)
                                {
                                    foreach (var qAj12 in list4)
                                    {
                                        pdfTabStop.Context2().Add(qAj12);
                                    }
                                }

                                if (string.IsNullOrEmpty(text) == false)
                                {
                                    pdfTabStop.Context2().Insert(0, new ImageReference(@x.document, text));
                                    pdfTabStop.Context2().Insert(1, new BookmarkNode(@x.document, text));
                                }

                                break;
                            // Exact mode is like Continuous. The hierarchy flags differ, grouping
                            // uses no minimum distance, and shapes are never clustered or grouped.
                            case StorageMode.Exact:
                                builder.floatingRoot.AddChildren(uF2.GetImageLayer());
                                PageLayout.ConvertSourceSegments(uF2.GetShapeLayer(), builder.floatingRoot);

                                PageLayout.AssignCaptions(uF2, false, 0.6);

                                builder.floatingRoot.AddChildren(uF2.GetTextLayer());

                                var qAj = PageLayout.BuildHierarchy(uF2.GetFillLayer(), 0d, 6.0, false, true, true, 0, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio)));

                                if (qAj.GetChildCount() > 0)
                                {
                                    var left = Math.Min(area.U(), RoundingHelper.TruncateToStep(20d, qAj.GetLeft()));
                                    qAj.SetLeft(left);
                                    area.U(left);
                                    area.b(Math.Min(area.b(), RoundingHelper.TruncateToStep(20d, @pdfPageContent.Width() - qAj.GetRight())));
                                    qAj.SetRight(@pdfPageContent.Width() - area.b());
                                    area.D(Math.Min(area.D(), RoundingHelper.TruncateToStep(20d, @pdfPageContent.Height() - qAj.GetTop())));
                                    qAj.SetTop(@pdfPageContent.Height() - area.D());
                                    qAj.SetBottom(0d);
                                    area.Z(0d);

                                    PageLayout.GroupStripsIntoBlocks(qAj, 0, double.MinValue, builder.floatingRoot);
                                }

                                PageLayout.GroupStripsIntoBlocks(PageLayout.BuildHierarchy(uF2.GetStrokeLayer(), 0d, 6.0, false, false, true, 90, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio))), 90, double.MinValue, builder.floatingRoot);
                                PageLayout.GroupStripsIntoBlocks(PageLayout.BuildHierarchy(uF2.GetClipLayer(), 0d, 6.0, false, false, true, 270, builder.floatingRoot, LineHeightCache.lineHeightRatio ?? (LineHeightCache.lineHeightRatio = new Func<FontReader, double>(PageLayoutBuilder.GetSpaceWidthRatio))), 270, double.MinValue, builder.floatingRoot);

                                var pdfParagraph3 = new LayoutNode5();
                                pdfParagraph3.AddChildren(builder.floatingRoot);

                                builder.floatingRoot = new LayoutNode5();
                                builder.floatingRoot.AddChild(pdfParagraph3);

                                var pdfTabStop2 = new ControlNode(@x.document);
                                parent.Items().Add(pdfTabStop2);

                                var list5 = builder.BuildFloatingShapes(false);

                                if (list5.Count > 0)
                                {
                                    foreach (var qI5 in list5)
                                    {
                                        pdfTabStop2.Context2().Add(qI5);
                                    }
                                }

                                if (string.IsNullOrEmpty(text) == false)
                                {
                                    pdfTabStop2.Context2().Insert(0, new ImageReference(@x.document, text));
                                    pdfTabStop2.Context2().Insert(1, new BookmarkNode(@x.document, text));
                                }

                                break;
                        }

                        // processed counts only pages actually built, so progress ends at num.
                        @x.settings.RaiseChanged(++processed, num);

                    }
                }
            }


            return @x.document;
        }

    }

    #region Internal Classes

    /// <summary>
    /// Adapts a font's glyph advance to a width delegate for CreateHyperlink, treating missing
    /// advances as 0.
    /// </summary>
    private sealed class GlyphWidthReader
    {
        public FontReader fontMetrics;

        internal double GetGlyphWidth(int glyph)
        {
            return this.fontMetrics.GetAdvance(glyph) ?? 0;
        }
    }

    private sealed partial class TextRunWriter
    {
        /// <summary>
        /// Owning document for the runs and breaks this writer creates.
        /// </summary>
        private readonly DocumentModel document;
        /// <summary>
        /// Characters collected for the current format. They are emitted as one run by FlushText.
        /// </summary>
        private readonly StringBuilder buffer;
        /// <summary>
        /// Format of the buffered text. It is null after every flush, so the next character always
        /// sets a new one.
        /// </summary>
        private PageRequest currentFormat;
        /// <summary>
        /// When set, extra widths are collected and spread over the runs by JustifyLine.
        /// </summary>
        private readonly bool justify;
        /// <summary>
        /// Characters counted since the last JustifyLine. It divides the extra width.
        /// </summary>
        private int charCount;
        /// <summary>
        /// Index of the first run of the current justification segment, or −1 when none is open.
        /// </summary>
        private int firstRunIndex;
        /// <summary>
        /// Sum of the extra widths passed with each character since the last JustifyLine.
        /// </summary>
        private double extraWidth;

        public TextRunWriter(DocumentModel document, LinkCollection runs, bool justify)
        {
            this.document = document;
            this.ihi = runs;
            this.buffer = new StringBuilder();
            this.currentFormat = null;
            this.justify = justify;
            this.extraWidth = 0.0;
            this.charCount = 0;
            this.firstRunIndex = -1;
        }

        /// <summary>
        /// Appends one character. Tab and newline become breaks, and other control characters are
        /// dropped. When justifying, a separator space first closes and justifies the current
        /// segment and then opens the next one. A format that differs from the current one flushes
        /// the buffer, so each run has a single format.
        /// </summary>
        public void WriteChar(char ch, PageRequest format, double extra)
        {
            if (ch < ' ')
            {
                if (ch != '\t')
                {
                    if (ch == '\n')
                    {
                        this.WriteBreak(BreakKind.Line, format);
                    }
                }
                else
                {
                    this.WriteBreak(BreakKind.Tab, format);
                }
            }
            else
            {
                if (this.justify)
                {
                    if (TextIterators.IsSeparatorSpace(ch))
                    {
                        this.FlushText();
                        this.JustifyLine();
                    }

                    // The segment starts at the run index the next flush will use. The buffer is
                    // always empty when no segment is open.
                    if (this.firstRunIndex == -1)
                    {
                        this.firstRunIndex = this.ihi.Count;
                    }

                    this.charCount++;
                    this.extraWidth += extra;
                }

                if (this.currentFormat == null || !this.currentFormat.Equals(format))
                {
                    this.FlushText();
                    this.currentFormat = format.GetOwner();
                }

                this.buffer.Append(ch);
            }
        }

        /// <summary>
        /// Writes count separate spaces. With justify on, each one closes the previous segment.
        /// </summary>
        public void WriteSpaces(int count, PageRequest format, double extra)
        {
            while (count-- > 0)
            {
                this.WriteChar(' ', format, extra);
            }
        }

        public void WriteBreak(BreakKind kind, PageRequest format)
        {
            // Buffered text is flushed before the break is added, so runs and breaks keep their
            // order.
            this.FlushText();

            if (this.justify)
            {
                this.JustifyLine();
            }

            var a6 = new LineBreak(this.document, kind);

            a6.GetLink().Z(format.GetOwner());
            this.ihi.Add(a6);
        }

        /// <summary>
        /// Adds a finished element such as a hyperlink after flushing, closing any justification
        /// segment first.
        /// </summary>
        public void AddElement(NodeAxis element)
        {
            this.FlushText();

            if (this.justify)
            {
                this.JustifyLine();
            }

            this.ihi.Add(element);
        }

        /// <summary>
        /// Spreads the collected extra width. Each run from firstRunIndex gets the per-character
        /// average added once to its Style().lbm(), stepped with carried error. Example: extra 6
        /// over 3 characters adds 2 per run. The counters reset even when there is no extra.
        /// </summary>
        public void JustifyLine()
        {
            if (this.extraWidth != 0)
            {
                var num = this.extraWidth / this.charCount;
                double num2 = 0;

                for (int j = this.firstRunIndex; j < this.ihi.Count; j++)
                {
                    var run = (this.ihi[j] as TextRun5);

                    run.Style().y(RoundingHelper.TruncateToStepWithError(20d, run.Style().lbm() + num, ref num2));
                }

                this.extraWidth = 0;
            }

            this.charCount = 0;
            this.firstRunIndex = -1;
        }

        /// <summary>
        /// Emits the buffer as one run with the current format and clears both. Calling it with an
        /// empty buffer only clears the format.
        /// </summary>
        public void FlushText()
        {
            if (this.buffer.Length > 0)
            {
                var run = new TextRun5(this.document, this.buffer.ToString());
                run.Style().Z(this.currentFormat);

                this.ihi.Add(run);
                this.buffer.Clear();
            }

            this.currentFormat = null;
        }
    }

    private sealed partial class DocumentContext
    {
        /// <summary>
        /// Page count of the source, used by both page index filters.
        /// </summary>
        public int pageCount;
        public SerializerSettings settings;
        public DocumentModel document;

        /// <summary>
        /// Filters offsets for the range end. Only indices below the page count qualify.
        /// </summary>
        internal bool IsPageIndexValid(int index)
        {
            return index < this.pageCount;
        }

        internal bool IsPageIndexIncluded(int index)
        {
            return index < this.pageCount;
        }

        /// <summary>
        /// Returns the cached font for a style. On the first request with GetAllowNull, it builds a
        /// font under a fresh unique name from the style's glyph map and registers it in the
        /// resource cache. Otherwise, or when building fails, it caches style.Cached().Z().
        /// </summary>
        internal FontReader ResolveFont(StyleBase style)
        {
            FontReader @i;

            if (!this.ihl.TryGetValue(style, out @i))
            {
                if (this.settings.GetAllowNull() && style.GetRoot() != null && style.IsReady())
                {
                    var letters = new RandomLetterSource();

                    var ss = style as TrueTypeFont;

                    var s1 = ss != null ? ss.BuildGlyphMap() : new IntKeyHashMap();

                    // When the font has no (0, 3) character map, entries from (3, 10), (3, 1) or
                    // (1, 0) fill in codes the glyph map lacks. Zero glyph indices are skipped.
                    if (style.GetRoot().Z().GetCharacterMapByPlatform(0, 3) == null)
                    {
                        var s = style.GetRoot().Z().GetCharacterMapByPlatform(3, 10)
                                ?? style.GetRoot().Z().GetCharacterMapByPlatform(3, 1)
                                ?? style.GetRoot().Z().GetCharacterMapByPlatform(1, 0);

                        if (s != null)
                        {
                            foreach (int n in s.SortedKeys())
                            {
                                int num;
                                if ((num = s[n]) != 0 && !s1.ContainsKey(n))
                                    s1[n] = num;
                            }
                        }
                    }

                    string str;

                    // The face name comes from the family name, or the next non-blank of the two
                    // other name sources.
                    string postScriptName = FontFaceParser.ParseFaceName(!string.IsNullOrWhiteSpace(style.GetRoot().Z().FamilyName()) ? style.GetRoot().Z().FamilyName() : (!string.IsNullOrWhiteSpace(style.GetRoot().QsFgu()) ? style.GetRoot().QsFgu() : style.GetRoot().QsFgC()), out FontSlant? slant, out FontWeight? weight);

                    letters.random = new Random();

                    // The name is six random letters from Random.Next(65, 90), an embedded
                    // separator and the face name. It is regenerated until no cached resource has
                    // that name.
                    do
                    {
                        str = string.Join(string.Empty, Enumerable
                            .Range(0, 6).Select(new Func<int, string>(letters.NextRandomLetter))) + EmbeddedStrings.GetString(-1352011427) + postScriptName;
                    }
                    while (this.document.GetResourceCache().kvh(str));

                    @i = style.GetRoot().Z().BuildFontWithName(str, s1, new int[]
                    {
                        3, 65536, 196609
                    });

                    // Only a successfully built font is registered. A null result falls through to
                    // the style's cached font.
                    if (@i != null)
                    {
                        this.document.GetResourceCache()[str] = new FontGlyph(str, new FontReader[] { @i });
                        this.ihl.Add(style, @i);
                        return @i;
                    }
                }

                @i = style.Cached().Z();
                this.ihl.Add(style, @i);
            }

            return @i;
        }
    }

    /// <summary>
    /// Produces one random letter per call. The index from Enumerable.Range is ignored.
    /// </summary>
    private sealed class RandomLetterSource
    {
        public Random random;

        internal string NextRandomLetter(int index)
        {
            return ((char)this.random.Next(65, 90)).ToString();
        }
    }

    /// <summary>
    /// Predicates used by CreateDocument, held as lazily created static delegates on one shared
    /// instance.
    /// </summary>
    [Serializable]
    private sealed class ElementFilters
    {
        public static Func<TypedObjectBase, bool> itemPredicate;
        public static Func<ColorStyle2, bool> itemFilter;
        public static Func<LayoutItem, bool> blockFilter;
        public static readonly ElementFilters Instance = new ElementFilters();

        /// <summary>
        /// Link regions with a colour are always kept. Without one, a region is kept only if any
        /// element is a NameValue, ActionDictionary or ContentItem2.
        /// </summary>
        internal bool ShouldKeepItem(ColorStyle2 item)
        {
            if (item.GetColor() == null)
            {
                return item.Elements().Any(itemPredicate ?? (itemPredicate = new Func<TypedObjectBase, bool>(Instance.IsGraphicItem)));
            }

            return true;
        }

        internal bool IsGraphicItem(TypedObjectBase item)
        {
            return item is NameValue || item is ActionDictionary || item is ContentItem2;
        }

        /// <summary>
        /// True only for SegmentChain items of kind Columns. CreateDocument uses it to stretch
        /// column blocks.
        /// </summary>
        internal bool IsFixedBlock(LayoutItem item)
        {
            var chain = item as SegmentChain;

            return chain != null && chain.GetKind() == ConfigKind.Columns;
        }
    }

    /// <summary>
    /// Width lookup for FillParagraph. currentFont changes per run, and widthSelector caches the
    /// bound delegate.
    /// </summary>
    private sealed class RunWidthReader
    {
        public FontReader currentFont;
        public Func<int, double> widthSelector;

        internal double GetCurrentGlyphWidth(int glyph)
        {
            return this.currentFont.GetAdvance(glyph) ?? 0d;
        }
    }

    /// <summary>
    /// Lazily created shared delegate for GetSpaceWidthRatio, passed to the layout grouping
    /// helpers.
    /// </summary>
    private static class LineHeightCache
    {
        public static Func<FontReader, double> lineHeightRatio;
    }

    #endregion
}
