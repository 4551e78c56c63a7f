/*
 * Draws visited content onto a SkiaSharp canvas. Each callback sets the canvas matrix from its
 * transform and paints through the shared ShaderCache. Text marked as a clip adds its transformed
 * glyph outlines to pendingClip instead of drawing. The next drawing callback intersects the
 * canvas clip with those outlines before it paints. Reset returns the canvas to one saved state
 * with an identity matrix, and the constructor calls it.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SkiaCanvasRenderer : IRenderVisitor
{
    private readonly ShaderCache shaderCache;

    private readonly SKCanvas canvas;

    private SKPath pendingClip;

    public SkiaCanvasRenderer(SKCanvas canvas, ShaderCache shaderCache)
    {
        this.canvas = canvas;
        this.shaderCache = shaderCache;
        this.Reset();
    }

    /// <summary>
    /// Glyph outlines are already in device space, so the matrix is set to identity before
    /// clipping; the clip is then consumed.
    /// </summary>
    private void ApplyPendingClip()
    {
        if (pendingClip != null)
        {
            canvas.SetMatrix(SKMatrix.Identity);
            canvas.ClipPath(pendingClip, SKClipOperation.Intersect);
            pendingClip = null;
        }
    }

    void IRenderVisitor.waFgZ(ContentCanvas content)
    {
        // The pending clip is applied before Save, so the matching Restore does not remove it.
        ApplyPendingClip();
        canvas.Save();
    }

    void IRenderVisitor.waFgZ()
    {
        canvas.Restore();
    }

    /// <summary>
    /// Rebuilds each glyph lazily. A glyph's index is swapped through the substitution only when
    /// both it and the next glyph pass font.Z, so the last glyph is never swapped. All other glyph
    /// values are kept.
    /// </summary>
    private static IEnumerable<TextBuffer> SubstituteGlyphs(TextBuffer[] glyphs, S1 substitution, EmbeddedFont font)
    {
        for (int i = 0; i < glyphs.Length; i++)
        {
            yield return new TextBuffer(font.Z(glyphs[i].Z()) && i + 1 < glyphs.Length && font.Z(glyphs[i + 1].Z()) ? substitution.u(glyphs[i].Z()) : glyphs[i].Z(), glyphs[i].kre(), glyphs[i].krf(), glyphs[i].krg());
        }
    }

    void IRenderVisitor.waFgZ(YO text, AffineMatrix transform)
    {
        // idc().lff() selects filling, u() selects stroking and C() selects collecting outlines
        // into the clip; text with none of these set draws nothing.
        if (!text.Bridge().idc().u() && !text.Bridge().idc().lff() && !text.Bridge().idc().C())
        {
            return;
        }
        // Clip text leaves pendingClip open, so consecutive clip runs join into one path.
        if (!text.Bridge().idc().C())
        {
            this.ApplyPendingClip();
        }
        FontFace2 fontFace = text.Bridge().idc().Z(out double fontSize);
        if (fontFace == null)
        {
            return;
        }
        SKTypeface typeface = null;
        // DocumentLoader faces draw each glyph by rendering content rather than through a
        // typeface. They never add to the clip, and they are skipped when they would neither fill
        // nor stroke.
        if (fontFace is DocumentLoader)
        {
            if (!text.Bridge().idc().u() && !text.Bridge().idc().lff())
            {
                return;
            }
        }
        else if ((typeface = shaderCache.GetTypeface(fontFace.fOFgC().Z())) == null)
        {
            return;
        }
        CurvePoint curve = ZK.Z(text.Z());
        IEnumerable<CurvePoint> items;
        // A single ObjectNode is wrapped as a one-item list; anything else is treated as a
        // sequence of glyph runs and spacing items.
        if (curve is ObjectNode single)
        {
            items = new CurvePoint[1] { single };
        }
        else
        {
            items = (ItemKey)curve;
        }
        // Substitution applies only to non-DocumentLoader faces whose fOFgC() is a different
        // object from Z().
        S1 substitution = ((fontFace is DocumentLoader) || ReferenceEquals(fontFace.fOFgC(), fontFace.Z())) ? null : fontFace.fOFgC().Z().Z();
        foreach (CurvePoint item in items)
        {
            if (item is ObjectNode node)
            {
                TextBuffer[] glyphs = ((substitution != null) ? SubstituteGlyphs(fontFace.fOFgZ(node), substitution, fontFace.fOFgC().Z()).ToArray() : fontFace.fOFgZ(node));
                for (int i = 0; i < glyphs.Length; i++)
                {
                    TextBuffer glyph = glyphs[i];
                    double extraSpacing = (glyphs[i].krf() ? text.Bridge().idc().lfi() : 0.0);
                    AffineMatrix glyphTransform = transform;
                    if (fontFace is DocumentLoader loader)
                    {
                        int glyphIndex = glyphs[i].Z();
                        TextFormatState format = text.Bridge().Z().Z();
                        OutputWriter owner = ((ContentOwner)text.Bridge().Z()).Z(true).LastOrDefault() as OutputWriter;
                        OutputWriter page = loader.RenderPage(glyphIndex, format, (owner != null) ? owner.lfs() : SettingsRegistry.Instance);
                        if (page != null)
                        {
                            canvas.Save();
                            glyphTransform.Z(fontSize * text.Bridge().idc().lfj(), fontSize, 0.0, 0.0);
                            glyphTransform = loader.ReadOptions() * glyphTransform;
                            page.ApplyOptions(this, glyphTransform);
                            canvas.Restore();
                        }
                    }
                    else
                    {
                        // SKFont already sizes the glyph, so this step scales only by lfj() times
                        // krg() and flips y with -1.
                        glyphTransform.Z(text.Bridge().idc().lfj() * glyph.krg(), -1.0, 0.0, 0.0);
                        SKMatrix glyphMatrix = SkiaConversions.ToSkiaMatrix(glyphTransform);
                        using SKFont font = new SKFont(typeface, (float)fontSize);
                        if (text.Bridge().idc().C())
                        {
                            // In clip mode, each glyph path is moved into device space and
                            // appended to pendingClip, which is created on first use.
                            SKPath glyphPath = font.GetGlyphPath((ushort)glyph.Z());
                            if (glyphPath != null)
                            {
                                if (pendingClip == null)
                                {
                                    pendingClip = new SKPath();
                                }
                                glyphPath.Transform(glyphMatrix);
                                pendingClip.AddPath(glyphPath);
                            }
                        }
                        if (text.Bridge().idc().u() || text.Bridge().idc().lff())
                        {
                            using SKPaint paint = new SKPaint(font);
                            using SKTextBlobBuilder builder = new SKTextBlobBuilder();
                            canvas.SetMatrix(glyphMatrix);
                            paint.IsAntialias = true;
                            builder.AddRun(new ushort[1] { (ushort)glyph.Z() }.AsSpan(), font, default(SKPoint));
                            SKTextBlob blob = builder.Build();
                            // A single-glyph blob is drawn at the origin and placed by the canvas
                            // matrix. Fill is painted before stroke, so the outline stays on top.
                            if (text.Bridge().idc().lff())
                            {
                                paint.Style = SKPaintStyle.Fill;
                                shaderCache.ApplyPaint(paint, text.Bridge().icz().hxl(), text.Bridge().icz().hxm());
                                canvas.DrawText(blob, 0f, 0f, paint);
                            }
                            if (text.Bridge().idc().u())
                            {
                                paint.Style = SKPaintStyle.Stroke;
                                shaderCache.ApplyPaint(paint, text.Bridge().ida().kus(), text.Bridge().ida().kut());
                                canvas.DrawText(blob, 0f, 0f, paint);
                            }
                        }
                    }
                    // Advance per glyph is (kre() * fontSize * krg() + lfh() + extra) * lfj(). For
                    // example, kre 0.5, size 12, krg 1, lfh 0, no extra and lfj 1 moves 6 units.
                    transform.Z((glyph.kre() * fontSize * glyph.krg() + text.Bridge().idc().lfh() + extraSpacing) * text.Bridge().idc().lfj(), 0.0);
                }
                continue;
            }
            FillSpec spacing = item as FillSpec;
            if (spacing != null)
            {
                // Spacing values are thousandths of the font size and are negated: a value of 250
                // at size 12 with lfj 1 moves -3 units.
                double offset = (double)(-spacing.Z()) / 1000.0 * fontSize * text.Bridge().idc().lfj();
                transform.Z(offset, 0.0);
            }
        }
    }

    void IRenderVisitor.waFgZ(xO image, AffineMatrix transform)
    {
        ApplyPendingClip();
        BitmapDescriptor bitmap;
        try
        {
            // Any failure while decoding, or a zero width or height, skips the image.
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
        using SKBitmap skBitmap = SkiaConversions.ToSkiaBitmap(bitmap);
        if (skBitmap == null)
        {
            return;
        }
        using SKPaint paint = new SKPaint();
        paint.IsAntialias = true;
        // Flips y so that the unit rectangle from y -1 to 0 maps the bitmap onto the transform's
        // unit square.
        transform.Z(1.0, -1.0, 0.0, 0.0);
        canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(transform));
        canvas.DrawBitmap(skBitmap, SKRect.Create(0f, -1f, 1f, 1f), paint);
    }

    void IRenderVisitor.waFgZ(PO shape, AffineMatrix transform)
    {
        ApplyPendingClip();
        Fq format;
        using SKPath path = SkiaConversions.ToSkiaPath(shape);
        canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(transform));
        format = shape.Bridge();
        // The shape's clip is added without Save, so it stays until an enclosing Restore.
        if (format.idb().ler())
        {
            path.FillType = SkiaConversions.ToFillType(format.idb().les());
            canvas.ClipPath(path, SKClipOperation.Intersect);
        }
        if (format.icz().hxk())
        {
            using SKPaint fillPaint = new SKPaint();
            fillPaint.Style = SKPaintStyle.Fill;
            path.FillType = SkiaConversions.ToFillType(format.icz().hxn());
            shaderCache.ApplyPaint(fillPaint, format.icz().hxl(), format.icz().hxm());
            canvas.DrawPath(path, fillPaint);
        }
        // Only shapes whose ida().kur() is set get a stroke, styled from the other ida() values.
        if (!format.ida().kur())
        {
            return;
        }
        using SKPaint strokePaint = new SKPaint();
        strokePaint.IsAntialias = true;
        strokePaint.Style = SKPaintStyle.Stroke;
        shaderCache.ApplyPaint(strokePaint, format.ida().kus(), format.ida().kut());
        SkiaConversions.ApplyStrokeStyle(strokePaint, format.ida().u(), format.ida().kuu(), format.ida().kuv(), format.ida().C(), format.ida().kuw(), format.ida().kux());
        canvas.DrawPath(path, strokePaint);
    }

    void IRenderVisitor.waFgZ(ColorFillRecord fill, AffineMatrix transform)
    {
        ApplyPendingClip();
        using SKPaint paint = new SKPaint();
        canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(transform));
        PropertyReader options = fill.GetOptions();
        SKShader shader = shaderCache.GetGradientShader(options);
        CellAlignment? background = options.ReadNumbers();
        // A background color, when present, is composed under the gradient shader.
        if (background.HasValue)
        {
            background = options.ReadNumbers();
            shader = SKShader.CreateCompose(SKShader.CreateColor(SkiaConversions.ToSkiaColorAlpha(background.Value, 1.0)), shader);
        }
        double opacity = fill.Bridge().icz().hxm();
        if (opacity != 1.0)
        {
            shader = shader.WithColorFilter(SKColorFilter.CreateBlendMode(SkiaConversions.ToSkiaColorAlpha(Presets2.One, opacity), SKBlendMode.Modulate));
        }
        paint.IsAntialias = options.ReadFlag();
        paint.Shader = shader;
        // With a descriptor, the paint fills only that box inside Save and Restore; otherwise it
        // fills the whole current clip.
        if (options.ReadDescriptor() != null)
        {
            canvas.Save();
            using SKPath path = SkiaConversions.ToSkiaRectPath(BoundingBox.Z(options.ReadDescriptor()));
            canvas.ClipPath(path, SKClipOperation.Intersect);
            canvas.DrawPaint(paint);
            canvas.Restore();
        }
        else
        {
            canvas.DrawPaint(paint);
        }
    }

    void IRenderVisitor.waFgZ(MO group, AffineMatrix transform)
    {
        ApplyPendingClip();
        OutputWriter writer = group.iup();
        if (writer != null)
        {
            canvas.Save();
            transform = group.Z().lfz() * transform;
            this.ClipTo(BoundingBox.Z(group.Z().Z()), transform);
            writer.ApplyOptions(this, transform);
            canvas.Restore();
        }
    }

    /// <summary>
    /// Sets the matrix and intersects the clip without saving, so callers must bracket it with Save
    /// and Restore.
    /// </summary>
    public void ClipTo(BoundingBox box, AffineMatrix transform)
    {
        canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(transform));
        canvas.ClipPath(SkiaConversions.ToSkiaRectPath(box), SKClipOperation.Intersect);
    }

    public void Reset()
    {
        // A count below one restores every saved state; the following Save leaves one state to
        // restore to.
        canvas.RestoreToCount(-1);
        canvas.Save();
        canvas.SetMatrix(SKMatrix.Identity);
        pendingClip = null;
    }
}
