/*
 * Walks a content canvas as an IRenderVisitor and turns what it visits into extraction results:
 * text glyph cells, filled and stroked shape pieces, and raster tiles for images and shaded areas.
 * CreateRenderer builds the instance, pushes the page or block area as the bottom clip level, then
 * hands the renderer to canvas.ApplyOptions, which calls back into the explicit waFgZ overloads.
 * All callbacks share a stack of clip polygon lists: canvas and form callbacks push and pop
 * levels, clipping shapes and forms replace the top level in place, and glyph outlines drawn in
 * clip mode collect in pendingGlyphClip until a later callback applies them. Each emitted cell,
 * tile and shape element takes the next value of a shared counter as its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class SkiaRenderer : IRenderVisitor
{
    /// <summary>
    /// A single clipper is reused by IntersectClip, the per-glyph visibility test, the image frame
    /// test and the shape fill step; each of these calls Q1FgZ on it before adding any paths.
    /// </summary>
    private readonly PolygonClipper clipper;
    /// <summary>
    /// The top list is the current clip, changed in place by IntersectClip, which is why PushClip
    /// copies it. The stack is empty until CreateRenderer calls PushInitialClip, so a callback
    /// arriving earlier throws from Peek.
    /// </summary>
    private readonly Stack<List<Point2D[]>> clipStack;
    /// <summary>
    /// Used only to fetch font metrics for text cells; falls back to GetEmbeddedFont when the
    /// caller passes null.
    /// </summary>
    private readonly Func<FontFace2, EmbeddedFont> fontResolver;
    private readonly ShaderCache shaderCache;
    private readonly bool textEnabled;
    private readonly bool imagesEnabled;
    private readonly bool shapesEnabled;
    /// <summary>
    /// Lets glyphs produce cells even when neither idc().u() nor idc().lff() is set on the text.
    /// </summary>
    private readonly bool includeAllText;
    /// <summary>
    /// Glyph outlines gathered while idc().C() is true; null means nothing is pending.
    /// FlushGlyphClip applies all of them in one even-odd IntersectClip and resets this to null.
    /// </summary>
    private List<Point2D[]>? pendingGlyphClip;
    /// <summary>
    /// Starts at 1 and is post-incremented for each cell, tile and shape element, so ids stay
    /// unique and rising within one renderer.
    /// </summary>
    private uint nextId;
    /// <summary>
    /// Text cells whose rounded angle is exactly 0, 90 or 270 land in these three lists; any other
    /// angle goes into an IndexedItem group in decorationList.
    /// </summary>
    private readonly ElementList uprightItems;
    private readonly ElementList rotated90Items;
    private readonly ElementList rotated270Items;
    private readonly ElementCollection3 shapeList;
    private readonly ElementCollection3 imageList;
    /// <summary>
    /// Receives only IndexedItem groups, which the text callback looks up through a Cast to
    /// IndexedItem.
    /// </summary>
    private readonly ElementCollection3 decorationList;

    /// <summary>
    /// Private, so instances come from CreateRenderer, which seeds the clip stack before any
    /// callback runs.
    /// </summary>
    private SkiaRenderer(bool extractText, bool extractImages, bool extractShapes, bool extractAllText,
        ShaderCache cache, Func<FontFace2, EmbeddedFont>? resolver)
    {
        textEnabled = extractText;
        imagesEnabled = extractImages;
        shapesEnabled = extractShapes;
        includeAllText = extractAllText;
        shaderCache = cache;
        fontResolver = resolver ?? GetEmbeddedFont;
        clipper = new PolygonClipper();
        clipStack = new Stack<List<Point2D[]>>();
        nextId = 1u;
        uprightItems = new ElementList();
        rotated90Items = new ElementList();
        rotated270Items = new ElementList();
        decorationList = new ElementCollection3();
        shapeList = new ElementCollection3();
        imageList = new ElementCollection3();
    }

    /// <summary>
    /// These getters hand out the same instances the callbacks fill, complete once CreateRenderer
    /// returns.
    /// </summary>
    public ElementList GetUprightItems()
    {
        return uprightItems;
    }

    public ElementList GetRotated90Items()
    {
        return rotated90Items;
    }

    public ElementList GetRotated270Items()
    {
        return rotated270Items;
    }

    public ElementCollection3 GetShapeList()
    {
        return shapeList;
    }

    public ElementCollection3 GetImageList()
    {
        return imageList;
    }

    public ElementCollection3 GetDecorationList()
    {
        return decorationList;
    }

    /// <summary>
    /// Copies every path array so that IntersectClip, which clears and refills the top list, cannot
    /// alter the level saved underneath; PopClip restores that level simply by dropping the copy.
    /// </summary>
    private void PushClip()
    {
        clipStack.Push(clipStack.Peek().Select(static path => (Point2D[])path.Clone()).ToList());
    }

    private void PopClip()
    {
        clipStack.Pop();
    }

    private List<Point2D[]> CurrentClip()
    {
        return clipStack.Peek();
    }

    /// <summary>
    /// Feeds the current clip (tagged D8.aWq) and the new paths (tagged D8.aWv) to the clipper and
    /// replaces the top list's contents with the result, using b8.aJr for even-odd and b8.aJv
    /// otherwise.
    /// </summary>
    private void IntersectClip(FillRule2 fillRule, IEnumerable<Point2D[]> paths)
    {
        clipper.Q1FgZ();
        var list = CurrentClip();
        // Coordinates are multiplied by 10000 and truncated to long, so (12.34567, 3.0) becomes
        // (123456, 30000) and detail below 0.0001 is lost.
        foreach (var value in list)
        {
            clipper.Z(value.Select(static point => new Annotation((long)(point.Z() * 10000.0),
                (long)(point.u() * 10000.0))).ToList(), D8.aWq);
        }

        // Paths with fewer than two points are left out.
        foreach (var value2 in paths.Where(static path => path.Length > 1))
        {
            clipper.Z(value2.Select(static point => new Annotation((long)(point.Z() * 10000.0),
                (long)(point.u() * 10000.0))).ToList(), D8.aWv);
        }

        // Cleared before the clipper runs, so when clipper.Z returns false this level stays empty
        // and every later visibility test at this level finds nothing until PopClip.
        list.Clear();
        var list2 = new List<Y1>();
        if (!clipper.Z(n1.aHl, list2, fillRule == FillRule2.EvenOdd ? b8.aJr : b8.aJv, b8.aJC))
        {
            return;
        }

        foreach (var value3 in list2)
        {
            list.Add(ni.Z(value3));
        }
    }

    /// <summary>
    /// The single path becomes the bottom level of the stack, beneath every level that PushClip
    /// adds.
    /// </summary>
    private void PushInitialClip(Point2D[] path)
    {
        clipStack.Push([path]);
    }

    /// <summary>
    /// Called first by the image, shape, shading and form callbacks, and by the text callback when
    /// idc().C() is false, so outlines from consecutive clip-mode text calls are applied together.
    /// </summary>
    private void FlushGlyphClip()
    {
        if (pendingGlyphClip != null)
        {
            IntersectClip(FillRule2.EvenOdd, pendingGlyphClip);
            pendingGlyphClip = null;
        }
    }

    /// <summary>
    /// Rasterises shader over paths into a new image tile placed on the box returned for paths, or
    /// a default box when none comes back.
    /// </summary>
    private void RenderShadedArea(SKShader shader, IEnumerable<Point2D[]> paths, AffineMatrix transform, bool antialias)
    {
        var paint = new SKPaint();
        try
        {
            paint.IsAntialias = antialias;
            paint.Shader = shader;
            var box = ni.Z(paths).GetValueOrDefault();
            // Pixel size comes from the box's U() and b() passed through ni.Z with 200.0; when
            // either truncates to 0 nothing is drawn and no tile or id is produced.
            var width = (int)ni.Z(box.U(), 200.0);
            var height = (int)ni.Z(box.b(), 200.0);
            if (width == 0 || height == 0)
            {
                return;
            }

            using var bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Transparent);
                // Maps the box onto the bitmap with the second axis flipped: with jmh() 10, jmi()
                // 20, U() 100, b() 50 and a 200×100 bitmap, the point (10, 20) lands at (0, 100)
                // and (110, 70) at (200, 0).
                var toBitmap = new AffineMatrix(width / box.U(), 0.0, 0.0, -height / box.b(), 0.0, height);
                toBitmap = AffineMatrix.jxc(-box.jmh(), -box.jmi()) * toBitmap;
                // The clip is set in bitmap space without antialiasing before SetMatrix, so the
                // shader then draws in the space of transform times toBitmap while the clip edge
                // stays fixed.
                canvas.ClipPath(SkiaConversions.ToSkiaPolygons(ni.Z(paths, toBitmap), true),
                    SKClipOperation.Intersect, false);
                canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(transform * toBitmap));
                canvas.DrawPaint(paint);
            }

            // The tile spans the box through jmh, jmj, jmi and jmk and goes into imageList, even
            // when the caller is a shape or shading callback.
            var images = GetImageList();
            var tile = new RasterTile(new BitmapDescriptor(bitmap.Bytes, bitmap.Width, bitmap.Height, true));
            tile.Z(box.jmh());
            tile.C(box.jmj());
            tile.y(box.jmi());
            tile.u(box.jmk());
            tile.Z(nextId++);
            images.Z(tile);
        }
        finally
        {
            paint.Dispose();
        }
    }

    /// <summary>
    /// Each nested canvas gets its own copy of the current clip; the parameterless overload pops
    /// it, so the two must arrive balanced or the bottom level is lost.
    /// </summary>
    void IRenderVisitor.waFgZ(ContentCanvas canvas)
    {
        PushClip();
    }

    void IRenderVisitor.waFgZ()
    {
        PopClip();
    }

    /// <summary>
    /// Walks one text run, moving matrix along by each glyph's step; outlines may go to
    /// pendingGlyphClip and visible glyphs become cells.
    /// </summary>
    void IRenderVisitor.waFgZ(YO text, AffineMatrix matrix)
    {
        // Outside clip mode earlier outlines are applied first; in clip mode they keep
        // accumulating across calls.
        if (!text.Bridge().idc().C())
        {
            FlushGlyphClip();
        }

        // A null face returns before any step is computed.
        var face = text.Bridge().idc().Z(out var fontSize);
        if (face == null)
        {
            return;
        }

        // A single ObjectNode is wrapped so both forms of content share one loop; anything else is
        // cast to ItemKey, which throws InvalidCastException if content is neither.
        var content = ZK.Z(text.Z());
        IEnumerable<CurvePoint> items = content is ObjectNode single
            ? new CurvePoint[] { single }
            : (ItemKey)content;
        // Running offset from the start of this run; each cell records via SetSpacing the value
        // reached before its own glyph.
        var advance = 0.0;
        foreach (var item in items)
        {
            switch (item)
            {
                case ObjectNode node:
                {
                    foreach (var glyph in face.fOFgZ(node))
                    {
                        // Added only for glyphs whose krf() is true.
                        var extraSpacing = glyph.krf() ? text.Bridge().idc().lfi() : 0.0;
                        // Glyphs with kre() at or below zero emit neither outline nor cell but
                        // still move matrix by the step computed below.
                        if (glyph.kre() > 0.0)
                        {
                            var glyphMatrix = matrix;
                            glyphMatrix.Z(glyph.kre() * fontSize * text.Bridge().idc().lfj(), fontSize, 0.0, 0.0);
                            // Outlines are gathered only in clip mode, for faces that are not
                            // DocumentLoader, and when shaderCache has a typeface for the embedded
                            // font.
                            if (face is not DocumentLoader && text.Bridge().idc().C() &&
                                shaderCache.GetTypeface(face.fOFgC().Z()) is { } typeface)
                            {
                                // Size 1, scale 1 and no skew keep the outline in one-em units, so
                                // pathMatrix alone sets its final size.
                                using var skFont = new SKFont(typeface, 1f, 1f, 0f);
                                var glyphPath = skFont.GetGlyphPath((ushort)glyph.Z());
                                if (glyphPath != null && !glyphPath.IsEmpty)
                                {
                                    var pathMatrix = glyphMatrix;
                                    // The factor is kre() over ikr(...) of the same glyph, or 1
                                    // when ikr yields null; kre() 0.5 and ikr 0.625 give 0.8.
                                    pathMatrix.Z(glyph.kre() / (face.fOFgC().Z().ikr(glyph.Z()) ?? glyph.kre()), -1.0,
                                        0.0, 0.0);
                                    if (pendingGlyphClip == null)
                                    {
                                        pendingGlyphClip = [];
                                    }

                                    pendingGlyphClip.AddRange(SkiaConversions.SplitSubpaths(glyphPath, pathMatrix));
                                }
                            }

                            // A glyph becomes a cell only when text extraction is on, the run has
                            // idc().u() or idc().lff() set (or includeAllText), and the glyph has
                            // a character at or above U+0020 or a non-null krb(); a glyph made
                            // only of control characters without krb() is skipped.
                            if (textEnabled &&
                                (text.Bridge().idc().u() || text.Bridge().idc().lff() || includeAllText) &&
                                (glyph.krc().Any(static c => c >= ' ') || glyph.krb() != null))
                            {
                                var font = fontResolver(face);
                                var lineHeight = font.N() + font.q();
                                var origin = glyphMatrix.Z(new Point2D(0.0, 0.0));
                                var end = glyphMatrix.Z(new Point2D(1.0, 0.0));
                                // Visibility test: the current clip goes in as D8.aWq and the
                                // quadrilateral from glyphMatrix at heights 0 and font.N() over a
                                // one-unit span goes in as D8.aWv. The glyph is kept only if the
                                // clipper returns true with at least one result, and no fill rule
                                // is passed here, unlike IntersectClip.
                                clipper.Q1FgZ();
                                foreach (var value in CurrentClip())
                                {
                                    clipper.Z(value.Select(static point => new Annotation((long)(point.Z() * 10000.0),
                                        (long)(point.u() * 10000.0))).ToList(), D8.aWq);
                                }

                                var top = glyphMatrix.Z(new Point2D(0.0, font.N()));
                                var topEnd = glyphMatrix.Z(new Point2D(1.0, font.N()));
                                var box = new List<Annotation>
                                {
                                    new((long)(origin.Z() * 10000.0), (long)(origin.u() * 10000.0)),
                                    new((long)(end.Z() * 10000.0), (long)(end.u() * 10000.0)),
                                    new((long)(topEnd.Z() * 10000.0), (long)(topEnd.u() * 10000.0)),
                                    new((long)(top.Z() * 10000.0), (long)(top.u() * 10000.0))
                                };
                                clipper.Z(box, D8.aWv);
                                var visible = new List<Y1>();
                                if (clipper.Z(n1.aHl, visible) && visible.Count != 0)
                                {
                                    var direction = ni.kvg(ni.kvf(end, origin));
                                    // Rounded to whole degrees: 89.6 becomes 90 and goes to
                                    // rotated90Items, while 88 falls through to the default branch
                                    // and its groups.
                                    var angle = (int)Math.Round(ni.u(direction));
                                    var cell = new TableCellFormat2(text, glyph);
                                    cell.SetBorder(font);
                                    cell.SetLayout(origin);
                                    cell.SetSpacing(advance);
                                    ((Element2)cell).Z(angle);
                                    cell.SetLeftPadding(ni.Z(ni.kvf(glyphMatrix.Z(new Point2D(0.0, 1.0)), origin)));
                                    // When idc().u() is true, shading and right padding come from
                                    // ida() (kus, kut); otherwise from icz() (hxl, hxm), the same
                                    // pairs the shape callback uses for its two passes.
                                    cell.SetShading(text.Bridge().idc().u()
                                        ? text.Bridge().ida().kus()
                                        : text.Bridge().icz().hxl());
                                    cell.SetRightPadding(text.Bridge().idc().u()
                                        ? text.Bridge().ida().kut()
                                        : text.Bridge().icz().hxm());
                                    // Marked wrapped only when idc().u() and idc().lff() are both
                                    // true.
                                    cell.SetIsWrapped(text.Bridge().idc().u() && text.Bridge().idc().lff());
                                    ((Element2)cell).Z(nextId++);
                                    // TopPadding then serves as the multiplier for every font
                                    // metric below; MarginRight is TopPadding times font.c().
                                    cell.SetTopPadding(u8.Z(cell.GetLeftPadding()));
                                    cell.SetMarginRight(cell.GetTopPadding() * font.c());
                                    // Each branch adds metric offsets to MarginBottom. For angle
                                    // 0, with origin.u() 700, TopPadding 12, N() 0.8 and q() 0.2,
                                    // lineHeight is 1.0, the height is 709.6, the lineHeight bound
                                    // is 712 and the width is 700 + 12 × 0.45 = 705.4.
                                    switch (angle)
                                    {
                                        case 0:
                                            ((Element2)cell).Z(origin.Z());
                                            ((Element2)cell).C(end.Z());
                                            cell.SetMarginBottom(origin.u());
                                            ((Element2)cell).u(cell.GetMarginBottom() + cell.GetTopPadding() * lineHeight);
                                            ((Element2)cell).y(cell.GetMarginBottom() + cell.GetTopPadding() * font.H());
                                            cell.SetHeight(cell.GetMarginBottom() + cell.GetTopPadding() * font.N());
                                            cell.SetWidth(cell.GetMarginBottom() + cell.GetTopPadding() * lineHeight * 0.45);
                                            GetUprightItems().Z(cell);
                                            break;
                                        // At 90 the u() components take the place of Z() and
                                        // MarginBottom is the negated Z() of origin; at 270 the
                                        // u() components are negated and MarginBottom is
                                        // origin.Z() as is.
                                        case 90:
                                            ((Element2)cell).Z(origin.u());
                                            ((Element2)cell).C(end.u());
                                            cell.SetMarginBottom(-origin.Z());
                                            ((Element2)cell).u(cell.GetMarginBottom() + cell.GetTopPadding() * lineHeight);
                                            ((Element2)cell).y(cell.GetMarginBottom() + cell.GetTopPadding() * font.H());
                                            cell.SetHeight(cell.GetMarginBottom() + cell.GetTopPadding() * font.N());
                                            cell.SetWidth(cell.GetMarginBottom() + cell.GetTopPadding() * lineHeight * 0.45);
                                            GetRotated90Items().Z(cell);
                                            break;
                                        case 270:
                                            ((Element2)cell).Z(-origin.u());
                                            ((Element2)cell).C(-end.u());
                                            cell.SetMarginBottom(origin.Z());
                                            ((Element2)cell).u(cell.GetMarginBottom() + cell.GetTopPadding() * lineHeight);
                                            ((Element2)cell).y(cell.GetMarginBottom() + cell.GetTopPadding() * font.H());
                                            cell.SetHeight(cell.GetMarginBottom() + cell.GetTopPadding() * font.N());
                                            cell.SetWidth(cell.GetMarginBottom() + cell.GetTopPadding() * lineHeight * 0.45);
                                            GetRotated270Items().Z(cell);
                                            break;
                                        // Other angles are grouped by angle and by an integer
                                        // index computed from origin and direction, found by a
                                        // linear search over decorationList in which both Index()
                                        // and ibt() must match.
                                        default:
                                        {
                                            var position = (int)ni.u(origin, direction);
                                            var group = GetDecorationList().lkg().Cast<IndexedItem>()
                                                .FirstOrDefault(candidate =>
                                                    candidate.Index() == position && candidate.ibt() == angle);
                                            if (group == null)
                                            {
                                                // New groups start at MaxValue and MinValue
                                                // extremes, so the first Math.Min and Math.Max below
                                                // take the cell's own values.
                                                group = new IndexedItem();
                                                ((Element2)group).Z(angle);
                                                group.Index(position);
                                                ((Element2)group).Z(double.MaxValue);
                                                ((Element2)group).y(double.MaxValue);
                                                ((Element2)group).C(double.MinValue);
                                                ((Element2)group).u(double.MinValue);
                                                GetDecorationList().Z(group);
                                            }

                                            // Cell values here carry no base offset: MarginBottom
                                            // is 0 and the bounds are bare metric products, while
                                            // the group keeps the extremes taken from glyphMatrix
                                            // points.
                                            cell.SetMarginBottom(0.0);
                                            ((Element2)cell).Z(ni.C(direction, origin));
                                            ((Element2)cell).C(ni.C(direction, end));
                                            ((Element2)cell).u(cell.GetTopPadding() * lineHeight);
                                            ((Element2)cell).y(cell.GetTopPadding() * font.H());
                                            cell.SetHeight(cell.GetTopPadding() * font.N());
                                            cell.SetWidth(cell.GetTopPadding() * lineHeight * 0.45);
                                            // The extremes come from four points at heights
                                            // lineHeight and font.H() over a one-unit span of
                                            // glyphMatrix, so the group grows to cover every glyph
                                            // added to it.
                                            var lineTop = glyphMatrix.Z(new Point2D(0.0, lineHeight));
                                            var lineTopEnd = glyphMatrix.Z(new Point2D(1.0, lineHeight));
                                            var ascent = glyphMatrix.Z(new Point2D(0.0, font.H()));
                                            var ascentEnd = glyphMatrix.Z(new Point2D(1.0, font.H()));
                                            var left = Math.Min(Math.Min(lineTop.Z(), lineTopEnd.Z()),
                                                Math.Min(ascent.Z(), ascentEnd.Z()));
                                            var right = Math.Max(Math.Max(lineTop.Z(), lineTopEnd.Z()),
                                                Math.Max(ascent.Z(), ascentEnd.Z()));
                                            var upper = Math.Max(Math.Max(lineTop.u(), lineTopEnd.u()),
                                                Math.Max(ascent.u(), ascentEnd.u()));
                                            var lower = Math.Min(Math.Min(lineTop.u(), lineTopEnd.u()),
                                                Math.Min(ascent.u(), ascentEnd.u()));
                                            ((Element2)group).Z(Math.Min(((Element2)group).Z(), left));
                                            ((Element2)group).C(Math.Max(((Element2)group).C(), right));
                                            ((Element2)group).u(Math.Max(((Element2)group).u(), upper));
                                            ((Element2)group).y(Math.Min(((Element2)group).y(), lower));
                                            ((Element2)group).Z(Math.Max(group.ibs(), cell.ibs()));
                                            ((ElementCollection3)group).Z(cell);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The step is applied even to skipped or invisible glyphs, so later glyphs
                        // keep their places; kre() 0.5, fontSize 12, lfh() 1, no extra spacing and
                        // lfj() 1 give 7.
                        var step = (glyph.kre() * fontSize + text.Bridge().idc().lfh() + extraSpacing) *
                                   text.Bridge().idc().lfj();
                        advance += step;
                        matrix.Z(step, 0.0);
                    }

                    break;
                }
                // kerning-style shift: adjustment.Z() 250 with fontSize 12 and lfj() 1 gives -3,
                // shrinking advance, and a negative Z() makes it grow.
                case FillSpec adjustment:
                {
                    var shift = -adjustment.Z() / 1000.0 * fontSize * text.Bridge().idc().lfj();
                    advance += shift;
                    matrix.Z(shift, 0.0);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Redraws source through transform into a new premultiplied bitmap of the same size, which the
    /// caller must dispose. The scale by width and height is applied after transform, so transform
    /// acts on the unit square: the flip (-1, 0, 0, 1, 1, 0) sends unit 0 to pixel 100 and unit 1
    /// to 0 on a 100-pixel-wide source.
    /// </summary>
    private static SKBitmap TransformBitmap(SKBitmap source, AffineMatrix transform)
    {
        var bitmap = new SKBitmap(source.Width, source.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
        var paint = new SKPaint();
        SKBitmap result;
        try
        {
            using var canvas = new SKCanvas(bitmap);
            paint.IsAntialias = true;
            paint.IsStroke = false;
            transform *= new AffineMatrix(source.Width, 0.0, 0.0, source.Height, 0.0, 0.0);
            canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(transform));
            canvas.DrawBitmap(source, new SKRect(0f, 0f, 1f, 1f), paint);
            result = bitmap;
        }
        finally
        {
            paint.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Decodes the image, derives rotation and mirroring from the matrix's linear part, clips
    /// against the current clip in the image's own frame, re-rasterises when clipped or mirrored,
    /// and adds one axis-aligned tile with a rotation value.
    /// </summary>
    void IRenderVisitor.waFgZ(xO image, AffineMatrix matrix)
    {
        FlushGlyphClip();
        if (!imagesEnabled)
        {
            return;
        }

        BitmapDescriptor bitmap;
        // A decode exception or a zero width or height drops the image without using an id.
        try
        {
            bitmap = EO.Z(image);
            if (bitmap.Width() == 0 || bitmap.Height() == 0)
            {
                return;
            }
        }
        catch
        {
            return;
        }

        // Translation is dropped so that xAxis and yAxis are images of the unit vectors alone.
        var linear = new AffineMatrix(matrix.jxa(), matrix.u(), matrix.C(), matrix.y(), 0.0, 0.0);
        var flip = AffineMatrix.Z();
        var xAxis = linear.Z(new Point2D(1.0, 0.0));
        var yAxis = linear.Z(new Point2D(0.0, 1.0));
        var size = new Bounds(ni.Z(xAxis), ni.Z(yAxis));
        xAxis = ni.kvg(xAxis);
        yAxis = ni.kvg(yAxis);
        // If ni.u gives 0 for xAxis and 90 for yAxis, xAngle is 0 and yAngle 270 becomes 0, so
        // there is no flip and rotation is 0; if it gives 270 for yAxis, yAngle 90 becomes 180,
        // exceeds xAngle by more than 90, and picks the second flip with rotation from xAngle.
        var xAngle = (360 - (int)Math.Round(ni.u(xAxis))) % 360;
        var yAngle = 360 - (int)Math.Round(ni.u(yAxis));
        yAngle = yAngle < 270 ? 90 + yAngle : yAngle - 270;
        int rotation;
        if (xAngle - yAngle > 90)
        {
            flip = new AffineMatrix(-1.0, 0.0, 0.0, 1.0, 1.0, 0.0);
            rotation = yAngle;
        }
        else if (yAngle - xAngle > 90)
        {
            flip = new AffineMatrix(1.0, 0.0, 0.0, -1.0, 0.0, 1.0);
            rotation = xAngle;
        }
        else
        {
            rotation = yAngle;
        }

        // The clip is moved into the image frame, offset by minus matrix.U() and matrix.b() and
        // then mapped through toImage, so the frame can be a plain rectangle from the origin to
        // size.u() by size.Z().
        clipper.Q1FgZ();
        var toImage = new AffineMatrix(xAxis.Z(), -yAxis.Z(), xAxis.u(), -yAxis.u(), 0.0, size.Z());
        var toOrigin = AffineMatrix.jxc(-matrix.U(), -matrix.b());
        foreach (var path in CurrentClip())
        {
            var mapped = path
                .Select(point => toImage.Z(toOrigin.Z(point)))
                .ToArray();
            clipper.Z(mapped.Select(static point => new Annotation((long)(point.Z() * 10000.0),
                (long)(point.u() * 10000.0))).ToList(), D8.aWq);
        }

        var frame = new List<Annotation>
        {
            new(0L, 0L),
            new((long)(size.u() * 10000.0), 0L),
            new((long)(size.u() * 10000.0), (long)(size.Z() * 10000.0)),
            new(0L, (long)(size.Z() * 10000.0))
        };
        clipper.Z(frame, D8.aWv);
        var visible = new List<Y1>();
        // A false or empty clipper result drops the image.
        if (!clipper.Z(n1.aHl, visible) || visible.Count == 0)
        {
            return;
        }

        var corner = frame[0];
        // clipped is false only when the first result polygon has no u entries, at least four
        // points, and, read from the point near frame[0], matches the four frame corners in order
        // within 500 scaled units (0.05 unscaled); only visible[0] is examined.
        var clipped = visible[0].u.Count > 0 || visible[0].Z.Count < 4 ||
                      !frame.SequenceEqual(visible[0].Z.SkipWhile(point => !IsNearCorner(point))
                              .Concat(visible[0].Z.TakeWhile(point => !IsNearCorner(point)))
                              .Take(4),
                          new ProximityComparer());
        // Re-rasterises when flip.jwz() is false or clipped is true.
        if (!flip.jwz() | clipped)
        {
            // Keeps the source density along the denser axis: a 400×300 bitmap on size 200×100
            // gives scale max(2, 3) = 3 and a 600×300 canvas; each side is at least one pixel.
            var scale = Math.Max(bitmap.Width() / size.u(), bitmap.Height() / size.Z());
            var width = Math.Max(1, (int)(size.u() * scale));
            var height = Math.Max(1, (int)(size.Z() * scale));
            // Alpha is kept when clipping adds transparency or the source IsVisible(); otherwise
            // an opaque format over white is used.
            using var canvasBitmap = new SKBitmap(width, height,
                clipped || bitmap.IsVisible() ? SKColorType.Rgba8888 : SKColorType.Rgb888x,
                SKAlphaType.Unpremul);
            using (var paint = new SKPaint())
            {
                using var canvas = new SKCanvas(canvasBitmap);
                paint.IsAntialias = true;
                paint.IsStroke = false;
                canvas.Clear(clipped || bitmap.IsVisible() ? SKColors.Transparent : SKColors.White);
                // The clip path is set under the scale, then SetMatrix replaces the whole matrix
                // so the unit source rectangle fills width by height pixels.
                canvas.Scale((float)scale);
                var clipPath = SkiaConversions.ToSkiaPolygons(visible.Select(static shape => ni.Z(shape)), true);
                canvas.ClipPath(clipPath, SKClipOperation.Intersect, true);
                var fill = new AffineMatrix(width, 0.0, 0.0, height, 0.0, 0.0);
                canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(fill));
                using var source = SkiaConversions.ToSkiaBitmap(bitmap);
                canvas.DrawBitmap(source, new SKRect(0f, 0f, 1f, 1f), paint);
            }

            // With flip.jwz() true the canvas bitmap is used as is; otherwise it is mirrored
            // through TransformBitmap first.
            if (flip.jwz())
            {
                bitmap = new BitmapDescriptor(canvasBitmap.Bytes, width, height, clipped || bitmap.IsVisible());
            }
            else
            {
                using var flipped = TransformBitmap(canvasBitmap, flip);
                bitmap = new BitmapDescriptor(flipped.Bytes, width, height, clipped || bitmap.IsVisible());
            }
        }

        // The tile is axis-aligned around the transformed image centre with the unrotated size;
        // rotation is stored as (360 - rotation) % 360, so 90 becomes 270 and 0 stays 0.
        var center = matrix.Z(new Point2D(0.5, 0.5));
        var bounds = BoundingBox.Z(center.Z() - (size.u() / 2.0), center.u() - (size.Z() / 2.0), size.u(), size.Z());
        var images = GetImageList();
        var tile = new RasterTile(bitmap);
        tile.Z((360 - rotation) % 360);
        tile.Z(bounds);
        tile.Z(nextId++);
        images.Z(tile);
        return;

        // Uses the same 500-unit tolerance as ProximityComparer, measured from frame[0].
        bool IsNearCorner(Annotation point)
        {
            return Math.Abs(point.Z - corner.Z) < 500L &&
                   Math.Abs(point.u - corner.u) < 500L;
        }
    }

    /// <summary>
    /// May narrow the current clip, then emits the fill result and the stroke pieces as shape
    /// elements.
    /// </summary>
    void IRenderVisitor.waFgZ(PO shape, AffineMatrix matrix)
    {
        FlushGlyphClip();
        var style = shape.Bridge();
        var paths = ni.Z(shape.Z(), matrix).ToArray();
        // Clipping shapes narrow the clip even when shape extraction is off, so later content at
        // this level is still limited by them.
        if (style.idb().ler())
        {
            IntersectClip(style.idb().les(), paths);
        }

        if (!shapesEnabled)
        {
            return;
        }

        // Read after any intersection above, so both passes work against the narrowed clip.
        var clip = CurrentClip();
        var offset = ni.Z(matrix);
        CellAlignment color;
        // The fill pass runs only when icz().hxk() is true, the colour's klo() is false and hxm()
        // is non-zero.
        if (style.icz().hxk())
        {
            color = style.icz().hxl();
            if (!color.klo() && style.icz().hxm() != 0.0)
            {
                clipper.Q1FgZ();
                foreach (var value in clip)
                {
                    clipper.Z(value.Select(static point => new Annotation((long)(point.Z() * 10000.0),
                        (long)(point.u() * 10000.0))).ToList(), D8.aWq);
                }

                foreach (var value2 in paths)
                {
                    clipper.Z(value2.Select(static point => new Annotation((long)(point.Z() * 10000.0),
                        (long)(point.u() * 10000.0))).ToList(), D8.aWv);
                }

                var filled = new List<Y1>();
                if (clipper.Z(n1.aHl, filled,
                        style.icz().hxn() == FillRule2.EvenOdd ? b8.aJr : b8.aJv, b8.aJC))
                {
                    color = style.icz().hxl();
                    // A colour with klp() set is painted through a shader into an image tile
                    // instead of shape elements; a null shader emits nothing.
                    if (color.klp() != null)
                    {
                        if (shaderCache.GetPaintShader(style.icz().hxl(), style.icz().hxm()) is { } shader)
                        {
                            RenderShadedArea(shader,
                                filled.Select(static area => ni.Z(area)), AffineMatrix.Z(), true);
                        }
                    }
                    else
                    {
                        // nextId++ runs inside Select, so ids are assigned in order as AddRange
                        // enumerates; the flag passed is false here and true for the pieces below.
                        GetShapeList().lkg().AddRange(filled.Select(area =>
                            Element3.Z(ni.Z(area), false, style, nextId++, offset)));
                    }
                }
            }
        }

        if (!style.ida().kur())
        {
            return;
        }

        color = style.ida().kus();
        // Stroke pieces come from hi.Z for every pairing of clip polygon and shape path, without
        // the clipper; pairs where hi.Z returns false add nothing.
        if (!color.klo() && style.ida().kut() != 0.0)
        {
            foreach (var value4 in clip)
            {
                foreach (var value5 in paths)
                {
                    if (hi.Z(value5, value4, out var pieces))
                    {
                        GetShapeList().lkg().AddRange(pieces.Select(piece =>
                            Element3.Z(piece, true, style, nextId++, offset)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Paints the gradient over the whole current clip, optionally narrowed to the shading's own
    /// box, as one image tile.
    /// </summary>
    void IRenderVisitor.waFgZ(ColorFillRecord shading, AffineMatrix matrix)
    {
        FlushGlyphClip();
        if (!shapesEnabled)
        {
            return;
        }

        // The level pushed here confines the box intersection to this call; the finally block pops
        // it even when building the shader throws.
        PushClip();
        try
        {
            var reader = shading.GetOptions();
            var shader = shaderCache.GetGradientShader(reader);
            // When ReadNumbers() has a value, the gradient is composed with a solid shader of that
            // colour at full alpha.
            if (reader.ReadNumbers().HasValue)
            {
                shader = SKShader.CreateCompose(
                    SKShader.CreateColor(SkiaConversions.ToSkiaColorAlpha(reader.ReadNumbers().Value, 1.0)), shader);
            }

            var opacity = shading.Bridge().icz().hxm();
            // Any value other than 1 adds a Modulate colour filter built from Presets2.One at that
            // alpha.
            if (opacity != 1.0)
            {
                shader = shader.WithColorFilter(
                    SKColorFilter.CreateBlendMode(SkiaConversions.ToSkiaColorAlpha(Presets2.One, opacity),
                        SKBlendMode.Modulate));
            }

            if (reader.ReadDescriptor() != null)
            {
                var box = matrix.Z(BoundingBox.Z(reader.ReadDescriptor()!));
                var corners = new[] { box.Z(), box.u(), box.C(), box.y() };
                IntersectClip(FillRule2.EvenOdd,
                [
                    corners
                ]);
            }

            // Covers every polygon of the current clip, with antialiasing taken from ReadFlag().
            RenderShadedArea(shader, CurrentClip(), matrix, reader.ReadFlag());
        }
        finally
        {
            PopClip();
        }
    }

    /// <summary>
    /// Combines the form's own matrix with the incoming one, confines the clip to the form's box
    /// and renders the form's content through this same renderer, so nested callbacks share the
    /// clip stack and id counter.
    /// </summary>
    void IRenderVisitor.waFgZ(MO form, AffineMatrix matrix)
    {
        FlushGlyphClip();
        if (form.iup() is not { } writer)
        {
            return;
        }

        // form.Z().lfz() is applied before matrix, so the box and the nested content both use the
        // combined transform.
        matrix = form.Z().lfz() * matrix;
        var box = matrix.Z(BoundingBox.Z(form.Z().Z()));
        PushClip();
        var corners = new[] { box.Z(), box.u(), box.C(), box.y() };
        IntersectClip(FillRule2.EvenOdd,
        [
            corners
        ]);
        writer.ApplyOptions(this, matrix);
        PopClip();
    }

    private static EmbeddedFont GetEmbeddedFont(FontFace2 face)
    {
        return face.fOFgC().Z();
    }

    /// <summary>
    /// Builds the renderer, seeds the clip with area, runs the canvas through it and returns it
    /// with all lists filled.
    /// </summary>
    public static SkiaRenderer CreateRenderer(ContentCanvas canvas, BoundingBox? area, AffineMatrix transform,
        bool extractText, bool extractImages, bool extractShapes, bool includeAllText, ShaderCache shaderCache,
        Func<FontFace2, EmbeddedFont>? fontResolver)
    {
        var renderer = new SkiaRenderer(extractText, extractImages, extractShapes, includeAllText, shaderCache,
            fontResolver);
        // Without an area, the size comes from the first OutputWriter found: a PdfPage uses llm(),
        // a TextBlock uses lgb(), and anything else gets the fixed box BoundingBox.Z(-10000,
        // -10000, 30000, 30000).
        if (area == null)
        {
            var node = ((ContentOwner)canvas).Z(true).OfType<OutputWriter>().FirstOrDefault()?.Z();
            if (node is PdfPage page)
            {
                var size = page.llm();
                area = new BoundingBox(0.0, 0.0, size.u(), size.Z());
            }
            else if (node is TextBlock block)
            {
                var size = block.lgb();
                area = new BoundingBox(0.0, 0.0, size.u(), size.Z());
            }
            else
            {
                area = BoundingBox.Z(-10000.0, -10000.0, 30000.0, 30000.0);
            }
        }

        // The first point is repeated as the fifth, closing the polygon.
        renderer.PushInitialClip([area.Value.Z(), area.Value.u(), area.Value.C(), area.Value.y(), area.Value.Z()]);
        canvas.ApplyOptions(renderer, transform);
        return renderer;
    }

    /// <summary>
    /// Treats two points as equal when both components differ by less than 500 scaled units; the
    /// relation is not transitive, and it is used only with SequenceEqual, which compares pairwise
    /// and does not call GetHashCode.
    /// </summary>
    private sealed class ProximityComparer : IEqualityComparer<Annotation>
    {
        public bool Equals(Annotation? left, Annotation? right)
        {
            return left switch
            {
                null when right == null => true,
                null => false,
                _ when right == null => false,
                _ => Math.Abs(left.Z - right.Z) < 500L && Math.Abs(left.u - right.u) < 500L
            };
        }

        public int GetHashCode(Annotation point)
        {
            return point.GetHashCode();
        }
    }
}
