/*
 * Walks a drawing tree as an IDrawingVisitor and turns what it visits into extracted items:
 * positioned text runs, raster images and path outlines. These go into six layer collections,
 * which callers read through the getters after Create returns. Create seeds a stack of clip
 * regions with a page-sized frame and hands the renderer to the layout, which calls back into
 * Enter, Exit and the Visit overloads. Enter and Exit push and pop copies of the clip, and clip
 * paths, shading ranges, linked forms and clipping-mode text narrow the top entry. Glyph outlines
 * from clipping text wait in a pending list until the next non-clipping visit merges them. Polygon
 * clipping uses one shared SegmentBuilder with coordinates multiplied by 10000 and truncated to
 * longs, and each emitted item takes the next id from a shared counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed partial class SkiaRenderer : IDrawingVisitor
{
    /// <summary>
    /// Scratch polygon clipper shared by every clip operation. Each use calls Clear first and then
    /// adds clip contours and subject paths, so one use must finish before the next begins.
    /// </summary>
    private readonly SegmentBuilder clipper;
    /// <summary>
    /// Stack of clip regions, each a list of contours in page space. The bottom entry comes from
    /// SetInitialClip in Create, and PushClip copies the top entry, so narrowing a copy never
    /// changes the saved parent.
    /// </summary>
    private readonly Stack<List<PageSize[]>> clipStack;
    private readonly ShaderCache shaderCache;
    /// <summary>
    /// Switches fixed at construction: text, images and vector shapes are emitted only when their
    /// flag is set, and text with neither fill nor stroke is kept only when includeInvisibleText is
    /// set.
    /// </summary>
    private readonly bool extractText;
    private readonly bool extractImages;
    private readonly bool extractVectors;
    private readonly bool includeInvisibleText;

    /// <summary>
    /// Glyph outlines gathered from consecutive clipping-mode text, or null when nothing is
    /// pending. FlushPendingClip intersects them into the current clip with the even-odd rule and
    /// resets this to null.
    /// </summary>
    private List<PageSize[]> pendingTextClip;
    /// <summary>
    /// Next id to hand out. It starts at 1 and is post-incremented for each run, image and outline,
    /// so ids grow in the order items are produced.
    /// </summary>
    private uint nextId;

    /// <summary>
    /// Targets for text runs by rounded angle: runs at 0 degrees go to fillLayer, runs at 90 to
    /// strokeLayer and runs at 270 to clipLayer.
    /// </summary>
    private readonly SegmentChain fillLayer;
    private readonly SegmentChain strokeLayer;
    private readonly SegmentChain clipLayer;

    /// <summary>
    /// textLayer receives the fill and stroke outlines of paths. imageLayer receives decoded images
    /// and rasterized shadings. shapeLayer receives Counter lines that group text runs at any other
    /// angle.
    /// </summary>
    private readonly LayoutNode5 textLayer;
    private readonly LayoutNode5 imageLayer;
    private readonly LayoutNode5 shapeLayer;

    /// <summary>
    /// Private; Create builds the renderer, seeds the clip stack and runs the layout. A null
    /// fontResolver falls back to ResolveDefaultFont, which reads the font's effective reader.
    /// </summary>
    private SkiaRenderer(bool extractText, bool extractImages, bool extractVectors, bool includeInvisibleText, ShaderCache shaderCache, Func<StyleBase, FontReader> fontResolver)
    {
        this.extractText = extractText;
        this.extractImages = extractImages;
        this.extractVectors = extractVectors;
        this.includeInvisibleText = includeInvisibleText;
        this.shaderCache = shaderCache;
        this.fontResolver = fontResolver ?? new Func<StyleBase, FontReader>(ResolveDefaultFont);
        clipper = new SegmentBuilder();
        clipStack = new Stack<List<PageSize[]>>();
        nextId = 1u;
        fillLayer = new SegmentChain();
        strokeLayer = new SegmentChain();
        clipLayer = new SegmentChain();
        shapeLayer = new LayoutNode5();
        textLayer = new LayoutNode5();
        imageLayer = new LayoutNode5();
    }

    /// <summary>
    /// The getters return the fields themselves, so items added by later visits appear in
    /// collections a caller already holds.
    /// </summary>
    public SegmentChain GetFillLayer()
    {
        return fillLayer;
    }

    public SegmentChain GetStrokeLayer()
    {
        return strokeLayer;
    }

    public SegmentChain GetClipLayer()
    {
        return clipLayer;
    }

    public LayoutNode5 GetTextLayer()
    {
        return textLayer;
    }

    public LayoutNode5 GetImageLayer()
    {
        return imageLayer;
    }

    public LayoutNode5 GetShapeLayer()
    {
        return shapeLayer;
    }


    /// <summary>
    /// Duplicates the top clip, cloning each contour array, so later IntersectClip calls only alter
    /// the new top. Peek throws on an empty stack, so SetInitialClip must run before any visit, as
    /// Create ensures.
    /// </summary>
    private void PushClip()
    {
        clipStack.Push(clipStack.Peek().Select((PageSize[] contour) => (PageSize[])contour.Clone()).ToList());
    }

    /// <summary>
    /// Restores the clip that was active before the matching PushClip; pushes and pops must stay
    /// balanced.
    /// </summary>
    private void PopClip()
    {
        clipStack.Pop();
    }

    /// <summary>
    /// Returns the live top list; IntersectClip replaces its contents in place.
    /// </summary>
    private List<PageSize[]> CurrentClip()
    {
        return clipStack.Peek();
    }

    /// <summary>
    /// Replaces the top clip with its intersection with paths. The current contours are the clip
    /// operand, filled with the positive rule, and the paths are the subject, filled with the given
    /// even-odd or non-zero rule. Paths with fewer than two points are skipped.
    /// </summary>
    private void IntersectClip(FillRule rule, IEnumerable<PageSize[]> paths)
    {
        clipper.Clear();
        List<PageSize[]> clip = CurrentClip();
        foreach (PageSize[] contour in clip)
        {
            // Points are scaled by 10000 and truncated to longs, so (12.34567, 3.2) becomes
            // (123456, 32000).
            clipper.AddPath(contour.Select((PageSize point) => new LongPair((long)(point.GetWidth() * 10000.0), (long)(point.GetHeight() * 10000.0))).ToList(), FillMode.Clip);
        }
        foreach (PageSize[] path in paths.Where((PageSize[] path) => path.Length > 1))
        {
            clipper.AddPath(path.Select((PageSize point) => new LongPair((long)(point.GetWidth() * 10000.0), (long)(point.GetHeight() * 10000.0))).ToList(), FillMode.Subject);
        }
        // The list is cleared before Execute runs. If the intersection fails, the top clip is left
        // empty, and later visibility tests under it find nothing.
        clip.Clear();
        List<ItemSet> result = new List<ItemSet>();
        if (!clipper.Execute(SearchMode.Intersection, result, (rule == FillRule.EvenOdd) ? PolyFillType.EvenOdd : PolyFillType.NonZero, PolyFillType.Positive))
        {
            return;
        }
        foreach (ItemSet region in result)
        {
            // ToPoints turns each result region back into a point array, which becomes one contour
            // of the new clip.
            clip.Add(GraphTraversal.ToPoints(region));
        }
    }

    /// <summary>
    /// Pushes the base clip. This must happen once before any visit, because PushClip and
    /// CurrentClip peek the stack.
    /// </summary>
    private void SetInitialClip(PageSize[] contour)
    {
        clipStack.Push(new List<PageSize[]> { contour });
    }

    /// <summary>
    /// Commits glyph outlines from clipping text once drawing moves on. Every Visit overload except
    /// clipping-mode text calls this first, so a text clip covers the items that follow it.
    /// </summary>
    private void FlushPendingClip()
    {
        if (pendingTextClip != null)
        {
            IntersectClip(FillRule.EvenOdd, pendingTextClip);
            pendingTextClip = null;
        }
    }

    /// <summary>
    /// Rasterizes shader over the area and adds the bitmap to the image layer, placed at the area's
    /// bounds. matrix maps shader space to page space and is composed with the page-to-bitmap
    /// transform.
    /// </summary>
    private void RenderShading(SKShader shader, IEnumerable<PageSize[]> area, Matrix2D matrix, bool antialias)
    {
        SKPaint paint = new SKPaint();
        try
        {
            paint.IsAntialias = antialias;
            paint.Shader = shader;
            Rectangle? found = GraphTraversal.GetBounds(area);
            Rectangle bounds = found.GetValueOrDefault();
            // Pixel size comes from LimitSize applied to each side of the bounds with 200. A
            // result truncated to 0 in either direction skips the shading entirely.
            int width = (int)GraphTraversal.LimitSize(bounds.GetWidth(), 200.0);
            int height = (int)GraphTraversal.LimitSize(bounds.GetHeight(), 200.0);
            if (width == 0 || height == 0)
            {
                return;
            }
            SKBitmap bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            try
            {
                SKCanvas canvas = new SKCanvas(bitmap);
                try
                {
                    canvas.Clear(SKColors.Transparent);
                    // Maps bounds to the bitmap. The translation moves the bottom-left corner to
                    // the origin, then x is scaled to width and y is scaled and flipped. With
                    // bounds at left 10, bottom 20, size 100 by 50 and a 100 by 50 bitmap, (10,
                    // 20) lands at (0, 50) and (110, 70) at (100, 0).
                    Matrix2D toBitmap = new Matrix2D(width / bounds.GetWidth(), 0.0, 0.0, -height / bounds.GetHeight(), 0.0, (double)height);
                    toBitmap = Matrix2D.CreateTranslation(-bounds.GetLeft(), -bounds.GetBottom()) * toBitmap;
                    // Clips to the area itself, not just its bounds, so pixels outside the region
                    // stay transparent. The clip is set before the matrix, so it is given in
                    // bitmap coordinates.
                    canvas.ClipPath(PathFlattener.ToSkiaCombinedPath(GraphTraversal.TransformPaths(area, toBitmap), true), SKClipOperation.Intersect, false);
                    canvas.SetMatrix(PathFlattener.ToSkiaMatrix(matrix * toBitmap));
                    // DrawPaint covers the whole clipped canvas with the shader, seen through
                    // matrix times toBitmap.
                    canvas.DrawPaint(paint);
                }
                finally
                {
                    ((IDisposable)canvas).Dispose();
                }
                LayoutNode5 layer = GetImageLayer();
                // The bitmap is stored as a ByteChunk of its unpremultiplied RGBA bytes, marked as
                // having alpha, and positioned by the bounds.
                ScopedContext item = new ScopedContext(new ByteChunk(bitmap.Bytes, bitmap.Width, bitmap.Height, true, false, null));
                item.SetLeft(bounds.GetLeft());
                item.SetRight(bounds.GetRight());
                item.SetBottom(bounds.GetBottom());
                item.SetTop(bounds.GetTop());
                item.SetId(nextId++);
                layer.AddChild(item);
            }
            finally
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
        finally
        {
            ((IDisposable)paint).Dispose();
        }
    }

    /// <summary>
    /// Each group works on its own copy of the clip, and Exit discards it, so clip paths inside a
    /// group do not reach past it.
    /// </summary>
    void IDrawingVisitor.Enter(ChartLayout group)
    {
        PushClip();
    }

    void IDrawingVisitor.Exit()
    {
        PopClip();
    }

    /// <summary>
    /// Walks the text token by token, with matrix as the current text position. Clipping-mode text
    /// adds glyph outlines to the pending clip, and visible tokens whose baseline box meets the
    /// current clip become TextRuns. After each token and each numeric adjustment, matrix is
    /// translated along x and advance grows by the same amount.
    /// </summary>
    void IDrawingVisitor.Visit(PathLengthTable text, Matrix2D matrix)
    {
        // A non-clipping run first commits any glyph clip built by earlier clipping runs, while
        // consecutive clipping runs keep adding to the same pending list.
        if (!text.GetStyleAccessor().GetTextState().IsClipping())
        {
            FlushPendingClip();
        }
        double fontSize;
        StyleBase font = text.GetStyleAccessor().GetTextState().GetFont(out fontSize);
        // Without a font nothing is placed and the position is not advanced.
        if (font == null)
        {
            return;
        }
        // Content is either one string or a list mixing strings and numeric adjustments. A single
        // string is wrapped in an array so both shapes go through the same loop.
        VisitableNode content = NodeFactory2.Create(text.Key());
        StringValue single = content as StringValue;
        IEnumerable<VisitableNode> items;
        if (single == null)
        {
            items = (NodeList2)content;
        }
        else
        {
            items = new VisitableNode[] { single };
        }
        // Total distance moved along x in this call, stored on each run as its offset.
        double advance = 0.0;
        foreach (VisitableNode item in items)
        {
            StringValue value = item as StringValue;
            if (value != null)
            {
                foreach (TextToken token in font.Tokenize(value))
                {
                    // Word spacing applies only to space-run tokens.
                    double wordSpacing = (token.IsSpaceRun() ? text.GetStyleAccessor().GetTextState().GetWordSpacing() : 0.0);
                    // Zero-width tokens produce no outline or run, but they still move the
                    // position by char and word spacing.
                    if (token.Width() > 0.0)
                    {
                        Matrix2D glyphMatrix = matrix;
                        // After scaling, (0,0) is the baseline start, (1,0) the baseline end and
                        // (0,1) one em above the start. With width 0.5, size 12 and horizontal
                        // scale 1, x is scaled by 6 and y by 12.
                        glyphMatrix.ScaleAt(token.Width() * fontSize * text.GetStyleAccessor().GetTextState().GetHorizontalScale(), fontSize, 0.0, 0.0);
                        // Glyph outlines are collected only in clipping mode and only for fonts
                        // that are not SectionIndex; a typeface that fails to load adds nothing.
                        if (!(font is SectionIndex) && text.GetStyleAccessor().GetTextState().IsClipping())
                        {
                            SKTypeface typeface = shaderCache.LoadTypeface(font.GetEffective().GetReader());
                            if (typeface != null)
                            {
                                using (SKFont skFont = new SKFont(typeface, 1f, 1f, 0f))
                                {
                                    // The glyph is outlined at size 1, so one em is one path unit,
                                    // matching glyphMatrix's y scale.
                                    SKPath glyphPath = skFont.GetGlyphPath((ushort)token.Line());
                                    if (glyphPath != null && !glyphPath.IsEmpty)
                                    {
                                        Matrix2D pathMatrix = glyphMatrix;
                                        // Scales x by token width over the font's own advance so
                                        // the outline fits the placed advance, and flips y because
                                        // Skia paths grow downward. A width of 0.5 with an advance
                                        // of 0.6 gives 0.8333, and a missing advance falls back to
                                        // the token width, a ratio of 1.
                                        pathMatrix.ScaleAt(token.Width() / font.GetEffective().GetReader().GetAdvanceByIndex(token.Line()).GetValueOrDefault(token.Width()), -1.0, 0.0, 0.0);
                                        if (pendingTextClip == null)
                                        {
                                            pendingTextClip = new List<PageSize[]>();
                                        }
                                        pendingTextClip.AddRange(PathFlattener.FlattenPath(glyphPath, pathMatrix));
                                    }
                                }
                            }
                        }
                        // A run is emitted only when text extraction is on, the text is stroked,
                        // filled or invisible text is included, and the token has a character at
                        // or above space or a Count value.
                        if (extractText
                            && (text.GetStyleAccessor().GetTextState().IsStroked() || text.GetStyleAccessor().GetTextState().IsFilled() || includeInvisibleText)
                            && (token.Chars().Any((char c) => c >= ' ') || token.Count().HasValue))
                        {
                            FontReader reader = fontResolver(font);
                            // Top of the line box in em units: ascender plus line gap.
                            double lineTop = reader.PreferredAscender() + reader.PreferredLineGap();
                            PageSize origin = glyphMatrix.TransformPoint(new PageSize(0.0, 0.0));
                            PageSize end = glyphMatrix.TransformPoint(new PageSize(1.0, 0.0));
                            // Visibility test: the quad from the baseline up to ascender height is
                            // intersected with the current clip, and a token that is wholly
                            // clipped away produces no run.
                            clipper.Clear();
                            foreach (PageSize[] contour in CurrentClip())
                            {
                                clipper.AddPath(contour.Select((PageSize point) => new LongPair((long)(point.GetWidth() * 10000.0), (long)(point.GetHeight() * 10000.0))).ToList(), FillMode.Clip);
                            }
                            PageSize topLeft = glyphMatrix.TransformPoint(new PageSize(0.0, reader.PreferredAscender()));
                            PageSize topRight = glyphMatrix.TransformPoint(new PageSize(1.0, reader.PreferredAscender()));
                            List<LongPair> box = new List<LongPair>
                            {
                                new LongPair((long)(origin.GetWidth() * 10000.0), (long)(origin.GetHeight() * 10000.0)),
                                new LongPair((long)(end.GetWidth() * 10000.0), (long)(end.GetHeight() * 10000.0)),
                                new LongPair((long)(topRight.GetWidth() * 10000.0), (long)(topRight.GetHeight() * 10000.0)),
                                new LongPair((long)(topLeft.GetWidth() * 10000.0), (long)(topLeft.GetHeight() * 10000.0))
                            };
                            clipper.AddPath(box, FillMode.Subject);
                            List<ItemSet> visible = new List<ItemSet>();
                            // Execute here uses its default fill types. Any non-empty intersection
                            // counts as visible, however small.
                            if (clipper.Execute(SearchMode.Intersection, visible) && visible.Count != 0)
                            {
                                // Reading direction as a unit vector; its angle, rounded to whole
                                // degrees, selects the target layer below.
                                PageSize direction = GraphTraversal.Normalize(GraphTraversal.Subtract(end, origin));
                                int angle = (int)Math.Round(GraphTraversal.GetAngle(direction));
                                TextRun run = new TextRun(text, token);
                                run.SetFont(reader);
                                run.SetOrigin(origin);
                                run.SetOffset(advance);
                                run.SetAngle(angle);
                                // Scale is the page length of one em, the distance from origin to
                                // the transformed (0,1). Font size is RoundToNearestHalf of that
                                // length.
                                run.SetScale(GraphTraversal.Length(GraphTraversal.Subtract(glyphMatrix.TransformPoint(new PageSize(0.0, 1.0)), origin)));
                                // Stroked text takes its color and opacity from the stroke, other
                                // text from the fill. Having both flags set marks the run as
                                // stroke-and-fill.
                                run.SetColor(text.GetStyleAccessor().GetTextState().IsStroked() ? text.GetStyleAccessor().GetStroke().GetColor() : text.GetStyleAccessor().GetFill().GetColor());
                                run.SetOpacity(text.GetStyleAccessor().GetTextState().IsStroked() ? text.GetStyleAccessor().GetStroke().GetOpacity() : text.GetStyleAccessor().GetFill().GetOpacity());
                                run.SetStrokeAndFill(text.GetStyleAccessor().GetTextState().IsStroked() && text.GetStyleAccessor().GetTextState().IsFilled());
                                run.SetId(nextId++);
                                run.SetFontSize(RoundingHelper.RoundToNearestHalf(run.GetScale()));
                                // Base offset is the font size times the reader's preferred
                                // height. Top, bottom, ascent and midline below are this offset
                                // plus font size times a metric; the midline uses 0.45 of the line
                                // top, so size 10 with line top 0.9 adds 4.05.
                                run.SetBaseOffset(run.GetFontSize() * reader.PreferredHeight());
                                switch (angle)
                                {
                                    // Horizontal runs keep page x as their extent and page y as
                                    // their baseline position.
                                    case 0:
                                        run.SetLeft(origin.GetWidth());
                                        run.SetRight(end.GetWidth());
                                        run.SetPosition(origin.GetHeight());
                                        run.SetTop(run.GetBaseOffset() + run.GetFontSize() * lineTop);
                                        run.SetBottom(run.GetBaseOffset() + run.GetFontSize() * reader.PreferredDescender());
                                        run.SetAscent(run.GetBaseOffset() + run.GetFontSize() * reader.PreferredAscender());
                                        run.SetMidline(run.GetBaseOffset() + run.GetFontSize() * lineTop * 0.45);
                                        GetFillLayer().AddFeature(run);
                                        break;
                                    // At 90 degrees the run's extent uses the y coordinates and
                                    // its position is the negated x.
                                    case 90:
                                        run.SetLeft(origin.GetHeight());
                                        run.SetRight(end.GetHeight());
                                        run.SetPosition(-origin.GetWidth());
                                        run.SetTop(run.GetBaseOffset() + run.GetFontSize() * lineTop);
                                        run.SetBottom(run.GetBaseOffset() + run.GetFontSize() * reader.PreferredDescender());
                                        run.SetAscent(run.GetBaseOffset() + run.GetFontSize() * reader.PreferredAscender());
                                        run.SetMidline(run.GetBaseOffset() + run.GetFontSize() * lineTop * 0.45);
                                        GetStrokeLayer().AddFeature(run);
                                        break;
                                    // At 270 degrees the extent uses the negated y coordinates and
                                    // the position is x.
                                    case 270:
                                        run.SetLeft(-origin.GetHeight());
                                        run.SetRight(-end.GetHeight());
                                        run.SetPosition(origin.GetWidth());
                                        run.SetTop(run.GetBaseOffset() + run.GetFontSize() * lineTop);
                                        run.SetBottom(run.GetBaseOffset() + run.GetFontSize() * reader.PreferredDescender());
                                        run.SetAscent(run.GetBaseOffset() + run.GetFontSize() * reader.PreferredAscender());
                                        run.SetMidline(run.GetBaseOffset() + run.GetFontSize() * lineTop * 0.45);
                                        GetClipLayer().AddFeature(run);
                                        break;
                                    default:
                                        // Other angles gather runs into Counter lines, matched by
                                        // angle and by the integer part of Cross(origin,
                                        // direction). For a 2D cross product that value stays
                                        // fixed along one straight baseline, so runs on a parallel
                                        // baseline land in a different line.
                                        int offset = (int)GraphTraversal.Cross(origin, direction);
                                        Counter line = GetShapeLayer().GetChildren().Cast<Counter>().FirstOrDefault((Counter candidate) => candidate.GetOrientation() == offset && candidate.GetAngle() == angle);
                                        if (line == null)
                                        {
                                            // A new line starts with inverted extremes, so the
                                            // first run's box replaces them through the min and
                                            // max below.
                                            Counter created = new Counter();
                                            created.SetAngle(angle);
                                            created.SetCount(offset);
                                            created.SetLeft(double.MaxValue);
                                            created.SetBottom(double.MaxValue);
                                            created.SetRight(double.MinValue);
                                            created.SetTop(double.MinValue);
                                            line = created;
                                            GetShapeLayer().AddChild(line);
                                        }
                                        // Within a line a run is measured along the direction:
                                        // left and right are dot products of origin and end with
                                        // it. The vertical metrics are relative to the baseline,
                                        // without the base offset.
                                        run.SetPosition(0.0);
                                        run.SetLeft(GraphTraversal.Dot(direction, origin));
                                        run.SetRight(GraphTraversal.Dot(direction, end));
                                        run.SetTop(run.GetFontSize() * lineTop);
                                        run.SetBottom(run.GetFontSize() * reader.PreferredDescender());
                                        run.SetAscent(run.GetFontSize() * reader.PreferredAscender());
                                        run.SetMidline(run.GetFontSize() * lineTop * 0.45);
                                        // The run's page-space box spans the baseline extent from
                                        // descender to line top, and its four transformed corners
                                        // widen the line's bounds.
                                        PageSize upperStart = glyphMatrix.TransformPoint(new PageSize(0.0, lineTop));
                                        PageSize upperEnd = glyphMatrix.TransformPoint(new PageSize(1.0, lineTop));
                                        PageSize lowerStart = glyphMatrix.TransformPoint(new PageSize(0.0, reader.PreferredDescender()));
                                        PageSize lowerEnd = glyphMatrix.TransformPoint(new PageSize(1.0, reader.PreferredDescender()));
                                        double minX = Math.Min(Math.Min(upperStart.GetWidth(), upperEnd.GetWidth()), Math.Min(lowerStart.GetWidth(), lowerEnd.GetWidth()));
                                        double maxX = Math.Max(Math.Max(upperStart.GetWidth(), upperEnd.GetWidth()), Math.Max(lowerStart.GetWidth(), lowerEnd.GetWidth()));
                                        double maxY = Math.Max(Math.Max(upperStart.GetHeight(), upperEnd.GetHeight()), Math.Max(lowerStart.GetHeight(), lowerEnd.GetHeight()));
                                        double minY = Math.Min(Math.Min(upperStart.GetHeight(), upperEnd.GetHeight()), Math.Min(lowerStart.GetHeight(), lowerEnd.GetHeight()));
                                        line.SetLeft(Math.Min(line.GetLeft(), minX));
                                        line.SetRight(Math.Max(line.GetRight(), maxX));
                                        line.SetTop(Math.Max(line.GetTop(), maxY));
                                        line.SetBottom(Math.Min(line.GetBottom(), minY));
                                        // Ids only grow, so the line's id ends up as that of its
                                        // latest run.
                                        line.SetId(Math.Max(line.GetId(), run.GetId()));
                                        line.AddChild(run);
                                        break;
                                }
                            }
                        }
                    }
                    // Advance per token is width in ems times font size, plus char spacing and any
                    // word spacing, all times horizontal scale. Width 0.5, size 10, char spacing
                    // 1, no word spacing and scale 1 give 6.
                    double step = (token.Width() * fontSize + text.GetStyleAccessor().GetTextState().GetCharSpacing() + wordSpacing) * text.GetStyleAccessor().GetTextState().GetHorizontalScale();
                    advance += step;
                    matrix.Translate(step, 0.0);
                }
            }
            else
            {
                NumericValue number = item as NumericValue;
                if (number != null)
                {
                    // Numeric items are thousandths of an em and move the position backwards: 250
                    // at size 12 and scale 1 shifts by -3.
                    double shift = -number.GetEmpty() / 1000.0 * fontSize * text.GetStyleAccessor().GetTextState().GetHorizontalScale();
                    advance += shift;
                    matrix.Translate(shift, 0.0);
                }
            }
        }
    }

    /// <summary>
    /// Draws source through matrix, given in unit-square terms, into a new premultiplied bitmap of
    /// the same size. The caller owns and disposes the result.
    /// </summary>
    private static SKBitmap TransformBitmap(SKBitmap source, Matrix2D matrix)
    {
        SKBitmap result = new SKBitmap(source.Width, source.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
        using SKPaint paint = new SKPaint();
        using SKCanvas canvas = new SKCanvas(result);
        paint.IsAntialias = true;
        paint.IsStroke = false;
        // Composes matrix with a scale to pixel size, so a unit-space mirror such as x to 1 - x
        // becomes x to width - x in pixels.
        matrix *= new Matrix2D(source.Width, 0.0, 0.0, source.Height, 0.0, 0.0);
        canvas.SetMatrix(PathFlattener.ToSkiaMatrix(matrix));
        // The source is drawn into the unit rectangle, which the composed matrix spreads over the
        // whole bitmap.
        canvas.DrawBitmap(source, new SKRect(0f, 0f, 1f, 1f), paint);
        return result;
    }

    /// <summary>
    /// Places an image. It decodes the image and works out size, rotation and any mirroring from
    /// matrix. It then clips the frame against the current clip in image space, rasterizes again
    /// when mirrored or clipped, and adds the result to the image layer.
    /// </summary>
    void IDrawingVisitor.Visit(ImagePage image, Matrix2D matrix)
    {
        ByteChunk pixels;
        FlushPendingClip();
        if (!extractImages)
        {
            return;
        }
        // A decode failure or an image with zero width or height is dropped without error.
        try
        {
            pixels = ImageDecoder.Decode(image);
            if (pixels.GetPixelWidth() == 0 || pixels.GetPixelHeight() == 0)
            {
                return;
            }
        }
        catch
        {
            return;
        }
        // Only the linear part is used to measure the axes; the translation is handled by toOrigin
        // below.
        Matrix2D linear = new Matrix2D(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), 0.0, 0.0);
        Matrix2D flip = Matrix2D.Identity();
        PageSize xAxis = linear.TransformPoint(new PageSize(1.0, 0.0));
        PageSize yAxis = linear.TransformPoint(new PageSize(0.0, 1.0));
        // Size is the page length of the transformed unit x and y vectors, that is, the drawn
        // width and height.
        Size2D2 size = new Size2D2(GraphTraversal.Length(xAxis), GraphTraversal.Length(yAxis));
        xAxis = GraphTraversal.Normalize(xAxis);
        yAxis = GraphTraversal.Normalize(yAxis);
        // xAngle is 360 minus the x axis angle, reduced to 0 through 359. yAngle is 360 minus the
        // y axis angle, shifted so an upright image matches xAngle. An x angle of 0 gives 0, and a
        // y angle of 90 gives 270, then 0.
        int xAngle = (360 - (int)Math.Round(GraphTraversal.GetAngle(xAxis))) % 360;
        int yAngle = 360 - (int)Math.Round(GraphTraversal.GetAngle(yAxis));
        yAngle = ((yAngle >= 270) ? (yAngle - 270) : (90 + yAngle));
        int rotation;
        // Axes more than 90 degrees apart in these terms mean a mirrored image. A y axis at 270
        // gives 90 then 180 against an xAngle of 0, so the vertical mirror is chosen and rotation
        // comes from the x axis.
        if (xAngle - yAngle > 90)
        {
            // The mirrors act on the unit square: this one maps x to 1 - x, and the one below maps
            // y to 1 - y.
            flip = new Matrix2D(-1.0, 0.0, 0.0, 1.0, 1.0, 0.0);
            rotation = yAngle;
        }
        else if (yAngle - xAngle > 90)
        {
            flip = new Matrix2D(1.0, 0.0, 0.0, -1.0, 0.0, 1.0);
            rotation = xAngle;
        }
        else
        {
            rotation = yAngle;
        }
        clipper.Clear();
        // Maps page points into image space. toOrigin moves the image origin to zero, then each
        // point is projected onto the normalised axes, with y flipped and shifted by the height.
        // The frame then runs from (0,0) to the drawn size.
        Matrix2D toImage = new Matrix2D(xAxis.GetWidth(), -yAxis.GetWidth(), xAxis.GetHeight(), -yAxis.GetHeight(), 0.0, size.Height());
        Matrix2D toOrigin = Matrix2D.CreateTranslation(-matrix.OffsetX(), -matrix.OffsetY());
        foreach (PageSize[] contour in CurrentClip())
        {
            PageSize[] mapped = contour.Select((PageSize point) => toImage.TransformPoint(toOrigin.TransformPoint(point))).ToArray();
            clipper.AddPath(mapped.Select((PageSize point) => new LongPair((long)(point.GetWidth() * 10000.0), (long)(point.GetHeight() * 10000.0))).ToList(), FillMode.Clip);
        }
        // The image frame in the clipper's scaled units, starting at the corner (0,0).
        List<LongPair> frame = new List<LongPair>
        {
            new LongPair(0L, 0L),
            new LongPair((long)(size.Width() * 10000.0), 0L),
            new LongPair((long)(size.Width() * 10000.0), (long)(size.Height() * 10000.0)),
            new LongPair(0L, (long)(size.Height() * 10000.0))
        };
        clipper.AddPath(frame, FillMode.Subject);
        List<ItemSet> result = new List<ItemSet>();
        // An image entirely outside the clip is not emitted.
        if (!clipper.Execute(SearchMode.Intersection, result) || result.Count == 0)
        {
            return;
        }
        LongPair corner = frame[0];
        // Detects whether the clip cut into the frame. The first region counts as uncut only when
        // it has no item groups and at least four points, and when, rotated to start near the
        // (0,0) corner, its first four points match the frame. Both tests use a tolerance of 500
        // units. If no point is near that corner, the points keep their order.
        Func<LongPair, bool> awayFromCorner = (LongPair point) => !(Math.Abs(point.First - corner.First) < 500L && Math.Abs(point.Second - corner.Second) < 500L);
        bool clipped = result[0].ItemGroups.Count > 0 || result[0].Items.Count < 4 || !frame.SequenceEqual(result[0].Items.SkipWhile(awayFromCorner).Concat(result[0].Items.TakeWhile(awayFromCorner)).Take(4), new PointNearComparer());
        if (!flip.IsIdentity() || clipped)
        {
            // The larger of the two pixel densities is used for both axes: 400 by 300 pixels drawn
            // at 200 by 100 gives max(2, 3) = 3 and a 600 by 300 bitmap. Each side is at least 1.
            double scale = Math.Max(pixels.GetPixelWidth() / size.Width(), pixels.GetPixelHeight() / size.Height());
            int width = Math.Max(1, (int)(size.Width() * scale));
            int height = Math.Max(1, (int)(size.Height() * scale));
            // An alpha channel is used when clipping leaves transparent areas or the source
            // already has alpha; otherwise the background is white.
            SKBitmap bitmap = new SKBitmap(width, height, (clipped || pixels.HasAlpha()) ? SKColorType.Rgba8888 : SKColorType.Rgb888x, SKAlphaType.Unpremul);
            try
            {
                SKPaint paint = new SKPaint();
                try
                {
                    SKCanvas canvas = new SKCanvas(bitmap);
                    try
                    {
                        paint.IsAntialias = true;
                        paint.IsStroke = false;
                        canvas.Clear((clipped || pixels.HasAlpha()) ? SKColors.Transparent : SKColors.White);
                        // The clip path is set under a scale from image-space units to pixels.
                        // Skia keeps the clip in device pixels, so replacing the matrix next
                        // leaves it in place.
                        canvas.Scale((float)scale);
                        SKPath clipPath = PathFlattener.ToSkiaCombinedPath(result.Select((ItemSet region) => GraphTraversal.ToPoints(region)), true);
                        canvas.ClipPath(clipPath, SKClipOperation.Intersect, true);
                        // This matrix stretches the unit rectangle the source is drawn into over
                        // the whole bitmap.
                        Matrix2D unit = new Matrix2D(width, 0.0, 0.0, height, 0.0, 0.0);
                        canvas.SetMatrix(PathFlattener.ToSkiaMatrix(unit));
                        SKBitmap source = PathFlattener.ToSkiaBitmap(pixels);
                        try
                        {
                            canvas.DrawBitmap(source, new SKRect(0f, 0f, 1f, 1f), paint);
                        }
                        finally
                        {
                            source?.Dispose();
                        }
                    }
                    finally
                    {
                        ((IDisposable)canvas).Dispose();
                    }
                }
                finally
                {
                    ((IDisposable)paint).Dispose();
                }
                // Mirroring is applied after clipping, to the finished bitmap, through
                // TransformBitmap.
                if (!flip.IsIdentity())
                {
                    SKBitmap flipped = TransformBitmap(bitmap, flip);
                    try
                    {
                        pixels = new ByteChunk(flipped.Bytes, width, height, clipped || pixels.HasAlpha(), false, null);
                    }
                    finally
                    {
                        flipped?.Dispose();
                    }
                }
                else
                {
                    pixels = new ByteChunk(bitmap.Bytes, width, height, clipped || pixels.HasAlpha(), false, null);
                }
            }
            finally
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
        // Stored bounds are the unrotated drawn size, centred on the page point where matrix sends
        // the unit square's centre; the rotation is stored separately.
        PageSize center = matrix.TransformPoint(new PageSize(0.5, 0.5));
        Rectangle bounds = Rectangle.Create(center.GetWidth() - size.Width() / 2.0, center.GetHeight() - size.Height() / 2.0, size.Width(), size.Height());
        LayoutNode5 layer = GetImageLayer();
        ScopedContext item = new ScopedContext(pixels);
        // The stored angle is the rotation negated within 0 through 359, so 90 becomes 270 and 0
        // stays 0.
        item.SetAngle((360 - rotation) % 360);
        item.SetBounds(bounds);
        item.SetId(nextId++);
        layer.AddChild(item);
    }

    /// <summary>
    /// Handles a path. It flattens the path with matrix and narrows the current clip when the path
    /// is a clipping path. With vector extraction on, it then emits fill regions cut by the clip
    /// and stroke pieces cut against each clip contour.
    /// </summary>
    void IDrawingVisitor.Visit(PathBuilder4 path, Matrix2D matrix)
    {
        PathAppearance appearance;
        PageSize[][] contours;
        List<ItemSet> filled;
        FlushPendingClip();
        appearance = path.GetStyleAccessor();
        contours = GraphTraversal.Flatten(path.GetEdges(), matrix).ToArray();
        // The clip change happens before the extractVectors check, so clipping paths still limit
        // text and images when vectors are not extracted. It alters the top clip until the
        // enclosing Exit pops it.
        if (appearance.GetClip().IsActive())
        {
            IntersectClip(appearance.GetClip().GetFillRule(), contours);
        }
        if (!extractVectors)
        {
            return;
        }
        // Read after the intersection above, so a clipping path's own fill and stroke are limited
        // by the narrowed clip.
        List<PageSize[]> clip = CurrentClip();
        double scale = GraphTraversal.GetScale(matrix);
        if (appearance.GetFill().IsEnabled())
        {
            ColorValue fillColor = appearance.GetFill().GetColor();
            // A fill with no color or zero opacity emits nothing.
            if (!fillColor.IsNone() && appearance.GetFill().GetOpacity() != 0.0)
            {
                clipper.Clear();
                foreach (PageSize[] contour in clip)
                {
                    clipper.AddPath(contour.Select((PageSize point) => new LongPair((long)(point.GetWidth() * 10000.0), (long)(point.GetHeight() * 10000.0))).ToList(), FillMode.Clip);
                }
                foreach (PageSize[] contour in contours)
                {
                    clipper.AddPath(contour.Select((PageSize point) => new LongPair((long)(point.GetWidth() * 10000.0), (long)(point.GetHeight() * 10000.0))).ToList(), FillMode.Subject);
                }
                filled = new List<ItemSet>();
                // The path is the subject, filled with its own fill rule; the clip is filled with
                // the positive rule.
                if (clipper.Execute(SearchMode.Intersection, filled, (appearance.GetFill().GetFillRule() == FillRule.EvenOdd) ? PolyFillType.EvenOdd : PolyFillType.NonZero, PolyFillType.Positive))
                {
                    fillColor = appearance.GetFill().GetColor();
                    // Pattern fills are rasterized over the clipped regions as images, and a
                    // shader the cache cannot build drops the fill. Plain colors give one outline
                    // per region, each with its own id.
                    if (fillColor.GetPattern() != null)
                    {
                        SKShader shader = shaderCache.CreateShader(appearance.GetFill().GetColor(), appearance.GetFill().GetOpacity());
                        if (shader != null)
                        {
                            // The regions are already in page space, so the shader is drawn with
                            // the identity matrix.
                            RenderShading(shader, filled.Select((ItemSet region) => GraphTraversal.ToPoints(region)), Matrix2D.Identity(), true);
                        }
                    }
                    else
                    {
                        GetTextLayer().GetChildren().AddRange(filled.Select((ItemSet region) => StrokedPath.CreateOutline(GraphTraversal.ToPoints(region), false, appearance, nextId++, scale)));
                    }
                }
            }
        }
        if (!appearance.GetStroke().IsEnabled())
        {
            return;
        }
        ColorValue strokeColor = appearance.GetStroke().GetColor();
        if (strokeColor.IsNone() || appearance.GetStroke().GetOpacity() == 0.0)
        {
            return;
        }
        PageSize[][] pieces;
        // Each contour is cut as a polyline against each clip contour separately, and every piece
        // becomes an outline with its own id. A stroke crossing two clip contours yields pieces
        // for both.
        foreach (PageSize[] clipContour in clip)
        {
            foreach (PageSize[] contour in contours)
            {
                if (PolylineClipper.Clip(contour, clipContour, out pieces))
                {
                    GetTextLayer().GetChildren().AddRange((from PageSize[] piece in pieces
                                                           select StrokedPath.CreateOutline(piece, true, appearance, nextId++, scale)).ToList());
                }
            }
        }
    }

    /// <summary>
    /// Paints a shading over the current clip, narrowed to the shading's range when it has one. The
    /// clip is pushed first and popped in finally, so the narrowing ends with this call.
    /// </summary>
    void IDrawingVisitor.Visit(FontContainerItem shading, Matrix2D matrix)
    {
        FlushPendingClip();
        if (!extractVectors)
        {
            return;
        }
        PushClip();
        try
        {
            FeatureValue feature = shading.Key();
            SKShader shader = shaderCache.CreateShaderFor(feature);
            // Optional numbers give a solid color at full alpha, and the shading shader is
            // composed over it.
            if (feature.GetOptionalNumbers().HasValue)
            {
                shader = SKShader.CreateCompose(SKShader.CreateColor(PathFlattener.ToSkiaColorWithAlpha(feature.GetOptionalNumbers().Value, 1.0)), shader);
            }
            double opacity = shading.GetStyleAccessor().GetFill().GetOpacity();
            // Any opacity other than 1 modulates with white at that opacity, which leaves the
            // color channels and scales only the alpha.
            if (opacity != 1.0)
            {
                shader = shader.WithColorFilter(SKColorFilter.CreateBlendMode(PathFlattener.ToSkiaColorWithAlpha(PresetVectors.White, opacity), SKBlendMode.Modulate));
            }
            if (feature.GetRange() != null)
            {
                // The range rectangle becomes a page-space quad, intersected with the clip using
                // even-odd.
                Rectangle area = matrix.TransformQuad(Rectangle.Create(feature.GetRange()));
                PageSize[][] areaPath = new PageSize[1][]
                {
                    new PageSize[4]
                    {
                        area.Corner1(),
                        area.Corner2(),
                        area.Corner3(),
                        area.Corner4()
                    }
                };
                IntersectClip(FillRule.EvenOdd, areaPath);
            }
            // HasFlag selects antialiasing.
            RenderShading(shader, CurrentClip(), matrix, feature.HasFlag());
        }
        finally
        {
            PopClip();
        }
    }

    /// <summary>
    /// Draws a linked form. The form's own matrix is placed before matrix, and its root rectangle
    /// becomes a clip quad. The form is then written through this renderer inside a pushed clip, so
    /// its items are limited to that area. An unresolved form is skipped.
    /// </summary>
    void IDrawingVisitor.Visit(LinkedShape shape, Matrix2D matrix)
    {
        FlushPendingClip();
        Document3 form = shape.ResolveResult();
        if (form == null)
        {
            return;
        }
        matrix = shape.Key().GetBounds() * matrix;
        Rectangle area = matrix.TransformQuad(Rectangle.Create(shape.Key().GetRoot()));
        PushClip();
        PageSize[][] areaPath = new PageSize[1][]
        {
            new PageSize[4]
            {
                area.Corner1(),
                area.Corner2(),
                area.Corner3(),
                area.Corner4()
            }
        };
        IntersectClip(FillRule.EvenOdd, areaPath);
        form.WriteStyle(this, matrix);
        PopClip();
    }

    private static FontReader ResolveDefaultFont(StyleBase font)
    {
        return font.GetEffective().GetReader();
    }

    /// <summary>
    /// Builds the renderer, picks bounds when none are given, seeds the clip with them and walks
    /// layout, so the layers are complete on return.
    /// </summary>
    public static SkiaRenderer Create(ChartLayout layout, Rectangle? bounds, Matrix2D matrix, bool extractText, bool extractImages, bool extractVectors, bool includeInvisibleText, ShaderCache shaderCache, Func<StyleBase, FontReader> fontResolver)
    {
        SkiaRenderer renderer = new SkiaRenderer(extractText, extractImages, extractVectors, includeInvisibleText, shaderCache, fontResolver);
        if (!bounds.HasValue)
        {
            // Without explicit bounds, the first Document3 among the layout's descendants decides.
            // A RotatedElement gives its scaled size, a ShapeFeature its size, and anything else,
            // including no match, a large square from -10000 with side 30000.
            DeferredBase source = ((LayoutNode3)layout).Descendants(true).OfType<Document3>().FirstOrDefault()?.Key();
            if (source is RotatedElement page)
            {
                Size2D2 pageSize = page.GetScaledSize();
                bounds = new Rectangle(0.0, 0.0, pageSize.Width(), pageSize.Height());
            }
            else if (source is ShapeFeature shape)
            {
                Size2D2 shapeSize = shape.GetSize();
                bounds = new Rectangle(0.0, 0.0, shapeSize.Width(), shapeSize.Height());
            }
            else
            {
                bounds = Rectangle.Create(-10000.0, -10000.0, 30000.0, 30000.0);
            }
        }
        Rectangle area = bounds.Value;
        // The frame repeats its first corner to close the contour.
        PageSize[] frame = new PageSize[5]
        {
            area.Corner1(),
            area.Corner2(),
            area.Corner3(),
            area.Corner4(),
            area.Corner1()
        };
        renderer.SetInitialClip(frame);
        layout.WriteStyle(renderer, matrix);
        return renderer;
    }

    /// <summary>
    /// Treats two scaled points as equal when both coordinates differ by less than 500, which is
    /// 0.05 in page units. SequenceEqual calls only Equals, so GetHashCode plays no part there.
    /// </summary>
    private sealed class PointNearComparer : IEqualityComparer<LongPair>
    {
        public bool Equals(LongPair x, LongPair y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            if (Math.Abs(x.First - y.First) < 500L && Math.Abs(x.Second - y.Second) < 500L)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(LongPair obj)
        {
            return obj.GetHashCode();
        }
    }
}
