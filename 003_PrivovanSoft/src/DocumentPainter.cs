/*
 * Turns drawing calls from a document renderer into content for a PDF page or other content node:
 * glyph runs, vector paths, images and clip groups, plus link annotations, file attachments, form
 * widgets and a signature field when the target is a page. Glyphs are batched: DrawGlyphs extends
 * a pending run held in shared fields, and every other drawing call flushes that run first so
 * content order is kept. BeginRendering and EndRendering bracket each element on a stack; exported
 * form fields and content controls suppress painting in between and become widgets when they end.
 * BeginClip makes a nested group the current target until EndClip closes it. Field and signature
 * appearances are drawn by nested painters into separate text blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using ShimSkiaSharp;

/// <summary>
/// Paints document content into PDF page content.
/// </summary>
internal sealed class DocumentPainter : Canvas
{
    /// <summary>
    /// Supplies save options, font resolution and the list of page destinations that bookmark links
    /// are queued on.
    /// </summary>
    private readonly PdfDocumentSaver saver;
    /// <summary>
    /// Document owning the output; source of the font cache, the form field collection and the
    /// embedded files.
    /// </summary>
    private readonly DocumentModel document;
    /// <summary>
    /// Node the writer targets; annotations, attachments and form fields are added only when it is
    /// a PdfPage.
    /// </summary>
    private readonly LazyNode content;
    /// <summary>
    /// Elements between BeginRendering and EndRendering. Stack enumeration starts at the most
    /// recent push, so lookups for a ShapeBase find the innermost enclosing one.
    /// </summary>
    private readonly Stack<Element> elements;
    /// <summary>
    /// True while inside an element exported as an interactive field; the drawing calls return
    /// early while it is set.
    /// </summary>
    private bool skipContent;
    /// <summary>
    /// Current target for new content. BeginClip and DrawPointSequence replace it with a nested
    /// group, and EndClip restores the outer one through EndGroup.
    /// </summary>
    private ContentCanvas renderer;
    /// <summary>
    /// Transform of the pending glyph run; a later single-glyph call joins the run only when its
    /// transform equals this one.
    /// </summary>
    private AffineMatrix offsetBox;
    /// <summary>
    /// x position where the pending run begins, added as a translation when the run is flushed.
    /// </summary>
    private double offset;
    /// <summary>
    /// x position just past the last glyph added to the pending run; the gap from here to the next
    /// glyph decides whether a spacing number is inserted.
    /// </summary>
    private double endOffset;
    /// <summary>
    /// Style, font and face of the pending run; all three are null when no run is pending and are
    /// reset by each flush.
    /// </summary>
    private TextStyle textFormat;
    private BorderStyle3 textFont;
    private FontFace2 glyphBox;
    /// <summary>
    /// Committed pieces of the pending run, in order: encoded glyph strings and negative spacing
    /// numbers between them.
    /// </summary>
    private readonly List<CurvePoint> textCodes;
    /// <summary>
    /// Characters not yet encoded; they become one encoded piece whenever a spacing number must
    /// follow them or the run is flushed.
    /// </summary>
    private readonly List<char> textBuilder;
    /// <summary>
    /// Addresses that already have a link annotation from this painter, so a second shape with the
    /// same address gets none.
    /// </summary>
    private readonly HashSet<Uri> hyperlinks;
    /// <summary>
    /// OLE objects already turned into a link by this painter, so each yields at most one
    /// annotation.
    /// </summary>
    private readonly HashSet<OLEObject> oleObjects;

    /// <summary>
    /// The writer must also be a ContentOwner, because the document is read through that cast.
    /// </summary>
    public DocumentPainter(PdfDocumentSaver saver, OutputWriter writer)
    {
        this.saver = saver;
        this.renderer = writer;
        this.document = ((ContentOwner)this.renderer).GetDocument();
        this.content = writer.GetNode();
        this.elements = new Stack<Element>();
        this.textCodes = new List<CurvePoint>();
        this.textBuilder = new List<char>();
        this.hyperlinks = new HashSet<Uri>();
        this.oleObjects = new HashSet<OLEObject>();
    }

    /// <summary>
    /// Emits one text object for an encoded run. Its layout is the given position matrix scaled by
    /// the horizontal size and the negated size, mapping glyph space to the font size and flipping
    /// it to match the flipped y axis of the content. Fill color and alpha come from the style's
    /// BackColor.
    /// </summary>
    private void RenderText(RunBuilder run, TextStyle style, BorderStyle3 font, FontFace2 face, AffineMatrix matrix)
    {
        var textObject = this.renderer.GetContent().AddText(run, face, 1d, null);
        matrix.ScaleAt(font.GetHorizontalSize(), -font.GetSize(), 0d, 0d);
        textObject.SetLayout(matrix);
        ((OptionedElement)textObject).GetOptions().Shadows = EffectList.Enabled();

        // A missing alpha counts as fully opaque (1) and a missing color as Presets2.Zero.
        double alpha = Conversions.GetAlpha(style.BackColor.Value).GetValueOrDefault(1d);
        var color = Conversions.ToColor(style.BackColor.Value).GetValueOrDefault(Presets2.Zero);
        var options = ((OptionedElement)textObject).GetOptions();
        // FontWeight receives the color, or null when it equals the default state's FontWeight
        // value; FillAlpha likewise stays null when alpha equals the default.
        options.FontWeight = object.Equals(TextFormatState.Default.FontWeight.Value, color) ? (CellAlignment?)null : color;
        ((OptionedElement)textObject).GetOptions().Properties.FillAlpha = object.Equals(Element5.DefaultProperties.FillAlpha.GetValue(), alpha) ? null : FillSpec.FromNumber(alpha);
    }

    /// <summary>
    /// Writes out the pending glyph run, if any, and clears the run state. Leftover characters are
    /// encoded as a final piece; a run of one piece is written as that piece, a run of several as
    /// an array mixing encoded strings and spacing numbers. Style, font and face are reset even
    /// when nothing was pending, so the next DrawGlyphs starts a new run. A painter's writer is
    /// closed only after a final flush, as BuildFromString and the signature code show.
    /// </summary>
    public void FlushPendingRun()
    {
        if (this.textCodes.Count > 0 || this.textBuilder.Count > 0)
        {
            if (this.textBuilder.Count > 0)
            {
                this.textCodes.Add((CurvePoint)this.glyphBox.Encode(this.textBuilder.ToArray()));
                this.textBuilder.Clear();
            }

            // offsetBox holds the transform captured when the run started; the run's starting x is
            // applied to it only now.
            this.offsetBox.Translate(this.offset, 0d);
            this.RenderText(
                this.textCodes.Count > 1 ? RunBuilder.Create(ItemKey.Of(this.textCodes.ToArray())) : RunBuilder.Create((ObjectNode)this.textCodes[0]),
                this.textFormat, this.textFont, this.glyphBox, this.offsetBox);
            this.textCodes.Clear();
        }

        this.textFormat = null;
        this.textFont = null;
        this.glyphBox = null;
    }

    /// <summary>
    /// Draws one shaped run of glyphs. A run with several segments is written at once, each glyph
    /// as its own text object inside a marked-content span that carries the characters. A single
    /// segment is merged into the pending run when face, sizes, color and transform match and the
    /// gap is under the horizontal size; otherwise the pending run is flushed and a new one starts
    /// with this glyph. x is the position along the matrix's baseline.
    /// </summary>
    public void DrawGlyphs(int[] codes, DashSegment[] segments, TextStyle style, BorderStyle3 font, Matrix matrix, double x, bool distributed)
    {
        if (this.skipContent || segments.Length == 0)
            return;

        // With this option the codes array is emptied, so the ActualText string and the characters
        // appended for simple faces are built from no codes.
        if (this.saver.SaveOptions().ClipboardTextProtection)
            codes = Array.Empty<int>();

        // The face comes from the document's font cache for the resolved font data, honoring the
        // embedding and subsetting options, and is then narrowed to these codes and segments.
        var face = this.document.GetFontCache()
            .GetFace(this.saver.ResolveFont(font.GetFont()).GetData(), this.saver.SaveOptions().EmbedAllFonts, this.saver.SaveOptions().AllowFontSubsetting)
            .ForGlyphs(codes, segments);

        if (segments.Length > 1)
        {
            // The pending run is written first so it stays ahead of this span in content order.
            this.FlushPendingRun();
            var properties = CurveContext.Create();
            // ActualText records the characters from codes for the whole span, since the glyphs
            // inside it are written one at a time.
            properties[CurveProperties.ActualText] = ObjectNode.FromText(new string(CharClass.ToChars(codes).ToArray()));
            // The span uses a marked-content name from StringTable and the ActualText dictionary
            // as its properties.
            var span = new MarkedContent(this.document, MarkedContentKind.Start, new MarkName(StringTable.Get(-1806945101)), ImageProperty.FromDictionary(properties));
            this.renderer.GetContent().Add(span);

            // origin starts at the run's x on the baseline; each glyph is placed at a clone of it
            // shifted by the segment offset, with y negated for the flipped axis.
            var origin = Conversions.ToAffine(matrix);
            origin.Translate(x, 0d);
            foreach (var segment in segments)
            {
                var position = origin.Clone();
                position.Translate(segment.GetOffsetX(), -segment.GetOffsetY());
                this.RenderText(RunBuilder.Create(face.Encode(new[] { (char)segment.GetGlyph() })), style, font, face, position);
                // In a distributed run origin never advances, so each glyph sits at its own offset
                // from the run start. Otherwise origin moves by each advance: advances 5 and 7 put
                // the second and third glyphs at x+5 and x+12 before their offsets.
                if (!distributed)
                    origin.Translate(segment.GetAdvance(), 0d);
            }

            // Closes the span opened above; the pending run state was already cleared by the flush
            // before it.
            this.renderer.GetContent().EndMarkedContent(null);
            return;
        }

        // For a single segment, its offset is folded into a copy of the matrix before the matrix is
        // compared with the pending run's transform; the caller's matrix is left unchanged.
        if (segments[0].GetOffsetX() != 0d || segments[0].GetOffsetY() != 0d)
        {
            matrix = matrix.Clone();
            matrix.Translate(segments[0].GetOffsetX(), -segments[0].GetOffsetY());
        }

        // Merge test: every nested condition must hold, and any failure falls through to the flush
        // that starts a new run.
        if (this.textCodes.Count > 0 || this.textBuilder.Count > 0)
        {
            // Faces must be the same instance, and both the size and the horizontal size must be
            // exactly equal.
            if (ReferenceEquals(this.glyphBox, face) && this.textFont.GetSize() == font.GetSize() && this.textFont.GetHorizontalSize() == font.GetHorizontalSize())
            {
                if (this.textFormat.BackColor.Value.Equals(style.BackColor.Value))
                {
                    var position = Conversions.ToAffine(matrix);
                    // Only an equal transform, after the segment offset was folded in, continues
                    // the run; glyphs on another line or under another rotation start a new one.
                    if (this.offsetBox.Equals(position))
                    {
                        // Gap between this glyph and the end of the run, in thousandths of the
                        // horizontal size, the unit of positioning numbers in a text array. For x
                        // = 105, endOffset = 100 and horizontal size 10 this gives 500.
                        double offsetDifference = (x - this.endOffset) / font.GetHorizontalSize() * 1000d;
                        // A gap of a full horizontal size or more, in either direction, ends the
                        // run instead.
                        if (Math.Abs(offsetDifference) < 1000d)
                        {
                            // Gaps below one unit are ignored, so a glyph at the expected position
                            // simply joins. The inserted number is negated: a gap of 500 becomes
                            // -500, which moves the next glyph right.
                            if (Math.Abs(offsetDifference) >= 1d)
                            {
                                // The characters gathered so far are encoded first so the spacing
                                // number lands between them and the new glyph.
                                if (this.textBuilder.Count > 0)
                                {
                                    this.textCodes.Add((CurvePoint)this.glyphBox.Encode(this.textBuilder.ToArray()));
                                    this.textBuilder.Clear();
                                }
                                this.textCodes.Add((CurvePoint)FillSpec.FromNumber(-offsetDifference));
                            }

                            // Simple faces take the character codes themselves; other faces take
                            // the segment's glyph id.
                            if (this.glyphBox is SimpleFontFace)
                                this.textBuilder.AddRange(codes.Select(code => (char)code));
                            else
                                this.textBuilder.Add((char)segments[0].GetGlyph());

                            // The run now ends past this glyph's advance: x 105 with advance 6
                            // gives 111.
                            this.endOffset = x + segments[0].GetAdvance();
                            return;
                        }
                    }
                }
            }
        }

        // A new run starts: the old one is written out, and this glyph's style, font, face,
        // transform and position become the run state.
        this.FlushPendingRun();
        this.textFormat = style;
        this.textFont = font;
        this.glyphBox = face;
        this.offsetBox = Conversions.ToAffine(matrix);
        this.offset = x;
        this.endOffset = x + segments[0].GetAdvance();
        if (this.glyphBox is SimpleFontFace)
        {
            this.textBuilder.AddRange(codes.Select(code => (char)code));
            return;
        }

        this.textBuilder.Add((char)segments[0].GetGlyph());
    }

    /// <summary>
    /// Sets a path's options from a document brush and pen. Shadows starts disabled and is enabled
    /// for a picture brush whose fill mode is None, or for a solid brush with a non-empty color,
    /// which also sets FontWeight and FillAlpha. A pen whose fill is a solid non-empty color
    /// enables Outlines and sets color, alpha, width and the cap, dash and join styles; any other
    /// pen, or none, disables Outlines.
    /// </summary>
    private static void ApplyScript(DrawingContext context, Brush brush, Pen pen)
    {
        var element = context.GetElement();
        element.GetOptions().Shadows = EffectList.Disabled();

        if (brush is PictureFillBrush picture)
        {
            // A picture brush sets no color here.
            if (picture.ImageData.FillMode == ImageFillMode.None)
                element.GetOptions().Shadows = EffectList.Enabled();
        }
        else if (brush is SolidColorBrush solid)
        {
            if (!solid.Color.IsEmpty)
            {
                element.GetOptions().Shadows = EffectList.Enabled();
                // A missing color falls back to Presets2.One and a missing alpha to 1.
                element.GetOptions().FontWeight = Conversions.ToColor(solid.Color).GetValueOrDefault(Presets2.One);
                element.GetOptions().Properties.FillAlpha = FillSpec.FromNumber(Conversions.GetAlpha(solid.Color).GetValueOrDefault(1d));
            }
        }

        if (pen != null && pen.Fill is SolidColorBrush stroke && !stroke.Color.IsEmpty)
        {
            element.GetOptions().Outlines = EffectList.Enabled();
            element.GetOptions().FontSize = Conversions.ToColor(stroke.Color).GetValueOrDefault(Presets2.One);
            element.GetOptions().Properties.StrokeAlpha = FillSpec.FromNumber(Conversions.GetAlpha(stroke.Color).GetValueOrDefault(1d));
            // Negative pen widths are clamped to zero.
            element.GetOptions().Properties.LineWidth = FillSpec.FromNumber(Math.Max(0d, pen.Width));

            // Only Round and Square caps are set; other cap styles leave the stroke's existing
            // setting.
            switch (pen.CapStyle)
            {
                case LineCapStyle.Round:
                    context.Stroke().SetLineCap(LineCap.Round);
                    break;
                case LineCapStyle.Square:
                    context.Stroke().SetLineCap(LineCap.Square);
                    break;
            }

            switch (pen.DashStyle)
            {
                case LineDashStyle.Dash:
                    // Dash styles map as listed, not always to the same-named pattern:
                    // DashSmallGap to DashDot, DashDot to DashDotDot, DashDotDot to
                    // LongDashDotDot. Styles without a case set no pattern.
                    context.Stroke().SetDashPattern(LinePatterns.Dashed);
                    break;
                case LineDashStyle.DashSmallGap:
                    context.Stroke().SetDashPattern(LinePatterns.DashDot);
                    break;
                case LineDashStyle.DashDot:
                    context.Stroke().SetDashPattern(LinePatterns.DashDotDot);
                    break;
                case LineDashStyle.DashDotDot:
                    context.Stroke().SetDashPattern(LinePatterns.LongDashDotDot);
                    break;
                case LineDashStyle.Dot:
                    context.Stroke().SetDashPattern(LinePatterns.Dotted);
                    break;
            }

            // Only Bevel and Round joins are set.
            switch (pen.JoinStyle)
            {
                case LineJoinStyle.Bevel:
                    context.Stroke().SetLineJoin(LineJoin.Bevel);
                    break;
                case LineJoinStyle.Round:
                    context.Stroke().SetLineJoin(LineJoin.Round);
                    break;
            }
            // Returning here skips the last line, which runs only when there is no usable stroke.
            return;
        }

        element.GetOptions().Outlines = EffectList.Disabled();
    }

    /// <summary>
    /// Sets a path's options from a Skia paint. Any style but Stroke with a color enables Shadows:
    /// without a shader the paint color is used, with a linear gradient shader an axial shading is
    /// built, and any other shader sets no color. Any style but Fill with a color enables Outlines
    /// with the same paint color, so a StrokeAndFill paint gets both. The matrix only places the
    /// gradient's end points.
    /// </summary>
    private static void ApplyScript(DrawingContext context, SKPaint paint, Matrix matrix)
    {
        var element = context.GetElement();

        if (paint.Style != SKPaintStyle.Stroke && paint.Color.HasValue)
        {
            element.GetOptions().Shadows = EffectList.Enabled();
            if (paint.Shader == null)
            {
                element.GetOptions().FontWeight = Conversions.ToColor(paint.Color.Value);
                element.GetOptions().Properties.FillAlpha = FillSpec.FromNumber(Conversions.GetAlpha(paint.Color.Value));
            }
            else if (paint.Shader is LinearGradientShader linear)
            {
                // The shading dictionary is built entry by entry under names from StringTable; the
                // start and end points pass through the matrix so the gradient is placed in the
                // same space as the path.
                var axial = CurveContext.Create();
                ShadingHelper.Prepare(axial);

                axial[CurveProperties.Name(StringTable.Get(-1806945112))] = EmphasisKind.FromInteger(2);
                axial[CurveProperties.Name(StringTable.Get(-1806801109))] = CurveProperties.Name(StringTable.Get(-1806945130));
                var start = matrix.Transform(new Point(linear.Start.X, linear.Start.Y));
                var end = matrix.Transform(new Point(linear.End.X, linear.End.Y));
                // Coordinate array in order: transformed start x, start y, end x, end y.
                axial[CurveProperties.Name(StringTable.Get(-1806945146))] = ItemKey.Of(new FillSpec[]
                {
                    FillSpec.FromNumber(start.X), FillSpec.FromNumber(start.Y), FillSpec.FromNumber(end.X), FillSpec.FromNumber(end.Y)
                });

                // Nested definition of the color function; only Colors[0] and Colors[1] are read,
                // each as an RGB triple.
                var definition = CurveContext.Create();
                definition[CurveProperties.Name(StringTable.Get(-1806945031))] = EmphasisKind.FromInteger(2);
                definition[CurveProperties.Name(StringTable.Get(-1806945050))] = ItemKey.Of(new FillSpec[] { FillSpec.FromNumber(0d), FillSpec.FromNumber(1d) });
                definition[CurveProperties.Name(StringTable.Get(-1806851558))] = FillSpec.FromNumber(1d);
                definition[CurveProperties.Name(StringTable.Get(-1806945063))] = ItemKey.Of(new FillSpec[]
                {
                    FillSpec.FromNumber(linear.Colors[0].Red), FillSpec.FromNumber(linear.Colors[0].Green), FillSpec.FromNumber(linear.Colors[0].Blue)
                });
                definition[CurveProperties.Name(StringTable.Get(-1806945072))] = ItemKey.Of(new FillSpec[]
                {
                    FillSpec.FromNumber(linear.Colors[1].Red), FillSpec.FromNumber(linear.Colors[1].Green), FillSpec.FromNumber(linear.Colors[1].Blue)
                });

                axial[CurveProperties.Name(StringTable.Get(-1806945081))] = definition;

                var fn = PropertyReader.Create(axial);
                var axialShading = new TransformedPaint(((ContentOwner)element).GetDocument(), fn);
                element.GetOptions().FontWeight = CellAlignment.FromPaint(axialShading);
                // Fill alpha comes from the first gradient color alone.
                element.GetOptions().Properties.FillAlpha = FillSpec.FromNumber(linear.Colors[0].Alpha);
            }
        }
        else
        {
            // A Stroke-only paint, or one without a color, disables Shadows.
            element.GetOptions().Shadows = EffectList.Disabled();
        }

        if (paint.Style != SKPaintStyle.Fill && paint.Color.HasValue)
        {
            element.GetOptions().Outlines = EffectList.Enabled();
            element.GetOptions().FontSize = Conversions.ToColor(paint.Color.Value);
            element.GetOptions().Properties.StrokeAlpha = FillSpec.FromNumber(Conversions.GetAlpha(paint.Color.Value));
            // Negative stroke widths are clamped to zero.
            element.GetOptions().Properties.LineWidth = FillSpec.FromNumber(Math.Max(0f, paint.StrokeWidth));

            // Every Skia cap and join maps to the option of the same name.
            switch (paint.StrokeCap)
            {
                case SKStrokeCap.Round:
                    context.Stroke().SetLineCap(LineCap.Round);
                    break;
                case SKStrokeCap.Square:
                    context.Stroke().SetLineCap(LineCap.Square);
                    break;
                case SKStrokeCap.Butt:
                    context.Stroke().SetLineCap(LineCap.Butt);
                    break;
            }

            switch (paint.StrokeJoin)
            {
                case SKStrokeJoin.Bevel:
                    context.Stroke().SetLineJoin(LineJoin.Bevel);
                    break;
                case SKStrokeJoin.Round:
                    context.Stroke().SetLineJoin(LineJoin.Round);
                    break;
                case SKStrokeJoin.Miter:
                    context.Stroke().SetLineJoin(LineJoin.Miter);
                    break;
            }
        }
        else
        {
            // A Fill-only paint, or one without a color, disables Outlines.
            element.GetOptions().Outlines = EffectList.Disabled();
        }
    }

    /// <summary>
    /// Traces a polyline through the matrix-transformed points; the first point must exist, and
    /// callers pass at least two.
    /// </summary>
    private static void ApplyPath(PathObject context, Point[] points, Matrix matrix)
    {
        context.MoveTo(Conversions.ToPoint(matrix.Transform(points[0])));

        for (int i = 1; i < points.Length; i++)
            context.LineTo(Conversions.ToPoint(matrix.Transform(points[i])));

        // always try to close simple paths
        if (points[0] == points[points.Length - 1])
            context.ClosePath();
    }

    /// <summary>
    /// Traces a document path. Coordinates pass through the caller's matrix combined with a scale
    /// of 1/Width and 1/Height of path.Size, so a path sized 200 by 100 is scaled by 0.005 and
    /// 0.01; a zero or negative dimension uses 1. current keeps the last end point in path units,
    /// which arcs need as their start.
    /// </summary>
    private static void ApplyPath(PathObject context, CustomPath path, Matrix matrix)
    {
        var transform = Conversions.ToAffine(matrix);
        transform.ScaleAt(
            path.Size.Width <= 0d ? 1d : 1d / path.Size.Width,
            path.Size.Height <= 0d ? 1d : 1d / path.Size.Height,
            0d, 0d);

        var current = default(Point2D);
        // A path that does not begin with MoveTo starts at the origin, so its first segment has a
        // defined start.
        if (path.Count > 0 && path[0].ElementType != PathElementType.MoveTo)
            context.MoveTo(transform.Transform(current));

        foreach (PathElement element in path)
        {
            switch (element.ElementType)
            {
                case PathElementType.MoveTo:
                    current = Conversions.ToPoint(((PathMoveTo)element).Point);
                    context.MoveTo(transform.Transform(current));
                    break;
                case PathElementType.LineTo:
                    current = Conversions.ToPoint(((PathLineTo)element).Point);
                    context.LineTo(transform.Transform(current));
                    break;
                case PathElementType.Close:
                    context.ClosePath();
                    break;
                case PathElementType.ArcTo:
                    {
                        var arc = (PathArcTo)element;
                        // The arc becomes Bezier control points from its radii and angles alone;
                        // the sequence is then shifted so its first point lands on the current
                        // point.
                        var controlSeq = Conversions.ArcToBezier(arc.ArcWidthRadius, arc.ArcHeightRadius, arc.ArcStartAngle, arc.ArcSwingAngle);
                        if (controlSeq.Length != 0)
                        {
                            var shift = new AffineMatrix();
                            shift.Translate(-controlSeq[0].GetX() + current.GetX(), -controlSeq[0].GetY() + current.GetY());
                            controlSeq = controlSeq.Select(point => shift.Transform(point)).ToArray();

                            // The first point is the start; the rest are read in threes as
                            // control, control, end of each cubic curve, so seven points give two
                            // curves.
                            for (int i = 1; i < controlSeq.Length; i += 3)
                                context.CurveTo(transform.Transform(controlSeq[i]), transform.Transform(controlSeq[i + 1]), transform.Transform(controlSeq[i + 2]));

                            // The arc's last point becomes the current point for the next element.
                            current = controlSeq[controlSeq.Length - 1];
                        }
                        break;
                    }
                case PathElementType.CubicBezierTo:
                    {
                        var cubic = (PathCubicBezierTo)element;
                        current = Conversions.ToPoint(cubic.EndPoint);
                        context.CurveTo(
                            transform.Transform(Conversions.ToPoint(cubic.ControlPoint1)),
                            transform.Transform(Conversions.ToPoint(cubic.ControlPoint2)),
                            transform.Transform(current));
                        break;
                    }
                case PathElementType.QuadBezierTo:
                    {
                        var quad = (PathQuadBezierTo)element;
                        var control = transform.Transform(Conversions.ToPoint(quad.ControlPoint));
                        current = Conversions.ToPoint(quad.EndPoint);
                        // The quadratic's single control point is used for both cubic control
                        // points.
                        context.CurveTo(control, control, transform.Transform(current));
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Traces a Skia path through the caller's matrix, without the size scaling of the document
    /// path overload, tracking current in path units the same way.
    /// </summary>
    private static void ApplyPath(PathObject context, SKPath path, Matrix matrix)
    {
        var transform = Conversions.ToAffine(matrix);
        var current = default(Point2D);

        if (path.Commands.Count > 0 && path.Commands[0] is not MoveToPathCommand)
            context.MoveTo(transform.Transform(current));

        foreach (var command in path.Commands)
        {
            switch (command)
            {
                case MoveToPathCommand moveCommand:
                    current = new Point2D(moveCommand.X, moveCommand.Y);
                    context.MoveTo(transform.Transform(current));
                    break;
                case LineToPathCommand lineCommand:
                    current = new Point2D(lineCommand.X, lineCommand.Y);
                    context.LineTo(transform.Transform(current));
                    break;
                case ClosePathCommand:
                    context.ClosePath();
                    break;
                case ArcToPathCommand arcCommand:
                    {
                        // This arc is converted from the current point to its end point with
                        // radii, rotation, sweep and large-arc flags; an empty result adds no
                        // curve and leaves current unchanged.
                        var controlSeq = Conversions.ArcToBezier(current, new Point2D(arcCommand.X, arcCommand.Y), new Bounds(arcCommand.Rx, arcCommand.Ry),
                            arcCommand.XAxisRotate, arcCommand.Sweep == SKPathDirection.Clockwise, arcCommand.LargeArc == SKPathArcSize.Large);
                        if (controlSeq.Length == 0)
                            break;

                        // shift moves the first returned point onto the current point, as in the
                        // document arc.
                        var shift = new AffineMatrix();
                        shift.Translate(-controlSeq[0].GetX() + current.GetX(), -controlSeq[0].GetY() + current.GetY());
                        controlSeq = controlSeq.Select(point => shift.Transform(point)).ToArray();

                        for (int i = 1; i < controlSeq.Length; i += 3)
                            context.CurveTo(transform.Transform(controlSeq[i]), transform.Transform(controlSeq[i + 1]), transform.Transform(controlSeq[i + 2]));

                        current = controlSeq[controlSeq.Length - 1];
                        break;
                    }
                case CubicToPathCommand curveCommand:
                    current = new Point2D(curveCommand.X2, curveCommand.Y2);
                    context.CurveTo(
                        transform.Transform(new Point2D(curveCommand.X0, curveCommand.Y0)),
                        transform.Transform(new Point2D(curveCommand.X1, curveCommand.Y1)),
                        transform.Transform(current));
                    break;
                case QuadToPathCommand quadCommand:
                    {
                        var control = transform.Transform(new Point2D(quadCommand.X0, quadCommand.Y0));
                        current = new Point2D(quadCommand.X1, quadCommand.Y1);
                        context.CurveTo(control, control, transform.Transform(current));
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Adds a URI link annotation over bounds for a shape's hyperlink. Nothing is added when this
    /// painter already linked the address, when bounds have zero width or height, or when the
    /// address is relative, since only absolute URIs are written. The address is recorded only
    /// after the annotation exists, so a zero-size shape does not block a later one.
    /// </summary>
    private void CreateHyperlink(PdfPage page, BoundingBox bounds, Uri address)
    {
        if (this.hyperlinks.Contains(address) || bounds.GetWidth() == 0d || bounds.GetHeight() == 0d)
            return;

        string target = address.IsAbsoluteUri ? address.AbsoluteUri : string.Empty;
        if (string.IsNullOrEmpty(target))
            return;

        page.GetAnnotations().AddLink(bounds.GetLeft(), bounds.GetBottom(), bounds.GetWidth(), bounds.GetHeight()).GetAction().SetUri(target);
        this.hyperlinks.Add(address);
    }

    /// <summary>
    /// Adds a link annotation for an OLE object. A linked object gets a launch action to SourceLink
    /// and is skipped when that is blank. An embedded object gets a file-attachment action to a new
    /// embedded file named by a fresh GUID plus SourceLink's extension, described by SourceLink or
    /// else Application, and filled from the object's stream. Zero-size bounds skip the object
    /// without recording it.
    /// </summary>
    private void CreateOLEObject(PdfPage page, BoundingBox bounds, OLEObject oleObject)
    {
        if (this.oleObjects.Contains(oleObject) || bounds.GetWidth() == 0d || bounds.GetHeight() == 0d)
            return;

        if (oleObject.IsLinked)
        {
            if (string.IsNullOrWhiteSpace(oleObject.SourceLink))
                return;

            page.GetAnnotations().AddLink(bounds.GetLeft(), bounds.GetBottom(), bounds.GetWidth(), bounds.GetHeight()).GetAction().SetLaunch(oleObject.SourceLink);
        }
        else
        {
            // A fresh GUID per call gives each attachment its own file name.
            string fileName = !string.IsNullOrWhiteSpace(oleObject.SourceLink)
                ? Guid.NewGuid().ToString() + System.IO.Path.GetExtension(oleObject.SourceLink)
                : Guid.NewGuid().ToString();

            var attachment = page.GetAnnotations().AddLink(bounds.GetLeft(), bounds.GetBottom(), bounds.GetWidth(), bounds.GetHeight())
                .GetAction()
                .AttachFile(fileName, string.Empty);
            attachment.CreateChild(0, DestinationFit.FitPage, Array.Empty<double?>());
            attachment.SetEnabled(true);

            // GetOrAdd with the fresh name adds a new entry to the document's embedded files.
            var embeddedFile = this.document.GetEmbeddedFiles().GetOrAdd(fileName).Value;
            embeddedFile.SetDescription(!string.IsNullOrWhiteSpace(oleObject.SourceLink) ? oleObject.SourceLink : oleObject.Application);
            var eFile = embeddedFile.GetData();

            using (var embeddedStream = oleObject.GetStream())
            {
                // The length is preset only when it fits in an int; larger streams are copied
                // without it.
                if (embeddedStream.Length < int.MaxValue)
                    eFile.SetLength((int)embeddedStream.Length);

                using (var attachmentData = eFile.OpenWrite(false))
                    embeddedStream.CopyTo(attachmentData);
            }
        }

        this.oleObjects.Add(oleObject);
    }

    /// <summary>
    /// Draws a polyline with brush and pen in its own group. On a page, when the innermost
    /// enclosing ShapeBase has a hyperlink or an OLE object, an annotation is added over the box
    /// around the transformed points. Fewer than two points draw nothing.
    /// </summary>
    void Canvas.DrawPath(Point[] points, Pen pen, Brush brush, Matrix matrix)
    {
        if (this.skipContent || points.Length < 2)
            return;

        this.FlushPendingRun();
        // BeginGroup wraps just this path; renderer itself is not replaced, so following content
        // stays outside the group.
        var pathObject = this.renderer.GetContent().BeginGroup(null).GetContent().AddPath(null);
        DocumentPainter.ApplyScript(pathObject.Bridge(), brush, pen);
        DocumentPainter.ApplyPath(pathObject, points, matrix);

        if (this.content is PdfPage page)
        {
            // Elements of other kinds stacked above the shape are passed over; without any
            // ShapeBase no annotation is added.
            var shape = this.elements.FirstOrDefault(item => item is ShapeBase) as ShapeBase;
            if (shape != null)
            {
                if (shape.Hyperlink != null)
                {
                    // The annotation box is the bounding box of the points after the matrix,
                    // matching where the path was drawn.
                    var bounds = Conversions.GetBounds(points.Select(point => Conversions.ToPoint(matrix.Transform(point)))).GetValueOrDefault();
                    this.CreateHyperlink(page, bounds, shape.Hyperlink);
                }
                if (shape.OLEObject != null)
                {
                    var bounds = Conversions.GetBounds(points.Select(point => Conversions.ToPoint(matrix.Transform(point)))).GetValueOrDefault();
                    this.CreateOLEObject(page, bounds, shape.OLEObject);
                }
            }
        }
    }

    /// <summary>
    /// Document path version of the polyline overload, drawn in its own group with the same
    /// annotation handling.
    /// </summary>
    void Canvas.DrawPath(CustomPath path, Pen pen, Brush brush, Matrix matrix)
    {
        if (this.skipContent)
            return;

        this.FlushPendingRun();
        var pathObject = this.renderer.GetContent().BeginGroup(null).GetContent().AddPath(null);
        DocumentPainter.ApplyScript(pathObject.Bridge(), brush, pen);
        DocumentPainter.ApplyPath(pathObject, path, matrix);

        if (this.content is PdfPage page)
        {
            var shape = this.elements.FirstOrDefault(item => item is ShapeBase) as ShapeBase;
            if (shape != null)
            {
                var unitMatrix = matrix.Clone();
                // The copy gets the same 1/Width, 1/Height scale ApplyPath uses, so the box around
                // the flattened path covers the drawn shape.
                unitMatrix.Scale(path.Size.Width <= 0d ? 1d : 1d / path.Size.Width, path.Size.Height <= 0d ? 1d : 1d / path.Size.Height);

                if (shape.Hyperlink != null)
                {
                    var bounds = Conversions.GetBounds(ArcConverter.Flatten(path).Select(point => Conversions.ToPoint(unitMatrix.Transform(point)))).GetValueOrDefault();
                    this.CreateHyperlink(page, bounds, shape.Hyperlink);
                }
                if (shape.OLEObject != null)
                {
                    var bounds = Conversions.GetBounds(ArcConverter.Flatten(path).Select(point => Conversions.ToPoint(unitMatrix.Transform(point)))).GetValueOrDefault();
                    this.CreateOLEObject(page, bounds, shape.OLEObject);
                }
            }
        }
    }

    /// <summary>
    /// Draws a Skia path and paint in their own group; no annotations are added for it.
    /// </summary>
    internal void DrawSkiaPath(SKPath path, SKPaint paint, Matrix matrix)
    {
        if (this.skipContent)
            return;

        this.FlushPendingRun();
        var pathObject = this.renderer.GetContent().BeginGroup(null).GetContent().AddPath(null);
        DocumentPainter.ApplyScript(pathObject.Bridge(), paint, matrix);
        DocumentPainter.ApplyPath(pathObject, path, matrix);
    }

    /// <summary>
    /// Draws an image into bounds under matrix. Data that ImageResource cannot load draws nothing.
    /// On a page, the innermost ShapeBase's hyperlink or OLE object gets an annotation over the
    /// transformed bounds.
    /// </summary>
    void Canvas.DrawImage(ImageData data, Rectangle bounds, Matrix matrix)
    {
        if (this.skipContent || data.Format == PictureFormat.None)
            return;

        // The pending text run is written before the image so content order is kept.
        this.FlushPendingRun();
        // These formats are converted to PNG before loading.
        if (data.Format == PictureFormat.Svg || data.Format == PictureFormat.Wmf || data.Format == PictureFormat.Emf)
        {
            data = ImageExtensions.ConvertFormat(data, PictureFormat.Png, 100);
        }

        using (var ms = data.GetStream())
        {
            var imageResource = ImageResource.Load(ms);
            if (imageResource == null)
                return;

            // The layout set next maps the image's unit square onto bounds flipped vertically and
            // combines it with matrix; for bounds 100 by 50 the bounds part alone maps (0,0) to
            // (0,50) and (1,1) to (100,0).
            var image = this.renderer.GetContent().AddImage(imageResource, null);

            // We use Y-axis back to front, so must flip upside down
            var layout = new AffineMatrix(bounds.Width, 0d, 0d, -bounds.Height, 0d, bounds.Height) * Conversions.ToAffine(matrix);
            ((OptionedElement)image).SetLayout(layout);

            if (this.content is PdfPage page)
            {
                var shape = this.elements.FirstOrDefault(item => item is ShapeBase) as ShapeBase;
                if (shape != null)
                {
                    if (shape.Hyperlink != null)
                        this.CreateHyperlink(page, Convert(bounds, matrix), shape.Hyperlink);
                    if (shape.OLEObject != null)
                        this.CreateOLEObject(page, Convert(bounds, matrix), shape.OLEObject);
                }
            }
        }
    }

    void Canvas.BeginRendering(Element element)
    {
        this.elements.Push(element);
        // Form fields and content controls that are exported as interactive fields are not painted
        // as content. EndRendering replaces them with widgets. Once set, the flag stays on for
        // nested elements.
        this.skipContent = this.skipContent || (this.content is PdfPage && this.ShouldSkipContent(element));
    }

    /// <summary>
    /// True for form text, check box and drop-down fields when form fields are exported, and for
    /// check box, combo box, drop-down list, plain text and rich text content controls when content
    /// controls are exported; these are the kinds EndRendering turns into widgets.
    /// </summary>
    private bool ShouldSkipContent(Element element)
    {
        if (this.saver.SaveOptions().PaginatorOptions.ExportFormFields()
            && element is Field field
            && (field.FieldType == FieldType.FormCheckBox || field.FieldType == FieldType.FormDropDown || field.FieldType == FieldType.FormText))
            return true;

        if (this.saver.SaveOptions().PaginatorOptions.ExportContentControls() && element is InlineContentControl icc)
            return icc.ContentControlType is ContentControlType.CheckBox or ContentControlType.ComboBox
                or ContentControlType.DropDownList or ContentControlType.PlainText or ContentControlType.RichText;

        return false;
    }

    /// <summary>
    /// Transforms the four corners of bounds and returns the axis-aligned box around them, so a
    /// rotated rectangle yields its enclosing box.
    /// </summary>
    private static BoundingBox Convert(Rectangle bounds, Matrix matrix)
    {
        bounds = ArcConverter.GetBounds(matrix.Transform(new[]
        {
            new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom), new Point(bounds.Left, bounds.Bottom)
        }), 0d);
        return Conversions.ToBox(bounds);
    }

    /// <summary>
    /// Renders value as plain text into a new text block of the given size, used as a field
    /// appearance. A nested painter draws into the block so the same glyph batching applies; the
    /// writer is opened before drawing and closed after the final flush.
    /// </summary>
    private TextBlock BuildFromString(string value, Bounds size, TextStyle style)
    {
        var block = new TextBlock(this.document, size);
        block.GetWriter().Open();
        var shapeContent = new DocumentPainter(this.saver, block.GetWriter());
        double x = 0d;
        // The y axis is flipped and the first baseline sits one ascent below the top: height 20
        // and ascent 8 give a baseline at 12 in block coordinates.
        var matrix = new Matrix(1d, 0d, 0d, -1d, 0d, size.GetHeight() - style.RegularFont().GetAscent());

        using (var scope = new ContextScope())
        {
            foreach (var run in scope.Shape(value, style))
            {
                // A line feed restarts x and moves the matrix by one line height; other control
                // characters below 32 are dropped, while negative character values are drawn.
                if (run.GetCharacter() == 10)
                {
                    x = 0d;
                    matrix.Translate(0d, style.RegularFont().GetLineHeight());
                }
                else if (run.GetCharacter() < 0 || run.GetCharacter() >= 32)
                {
                    shapeContent.DrawGlyphs(run.GetCodes(), run.GetSegments(), style, run.GetFont(), matrix, x, run.IsDistributed());
                    // x advances by the sum of the run's segment advances.
                    x += run.GetSegments().Sum(segment => segment.GetAdvance());
                }
            }

            // The last pending run is written before the writer closes; without this the final
            // glyphs would not reach the block.
            shapeContent.FlushPendingRun();
            block.GetWriter().Close(false);
            return block;
        }
    }

    /// <summary>
    /// Replaces each line-break character with a space, so single-line fields receive no breaks;
    /// null or empty input gives an empty string.
    /// </summary>
    private static string ToSingleLine(string value)
    {
        if (!string.IsNullOrEmpty(value))
            return new string(value.Select(c => CharClass.IsLineBreak(c) ? ' ' : c).ToArray());

        return string.Empty;
    }

    /// <summary>
    /// Pops the element begun last and, on pages only, turns it into interactive content:
    /// hyperlinks become link annotations, the configured signature line becomes a signature field
    /// with a drawn appearance, and suppressed form fields and content controls become widgets.
    /// Each branch returns, so one element yields at most one of these. The pop comes before the
    /// page test, so the stack stays balanced for any target.
    /// </summary>
    void Canvas.EndRendering(Rectangle bounds, Matrix matrix)
    {
        var element = this.elements.Pop();
        if (!(this.content is PdfPage page))
            return;

        if (element is Hyperlink hyperlink)
        {
            var linkBounds = DocumentPainter.Convert(bounds, matrix);
            if (linkBounds.GetWidth() == 0d || linkBounds.GetHeight() == 0d)
                return;

            var annotation = page.GetAnnotations().AddLink(linkBounds.GetLeft(), linkBounds.GetBottom(), linkBounds.GetWidth(), linkBounds.GetHeight());
            // Bookmark links get no action here; the annotation is queued on the saver's page
            // destinations together with BookmarkIndex.
            if (hyperlink.IsBookmarkLink)
            {
                this.saver.GetPageDestinations().Add((annotation, hyperlink.BookmarkIndex));
                return;
            }

            // An empty address leaves the annotation without an action.
            if (!string.IsNullOrEmpty(hyperlink.Address))
                annotation.GetAction().SetUri(hyperlink.Address);
            return;
        }

        // The signature line is matched by reference, and a signature shape and valid settings are
        // also required.
        if (ReferenceEquals(this.saver.SaveOptions().DigitalSignature.SignatureLine, element)
            && this.saver.SaveOptions().DigitalSignature.Signature != null
            && this.saver.SaveOptions().DigitalSignature.IsValid())
        {
            var shapeBounds = DocumentPainter.Convert(bounds, matrix);
            var shapeBase = this.saver.SaveOptions().DigitalSignature.Signature;
            // The signature shape is measured by rendering it with an identity matrix; zero
            // measured width or height means no field is added.
            var shapeLayout = new ShapeRenderer2();
            shapeLayout.Render(shapeBase, new Matrix());

            var shapeSize = Conversions.ToBox(shapeLayout.GetBounds());
            if (shapeSize.GetWidth() == 0d || shapeSize.GetHeight() == 0d)
                return;

            BoundingBox internalBounds;
            // An inline signature sits at the element's lower left at its measured size. A
            // floating one is placed by its position types inside the element's box; other types
            // use the position value as an offset from the left, or downward from the top.
            if (shapeBase.Layout is InlineLayout)
            {
                internalBounds = BoundingBox.Create(shapeBounds.GetLeft(), shapeBounds.GetBottom(), shapeSize.GetWidth(), shapeSize.GetHeight());
            }
            else
            {
                var layout = (FloatingLayout)shapeBase.Layout;

                // With element left 100 and width 300 and signature width 100, Center gives 100 +
                // 200 / 2 = 200 and Right gives 400 - 100 = 300.
                double x = layout.HorizontalPosition.PositionType switch
                {
                    HorizontalPositionType.Left => shapeBounds.GetLeft(),
                    HorizontalPositionType.Center => shapeBounds.GetLeft() + (shapeBounds.GetWidth() - shapeSize.GetWidth()) / 2d,
                    HorizontalPositionType.Right => shapeBounds.GetRight() - shapeSize.GetWidth(),

                    _ => shapeBounds.GetLeft() + layout.HorizontalPosition.Value,
                };

                // y is the top edge of the signature box; Bottom and Outside give the element's
                // bottom plus the height, which lines the box bottom up with the element bottom.
                double y = layout.VerticalPosition.PositionType switch
                {
                    VerticalPositionType.Top or VerticalPositionType.Inside => shapeBounds.GetTop(),
                    VerticalPositionType.Center => shapeBounds.GetTop() - (shapeBounds.GetHeight() - shapeSize.GetHeight()) / 2d,
                    VerticalPositionType.Bottom or VerticalPositionType.Outside => shapeBounds.GetBottom() + shapeSize.GetHeight(),

                    _ => shapeBounds.GetTop() - layout.VerticalPosition.Value,
                };

                // The top edge is turned into the lower-left corner the field is created from.
                internalBounds = BoundingBox.Create(x, y - shapeSize.GetHeight(), shapeSize.GetWidth(), shapeSize.GetHeight());
            }

            var signatureField = this.document.GetForm().GetFields().AddSignatureField(page, internalBounds.GetLeft(), internalBounds.GetBottom(), internalBounds.GetWidth(), internalBounds.GetHeight());
            var properties = this.saver.SaveOptions().DigitalSignature;

            // The signer uses the certificate bytes when no certificate path is set and the file
            // at the path otherwise, with the same password in both cases.
            var signature = new PdfSignature(string.IsNullOrWhiteSpace(properties.CertificatePath)
                ? new SignerBase(new X509Certificate2(properties.CertificateBytes, properties.CertificatePassword))
                : new SignerBase(properties.CertificatePath, properties.CertificatePassword));
            signature.SetReason(properties.Reason);
            signature.SetLocation(properties.Location);
            signature.SetContactInfo(properties.ContactInfo);
            signature.SetShowDate(false);
            signatureField.SetSignature(signature);

            // The appearance matrix combines a scale from the measured size to the layout size
            // with a shift by the measured lower-left corner; textFlip then flips y over the
            // layout height for drawing into the block.
            var layoutSize = shapeBase.Layout.Size;
            var xObjectMatrix = new Matrix();
            xObjectMatrix.Scale(layoutSize.Width / shapeSize.GetWidth(), layoutSize.Height / shapeSize.GetHeight());
            xObjectMatrix.Translate(-shapeSize.GetLeft(), -shapeSize.GetBottom());
            var textFlip = new Matrix(1d, 0d, 0d, -1d, 0d, layoutSize.Height);
            textFlip.Multiply(xObjectMatrix, false);

            var appearanceBlock = new TextBlock(this.document, new Bounds(layoutSize.Width, layoutSize.Height));
            appearanceBlock.GetWriter().Open();
            var shapeContent = new DocumentPainter(this.saver, appearanceBlock.GetWriter());
            // Fields inside the signature shape are rendered with updating on and against the
            // shape's own document.
            var renderOptions = new RenderOptions
            {
                PaginatorOptions = new PaginatorOptions { UpdateFields = true },
                Document = shapeBase.Document
            };

            // The shape draws through the nested painter, and the flush writes its last text run
            // before the block is closed.
            shapeBase.Render(shapeContent, renderOptions, layoutSize, textFlip);
            shapeContent.FlushPendingRun();
            appearanceBlock.GetWriter().Close(false);
            ((ElementBase)signatureField.GetAppearance()).SetAppearance(appearanceBlock);
            return;
        }

        // A suppressed field ends here; the flag is cleared before any other check, so a zero-size
        // or unsupported field type still restores normal painting.
        if (this.skipContent && element is Field formField)
        {
            this.skipContent = false;
            var fieldBounds = DocumentPainter.Convert(bounds, matrix);
            if (fieldBounds.GetWidth() == 0d || fieldBounds.GetHeight() == 0d)
                return;

            var fields = this.document.GetForm().GetFields();
            switch (formField.FieldType)
            {
                case FieldType.FormText:
                    {
                        // Font, size and text color come from the field's character format; the
                        // BackColor value supplies the text color, with Presets2.Zero when
                        // missing.
                        var fontInfo = (TextStyle)((Format)formField.CharacterFormat).CreateTextStyle();
                        var textData = (FormTextData)formField.FormData;
                        var textField = fields.AddTextField(page, fieldBounds.GetLeft(), fieldBounds.GetBottom(), fieldBounds.GetWidth(), fieldBounds.GetHeight());
                        // More than one line makes the field multiline; a MaximumLength of
                        // int.MaxValue writes no limit.
                        textField.SetMultiline(textData.NumberOfLines > 1);
                        if (textData.MaximumLength != int.MaxValue)
                            textField.SetMaxLength(textData.MaximumLength);

                        var appearance = ((WidgetField)textField).GetAppearance();
                        appearance.Clear();
                        appearance.SetBorderWidth(0d);
                        appearance.SetFont(this.saver.ResolveFont(fontInfo.RegularFont().GetFont()));
                        appearance.SetFontSize(fontInfo.RegularFont().GetSize());
                        appearance.SetTextColor(Conversions.ToColor(fontInfo.BackColor.GetValueOrDefault()).GetValueOrDefault(Presets2.Zero));
                        ((ElementBase)appearance).Update();

                        // Single-line fields get the default and current values with line breaks
                        // turned into spaces; multiline fields keep them as they are.
                        var defaultValue = textField.IsMultiline() ? textData.DefaultValue : DocumentPainter.ToSingleLine(textData.DefaultValue);
                        if (!string.IsNullOrEmpty(defaultValue))
                            ((FormField)textField).SetDefaultValue(ObjectNode.FromText(defaultValue));

                        var value = textField.IsMultiline()
                            ? textData.Field.ResultInlines.Content.ToString()
                            : DocumentPainter.ToSingleLine(textData.Field.ResultInlines.Content.ToString());
                        if (!string.IsNullOrEmpty(value))
                        {
                            // The appearance is drawn from the value with BuildFromString so the
                            // field shows its text.
                            textField.SetValue(value);
                            ((ElementBase)appearance).SetAppearance(this.BuildFromString(value, new Bounds(fieldBounds.GetWidth(), fieldBounds.GetHeight()), fontInfo));
                        }
                        return;
                    }

                case FieldType.FormCheckBox:
                    {
                        // Border and background use the two preset colors; the default and checked
                        // states come from the form data, with ValueOrDefault cast to bool.
                        var checkData = (FormCheckBoxData)formField.FormData;
                        var checkbox = fields.AddCheckBox(page, fieldBounds.GetLeft(), fieldBounds.GetBottom(), fieldBounds.GetWidth(), fieldBounds.GetHeight());
                        var appearance = ((ToggleField)checkbox).GetAppearance();
                        appearance.Clear();
                        appearance.SetBorderColor(Presets2.Zero);
                        appearance.SetBackgroundColor(Presets2.One);
                        ((ElementBase)appearance).Update();
                        ((FormField)checkbox).SetDefaultValue(EffectList.FromValue(checkData.DefaultValue));
                        ((ToggleField)checkbox).SetChecked((bool)checkData.ValueOrDefault);
                        return;
                    }

                case FieldType.FormDropDown:
                    {
                        var fontInfo = (TextStyle)((Format)formField.CharacterFormat).CreateTextStyle();
                        var dropDownData = (FormDropDownData)formField.FormData;
                        var comboBox = fields.AddDropDown(page, fieldBounds.GetLeft(), fieldBounds.GetBottom(), fieldBounds.GetWidth(), fieldBounds.GetHeight());

                        var appearance = ((WidgetField)comboBox).GetAppearance();
                        appearance.Clear();
                        appearance.SetFont(this.saver.ResolveFont(fontInfo.RegularFont().GetFont()));
                        appearance.SetFontSize(fontInfo.RegularFont().GetSize());
                        appearance.SetTextColor(Conversions.ToColor(fontInfo.BackColor.GetValueOrDefault()).GetValueOrDefault(Presets2.Zero));
                        ((ElementBase)appearance).Update();

                        // Empty items are skipped and the rest are flattened to one line.
                        foreach (var item in dropDownData.Items.Where(item => !string.IsNullOrEmpty(item)))
                            comboBox.GetItems().Add(DocumentPainter.ToSingleLine(item));

                        // A non-empty selection is set and drawn as the appearance.
                        var selected = DocumentPainter.ToSingleLine(dropDownData.ValueOrDefault);
                        if (!string.IsNullOrEmpty(selected))
                        {
                            comboBox.SetValue(selected);
                            ((ElementBase)appearance).SetAppearance(this.BuildFromString(selected, new Bounds(fieldBounds.GetWidth(), fieldBounds.GetHeight()), fontInfo));
                        }
                        return;
                    }

                default:
                    return;
            }
        }

        // Content controls end the same way, with the field name from Title and the read-only
        // state from LockEditing.
        if (this.skipContent && element is InlineContentControl customMarkup)
        {
            this.skipContent = false;
            var controlBounds = DocumentPainter.Convert(bounds, matrix);
            if (controlBounds.GetWidth() == 0d || controlBounds.GetHeight() == 0d)
                return;

            var fields = this.document.GetForm().GetFields();
            switch (customMarkup.ContentControlType)
            {
                case ContentControlType.CheckBox:
                    {
                        var checkbox = fields.AddCheckBox(page, controlBounds.GetLeft(), controlBounds.GetBottom(), controlBounds.GetWidth(), controlBounds.GetHeight());
                        var appearance = ((ToggleField)checkbox).GetAppearance();
                        appearance.Clear();
                        appearance.SetBorderColor(Presets2.Zero);
                        appearance.SetBackgroundColor(Presets2.One);
                        ((ElementBase)appearance).Update();
                        ((FormField)checkbox).SetName(customMarkup.Properties.Title);
                        checkbox.SetReadOnly(customMarkup.Properties.LockEditing);
                        ((FormField)checkbox).SetDefaultValue(EffectList.FromValue(customMarkup.Properties.Checked));
                        ((ToggleField)checkbox).SetChecked(customMarkup.Properties.Checked);
                        return;
                    }

                case ContentControlType.ComboBox:
                case ContentControlType.DropDownList:
                    {
                        var fontInfo = (TextStyle)((Format)customMarkup.Properties.CharacterFormat).CreateTextStyle();
                        var comboBox = fields.AddDropDown(page, controlBounds.GetLeft(), controlBounds.GetBottom(), controlBounds.GetWidth(), controlBounds.GetHeight());

                        var appearance = ((WidgetField)comboBox).GetAppearance();
                        appearance.Clear();
                        appearance.SetFont(this.saver.ResolveFont(fontInfo.RegularFont().GetFont()));
                        appearance.SetFontSize(fontInfo.RegularFont().GetSize());
                        appearance.SetTextColor(Conversions.ToColor(fontInfo.BackColor.GetValueOrDefault()).GetValueOrDefault(Presets2.Zero));
                        ((ElementBase)appearance).Update();

                        comboBox.SetName(customMarkup.Properties.Title);
                        ((FormField)comboBox).SetReadOnly(customMarkup.Properties.LockEditing);

                        // An item with both display name and value is added as a pair, an item
                        // with only one adds that one alone, and an item with neither is skipped.
                        foreach (ContentControlListItem item in customMarkup.Properties.ListItems)
                        {
                            var safeDName = DocumentPainter.ToSingleLine(item.DisplayName);
                            var safeValue = DocumentPainter.ToSingleLine(item.Value);
                            if (!string.IsNullOrEmpty(safeDName) && !string.IsNullOrEmpty(safeValue))
                                comboBox.GetItems().Add(safeDName, safeValue);
                            else if (!string.IsNullOrEmpty(safeDName))
                                comboBox.GetItems().Add(safeDName);
                            else if (!string.IsNullOrEmpty(safeValue))
                                comboBox.GetItems().Add(safeValue);
                        }

                        // The selection is taken from the display name, not the value.
                        if (customMarkup.Properties.SelectedListItem != null && !string.IsNullOrEmpty(customMarkup.Properties.SelectedListItem.DisplayName))
                        {
                            var selected = DocumentPainter.ToSingleLine(customMarkup.Properties.SelectedListItem.DisplayName);
                            comboBox.SetValue(selected);
                            ((ElementBase)appearance).SetAppearance(this.BuildFromString(selected, new Bounds(controlBounds.GetWidth(), controlBounds.GetHeight()), fontInfo));
                        }
                        return;
                    }

                case ContentControlType.PlainText:
                case ContentControlType.RichText:
                    {
                        var fontInfo = (TextStyle)((Format)customMarkup.Properties.CharacterFormat).CreateTextStyle();
                        var textField = fields.AddTextField(page, controlBounds.GetLeft(), controlBounds.GetBottom(), controlBounds.GetWidth(), controlBounds.GetHeight());

                        var appearance = ((WidgetField)textField).GetAppearance();
                        appearance.Clear();
                        appearance.SetBorderWidth(0d);
                        appearance.SetFont(this.saver.ResolveFont(fontInfo.RegularFont().GetFont()));
                        appearance.SetFontSize(fontInfo.RegularFont().GetSize());
                        appearance.SetTextColor(Conversions.ToColor(fontInfo.BackColor.GetValueOrDefault()).GetValueOrDefault(Presets2.Zero));
                        ((ElementBase)appearance).Update();

                        ((FormField)textField).SetName(customMarkup.Properties.Title);
                        ((FormField)textField).SetReadOnly(customMarkup.Properties.LockEditing);
                        // Multiline needs both more than one line and the Multiline property.
                        textField.SetMultiline(customMarkup.Properties.NumberOfLines > 1 && customMarkup.Properties.Multiline);

                        var value = textField.IsMultiline()
                            ? customMarkup.Inlines.Content.ToString()
                            : DocumentPainter.ToSingleLine(customMarkup.Inlines.Content.ToString());
                        // While the placeholder is showing it becomes the default value and, when
                        // the content is empty, also the shown value, flattened for single-line
                        // fields.
                        if (!string.IsNullOrEmpty(customMarkup.Properties.PlaceholderText) && customMarkup.Properties.IsShowingPlaceholderText)
                        {
                            ((FormField)textField).SetDefaultValue(ObjectNode.FromText(customMarkup.Properties.PlaceholderText));
                            if (string.IsNullOrEmpty(value))
                                value = textField.IsMultiline() ? customMarkup.Properties.PlaceholderText : DocumentPainter.ToSingleLine(customMarkup.Properties.PlaceholderText);
                        }

                        if (!string.IsNullOrEmpty(value))
                        {
                            textField.SetValue(value);
                            ((ElementBase)appearance).SetAppearance(this.BuildFromString(value, new Bounds(controlBounds.GetWidth(), controlBounds.GetHeight()), fontInfo));
                        }
                        return;
                    }
            }
        }
    }

    /// <summary>
    /// Starts a clip by a polyline: a nested group becomes the current renderer and holds a path
    /// with fill and stroke off and clipping on, so everything drawn until EndClip is clipped.
    /// Nothing is opened while content is suppressed or with fewer than two points.
    /// </summary>
    void Canvas.BeginClip(Point[] points, Matrix matrix)
    {
        if (this.skipContent || points.Length < 2)
            return;

        this.FlushPendingRun();
        this.renderer = this.renderer.GetContent().BeginGroup(null);
        var pathObject = this.renderer.GetContent().AddPath(null);
        pathObject.Bridge().Fill().SetEnabled(false);
        pathObject.Bridge().Stroke().SetEnabled(false);
        pathObject.Bridge().Clip().SetEnabled(true);
        DocumentPainter.ApplyPath(pathObject, points, matrix);
    }

    /// <summary>
    /// Same steps as the polyline BeginClip, including leaving the new group as the current
    /// renderer; EndClip's EndGroup is what returns to the outer content.
    /// </summary>
    internal void DrawPointSequence(Point[] points, Matrix matrix)
    {
        if (this.skipContent || points.Length < 2)
            return;

        this.FlushPendingRun();
        this.renderer = this.renderer.GetContent().BeginGroup(null);
        var pathObject = this.renderer.GetContent().AddPath(null);
        pathObject.Bridge().Fill().SetEnabled(false);
        pathObject.Bridge().Stroke().SetEnabled(false);
        pathObject.Bridge().Clip().SetEnabled(true);
        DocumentPainter.ApplyPath(pathObject, points, matrix);
    }

    /// <summary>
    /// Document path version of BeginClip; the clip path gets the same size scaling as drawn
    /// document paths.
    /// </summary>
    void Canvas.BeginClip(CustomPath path, Matrix matrix)
    {
        if (this.skipContent)
            return;

        this.FlushPendingRun();
        this.renderer = this.renderer.GetContent().BeginGroup(null);
        var pathObject = this.renderer.GetContent().AddPath(null);
        pathObject.Bridge().Fill().SetEnabled(false);
        pathObject.Bridge().Stroke().SetEnabled(false);
        pathObject.Bridge().Clip().SetEnabled(true);
        DocumentPainter.ApplyPath(pathObject, path, matrix);
    }

    /// <summary>
    /// Closes the innermost group and makes its parent current again. It returns early while
    /// content is suppressed, as BeginClip does, so a clip begun and ended while suppressed opens
    /// and closes nothing.
    /// </summary>
    void Canvas.EndClip()
    {
        if (this.skipContent)
            return;

        this.FlushPendingRun();
        this.renderer = this.renderer.EndGroup();
    }
}
