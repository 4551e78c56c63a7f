/*
 * Draws layout nodes or single shapes into SkiaSharp bitmaps. RenderDocument and RenderShape size
 * a bitmap from points at 72 per inch, open an SKCanvas on it in the canvas field, set scale, and
 * pass this object as a Canvas to the layout or shape render call. The explicit Canvas members
 * draw onto that SKCanvas, so they work only while a Render method's using block is open. Each
 * embedded font becomes an SKFont once, stays cached across renders and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class SkiaRenderer2 : Canvas, IDisposable
{
    private bool disposed;
    /// <summary>
    /// Set only by the Render methods' using blocks; every explicit Canvas member draws through it.
    /// </summary>
    private SKCanvas canvas;
    /// <summary>
    /// Pixels per point, set by each Render method; ApplyPen multiplies pen widths by it.
    /// </summary>
    private double scale;
    private readonly Dictionary<EmbeddedFont, SKFont> fonts;

    public SkiaRenderer2()
    {
        fonts = new Dictionary<EmbeddedFont, SKFont>();
        canvas = null;
    }

    #region explicit realization

    void Canvas.DrawText(int[] characters, DashSegment[] segments, TextStyle style, BorderStyle3 fontStyle, Matrix transform, double offset, bool flag)
    {
        // Glyphs are drawn with a size-12 font, so transform.u gets the style's U()/12 and b()/12,
        // and glyph positions below are divided by the same ratios. Example: with U() 24, a glyph
        // x of 24 becomes 24*12/24 = 12, and the factor 24/12 = 2 restores 24.
        transform = transform.hxw();
        transform.Z(offset, 0);
        transform.u((double)fontStyle.U() / 12, (double)fontStyle.b() / 12);

        canvas.SetMatrix(SkiaConversions2.ToSkMatrix(transform));

        SKFont font;
        // Each embedded font is decoded into a typeface only on first use; later calls reuse the
        // cached SKFont.
        if (!fonts.TryGetValue(fontStyle.Z(), out font))
        {
            font = new SKFont(SKTypeface.FromStream(fontStyle.Z().ijw()), 12, 1, 0);
            fonts.Add(fontStyle.Z(), font);
        }

        var skPaint = new SKPaint(font);
        skPaint.Color = SkiaConversions2.ToSkColor(style.BackColor.Value, Color.Black);
        // With GlyphId encoding, the run's ushort values are glyph indexes, not characters.
        skPaint.TextEncoding = SKTextEncoding.GlyphId;

        var glyphs = new ReadOnlySpan<ushort>(segments.Select(segment => (ushort)segment.Z()).ToArray());
        // Y offsets are rescaled like x and also negated.
        var positions = new ReadOnlySpan<SKPoint>(segments.Select(segment =>
                new SKPoint((float)(segment.u() * 12d / fontStyle.U()), - (float)(segment.C() * 12d / fontStyle.b()))).ToArray());

        var skTextBlobBuilder = new SKTextBlobBuilder();
        skTextBlobBuilder.AddPositionedRun(glyphs, font, positions);

        canvas.DrawText(skTextBlobBuilder.Build(), 0, 0, skPaint);

        // Later calls that set no matrix of their own, such as DrawShape, must not inherit the
        // text matrix.
        canvas.ResetMatrix();
    }

    private void ApplyPen(SKPaint paint, Pen pen)
    {
        paint.StrokeWidth = (float)(pen.Width * scale);
        // Dash intervals are multiples of the scaled stroke width: a 2 pt pen at scale 2 gives
        // width 4, and Dash then draws 16 on and 16 off. A dash style not listed here leaves the
        // paint's path effect unchanged.
        switch (pen.DashStyle)
        {
            case LineDashStyle.Dot:
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { paint.StrokeWidth, paint.StrokeWidth }, 0);
                break;
            case LineDashStyle.DashDot:
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { 4 * paint.StrokeWidth, 3 * paint.StrokeWidth, paint.StrokeWidth, 3 * paint.StrokeWidth }, 0);
                break;
            case LineDashStyle.DashDotDot:
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { 4 * paint.StrokeWidth, 3 * paint.StrokeWidth, paint.StrokeWidth, 3 * paint.StrokeWidth, paint.StrokeWidth, 3 * paint.StrokeWidth }, 0);
                break;
            case LineDashStyle.Dash:
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { 4 * paint.StrokeWidth, 4 * paint.StrokeWidth }, 0);
                break;
            case LineDashStyle.DashSmallGap:
                paint.PathEffect = SKPathEffect.CreateDash(new float[] { 4 * paint.StrokeWidth, paint.StrokeWidth }, 0);
                break;
            default:
                break;
        }

        // An unlisted cap or join style keeps the paint's existing setting.
        switch (pen.CapStyle)
        {
            case LineCapStyle.Flat:
                paint.StrokeCap = SKStrokeCap.Butt;
                break;
            case LineCapStyle.Square:
                paint.StrokeCap = SKStrokeCap.Square;
                break;
            case LineCapStyle.Round:
                paint.StrokeCap = SKStrokeCap.Round;
                break;
        }

        switch (pen.JoinStyle)
        {
            case LineJoinStyle.Round:
                paint.StrokeJoin = SKStrokeJoin.Round;
                break;
            case LineJoinStyle.Bevel:
                paint.StrokeJoin = SKStrokeJoin.Bevel;
                break;
            case LineJoinStyle.Miter:
                paint.StrokeJoin = SKStrokeJoin.Miter;
                break;
            default:
                break;
        }
    }

    void Canvas.DrawShape(Point[] points, Pen pen, Brush fill, Matrix transform)
    {
        // The canvas matrix is not set here; only the points pass through transform.Z.
        points = transform.Z(points);

        // The fill is drawn before the stroke, so the outline paints over the fill's edge.
        if (fill != null && !fill.IsEmpty)
        {
            var brush = SkiaConversions2.ToSkPaint(fill, Color.White);

            brush.IsAntialias = true;
            brush.Style = SKPaintStyle.Fill;
            canvas.DrawPath(SkiaConversions2.ToSkPolyPath(points, true), brush);
        }

        // No outline is drawn for a null pen, a width of zero or less, or an empty pen fill.
        if (pen != null && pen.Width > 0 && !pen.Fill.IsEmpty)
        {
            var stroke = SkiaConversions2.ToSkPaint(pen.Fill, Color.Black);

            stroke.IsAntialias = true;
            ApplyPen(stroke, pen);
            stroke.Style = SKPaintStyle.Stroke;
            canvas.DrawPath(SkiaConversions2.ToSkPolyPath(points, false), stroke);
        }
    }

    void Canvas.DrawShape(CustomPath shapePath, Pen pen, Brush fill, Matrix transform)
    {
        transform = transform.hxw();
        // transform.u gets the reciprocals of the path's Size sides, with zero or negative sides
        // taken as 1 so nothing divides by zero; a 200 by 0 size passes 1/200 and 1.
        transform.u(1 / (shapePath.Size.Width <= 0 ? 1 : shapePath.Size.Width), 1 / (shapePath.Size.Height <= 0 ? 1 : shapePath.Size.Height));

        var path = SkiaConversions2.ToSkPath(shapePath);
        path.Transform(SkiaConversions2.ToSkMatrix(transform));

        if (fill != null && !fill.IsEmpty)
        {
            var brush = SkiaConversions2.ToSkPaint(fill, Color.White);

            brush.IsAntialias = true;
            brush.Style = SKPaintStyle.Fill;
            canvas.DrawPath(path, brush);
        }

        if (pen != null && pen.Width > 0 && !pen.Fill.IsEmpty)
        {
            var stroke = SkiaConversions2.ToSkPaint(pen.Fill, Color.Black);

            stroke.IsAntialias = true;
            ApplyPen(stroke, pen);
            stroke.Style = SKPaintStyle.Stroke;
            canvas.DrawPath(path, stroke);
        }
    }

    void Canvas.DrawImage(ImageData imageData, Rectangle bounds, Matrix transform)
    {
        // A picture with no format draws nothing.
        if (imageData.Format == PictureFormat.None)
            return;

        // These formats go through ImageExtensions.ConvertFormat to PNG, with 100 passed, before
        // SkiaSharp decodes them.
        if (imageData.Format == PictureFormat.Tiff || imageData.Format == PictureFormat.Svg || imageData.Format == PictureFormat.Emf || imageData.Format == PictureFormat.Wmf)
            imageData = ImageExtensions.ConvertFormat(imageData, PictureFormat.Png, 100);

        using (SKBitmap image = SKBitmap.Decode(imageData.GetStream()))
        {
            // SKBitmap.Decode returns null for data it cannot decode, and such an image is
            // skipped.
            if (image == null)
                return;

            // Here the transform goes on the canvas matrix and is reset right after the bitmap is
            // drawn.
            canvas.SetMatrix(SkiaConversions2.ToSkMatrix(transform));
            canvas.DrawBitmap(image, SkiaConversions2.ToSkRect(bounds));
            canvas.ResetMatrix();
        }
    }

    void Canvas.Clip(Element element)
    {
    }

    void Canvas.Clip(Rectangle bounds, Matrix transform)
    {
    }

    void Canvas.Clip(Point[] points, Matrix transform)
    {
        points = transform.Z(points);

        // Save pushes the canvas state, so the Restore in RestoreClip removes exactly this clip;
        // nested clips intersect, and each must be paired with one RestoreClip.
        canvas.Save();
        canvas.ClipPath(SkiaConversions2.ToSkPolyPath(points, true), SKClipOperation.Intersect);
    }

    void Canvas.Clip(CustomPath shapePath, Matrix transform)
    {
        transform = transform.hxw();
        transform.u(1 / (shapePath.Size.Width <= 0 ? 1 : shapePath.Size.Width), 1 / (shapePath.Size.Height <= 0 ? 1 : shapePath.Size.Height));

        SKPath path = SkiaConversions2.ToSkPath(shapePath);
        path.Transform(SkiaConversions2.ToSkMatrix(transform));

        // As with the point overload, Save lets RestoreClip undo this clip.
        canvas.Save();
        canvas.ClipPath(path, SKClipOperation.Intersect);
    }

    void Canvas.RestoreClip()
    {
        canvas.Restore();
    }
    #endregion

    public SKBitmap RenderDocument(LayoutNode root, ImageSaveOptions options, Color background)
    {
        // The first PageLayout found by EnumerateNext(true) supplies the page and, cast to
        // DocumentCore, its GetPadding result; with no page, both stay null.
        PageLayout page = root.EnumerateNext(true).FirstOrDefault(node => node is PageLayout) as PageLayout;
        RenderOptions renderOptions = new RenderOptions
        {
            cpz = new PaginatorOptions { UpdateFields = true },
            u = (page != null ? ((LayoutNode)page).GetPadding() : null) as DocumentCore,
            C = page
        };

        // Layout sizes are in points at 72 per inch: a 612 by 792 point page at 96 dpi gives 816
        // by 1056 pixels, truncated toward zero.
        int width = (int)(root.Bounds().Width / 72d * options.DpiX);
        int height = (int)(root.Bounds().Height / 72d * options.DpiY);
        Matrix transform = new Matrix();
        double scaleX = options.DpiX / 72d;
        double scaleY = options.DpiY / 72d;
        transform.u(scaleX, scaleY);
        // Pen widths use the smaller axis scale.
        scale = Math.Min(scaleX, scaleY);

        SKBitmap bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
        // The field is assigned here so that drawing during root.Render lands in this bitmap; the
        // canvas is disposed when the block ends.
        using (canvas = new SKCanvas(bitmap))
        {
            // An empty background clears to transparent.
            canvas.Clear(background.IsEmpty ? SKColor.Empty : SkiaConversions2.ToSkColor(background, Color.White));
            root.Render(this, renderOptions, transform);

            // When CorePropertiesSource.Z returns nonzero for DocumentCore.U, a red 12-point
            // string from StringTable is drawn at (5, 14), scaled by scaleX on both axes.
            if (CorePropertiesSource.Z(DocumentCore.U) != 0)
            {
                canvas.SetMatrix(SKMatrix.CreateScale((float)scaleX, (float)scaleX));
                using (SKPaint paint = new SKPaint { Color = SKColors.Red, IsAntialias = true, TextSize = 12f })
                {
                    string text = StringTable.Z(-1806944778);
                    SKRect textBounds = default(SKRect);
                    paint.MeasureText(text, ref textBounds);
                    canvas.DrawText(text, new SKPoint(5f, 14f), paint);
                }
            }
        }

        return bitmap;
    }

    public SKBitmap RenderShape(ShapeBase shape, int dpi, Color background)
    {
        // The shape is run through ShapeRenderer2 once so that ktm can report its bounds before
        // any bitmap is made.
        ShapeRenderer2 renderer = new ShapeRenderer2();
        RenderOptions renderOptions = new RenderOptions
        {
            cpz = new PaginatorOptions { UpdateFields = false },
            u = shape.Document
        };
        renderer.Z(shape, renderOptions, new Matrix());

        Rectangle bounds = renderer.ktm();
        // A negative width or height becomes a 1 by 1 box at the same top-left corner.
        if (bounds.Width < 0 || bounds.Height < 0)
            bounds = new Rectangle(bounds.Left, bounds.Top, 1, 1);

        scale = dpi / 72d;
        // The extra pixel covers the fraction lost to truncation: bounds 50.4 wide at 144 dpi
        // (scale 2) give (int)100.8 + 1 = 101.
        int width = (int)(bounds.Width * scale) + 1;
        int height = (int)(bounds.Height * scale) + 1;

        SKBitmap bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
        using (canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(background.IsEmpty ? SKColor.Empty : SkiaConversions2.ToSkColor(background, Color.White));
            // The offsets are minus the bounds' top-left times scale, so a point at bounds.Left
            // lands at x 0: Left 10 at scale 2 gives 2*10 - 20 = 0.
            Matrix transform = new Matrix(scale, 0, 0, scale, -bounds.Left * scale, -bounds.Top * scale);
            shape.__na363fbbc0b166ad1451e79c2(this, renderOptions, shape.Layout.Size, transform);
        }

        return bitmap;
    }

    public void Dispose()
    {
        // Repeat calls return early, so the cached fonts are disposed only once.
        if (disposed)
            return;

        foreach (SKFont font in fonts.Values)
            font.Dispose();

        disposed = true;
        GC.SuppressFinalize(this);
    }
}
