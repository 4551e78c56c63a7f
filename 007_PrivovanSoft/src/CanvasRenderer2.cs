/*
 * Draws visited drawing elements onto a SkiaSharp canvas: text, images, paths, shadings and nested
 * forms. Each Visit sets the canvas matrix from the supplied Matrix2D and draws with paints and
 * shaders from the shared ShaderCache. Group start and end visits pair canvas Save and Restore.
 * Text in clip mode collects glyph outlines into pendingClip. The next group start or non-clipping
 * drawing visit then applies that clip. Reset clears the whole save stack and any pending clip, so
 * it must run before the first draw, and the constructor calls it.
 */
using SkiaSharp;

internal sealed partial class CanvasRenderer2 : IDrawingVisitor
{
    /// <summary>
    /// Supplies typefaces, paint colours and shaders for every drawing visit.
    /// </summary>
    readonly ShaderCache resourceProvider;
    readonly SKCanvas canvas;
    /// <summary>
    /// Glyph outlines from clip-mode text, already in device space. They are applied in one step,
    /// so several clipping glyphs and runs form a single combined clip instead of intersecting each
    /// other down to nothing.
    /// </summary>
    SKPath? pendingClip;

    public CanvasRenderer2(SKCanvas renderTarget, ShaderCache renderContext)
    {
        canvas = renderTarget;
        resourceProvider = renderContext;
        Reset();
    }

    /// <summary>
    /// Uses the identity matrix because each outline was transformed before it was appended. The
    /// field is cleared so the clip is applied once. The canvas matrix is left at identity, and
    /// every later drawing visit sets its own matrix.
    /// </summary>
    void ApplyPendingClip()
    {
        if (pendingClip != null)
        {
            canvas.SetMatrix(SKMatrix.Identity);
            canvas.ClipPath(pendingClip, SKClipOperation.Intersect, false);
            pendingClip = null;
        }
    }

    /// <summary>
    /// The pending clip is applied before Save, so it belongs to the outer state and survives the
    /// matching Restore.
    /// </summary>
    void IDrawingVisitor.Visit(ChartLayout group)
    {
        ApplyPendingClip();
        canvas.Save();
    }

    /// <summary>
    /// Matches the Save in the group-start visit and discards any clips and matrix set inside the
    /// group.
    /// </summary>
    void IDrawingVisitor.Visit()
    {
        canvas.Restore();
    }

