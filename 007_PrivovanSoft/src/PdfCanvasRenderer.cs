/*
 * Turns a document's drawing calls into PDF content: glyphs, polylines, paths, Skia paths and
 * images each become objects appended to the current container. Single glyphs that share font,
 * spacing, colour and baseline matrix are held in the pending fields and merged into one text run
 * with kerning numbers. Because of that buffer, every other drawing call flushes it first. Clip
 * calls replace the container with a new nested group, and EndClip switches back through that
 * group's ContentHandle, so clip and end-clip calls must pair up. BeginElement and EndElement keep
 * a stack of open elements; on pages this adds link annotations and turns form fields, content
 * controls and the signature element into form annotations, suppressing their drawn content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

internal sealed partial class PdfCanvasRenderer : RenderContext
{
    /// <summary>
    /// Supplies the export options, font resolution and the page item list that visible hyperlinks
    /// are recorded in.
    /// </summary>
    private readonly PdfExporter exporter;
    /// <summary>
    /// Read from the container in the constructor; used for the font cache, image and shading
    /// objects, appearance streams and form annotations.
    /// </summary>
    private readonly Document4 document;
    /// <summary>
    /// The page's key. Links, form fields and signatures are only added when this is a
    /// RotatedElement; nested appearance renderers get a different owner and skip all of that.
    /// </summary>
    private readonly DeferredBase owner;
    /// <summary>
    /// Elements opened by BeginElement and not yet closed. Link lookups enumerate it from the most
    /// recently opened element outward to find the nearest one carrying a URI.
    /// </summary>
    private readonly Stack<TreeNode2> elementStack;
    /// <summary>
    /// While true, every drawing call returns without output. BeginElement sets it for fields and
    /// controls that become form annotations, and EndElement clears it when the matching field or
    /// control closes.
    /// </summary>
    private bool skipContent;
    /// <summary>
    /// Current target for appended content. Clip calls replace it with a nested group and EndClip
    /// moves it back, so everything drawn between them lands inside the clipped group.
    /// </summary>
    private ChartLayout container;
    /// <summary>
    /// Baseline matrix of the buffered run. Each new single glyph's matrix is compared to it, and a
    /// glyph only joins the run when the two are equal.
    /// </summary>
    private Matrix2D pendingMatrix;
    /// <summary>
    /// Offset along the baseline of the first buffered glyph; the flush translates the run's matrix
    /// by it.
    /// </summary>
    private double pendingStart;
    /// <summary>
    /// Offset where the next glyph would start with no kerning, that is the last glyph's offset
    /// plus its advance; the gap to it becomes a kerning number.
    /// </summary>
    private double pendingEnd;
    /// <summary>
    /// Style of the buffered run; null after each flush until a new run starts.
    /// </summary>
    private PageRequest pendingStyle;
    private BoxMetrics pendingMetrics;
    /// <summary>
    /// Finished pieces of the run in order: string segments produced by the font, with kerning
    /// numbers between them.
    /// </summary>
    private readonly List<VisitableNode> pendingItems;
    /// <summary>
    /// Glyph codes not yet closed into a string segment; they are parsed into one when a kerning
    /// number is needed or on flush.
    /// </summary>
    private readonly List<char> pendingChars;

    /// <summary>
    /// Also used for nested renderers that draw appearance streams: the style object passed in then
    /// becomes both the container and, through Key, the owner.
    /// </summary>
    public PdfCanvasRenderer(PdfExporter exporter, Document3 page)
    {
        this.exporter = exporter;
        this.container = page;
        // The page is viewed as a LayoutNode3 to reach its document; the owner comes from the
        // page's own Key.
        this.document = ((LayoutNode3)this.container).Key();
        this.owner = page.Key();
        this.elementStack = new Stack<TreeNode2>();
        this.pendingItems = new List<VisitableNode>();
        this.pendingChars = new List<char>();
    }

    /// <summary>
    /// Appends one glyph run at font size 1 and places it with the matrix scaled by the metrics'
    /// top spacing horizontally and the negated bottom spacing vertically, which turns the glyphs
    /// the right way up in the flipped y axis.
    /// </summary>
    private void AddTextRun(GlyphRun run, PageRequest style, BoxMetrics metrics, StyleBase font, Matrix2D matrix)
    {
        PathLengthTable text = this.container.Key().AppendText(run, font, 1d, null);
        matrix.ScaleAt(metrics.GetTopSpacing(), -metrics.GetBottomSpacing(), 0d, 0d);
        text.SetTransform(matrix);
        ((StyledObject2)text).Key().Fill = BooleanValue.GetTrue();
        // Opacity and colour come from the style's colour value, defaulting to 1 and black when
        // none can be read.
        double opacity = GraphTraversal.TryGetOpacity(style.ExpiryPolicy.Value).GetValueOrDefault(1d);
        ColorValue color = GraphTraversal.ToColor(style.ExpiryPolicy.Value).GetValueOrDefault(PresetVectors.Black);
        ElementProperties properties = ((StyledObject2)text).Key();
        // The fill colour is written only when it differs from the default fill colour; otherwise
        // it is cleared so the default applies. The fill alpha below follows the same rule,
        // staying null for an opacity equal to the default.
        if (!object.Equals((object)ElementProperties.Default.FillColor.Value, (object)color))
            properties.FillColor = new ColorValue?(color);
        else
            properties.FillColor = null;
        ((StyledObject2)text).Key().GraphicsState.FillAlpha = object.Equals((object)ChangeSet.Default.FillAlpha.GetEmpty(), (object)opacity) ? null : NumericValue.FromDouble(opacity);
    }

    /// <summary>
    /// Writes the buffered glyphs as one text run and empties the buffer. Content is appended in
    /// call order, so a path drawn before the flush would land ahead of text that was buffered
    /// earlier; that is why every other drawing call flushes first.
    /// </summary>
    public void FlushPendingText()
    {
        if (this.pendingItems.Count > 0 || this.pendingChars.Count > 0)
        {
            // Codes still in pendingChars are closed into a final string segment by the run's
            // font.
            if (this.pendingChars.Count > 0)
            {
                this.pendingItems.Add((VisitableNode)this.pendingFont.Parse(this.pendingChars.ToArray()));
                this.pendingChars.Clear();
            }
            // Moves the run's baseline matrix to the first glyph's offset before the run is
            // written.
            this.pendingMatrix.Translate(this.pendingStart, 0d);
            // One piece is passed as a plain string; several pieces, strings with kerning numbers
            // between them, are passed as an array.
            this.AddTextRun(this.pendingItems.Count > 1 ? GlyphRun.Create(NodeList2.FromArray<VisitableNode>(this.pendingItems.ToArray())) : GlyphRun.Create((StringValue)this.pendingItems[0]), this.pendingStyle, this.pendingMetrics, this.pendingFont, this.pendingMatrix);
            this.pendingItems.Clear();
        }
        // Style, metrics and font are reset even when nothing was buffered, so the next glyph
        // always starts a fresh run.
        this.pendingStyle = null;
        this.pendingMetrics = null;
        this.pendingFont = null;
    }

    /// <summary>
    /// Draws shaped glyphs at the given offset along the baseline set by matrix. Clusters of
    /// several placements are written at once inside a marked span carrying the actual text; a
    /// single placement is merged into the pending run when compatible, otherwise it starts a new
    /// run.
    /// </summary>
    public void DrawImage(int[] glyphs, GlyphPlacement[] placements, PageRequest style, BoxMetrics metrics, AffineMatrix matrix, double offset, bool vertical)
    {
        // Skipped content or an empty placement array draws nothing and leaves the buffer as it
        // is.
        if (this.skipContent || placements.Length == 0)
            return;
        // With this option the codes are dropped, so FontBase runs buffer no characters and the
        // actual text of clusters is empty.
        if (this.exporter.GetOptions().SuppressGlyphText())
            glyphs = Array.Empty<int>();
        // The font comes from the document's font cache for the resolved typeface and the embed
        // and subset options, and is given the glyphs and placements to be used.
        StyleBase font = this.document.GetResources().GetFontCache(this.exporter.ResolveFont(metrics.GetSource()).GetTypeface(), this.exporter.GetOptions().EmbedFonts(), this.exporter.GetOptions().SubsetFonts()).GetFont(glyphs, placements);
        // A multi-glyph cluster cannot join the buffered run, so the buffer is flushed first to
        // keep it ahead of this span.
        if (placements.Length > 1)
        {
            this.FlushPendingText();
            HashDictionary properties = HashDictionary.CreateDefault();
            // The actual text is built from the glyph codes, so extractors see the characters even
            // though each glyph is drawn separately.
            StringValue actualText = StringValue.Create(new string(TextIterators.ToCharSequence((IEnumerable<int>)glyphs).ToArray()));
            properties[Symbol.ActualText] = actualText;
            // Opens a marked span with the actual text in its properties; AppendEnd after the loop
            // closes it.
            ContainerState begin = new ContainerState(this.document, ContainerKind.Start, new Name2(EmbeddedStrings.GetString(-1351951864)), FlagWrapper.Wrap(properties));
            this.container.Key().Append(begin);
            // The line matrix starts at the offset; each glyph adds its own x offset and negated y
            // offset, and only horizontal text advances, so vertical glyphs share the same origin.
            Matrix2D lineMatrix = GraphTraversal.ToMatrix(matrix);
            lineMatrix.Translate(offset, 0d);
            foreach (GlyphPlacement placement in placements)
            {
                Matrix2D glyphMatrix = lineMatrix;
                glyphMatrix.Translate(placement.OffsetX(), -placement.OffsetY());
                this.AddTextRun(GlyphRun.Create(font.Parse(new char[] { (char)placement.GlyphCode() })), style, metrics, font, glyphMatrix);
                if (!vertical)
                    lineMatrix.Translate(placement.Advance(), 0d);
            }
            this.container.Key().AppendEnd(null);
            return;
        }

        // A single glyph's own offset is folded into the matrix before the comparison below, so a
        // displaced glyph only merges with a run that has the same displacement.
        if (placements[0].OffsetX() != 0d || placements[0].OffsetY() != 0d)
            matrix.Translate(placements[0].OffsetX(), -placements[0].OffsetY());

        if (this.pendingItems.Count > 0 || this.pendingChars.Count > 0)
        {
            // A glyph joins the run only with the same font instance, equal top and bottom
            // spacing, equal colour value and an equal matrix.
            if (object.ReferenceEquals(this.pendingFont, font) && this.pendingMetrics.GetBottomSpacing() == metrics.GetBottomSpacing() && this.pendingMetrics.GetTopSpacing() == metrics.GetTopSpacing())
            {
                if (this.pendingStyle.ExpiryPolicy.Value.Equals(style.ExpiryPolicy.Value))
                {
                    Matrix2D current = GraphTraversal.ToMatrix(matrix);
                    if (this.pendingMatrix.Equals(current))
                    {
                        // The gap to the expected position in thousandths of the font size.
                        // Example: pendingEnd 10, offset 10.6, top spacing 12 gives 0.6 / 12 *
                        // 1000 = 50. A gap of a full font size or more starts a new run instead.
                        double kerning = (offset - this.pendingEnd) / metrics.GetTopSpacing() * 1000d;
                        if (Math.Abs(kerning) < 1000d)
                        {
                            // Gaps below one unit are ignored and the glyph is appended with no
                            // number.
                            if (Math.Abs(kerning) >= 1d)
                            {
                                if (this.pendingChars.Count > 0)
                                {
                                    this.pendingItems.Add((VisitableNode)this.pendingFont.Parse(this.pendingChars.ToArray()));
                                    this.pendingChars.Clear();
                                }
                                // The gap is stored negated, so the 50 of the example is written
                                // as -50 between the two string segments.
                                this.pendingItems.Add(NumericValue.FromDouble(-kerning));
                            }
                            // FontBase fonts receive the original character codes; other fonts
                            // receive the placement's glyph code.
                            if (this.pendingFont is FontBase)
                                this.pendingChars.AddRange(glyphs.Select(code => (char)code));
                            else
                                this.pendingChars.Add((char)placements[0].GlyphCode());
                            this.pendingEnd = offset + placements[0].Advance();
                            return;
                        }
                    }
                }
            }
        }

        // Reached for the first glyph, when no glyph is buffered, or when the glyph cannot merge:
        // the old run is written and this glyph starts a new one.
        this.FlushPendingText();
        this.pendingStyle = style;
        this.pendingMetrics = metrics;
        this.pendingFont = font;
        this.pendingMatrix = GraphTraversal.ToMatrix(matrix);
        this.pendingStart = offset;
        this.pendingEnd = offset + placements[0].Advance();
        if (this.pendingFont is FontBase)
        {
            this.pendingChars.AddRange(glyphs.Select(code => (char)code));
            return;
        }
        this.pendingChars.Add((char)placements[0].GlyphCode());
    }

    /// <summary>
    /// Sets a path's fill and stroke from document brush settings. Only a NestedStyleState fill
    /// with a non-empty value is filled; anything else, null included, turns fill off. Missing
    /// colours fall back to white and missing opacity to 1.
    /// </summary>
    private static void ApplyBrushes(PathAppearance appearance, ChainBuilder fill, DocumentSettings stroke)
    {
        NestedStyleState fillBrush = fill as NestedStyleState;
        if (fillBrush != null && !fillBrush.Fork().IsEmpty())
        {
            appearance.Shape().Key().Fill = BooleanValue.GetTrue();
            appearance.Shape().Key().FillColor = new ColorValue?(GraphTraversal.ToColor(fillBrush.Fork()).GetValueOrDefault(PresetVectors.White));
            appearance.Shape().Key().GraphicsState.FillAlpha = NumericValue.FromDouble(GraphTraversal.TryGetOpacity(fillBrush.Fork()).GetValueOrDefault(1d));
        }
        else
        {
            appearance.Shape().Key().Fill = BooleanValue.GetFalse();
        }

        // The stroke is used only when present and its owner is a non-empty NestedStyleState;
        // otherwise control falls through to turning the stroke off.
        if (stroke != null)
        {
            NestedStyleState strokeBrush = stroke.Owner() as NestedStyleState;
            if (strokeBrush != null && !strokeBrush.Fork().IsEmpty())
            {
                appearance.Shape().Key().Stroke = BooleanValue.GetTrue();
                appearance.Shape().Key().StrokeColor = new ColorValue?(GraphTraversal.ToColor(strokeBrush.Fork()).GetValueOrDefault(PresetVectors.White));
                appearance.Shape().Key().GraphicsState.StrokeAlpha = NumericValue.FromDouble(GraphTraversal.TryGetOpacity(strokeBrush.Fork()).GetValueOrDefault(1d));
                // Negative widths are clamped to zero.
                appearance.Shape().Key().GraphicsState.LineWidth = NumericValue.FromDouble(Math.Max(0d, stroke.Scale()));
                // Only round and square caps are set; other kinds leave the stroke's existing cap.
                switch (stroke.FooterStyle())
                {
                    case KkKind.Round:
                        appearance.Stroke().SetCap(LineCap.Round);
                        break;
                    case KkKind.Square:
                        appearance.Stroke().SetCap(LineCap.Square);
                        break;
                }
                // Dash kinds not listed here, such as solid, set no dash pattern.
                switch (stroke.HeaderStyle())
                {
                    case DashStyle.Dash:
                        appearance.Stroke().SetDash(DashPatterns.ShortDash);
                        break;
                    case DashStyle.DashDot:
                        appearance.Stroke().SetDash(DashPatterns.DotDash);
                        break;
                    case DashStyle.LongDashDot:
                        appearance.Stroke().SetDash(DashPatterns.DashDotDash);
                        break;
                    case DashStyle.LongDashDotDot:
                        appearance.Stroke().SetDash(DashPatterns.DashDotDotDash);
                        break;
                    case DashStyle.Dot:
                        appearance.Stroke().SetDash(DashPatterns.Dot);
                        break;
                }
                // Each join branch returns, as does the end of this block, so a configured stroke
                // is never turned off by the last line.
                switch (stroke.ZoomMode())
                {
                    case GlowEffect.Bevel:
                        appearance.Stroke().SetJoin(LineJoin.Bevel);
                        return;
                    case GlowEffect.Round:
                        appearance.Stroke().SetJoin(LineJoin.Round);
                        return;
                }
                return;
            }
        }
        appearance.Shape().Key().Stroke = BooleanValue.GetFalse();
    }

    /// <summary>
    /// Sets a path's fill and stroke from a Skia paint. A paint is filled unless its style is
    /// Stroke and stroked unless its style is Fill, so a fill-and-stroke paint gets both; a paint
    /// without colour gets neither.
    /// </summary>
    private static void ApplyPaint(PathAppearance appearance, ShimSkiaSharp.SKPaint paint, AffineMatrix matrix)
    {
        if (paint.Style != ShimSkiaSharp.SKPaintStyle.Stroke && paint.Color.HasValue)
        {
            appearance.Shape().Key().Fill = BooleanValue.GetTrue();
            // Without a shader the paint colour is used directly. A linear gradient becomes a
            // shading pattern; other shader types turn fill on without setting a colour.
            if (paint.Shader == null)
            {
                appearance.Shape().Key().FillColor = new ColorValue?(GraphTraversal.ToColor(paint.Color.Value));
                appearance.Shape().Key().GraphicsState.FillAlpha = NumericValue.FromDouble(GraphTraversal.GetOpacity(paint.Color.Value));
            }
            else if (paint.Shader is ShimSkiaSharp.LinearGradientShader gradient)
            {
                // The shading dictionary's keys come from embedded strings. The gradient's start
                // and end points are mapped through the matrix into page coordinates and stored as
                // four numbers.
                HashDictionary pattern = HashDictionary.CreateDefault();
                LazyNode.Create(pattern);
                pattern[Symbol.FromText(EmbeddedStrings.GetString(-1351951809))] = IntegerValue.Create(2);
                pattern[Symbol.FromText(EmbeddedStrings.GetString(-1352102987))] = Symbol.FromText(EmbeddedStrings.GetString(-1351951827));
                Point2D start = matrix.Transform(new Point2D(gradient.Start.X, gradient.Start.Y));
                Point2D end = matrix.Transform(new Point2D(gradient.End.X, gradient.End.Y));
                pattern[Symbol.FromText(EmbeddedStrings.GetString(-1351951779))] = NodeList2.FromArray<NumericValue>(new NumericValue[] { NumericValue.FromDouble(start.GetX()), NumericValue.FromDouble(start.GetY()), NumericValue.FromDouble(end.GetX()), NumericValue.FromDouble(end.GetY()) });
                // The nested function spans a 0 to 1 domain between the RGB components of the
                // first two gradient colours; any further colours are not used.
                HashDictionary function = HashDictionary.CreateDefault();
                function[Symbol.FromText(EmbeddedStrings.GetString(-1351951794))] = IntegerValue.Create(2);
                function[Symbol.FromText(EmbeddedStrings.GetString(-1351951747))] = NodeList2.FromArray<NumericValue>(new NumericValue[] { NumericValue.FromDouble(0d), NumericValue.FromDouble(1d) });
                function[Symbol.FromText(EmbeddedStrings.GetString(-1351923103))] = NumericValue.FromDouble(1d);
                function[Symbol.FromText(EmbeddedStrings.GetString(-1351951762))] = NodeList2.FromArray<NumericValue>(new NumericValue[] { NumericValue.FromDouble((double)gradient.Colors[0].Red), NumericValue.FromDouble((double)gradient.Colors[0].Green), NumericValue.FromDouble((double)gradient.Colors[0].Blue) });
                function[Symbol.FromText(EmbeddedStrings.GetString(-1351951769))] = NodeList2.FromArray<NumericValue>(new NumericValue[] { NumericValue.FromDouble((double)gradient.Colors[1].Red), NumericValue.FromDouble((double)gradient.Colors[1].Green), NumericValue.FromDouble((double)gradient.Colors[1].Blue) });
                pattern[Symbol.FromText(EmbeddedStrings.GetString(-1351951716))] = function;
                FeatureValue shading = FeatureValue.Create(pattern);
                EdgeListValue gradientPattern = new EdgeListValue(((LayoutNode3)appearance.Shape()).Key(), shading);
                appearance.Shape().Key().FillColor = new ColorValue?(ColorValue.FromPattern(gradientPattern));
                // Fill opacity comes from the first colour's alpha byte only: an alpha of 128
                // gives 128 / 255, about 0.502.
                appearance.Shape().Key().GraphicsState.FillAlpha = NumericValue.FromDouble(gradient.Colors[0].Alpha / 255d);
            }
        }
        else
        {
            appearance.Shape().Key().Fill = BooleanValue.GetFalse();
        }

        if (paint.Style != ShimSkiaSharp.SKPaintStyle.Fill && paint.Color.HasValue)
        {
            appearance.Shape().Key().Stroke = BooleanValue.GetTrue();
            appearance.Shape().Key().StrokeColor = new ColorValue?(GraphTraversal.ToColor(paint.Color.Value));
            appearance.Shape().Key().GraphicsState.StrokeAlpha = NumericValue.FromDouble(GraphTraversal.GetOpacity(paint.Color.Value));
            // Negative stroke widths are clamped to zero.
            appearance.Shape().Key().GraphicsState.LineWidth = NumericValue.FromDouble((double)Math.Max(0f, paint.StrokeWidth));
            switch (paint.StrokeCap)
            {
                case ShimSkiaSharp.SKStrokeCap.Round:
                    appearance.Stroke().SetCap(LineCap.Round);
                    break;
                case ShimSkiaSharp.SKStrokeCap.Square:
                    appearance.Stroke().SetCap(LineCap.Square);
                    break;
                case ShimSkiaSharp.SKStrokeCap.Butt:
                    appearance.Stroke().SetCap(LineCap.Butt);
                    break;
            }
            // Each join case returns so the stroke is not turned off below; joins not listed keep
            // the stroke's current join.
            switch (paint.StrokeJoin)
            {
                case ShimSkiaSharp.SKStrokeJoin.Bevel:
                    appearance.Stroke().SetJoin(LineJoin.Bevel);
                    return;
                case ShimSkiaSharp.SKStrokeJoin.Round:
                    appearance.Stroke().SetJoin(LineJoin.Round);
                    return;
                case ShimSkiaSharp.SKStrokeJoin.Miter:
                    appearance.Stroke().SetJoin(LineJoin.Miter);
                    return;
                default:
                    return;
            }
        }
        appearance.Shape().Key().Stroke = BooleanValue.GetFalse();
    }

    /// <summary>
    /// Adds a polyline as one subpath with every point mapped through the matrix. Needs at least
    /// one point; callers check for two. When the first and last points are equal the subpath is
    /// closed, so a square given as five points ending at its start becomes a closed outline.
    /// </summary>
    private static void AppendPolyline(PathBuilder4 builder, Point2D[] points, AffineMatrix matrix)
    {
        builder.MoveTo(GraphTraversal.ToPoint(matrix.Transform(points[0])));
        for (int index = 1; index < points.Length; index++)
            builder.LineTo(GraphTraversal.ToPoint(matrix.Transform(points[index])));
        if (points[0] == points[points.Length - 1])
            builder.ClosePath();
    }

    /// <summary>
    /// Adds a document path to the builder. The matrix is combined with a scale of one over the
    /// sink's width and height, for example 0.005 for a width of 200; a size of zero or less uses 1
    /// on that axis.
    /// </summary>
    private static void AppendPath(PathBuilder4 builder, IElementSink sink, AffineMatrix matrix)
    {
        Matrix2D transform = GraphTraversal.ToMatrix(matrix);
        SizeD size = sink.GetSize();
        double scaleX = !(size.GetWidth() <= 0d) ? 1d / size.GetWidth() : 1d;
        double scaleY = !(size.GetHeight() <= 0d) ? 1d / size.GetHeight() : 1d;
        transform.ScaleAt(scaleX, scaleY, 0d, 0d);
        // The current point starts at the origin. When the first segment is not a MoveTo, the
        // builder first moves to the transformed origin so the path has a start point.
        PageSize current = default(PageSize);
        if (sink.Count() > 0 && sink[0].Kind() != ScopeKind.MoveTo)
            builder.MoveTo(transform.TransformPoint(current));
        foreach (ModelBase segment in sink)
        {
            switch (segment.Kind())
            {
                case ScopeKind.MoveTo:
                    current = GraphTraversal.ToPoint(((MoveSegment)segment).Point());
                    builder.MoveTo(transform.TransformPoint(current));
                    break;
                case ScopeKind.LineTo:
                    current = GraphTraversal.ToPoint(((ScopeWrapper)segment).Inner());
                    builder.LineTo(transform.TransformPoint(current));
                    break;
                case ScopeKind.Close:
                    builder.ClosePath();
                    break;
                // Arcs become Bézier points whose first point is shifted onto the current point: a
                // curve starting at (5,5) with the current point at (2,3) is moved by (-3,-2).
                // After that, each group of three points becomes one cubic, and the last point
                // becomes current.
                case ScopeKind.Arc:
                    {
                        Margins2 arc = (Margins2)segment;
                        PageSize[] curve = GraphTraversal.ArcToBeziers(arc.Bottom(), arc.Left(), arc.Top(), arc.Right());
                        // An arc that yields no points draws nothing and keeps the current point.
                        if (curve.Length != 0)
                        {
                            Matrix2D shift = new Matrix2D();
                            shift.Translate(-curve[0].GetWidth() + current.GetWidth(), -curve[0].GetHeight() + current.GetHeight());
                            curve = curve.Select(point => shift.TransformPoint(point)).ToArray();
                            for (int index = 1; index < curve.Length; index += 3)
                                builder.CurveTo(transform.TransformPoint(curve[index]), transform.TransformPoint(curve[index + 1]), transform.TransformPoint(curve[index + 2]));
                            current = curve[curve.Length - 1];
                        }
                        break;
                    }
                case ScopeKind.CubicTo:
                    {
                        TripleGroup cubic = (TripleGroup)segment;
                        current = GraphTraversal.ToPoint(cubic.Third());
                        builder.CurveTo(transform.TransformPoint(GraphTraversal.ToPoint(cubic.First())), transform.TransformPoint(GraphTraversal.ToPoint(cubic.Second())), transform.TransformPoint(current));
                        break;
                    }
                // A quadratic segment is written as a cubic with both control points set to the
                // quadratic control point.
                case ScopeKind.QuadTo:
                    {
                        BinaryPair quad = (BinaryPair)segment;
                        PageSize control = transform.TransformPoint(GraphTraversal.ToPoint(quad.Left()));
                        current = GraphTraversal.ToPoint(quad.Right());
                        builder.CurveTo(control, control, transform.TransformPoint(current));
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Adds a Skia path with the same scheme as AppendPath: start at a transformed origin when the
    /// first command is not a move, track the current point, and emit arcs as shifted cubic
    /// Béziers. There is no size scaling here; arcs are built from the current point, the end
    /// point, the radii, the rotation and the sweep and large-arc flags.
    /// </summary>
    private static void AppendSkiaPath(PathBuilder4 builder, ShimSkiaSharp.SKPath path, AffineMatrix matrix)
    {
        Matrix2D transform = GraphTraversal.ToMatrix(matrix);
        PageSize current = default(PageSize);
        if (path.Commands.Count > 0 && !(path.Commands[0] is ShimSkiaSharp.MoveToPathCommand))
            builder.MoveTo(transform.TransformPoint(current));
        foreach (ShimSkiaSharp.PathCommand command in path.Commands)
        {
            if (command is ShimSkiaSharp.MoveToPathCommand moveTo)
            {
                current = new PageSize(moveTo.X, moveTo.Y);
                builder.MoveTo(transform.TransformPoint(current));
            }
            else if (command is ShimSkiaSharp.LineToPathCommand lineTo)
            {
                current = new PageSize(lineTo.X, lineTo.Y);
                builder.LineTo(transform.TransformPoint(current));
            }
            else if (command is ShimSkiaSharp.ClosePathCommand)
            {
                builder.ClosePath();
            }
            else if (command is ShimSkiaSharp.ArcToPathCommand arcTo)
            {
                PageSize[] curve = GraphTraversal.ArcToBeziers(current, new PageSize(arcTo.X, arcTo.Y), new Size2D2(arcTo.Rx, arcTo.Ry), (double)arcTo.XAxisRotate, arcTo.Sweep == ShimSkiaSharp.SKPathDirection.Clockwise, arcTo.LargeArc == ShimSkiaSharp.SKPathArcSize.Large);
                // An arc that yields no points is skipped and the current point is kept.
                if (curve.Length == 0)
                    continue;
                Matrix2D shift = new Matrix2D();
                shift.Translate(-curve[0].GetWidth() + current.GetWidth(), -curve[0].GetHeight() + current.GetHeight());
                curve = curve.Select(point => shift.TransformPoint(point)).ToArray();
                for (int index = 1; index < curve.Length; index += 3)
                    builder.CurveTo(transform.TransformPoint(curve[index]), transform.TransformPoint(curve[index + 1]), transform.TransformPoint(curve[index + 2]));
                current = curve[curve.Length - 1];
            }
            else if (command is ShimSkiaSharp.CubicToPathCommand cubicTo)
            {
                current = new PageSize(cubicTo.X2, cubicTo.Y2);
                builder.CurveTo(transform.TransformPoint(new PageSize(cubicTo.X0, cubicTo.Y0)), transform.TransformPoint(new PageSize(cubicTo.X1, cubicTo.Y1)), transform.TransformPoint(current));
            }
            else if (command is ShimSkiaSharp.QuadToPathCommand quadTo)
            {
                PageSize control = transform.TransformPoint(new PageSize(quadTo.X0, quadTo.Y0));
                current = new PageSize(quadTo.X1, quadTo.Y1);
                builder.CurveTo(control, control, transform.TransformPoint(current));
            }
        }
    }

    /// <summary>
    /// Draws a polyline in its own group with the given brushes. Fewer than two points draw
    /// nothing.
    /// </summary>
    void RenderContext.DrawPolyline(Point2D[] points, DocumentSettings stroke, ChainBuilder fill, AffineMatrix matrix)
    {
        if (this.skipContent || points.Length < 2)
            return;
        this.FlushPendingText();
        PathBuilder4 path = this.container.Key().AppendGroup(null).Key().AppendPath(null);
        ApplyBrushes(path.GetStyleAccessor(), fill, stroke);
        AppendPolyline(path, points, matrix);
        // On a page, drawing inside an element that carries a URI also adds a link annotation over
        // the drawn shape.
        RotatedElement page = this.owner as RotatedElement;
        if (page != null)
        {
            // The stack enumerates from the most recently opened element, so the nearest enclosing
            // element with a URI is chosen.
            SceneNode2 linked = this.elementStack.FirstOrDefault(node => node is SceneNode2 element && element.GetUri() != (Uri)null) as SceneNode2;
            if (linked != null)
            {
                // Absolute URIs are used whole. A relative URI gives an empty string, and no link
                // is added.
                string uri = linked.GetUri().IsAbsoluteUri ? linked.GetUri().AbsoluteUri : string.Empty;
                if (!string.IsNullOrEmpty(uri))
                {
                    // The link area is the bounding box of the transformed points. A box with no
                    // width or height, such as a horizontal line, adds no link.
                    Rectangle area = GraphTraversal.GetBounds(points.Select(point => GraphTraversal.ToPoint(matrix.Transform(point)))).GetValueOrDefault();
                    if (area.Width() > 0d && area.Height() > 0d)
                        page.GetParent().AddLink(area.Left(), area.Bottom(), area.Width(), area.Height()).Elements().SetUri(uri);
                }
            }
        }
    }

    /// <summary>
    /// Draws a document path in its own group and, on a page inside an element with a URI, adds a
    /// link over the bounds of the flattened path.
    /// </summary>
    void RenderContext.DrawPath(IElementSink sink, DocumentSettings stroke, ChainBuilder fill, AffineMatrix matrix)
    {
        if (this.skipContent)
            return;
        this.FlushPendingText();
        PathBuilder4 path = this.container.Key().AppendGroup(null).Key().AppendPath(null);
        ApplyBrushes(path.GetStyleAccessor(), fill, stroke);
        AppendPath(path, sink, matrix);
        RotatedElement page = this.owner as RotatedElement;
        if (page != null)
        {
            SceneNode2 linked = this.elementStack.FirstOrDefault(node => node is SceneNode2 element && element.GetUri() != (Uri)null) as SceneNode2;
            if (linked != null)
            {
                string uri = linked.GetUri().IsAbsoluteUri ? linked.GetUri().AbsoluteUri : string.Empty;
                if (!string.IsNullOrEmpty(uri))
                {
                    // Arcs and curves are flattened to points before the bounds are taken; a
                    // zero-size area adds no link.
                    Rectangle area = GraphTraversal.GetBounds(ArcApproximator.Flatten(sink).Select(point => GraphTraversal.ToPoint(matrix.Transform(point)))).GetValueOrDefault();
                    if (area.Width() > 0d && area.Height() > 0d)
                        page.GetParent().AddLink(area.Left(), area.Bottom(), area.Width(), area.Height()).Elements().SetUri(uri);
                }
            }
        }
    }

    /// <summary>
    /// Draws a Skia path with Skia paint in its own group; no link annotation is added here.
    /// </summary>
    internal void FillPath(ShimSkiaSharp.SKPath path, ShimSkiaSharp.SKPaint paint, AffineMatrix matrix)
    {
        if (this.skipContent)
            return;
        this.FlushPendingText();
        PathBuilder4 builder = this.container.Key().AppendGroup(null).Key().AppendPath(null);
        ApplyPaint(builder.GetStyleAccessor(), paint, matrix);
        AppendSkiaPath(builder, path, matrix);
    }

    /// <summary>
    /// Places an image within the given bounds. SVG data is handed to a nested SVG renderer that
    /// draws back through this renderer; other data is loaded as an image resource.
    /// </summary>
    void RenderContext.DrawPicture(Image image, Bounds bounds, AffineMatrix matrix)
    {
        if (this.skipContent)
            return;
        this.FlushPendingText();
        ImageResource resource;
        // Any error while opening or reading the image, or a resource that fails to load, makes
        // the call draw nothing.
        try
        {
            using (MemoryStream stream = image.OpenStream())
            {
                if (SvgRenderer.IsSvgStream(stream))
                {
                    SvgRenderer svg = new SvgRenderer(this);
                    svg.Render(stream, bounds, matrix, image.GetResolution());
                    return;
                }
                resource = ImageResource.Load(stream);
                if (resource == null)
                    return;
            }
        }
        catch
        {
            return;
        }

        ImagePage placed = this.container.Key().AppendImage(resource, null);
        // Maps the unit image square onto the bounds with y flipped, then applies the matrix. With
        // width 100 and height 50, image corner (0,0) goes to (0,50) and (1,1) goes to (100,0).
        Matrix2D transform = new Matrix2D(bounds.Width(), 0d, 0d, -bounds.Height(), 0d, bounds.Height()) * GraphTraversal.ToMatrix(matrix);
        ((StyledObject2)placed).SetFormat(transform);
        RotatedElement page = this.owner as RotatedElement;
        if (page != null)
        {
            SceneNode2 linked = this.elementStack.FirstOrDefault(node => node is SceneNode2 element && element.GetUri() != (Uri)null) as SceneNode2;
            if (linked != null)
            {
                string uri = linked.GetUri().IsAbsoluteUri ? linked.GetUri().AbsoluteUri : string.Empty;
                if (!string.IsNullOrEmpty(uri))
                {
                    // The link area is the axis-aligned box around the transformed image bounds; a
                    // zero-size area adds no link.
                    Rectangle area = TransformBounds(bounds, matrix);
                    if (area.Width() > 0d && area.Height() > 0d)
                        page.GetParent().AddLink(area.Left(), area.Bottom(), area.Width(), area.Height()).Elements().SetUri(uri);
                }
            }
        }
    }

    /// <summary>
    /// Every element is pushed, even while content is skipped, so the pop in EndElement always
    /// matches. On pages, form fields and content controls that the options convert to form
    /// annotations switch skipping on.
    /// </summary>
    void RenderContext.BeginElement(TreeNode2 node)
    {
        this.elementStack.Push(node);
        bool skip;
        if (this.owner is RotatedElement)
        {
            FieldNode field = node as FieldNode;
            ControlDefinition control = node as ControlDefinition;
            // Only check-box, drop-down and text form fields are converted; other field kinds keep
            // their drawn content.
            if (this.exporter.GetOptions().GetFormSettings().ConvertFormFields() && field != null && (field.GetKind() == FieldType.FormCheckBox || field.GetKind() == FieldType.FormDropDown || field.GetKind() == FieldType.FormText))
            {
                skip = true;
            }
            else if (this.exporter.GetOptions().GetFormSettings().ConvertContentControls() && control != null)
            {
                // Only check-box, combo-box, drop-down-list, plain-text and rich-text controls are
                // skipped; other control kinds keep their drawn content.
                skip = control.GetKind() == ContainerKind2.CheckBox || control.GetKind() == ContainerKind2.ComboBox || control.GetKind() == ContainerKind2.DropDownList || control.GetKind() == ContainerKind2.PlainText || control.GetKind() == ContainerKind2.RichText;
            }
            else
            {
                skip = false;
            }
        }
        else
        {
            skip = false;
        }
        // Once set, the flag stays on for nested elements. EndElement clears it once the matching
        // field or control has been turned into an annotation.
        this.skipContent = this.skipContent || skip;
    }

    /// <summary>
    /// Maps the four corners of the bounds through the matrix and takes their bounding box, so a
    /// rotated box gives the axis-aligned rectangle enclosing it.
    /// </summary>
    private static Rectangle TransformBounds(Bounds bounds, AffineMatrix matrix)
    {
        bounds = ArcApproximator.GetBounds((IEnumerable<Point2D>)matrix.TransformAll(new Point2D[]
        {
            new Point2D(bounds.MinX(), bounds.MinY()),
            new Point2D(bounds.MaxX(), bounds.MinY()),
            new Point2D(bounds.MaxX(), bounds.MaxY()),
            new Point2D(bounds.MinX(), bounds.MaxY())
        }), 0d);
        return GraphTraversal.ToRectangle(bounds);
    }

    /// <summary>
    /// Builds an appearance stream of the given size showing the text, drawn by a nested renderer.
    /// The matrix flips y and puts the first baseline one ascent below the top.
    /// </summary>
    private ShapeFeature CreateTextAppearance(string text, Size2D2 size, PageRequest style)
    {
        ShapeFeature appearance = new ShapeFeature(this.document, size);
        appearance.GetStyle().MarkDirty();
        PdfCanvasRenderer renderer = new PdfCanvasRenderer(this.exporter, appearance.GetStyle());
        double x = 0d;
        AffineMatrix matrix = new AffineMatrix(1d, 0d, 0d, -1d, 0d, size.Height() - style.GetPrimaryPage().Ascent());
        using (TextShaper shaper = new TextShaper())
        {
            foreach (TextRun2 run in shaper.Layout(text, style))
            {
                // A newline resets x and moves the baseline by one line height. Other single code
                // points below 32 are dropped, while runs reporting a negative single code point
                // are drawn.
                if (run.SingleCodePoint() == 10)
                {
                    x = 0d;
                    matrix.Translate(0d, style.GetPrimaryPage().LineHeight());
                }
                else if (run.SingleCodePoint() < 0 || run.SingleCodePoint() >= 32)
                {
                    renderer.DrawImage(run.CodePoints(), run.Runs(), style, run.Font(), matrix, x, run.IsReversed());
                    // x grows by the run's total advance, so the next run starts where this one
                    // ended.
                    x += run.Runs().Sum(placement => placement.Advance());
                }
            }
            // The buffered text is flushed before the appearance is committed, or its last run
            // would be missing.
            renderer.FlushPendingText();
            appearance.GetStyle().Commit(false);
            return appearance;
        }
    }

    /// <summary>
    /// Replaces every whitespace character with a plain space, so "a\tb" becomes "a b". Null or
    /// empty input gives an empty string.
    /// </summary>
    private static string NormalizeSpaces(string value)
    {
        if (!string.IsNullOrEmpty(value))
            return new string(value.Select(character => TextIterators.IsWhiteSpace(character) ? ' ' : character).ToArray());
        return string.Empty;
    }

    /// <summary>
    /// Closes the most recent element and, on pages only, adds annotations: links for hyperlink
    /// fields, a signed field for the signature element, and form annotations for skipped fields
    /// and controls.
    /// </summary>
    void RenderContext.EndElement(Bounds bounds, AffineMatrix matrix)
    {
        TreeNode2 node = this.elementStack.Pop();
        RotatedElement page = this.owner as RotatedElement;
        if (page == null)
            return;

        // Hyperlinks over a zero-size area add nothing. Visible hyperlinks are recorded with their
        // index in the exporter's page item list and get no URI here; others get their target
        // string as URI when it is not empty.
        HyperlinkField hyperlink = node as HyperlinkField;
        if (hyperlink != null)
        {
            Rectangle linkArea = TransformBounds(bounds, matrix);
            if (linkArea.Width() == 0d || linkArea.Height() == 0d)
                return;
            ColorStyle2 link = page.GetParent().AddLink(linkArea.Left(), linkArea.Bottom(), linkArea.Width(), linkArea.Height());
            if (hyperlink.IsVisible())
            {
                this.exporter.GetPageItems().Add(new ValueTuple<ColorStyle2, int>(link, hyperlink.Index));
                return;
            }
            if (!string.IsNullOrEmpty(hyperlink.Context2()))
                link.Elements().SetUri(hyperlink.Context2());
            return;
        }

        // The signature is placed when this element is the secondary signer and a primary signer
        // image and content both exist.
        ResourceInfo signatureInfo = this.exporter.GetOptions().GetDigitalSignature();
        if (object.ReferenceEquals(signatureInfo.GetSecondarySigner(), node) && signatureInfo.GetPrimarySigner() != null && signatureInfo.HasContent())
        {
            Rectangle area = TransformBounds(bounds, matrix);
            SceneNode2 signatureImage = signatureInfo.GetPrimarySigner();
            // The signature image's drawn bounds set the field size; an image with no width or
            // height adds no field.
            PathBoundsCollector collector = new PathBoundsCollector();
            collector.Collect(signatureImage, new AffineMatrix());
            Rectangle imageBounds = GraphTraversal.ToRectangle(collector.GetBounds());
            if (imageBounds.Width() == 0d || imageBounds.Height() == 0d)
                return;
            Rectangle fieldArea;
            // A SizeGeometry owner puts the field at the area's left and bottom edges; otherwise
            // it is aligned within the area by the owner's settings.
            if (signatureImage.GetOwner() is SizeGeometry)
            {
                fieldArea = Rectangle.Create(area.Left(), area.Bottom(), imageBounds.Width(), imageBounds.Height());
            }
            else
            {
                RenderSettings settings = (RenderSettings)signatureImage.GetOwner();
                double x;
                // Horizontal alignment gives the left edge. Centred example: area left 100, width
                // 200, image width 80 gives 100 + 60 = 160; other modes add the setting's offset
                // to the area's left edge.
                switch (settings.Host().GetAlignment())
                {
                    case AlignKind.Left:
                        x = area.Left();
                        break;
                    case AlignKind.Center:
                        x = area.Left() + (area.Width() - imageBounds.Width()) / 2d;
                        break;
                    case AlignKind.Right:
                        x = area.Right() - imageBounds.Width();
                        break;
                    default:
                        x = area.Left() + settings.Host().GetOffset();
                        break;
                }
                double y;
                // y is the image's top edge. Centred example: top 700, area height 100, image
                // height 40 gives 700 - 30 = 670, so the field bottom is 630.
                switch (settings.Source3().GetAlignment())
                {
                    case AxisAlign.Top:
                    case AxisAlign.Inside:
                        y = area.Top();
                        break;
                    case AxisAlign.Center:
                        y = area.Top() - (area.Height() - imageBounds.Height()) / 2d;
                        break;
                    case AxisAlign.Bottom:
                    case AxisAlign.Outside:
                        y = area.Bottom() + imageBounds.Height();
                        break;
                    default:
                        y = area.Top() - settings.Source3().GetOffset();
                        break;
                }
                fieldArea = Rectangle.Create(x, y - imageBounds.Height(), imageBounds.Width(), imageBounds.Height());
            }

            SignatureField signatureField = this.document.GetAnnotations().GetForm().AddSignature(page, fieldArea.Left(), fieldArea.Bottom(), fieldArea.Width(), fieldArea.Height());
            // The certificate comes from the raw bytes when the mime type is blank, and otherwise
            // from the mime type and file name strings.
            CadesSigner signer = new CadesSigner(string.IsNullOrWhiteSpace(signatureInfo.GetMimeType())
                ? new CertificateSource((object)new X509Certificate2(signatureInfo.GetRawBytes(), signatureInfo.GetFileName()))
                : new CertificateSource(signatureInfo.GetMimeType(), signatureInfo.GetFileName()));
            signer.CommitmentType = signatureInfo.GetSourceUrl();
            signer.Description = signatureInfo.GetDescriptionText();
            signer.Location = signatureInfo.GetContentId();
            // The signer certificates are not included in the signature.
            signer.IncludeSignerCertificates = false;
            signatureField.AddSignatureField(signer);

            // The appearance maps the image's drawn bounds onto its declared size and flips y. A
            // declared width of 200 over drawn bounds 100 wide gives an x scale of 2.
            SizeD size = signatureImage.GetOwner().Source();
            AffineMatrix scale = new AffineMatrix();
            scale.Scale(size.GetWidth() / imageBounds.Width(), size.GetHeight() / imageBounds.Height());
            scale.Translate(-imageBounds.Left(), -imageBounds.Bottom());
            AffineMatrix transform = new AffineMatrix(1d, 0d, 0d, -1d, 0d, size.GetHeight());
            transform.Multiply(scale, false);
            ShapeFeature appearance = new ShapeFeature(this.document, new Size2D2(size.GetWidth(), size.GetHeight()));
            appearance.GetStyle().MarkDirty();
            PdfCanvasRenderer renderer = new PdfCanvasRenderer(this.exporter, appearance.GetStyle());
            // The image is drawn by a nested renderer into the appearance, with flags enabled and
            // the signature element's context.
            PaintState state = new PaintState();
            FlagSet flags = new FlagSet();
            flags.IsEnabled = true;
            state.Flags = flags;
            state.Context = ((TreeNode2)signatureImage).Context2();
            signatureImage.Render(renderer, state, size, transform);
            renderer.FlushPendingText();
            appearance.GetStyle().Commit(false);
            ((AnnotationBase)signatureField.GetNodeSet()).SetNormalAppearance(appearance);
            return;
        }

        // A converted form field ends here: skipping stops, and the field is rebuilt as a form
        // annotation over its area. A zero-size area adds nothing, but skipping has already been
        // cleared.
        if (this.skipContent)
        {
            FieldNode field = node as FieldNode;
            if (field != null)
            {
                this.skipContent = false;
                Rectangle area = TransformBounds(bounds, matrix);
                if (area.Width() == 0d || area.Height() == 0d)
                    return;
                switch (field.GetKind())
                {
                    // Text field: flag one decides whether value and display keep their whitespace
                    // or are normalized. A maximum length is set only when it is not int.MaxValue.
                    case FieldType.FormText:
                        {
                            PageRequest textStyle = (PageRequest)((BoundNode)field.GetProperties()).ClearBinding();
                            FormattedField format = (FormattedField)field.GetBehavior();
                            TextField3 textBox = this.document.GetAnnotations().GetForm().AddTextBox(page, area.Left(), area.Bottom(), area.Width(), area.Height());
                            textBox.SetFlagOne(format.IsReadOnly() > 1);
                            if (format.GetMaxLength() != int.MaxValue)
                                textBox.SetMaxLength(new int?(format.GetMaxLength()));
                            ((ResultBinder)textBox).GetNodeSet().Attach();
                            ((ResultBinder)textBox).GetNodeSet().SetBorderWidth(0d);
                            ((ResultBinder)textBox).GetNodeSet().SetFont(this.exporter.ResolveFont(textStyle.GetPrimaryPage().Font()));
                            ((ResultBinder)textBox).GetNodeSet().ScaleFactor(textStyle.GetPrimaryPage().Size());
                            // The text colour comes from the style, black when none is set.
                            ShapeOutline outline = ((ResultBinder)textBox).GetNodeSet();
                            outline.Cap(GraphTraversal.ToColor(textStyle.ExpiryPolicy.GetValueOrDefault()).GetValueOrDefault(PresetVectors.Black));
                            ((AnnotationBase)((ResultBinder)textBox).GetNodeSet()).Detach();
                            string value = textBox.HasFlagOne() ? format.IsEnabled() : NormalizeSpaces(format.IsEnabled());
                            if (!string.IsNullOrEmpty(value))
                                ((KeyNode)textBox).SetValue((object)StringValue.Create(value));
                            // A non-empty display text also names the field and gets an appearance
                            // drawn in the field's style.
                            string display = textBox.HasFlagOne() ? format.Owner().GetArguments().GetResult().ToString() : NormalizeSpaces(format.Owner().GetArguments().GetResult().ToString());
                            if (!string.IsNullOrEmpty(display))
                            {
                                textBox.ValidateName(display);
                                ((AnnotationBase)((ResultBinder)textBox).GetNodeSet()).SetNormalAppearance(this.CreateTextAppearance(display, new Size2D2(area.Width(), area.Height()), textStyle));
                                return;
                            }
                            break;
                        }
                    // Check box: drawn black on white, with its value from IsEnabled and flag two
                    // from DisplayValue.
                    case FieldType.FormCheckBox:
                        {
                            NullableValueHolder check = (NullableValueHolder)field.GetBehavior();
                            TextNode3 checkBox = this.document.GetAnnotations().GetForm().AddCheckBox(page, area.Left(), area.Bottom(), area.Width(), area.Height());
                            ((StyledObject)checkBox).GetNodeSet().Attach();
                            ((StyledObject)checkBox).GetNodeSet().EndCap(new ColorValue?(PresetVectors.Black));
                            ((StyledObject)checkBox).GetNodeSet().StartCap(new ColorValue?(PresetVectors.White));
                            ((AnnotationBase)((StyledObject)checkBox).GetNodeSet()).Detach();
                            ((KeyNode)checkBox).SetValue((object)BooleanValue.Create(check.IsEnabled()));
                            ((StyledObject)checkBox).SetFlagTwo((bool)check.DisplayValue());
                            return;
                        }
                    // Drop-down field: empty entries are dropped and the rest normalized; a
                    // non-empty selection names the field and gets an appearance.
                    case FieldType.FormDropDown:
                        {
                            PageRequest listStyle = (PageRequest)((BoundNode)field.GetProperties()).ClearBinding();
                            ChoiceList choices = (ChoiceList)field.GetBehavior();
                            ObjectNode2 comboBox = this.document.GetAnnotations().GetForm().AddComboBox(page, area.Left(), area.Bottom(), area.Width(), area.Height());
                            ((ResultBinder)comboBox).GetNodeSet().Attach();
                            ((ResultBinder)comboBox).GetNodeSet().SetFont(this.exporter.ResolveFont(listStyle.GetPrimaryPage().Font()));
                            ((ResultBinder)comboBox).GetNodeSet().ScaleFactor(listStyle.GetPrimaryPage().Size());
                            ShapeOutline outline = ((ResultBinder)comboBox).GetNodeSet();
                            outline.Cap(GraphTraversal.ToColor(listStyle.ExpiryPolicy.GetValueOrDefault()).GetValueOrDefault(PresetVectors.Black));
                            ((AnnotationBase)((ResultBinder)comboBox).GetNodeSet()).Detach();
                            foreach (string item in choices.Items().Where(entry => !string.IsNullOrEmpty(entry)))
                                comboBox.GetItems().Add(NormalizeSpaces(item));
                            string selected = NormalizeSpaces(choices.IsReadOnly());
                            if (!string.IsNullOrEmpty(selected))
                            {
                                comboBox.ValidateName(selected);
                                ((AnnotationBase)((ResultBinder)comboBox).GetNodeSet()).SetNormalAppearance(this.CreateTextAppearance(selected, new Size2D2(area.Width(), area.Height()), listStyle));
                            }
                            break;
                        }
                    default:
                        return;
                }
                return;
            }
        }

        // A converted content control ends here the same way as a form field: skipping stops and a
        // zero-size area adds nothing.
        if (this.skipContent)
        {
            ControlDefinition control = node as ControlDefinition;
            if (control != null)
            {
                this.skipContent = false;
                Rectangle area = TransformBounds(bounds, matrix);
                if (area.Width() == 0d || area.Height() == 0d)
                    return;
                switch (control.GetKind())
                {
                    // Check-box control: flag four, flag one, the value and flag two come from the
                    // control's temporary, locked and checked settings.
                    case ContainerKind2.CheckBox:
                        {
                            TextNode3 checkBox = this.document.GetAnnotations().GetForm().AddCheckBox(page, area.Left(), area.Bottom(), area.Width(), area.Height());
                            ((StyledObject)checkBox).GetNodeSet().Attach();
                            ((StyledObject)checkBox).GetNodeSet().EndCap(new ColorValue?(PresetVectors.Black));
                            ((StyledObject)checkBox).GetNodeSet().StartCap(new ColorValue?(PresetVectors.White));
                            ((AnnotationBase)((StyledObject)checkBox).GetNodeSet()).Detach();
                            ((KeyNode)checkBox).SetFlagFour(control.GetSettings().IsTemporary());
                            checkBox.SetFlagOne(control.GetSettings().IsContentLocked());
                            ((KeyNode)checkBox).SetValue((object)BooleanValue.Create(control.GetSettings().IsChecked()));
                            ((StyledObject)checkBox).SetFlagTwo(control.GetSettings().IsChecked());
                            return;
                        }
                    case ContainerKind2.ComboBox:
                    case ContainerKind2.DropDownList:
                        {
                            PageRequest listStyle = (PageRequest)((BoundNode)control.GetSettings().GetTextFormat()).ClearBinding();
                            ObjectNode2 comboBox = this.document.GetAnnotations().GetForm().AddComboBox(page, area.Left(), area.Bottom(), area.Width(), area.Height());
                            ((ResultBinder)comboBox).GetNodeSet().Attach();
                            ((ResultBinder)comboBox).GetNodeSet().SetFont(this.exporter.ResolveFont(listStyle.GetPrimaryPage().Font()));
                            ((ResultBinder)comboBox).GetNodeSet().ScaleFactor(listStyle.GetPrimaryPage().Size());
                            ShapeOutline outline = ((ResultBinder)comboBox).GetNodeSet();
                            outline.Cap(GraphTraversal.ToColor(listStyle.ExpiryPolicy.GetValueOrDefault()).GetValueOrDefault(PresetVectors.Black));
                            ((AnnotationBase)((ResultBinder)comboBox).GetNodeSet()).Detach();
                            comboBox.SetFlagFour(control.GetSettings().IsTemporary());
                            ((KeyNode)comboBox).SetFlagOne(control.GetSettings().IsContentLocked());
                            // Items with both texts are added as display and value; items with
                            // only one use that one; items with neither are dropped.
                            foreach (NamePair item in control.GetSettings().GetListItems())
                            {
                                string display = NormalizeSpaces(item.GetFirst());
                                string value = NormalizeSpaces(item.GetSecond());
                                if (!string.IsNullOrEmpty(display) && !string.IsNullOrEmpty(value))
                                    comboBox.GetItems().Add(display, value);
                                else if (!string.IsNullOrEmpty(display))
                                    comboBox.GetItems().Add(display);
                                else if (!string.IsNullOrEmpty(value))
                                    comboBox.GetItems().Add(value);
                            }
                            // Without a selected item with non-empty text, the combo box gets no
                            // name or appearance.
                            if (control.GetSettings().GetSelectedItem() == null || string.IsNullOrEmpty(control.GetSettings().GetSelectedItem().GetFirst()))
                                return;
                            string selected = NormalizeSpaces(control.GetSettings().GetSelectedItem().GetFirst());
                            comboBox.ValidateName(selected);
                            ((AnnotationBase)((ResultBinder)comboBox).GetNodeSet()).SetNormalAppearance(this.CreateTextAppearance(selected, new Size2D2(area.Width(), area.Height()), listStyle));
                            return;
                        }
                    case ContainerKind2.PlainText:
                    case ContainerKind2.RichText:
                        {
                            PageRequest textStyle = (PageRequest)((BoundNode)control.GetSettings().GetTextFormat()).ClearBinding();
                            TextField3 textBox = this.document.GetAnnotations().GetForm().AddTextBox(page, area.Left(), area.Bottom(), area.Width(), area.Height());
                            ((ResultBinder)textBox).GetNodeSet().Attach();
                            ((ResultBinder)textBox).GetNodeSet().SetBorderWidth(0d);
                            ((ResultBinder)textBox).GetNodeSet().SetFont(this.exporter.ResolveFont(textStyle.GetPrimaryPage().Font()));
                            ((ResultBinder)textBox).GetNodeSet().ScaleFactor(textStyle.GetPrimaryPage().Size());
                            ShapeOutline outline = ((ResultBinder)textBox).GetNodeSet();
                            outline.Cap(GraphTraversal.ToColor(textStyle.ExpiryPolicy.GetValueOrDefault()).GetValueOrDefault(PresetVectors.Black));
                            ((AnnotationBase)((ResultBinder)textBox).GetNodeSet()).Detach();
                            ((KeyNode)textBox).SetFlagFour(control.GetSettings().IsTemporary());
                            ((KeyNode)textBox).SetFlagOne(control.GetSettings().IsContentLocked());
                            // Flag one is only set for multi-line controls with more than one
                            // line, and it keeps the content's whitespace.
                            textBox.SetFlagOne(control.GetSettings().GetLineCount() > 1 && control.GetSettings().IsMultiLine());
                            string display = textBox.HasFlagOne() ? control.GetContent().GetResult().ToString() : NormalizeSpaces(control.GetContent().GetResult().ToString());
                            // A shown placeholder becomes the field value, and becomes the display
                            // text when the content is empty.
                            if (!string.IsNullOrEmpty(control.GetSettings().GetPlaceholderText()) && control.GetSettings().ShowsPlaceholder())
                            {
                                ((KeyNode)textBox).SetValue((object)StringValue.Create(control.GetSettings().GetPlaceholderText()));
                                if (string.IsNullOrEmpty(display))
                                    display = textBox.HasFlagOne() ? control.GetSettings().GetPlaceholderText() : NormalizeSpaces(control.GetSettings().GetPlaceholderText());
                            }
                            if (!string.IsNullOrEmpty(display))
                            {
                                textBox.ValidateName(display);
                                ((AnnotationBase)((ResultBinder)textBox).GetNodeSet()).SetNormalAppearance(this.CreateTextAppearance(display, new Size2D2(area.Width(), area.Height()), textStyle));
                            }
                            return;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Starts a clip: a new group becomes the container and holds a path that is neither filled nor
    /// stroked and clips everything drawn until EndClip. Fewer than two points add nothing, and
    /// then no group is opened.
    /// </summary>
    void RenderContext.ClipPolyline(Point2D[] points, AffineMatrix matrix)
    {
        if (this.skipContent || points.Length < 2)
            return;
        this.FlushPendingText();
        this.container = this.container.Key().AppendGroup(null);
        PathBuilder4 path = this.container.Key().AppendPath(null);
        path.GetStyleAccessor().Fill().SetEnabled(false);
        path.GetStyleAccessor().Stroke().SetEnabled(false);
        path.GetStyleAccessor().Clip().SetEnabled(true);
        AppendPolyline(path, points, matrix);
    }

    /// <summary>
    /// Performs the same steps as ClipPolyline: opens a group with a clip-only path, which the
    /// matching EndClip must close.
    /// </summary>
    internal void StrokePolylineDirect(Point2D[] points, AffineMatrix matrix)
    {
        if (this.skipContent || points.Length < 2)
            return;
        this.FlushPendingText();
        this.container = this.container.Key().AppendGroup(null);
        PathBuilder4 path = this.container.Key().AppendPath(null);
        path.GetStyleAccessor().Fill().SetEnabled(false);
        path.GetStyleAccessor().Stroke().SetEnabled(false);
        path.GetStyleAccessor().Clip().SetEnabled(true);
        AppendPolyline(path, points, matrix);
    }

    /// <summary>
    /// Starts a clip shaped by a document path; the group stays current until EndClip.
    /// </summary>
    void RenderContext.ClipPath(IElementSink sink, AffineMatrix matrix)
    {
        if (this.skipContent)
            return;
        this.FlushPendingText();
        this.container = this.container.Key().AppendGroup(null);
        PathBuilder4 path = this.container.Key().AppendPath(null);
        path.GetStyleAccessor().Fill().SetEnabled(false);
        path.GetStyleAccessor().Stroke().SetEnabled(false);
        path.GetStyleAccessor().Clip().SetEnabled(true);
        AppendPath(path, sink, matrix);
    }

    /// <summary>
    /// Closes the current clip group by moving the container back through ContentHandle. While
    /// skipping, clip calls open no group, so this call returns without moving either.
    /// </summary>
    void RenderContext.EndClip()
    {
        if (this.skipContent)
            return;
        this.FlushPendingText();
        this.container = this.container.ContentHandle();
    }
}