    void IDrawingVisitor.Visit(PathLengthTable text, Matrix2D transform)
    {
        // Text that neither strokes, fills nor clips draws nothing and does not advance the
        // transform.
        if (!text.GetStyleAccessor().TextState().StrokesText() && !text.GetStyleAccessor().TextState().FillsText() && !text.GetStyleAccessor().TextState().ClipsText())
            return;

        // Clipping text keeps the pending clip open so its own glyphs join it. Any other text
        // applies the clip first.
        if (!text.GetStyleAccessor().TextState().ClipsText())
        {
            ApplyPendingClip();
        }

        double zOrder;
        // The out value is the font size. It sizes the SKFont and scales glyph procedures and
        // advances. A null font ends the run.
        var tj = text.GetStyleAccessor().TextState().GetFont(out zOrder);
        if (tj == null)
            return;

        SKTypeface typeface = null;
        // SectionIndex fonts draw each glyph through their own procedure and need no typeface.
        // They cannot add to the clip, so clip-only text with them returns. Any other font needs a
        // typeface from its effective root, and failing to load one ends the whole run.
        if (tj is SectionIndex)
        {
            if (!(text.GetStyleAccessor().TextState().StrokesText() || text.GetStyleAccessor().TextState().FillsText()))
                return;
        }
        else if ((typeface = resourceProvider.LoadTypeface(tj.GetEffective().GetRoot())) == null)
            return;

        // The result is either one StringValue or a NodeList2 mixing strings and numbers. Both are
        // turned into one sequence for the loop.
        var glyphs = NodeFactory2.Create(text.Text());

        var singleGlyph = glyphs as StringValue;
        IEnumerable<VisitableNode> glyphList;
        if (singleGlyph == null)
            glyphList = (NodeList2)glyphs;
        else
            glyphList = new VisitableNode[] { singleGlyph };
        // Glyph codes are remapped through the root's character map only for a non-SectionIndex
        // font whose effective font differs from its root.
        var encoding = !(tj is SectionIndex) && !ReferenceEquals(tj.GetEffective(), tj.GetRoot()) ? tj.GetEffective().GetRoot().GetCharacterMap() : null;

        foreach (var g in glyphList)
        {
            if (g is StringValue str)
            {
                var runes = encoding != null ? CreateGlyphSequence(tj.Parse(str), encoding, tj.GetEffective().GetRoot()).ToArray() : tj.Parse(str);
                for (var outern = 0; outern < runes.Length; outern++)
                {
                    var rune = runes[outern];
                    double spaceDisp = 0;
                    // Word spacing applies only to space runs and is added into the advance below.
                    if (rune.IsSpaceRun())
                    {
                        spaceDisp = text.GetStyleAccessor().TextState().WordSpacing();
                    }

                    // mat gets the per-glyph scaling, while transform carries the pen position
                    // from glyph to glyph.
                    var mat = transform;
                    if (tj is SectionIndex)
                    {
                        var mod = (SectionIndex)tj;
                        // Opens the glyph procedure for this code. Options come from the owner's
                        // last Document3 descendant, or else from Registry.Instance. When nothing
                        // is opened, nothing is drawn but the pen still advances.
                        var gg = mod.Open(runes[outern].Line(), text.GetStyleAccessor().Owner().Key(), ((LayoutNode3)text.GetStyleAccessor().Owner()).Descendants(true).LastOrDefault() as Document3 is { } nt ? nt.Options() : Registry.Instance);
                        if (gg != null)
                        {
                            canvas.Save();
                            // Glyph space is scaled by size times horizontal scaling in x and by
                            // size in y, then the font's Defaults matrix is premultiplied. Save
                            // and Restore keep the procedure's state changes from leaking out.
                            mat.ScaleAt(zOrder * text.GetStyleAccessor().TextState().HorizontalScaling(), zOrder, 0, 0);
                            mat = mod.Defaults() * mat;
                            gg.WriteStyle(this, mat);
                            canvas.Restore();
                        }
                    }
                    else
                    {
                        // Size comes from the SKFont, so only horizontal scaling and rune scale go
                        // into x. The -1 flips y, because Skia glyph outlines run y-down.
                        mat.ScaleAt(text.GetStyleAccessor().TextState().HorizontalScaling() * rune.Scale(), -1, 0, 0);
                        var m = PathFlattener.ToSkiaMatrix(mat);

                        using var font = new SKFont(typeface, (float)zOrder);
                        if (text.GetStyleAccessor().TextState().ClipsText())
                        {
                            // Each clipping glyph's outline is moved into device space by m and
                            // appended to pendingClip, which is created on first use.
                            using var path = font.GetGlyphPath((ushort)rune.Line());
                            if (path != null)
                            {
                                if (pendingClip == null)
                                {
                                    pendingClip = new SKPath();
                                }

                                path.Transform(m);
                                pendingClip.AddPath(path, SKPathAddMode.Append);
                            }
                        }

                        // Fill and stroke draw the same one-glyph blob at the origin. The position
                        // comes entirely from the canvas matrix m.
                        if (text.GetStyleAccessor().TextState().StrokesText() || text.GetStyleAccessor().TextState().FillsText())
                        {
                            using var paint = new SKPaint(font);
                            {
                                using var builder = new SKTextBlobBuilder();
                                canvas.SetMatrix(m);

                                paint.IsAntialias = true;

                                builder.AddRun(new ushort[] { (ushort)rune.Line() }, font);
                                var blob = builder.Build();

                                if (text.GetStyleAccessor().TextState().FillsText())
                                {
                                    paint.Style = SKPaintStyle.Fill;
                                    resourceProvider.ApplyPaint(paint, text.GetStyleAccessor().FillState().Color(), text.GetStyleAccessor().FillState().Alpha());
                                    canvas.DrawText(blob, 0, 0, paint);
                                }

                                if (text.GetStyleAccessor().TextState().StrokesText())
                                {
                                    paint.Style = SKPaintStyle.Stroke;
                                    resourceProvider.ApplyPaint(paint, text.GetStyleAccessor().StrokeState().Color(), text.GetStyleAccessor().StrokeState().Alpha());
                                    canvas.DrawText(blob, 0, 0, paint);
                                }
                            }
                        }
                    }

                    // The pen advances after every rune, even one that drew nothing, by (width ×
                    // size × scale + character spacing + word spacing) × horizontal scaling. For
                    // example, width 0.5, size 12, scale 1, no spacing and scaling 1 move it 6
                    // units.
                    transform.Translate((rune.Width() * zOrder * rune.Scale() + text.GetStyleAccessor().TextState().CharacterSpacing() + spaceDisp) * text.GetStyleAccessor().TextState().HorizontalScaling(), 0);
                }
            }
            else if (g is NumericValue number)
            {
                // A number shifts the pen by −value/1000 × size × horizontal scaling. For example,
                // 250 at size 12 moves it −3, to the left.
                var shiftX = -number.GetEmpty() / 1000 * zOrder * text.GetStyleAccessor().TextState().HorizontalScaling();
                transform.Translate(shiftX, 0);
            }
        }
    }

    void IDrawingVisitor.Visit(ImagePage image, Matrix2D transform)
    {
        // The pending clip is applied even when the image is then skipped.
        ApplyPendingClip();

        ByteChunk va;
        try
        {
            va = ImageDecoder.Decode(image);
            // Decode failures and zero-sized images are skipped silently.
            if (0 == va.Width() || 0 == va.Height())
                return;
        }
        catch
        {
            return;
        }

        using var skImg = PathFlattener.ToSkiaBitmap(va);
        if (skImg == null)
            return;

        using var paint = new SKPaint
        {
            IsAntialias = true
        };
        // Flipping y and drawing into the rectangle spanning y −1 to 0 places the bitmap in the
        // unit square of transform without mirroring it.
        transform.ScaleAt(1, -1, 0, 0);
        canvas.SetMatrix(PathFlattener.ToSkiaMatrix(transform));
        canvas.DrawBitmap(skImg, SKRect.Create(0, -1, 1, 1), paint);
    }

    void IDrawingVisitor.Visit(PathBuilder4 shape, Matrix2D transform)
    {
        // The order is clip, then fill, then stroke, so the shape's own clip limits its painting.
        // The clip is set without Save and lasts until the enclosing Restore or Reset.
        ApplyPendingClip();

        var path = PathFlattener.ToSkiaPath(shape);
        try
        {
            canvas.SetMatrix(PathFlattener.ToSkiaMatrix(transform));

            var gs = shape.GetStyleAccessor();
            if (gs.ClipState().HasClip())
            {
                // The fill type is set from the clip rule here and set again before filling,
                // because the two rules can differ.
                path.FillType = PathFlattener.ToSkiaFillType(gs.ClipState().FillRule());
                canvas.ClipPath(path, SKClipOperation.Intersect, false);
            }

            if (gs.FillState().HasFill())
            {
                var nsBrush = new SKPaint();
                nsBrush.Style = SKPaintStyle.Fill;
                using var sw1 = nsBrush;

                path.FillType = PathFlattener.ToSkiaFillType(gs.FillState().FillRule());
                resourceProvider.ApplyPaint(nsBrush, gs.FillState().Color(), gs.FillState().Alpha());
                canvas.DrawPath(path, nsBrush);
            }

            if (gs.StrokeState().HasStroke())
            {
                var outBrush = new SKPaint();
                outBrush.IsAntialias = true;
                outBrush.Style = SKPaintStyle.Stroke;
                using var sw2 = outBrush;

                resourceProvider.ApplyPaint(outBrush, gs.StrokeState().Color(), gs.StrokeState().Alpha());
                PathFlattener.ApplyStrokeStyle(outBrush, gs.StrokeState().LineWidth(), gs.StrokeState().LineCap(), gs.StrokeState().LineJoin(), gs.StrokeState().MiterLimit(), gs.StrokeState().DashPattern(), gs.StrokeState().StrokeAdjustment());
                canvas.DrawPath(path, outBrush);
            }
        }
        finally
        {
            // Disposal sits in finally so the converted path is freed even if drawing throws.
            if (path != null)
                path.Dispose();
        }
    }

    /// <summary>
    /// DrawPaint covers the whole current clip with the shader. Any background colour is composed
    /// underneath it, and fill alpha scales its opacity.
    /// </summary>
    void IDrawingVisitor.Visit(FontContainerItem shading, Matrix2D transform)
    {
        ApplyPendingClip();

        var paint = new SKPaint();
        using var sw = paint;

        canvas.SetMatrix(PathFlattener.ToSkiaMatrix(transform));

        var shade = shading.Key();
        var s = resourceProvider.CreateShaderFor(shade);

        var bg = shade.GetOptionalNumbers();
        if (bg != null)
            s = SKShader.CreateCompose(SKShader.CreateColor(PathFlattener.ToSkiaColorWithAlpha(bg.Value, 1)), s);

        var a = shading.GetStyleAccessor().FillState().Alpha();
        // Modulating with white at alpha a scales opacity by a. The filter is skipped at exactly
        // 1.
        if (a != 1)
            s = s.WithColorFilter(
                SKColorFilter.CreateBlendMode(PathFlattener.ToSkiaColorWithAlpha(PresetVectors.White, a), SKBlendMode.Modulate));

        paint.IsAntialias = shade.HasFlag();
        paint.Shader = s;

        // A range limits painting to its rectangle. Save and Restore keep that extra clip from
        // outlasting this visit.
        if (shade.GetRange() != null)
        {
            canvas.Save();
            using (var p = PathFlattener.ToSkiaRectPath(Rectangle.Create(shade.GetRange())))
            {
                canvas.ClipPath(p, SKClipOperation.Intersect, false);
            }
            canvas.DrawPaint(paint);
            canvas.Restore();
        }
        else
        {
            canvas.DrawPaint(paint);
        }
    }

    /// <summary>
    /// The form's matrix is premultiplied onto transform. Its content is clipped to its bounding
    /// box and drawn back through this renderer, inside Save and Restore so the clip and matrix end
    /// with it.
    /// </summary>
    void IDrawingVisitor.Visit(LinkedShape form, Matrix2D transform)
    {
        ApplyPendingClip();

        var xo = form.ResolveResult();
        if (xo == null)
            return;

        canvas.Save();

        transform = form.Key().Matrix() * transform;
        ClipToGeometry(Rectangle.Create(form.Key().BoundingBox()), transform);
        xo.WriteStyle(this, transform);

        canvas.Restore();
    }

    /// <summary>
    /// Also leaves the canvas matrix set to transform.
    /// </summary>
    public void ClipToGeometry(Rectangle os, Matrix2D transform)
    {
        var m = PathFlattener.ToSkiaMatrix(transform);
        canvas.SetMatrix(m);
        canvas.ClipPath(PathFlattener.ToSkiaRectPath(os), SKClipOperation.Intersect, false);
    }

    /// <summary>
    /// Removes all clippings, resets other.
    /// </summary>
    public void Reset()
    {
        // Pops every saved state down to the base level, then saves once so later Restores never
        // pop the base. It also resets the matrix and drops any pending clip.
        canvas.RestoreToCount(-1);
        canvas.Save();
        canvas.SetMatrix(SKMatrix.Identity);
        pendingClip = null;
    }
}
