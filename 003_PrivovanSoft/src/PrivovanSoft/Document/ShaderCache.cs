/*
 * Turns paint sources into SkiaSharp shaders and typefaces and memoizes each result in a
 * dictionary keyed by its source object, so repeated requests return the same instance and the
 * cache owns it until Dispose. GetPaintShader and ApplyPaint dispatch on pattern.klp(): tile
 * patterns are recorded into a repeating picture shader, while transformed paints wrap a gradient
 * shader from GetGradientShader in a local matrix. Gradients are built by sampling the shading's
 * functions into 1000 evenly spaced colors. Tile and picture recordings replay content through a
 * SkiaCanvasRenderer that is given this same cache, so nested fonts and patterns share it.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document;

/// <summary>
/// A class that stores all the SkiaSharp-objects created while rendering,
/// in order to release them when they are no longer needed.
/// Because most of these objects are small, they are stored for the lifetime of the entire session.
/// </summary>
internal sealed class ShaderCache : IDisposable
{
    /// <summary>
    /// Each dictionary maps a source object to the Skia object built for it; entries are never
    /// removed before disposal, and lookups use the key type's own equality.
    /// </summary>
    private readonly Dictionary<EmbeddedFont, SKTypeface> _typefaceCache;
    private readonly Dictionary<TilePattern, SKShader> _tilingCache;
    private readonly Dictionary<TransformedPaint, SKShader> _transformCache;
    private readonly Dictionary<PropertyReader, SKShader> _gradientCache;
    private readonly Dictionary<CurveContext, SKShader> _pictureCache;
    private bool _disposed = false;

    public ShaderCache()
    {
        this._typefaceCache = new Dictionary<EmbeddedFont, SKTypeface>();
        this._tilingCache = new Dictionary<TilePattern, SKShader>();
        this._transformCache = new Dictionary<TransformedPaint, SKShader>();
        this._gradientCache = new Dictionary<PropertyReader, SKShader>();
        this._pictureCache = new Dictionary<CurveContext, SKShader>();
    }

    /// <summary>
    /// Disposes every cached typeface and shader, then empties the dictionaries; the _disposed flag
    /// makes repeated calls do nothing, and with disposing false only the flag is set.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!this._disposed)
        {
            if (disposing)
            {
                foreach (SKTypeface fontFace in this._typefaceCache.Values)
                {
                    fontFace.Dispose();
                }

                this._typefaceCache.Clear();

                foreach (SKShader shader in this._tilingCache.Values)
                {
                    shader.Dispose();
                }

                this._tilingCache.Clear();

                foreach (SKShader shader in this._transformCache.Values)
                {
                    shader.Dispose();
                }

                this._transformCache.Clear();

                foreach (SKShader shader in this._gradientCache.Values)
                {
                    shader.Dispose();
                }

                this._gradientCache.Clear();

                foreach (SKShader shader in this._pictureCache.Values)
                {
                    shader.Dispose();
                }

                this._pictureCache.Clear();
            }

            this._disposed = true;
        }
    }

    /// <summary>
    /// Implemented explicitly, so callers must go through an IDisposable reference or a using
    /// statement to release the cache.
    /// </summary>
    void IDisposable.Dispose()
    {
        // Dispose fields.
        this.Dispose(true);

        // Tell the garbage collector not to call the finalizer.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The method for painting shading objects and filling the shape with them.
    /// </summary>
    public SKShader GetPaintShader(CellAlignment pattern, double opacity)
    {
        // Shaders returned here may be wrappers built by WithColorFilter; those wrappers are not
        // stored in any dictionary, while the shader they wrap stays cached.
        if (pattern.klp() is TilePattern tilePattern)
        {
            SKShader shader = this.GetTileShader(tilePattern);

            // When kvj() is false, the SrcIn blend keeps only the coverage of the recorded tile
            // and paints it with the color built from pattern.Z(), pattern.kln() and opacity.
            if (!tilePattern.kvj())
            {
                // To apply the pattern color as a color filter in this case.
                shader = shader.WithColorFilter(
                    SKColorFilter.CreateBlendMode(
                        SkiaConversions.ToSkiaColor(
                            pattern.Z(),
                            pattern.kln(),
                            opacity),
                            SKBlendMode.SrcIn));
            }
            return shader;
        }
        else if (pattern.klp() is TransformedPaint transformedPaint)
        {
            SKShader shader = this.GetTransformShader(transformedPaint);

            // At opacity 1 the cached gradient shader is returned as is; otherwise Modulate
            // multiplies its output by the color built from Presets2.One and opacity.
            if (opacity != 1)
            {
                // To apply the opacity as a color filter in this case.
                shader = shader.WithColorFilter(
                    SKColorFilter.CreateBlendMode(
                        SkiaConversions.ToSkiaColorAlpha(
                            Presets2.One,
                            opacity),
                            SKBlendMode.Modulate));
            }
            return shader;
        }

        // Null tells ApplyPaint to fall back to a flat color.
        return null;
    }

    /// <summary>
    /// The method for filling a shape with shading.
    /// </summary>
    public void ApplyPaint(SKPaint paint, CellAlignment pattern, double opacity)
    {
        SKShader shader = this.GetPaintShader(pattern, opacity);

        if (shader != null)
        {
            paint.Shader = shader;
        }
        else
        {
            // Reached for any pattern whose klp() is neither a TilePattern nor a TransformedPaint;
            // any Shader already set on paint is left in place.
            paint.Color = SkiaConversions.ToSkiaColorAlpha(pattern, opacity);
        }
    }

    public SKShader GetPictureShader(CurveContext content)
    {
        if (this._pictureCache.TryGetValue(content, out SKShader cachedShader))
        {
            return cachedShader;
        }

        _ = (CurveProperties)DictionaryAccess.C(content, CurveProperties.GS, new DataTag[] { DataTag.Name });
        TextBlock obj = TextBlock.Z((PdfStream)DictionaryAccess.C(content, CurveProperties.Pn, new DataTag[] { DataTag.Stream }));
        OutputWriter writer = obj.lgd((OutputWriter)null);

        SKShader shader;
        using (var skRecorder = new SKPictureRecorder())
        {
            BoundsRect bbox = obj.Z();
            // Corners are sorted so the recording rectangle is positive whichever order the box
            // stores them in; x values 100 and 0 give minX 0 and maxX 100.
            double minX = Math.Min(bbox.Z(), bbox.C());
            double maxX = Math.Max(bbox.Z(), bbox.C());
            double minY = Math.Min(bbox.u(), bbox.y());
            double maxY = Math.Max(bbox.u(), bbox.y());
            var recordingCanvas = skRecorder.BeginRecording(new SKRect((float)minX, (float)minY, (float)maxX, (float)maxY));
            SkiaCanvasRenderer output = new SkiaCanvasRenderer(recordingCanvas, this);
            writer.WqFgZ(output, AffineMatrix.Z());

            SKPicture picture = skRecorder.EndRecording();
            // A null recording still yields an empty shader, so this method never returns null and
            // the result is cached either way.
            if (picture == null)
            {
                shader = SKShader.CreateEmpty();
            }
            else
            {
                // The picture repeats in both directions with the normalized box as one tile,
                // placed by the matrix from obj.lfz().
                shader = SKShader.CreatePicture(
                    picture,
                    SKShaderTileMode.Repeat,
                    SKShaderTileMode.Repeat,
                    SkiaConversions.ToSkiaMatrix(obj.lfz()),
                    new SKRect((float)minX, (float)minY, (float)maxX, (float)maxY));
            }
        }

        // Stored even when empty, so a failed recording is not attempted again for the same
        // content.
        this._pictureCache[content] = shader;
        return shader;
    }

    public SKShader GetTileShader(TilePattern pattern)
    {
        if (this._tilingCache.TryGetValue(pattern, out SKShader cachedShader))
        {
            return cachedShader;
        }

        // A zero step in either direction, from kvl() or u(), would keep the loops below from ever
        // advancing, so an empty shader is cached instead.
        if (pattern.kvl() == 0 || pattern.u() == 0)
        {
            // If the pattern has no dimensions, return an empty shader.
            cachedShader = SKShader.CreateEmpty();
        }
        else
        {
            using (var skRecorder = new SKPictureRecorder())
            {
                BoundsRect bBox = pattern.kvk();
                double minX = Math.Min(bBox.Z(), bBox.C());
                double maxX = Math.Max(bBox.Z(), bBox.C());
                double minY = Math.Min(bBox.u(), bBox.y());
                double maxY = Math.Max(bBox.u(), bBox.y());

                // Record the pattern into an SKPicture.
                var recordingCanvas = skRecorder.BeginRecording(
                    new SKRect((float)minX, (float)minY, (float)maxX, (float)maxY));

                recordingCanvas.Clear(SKColors.Transparent);

                SkiaCanvasRenderer output = new SkiaCanvasRenderer(recordingCanvas, this);

                // Absolute values let negative steps still move the loops forward; a step of -20
                // is used as 20.
                double xStep = Math.Abs(pattern.kvl());
                double yStep = Math.Abs(pattern.u());
                // The outer variable named x walks the vertical range in yStep increments and the
                // inner y walks the horizontal range in xStep increments; with a box of 0..40 by
                // 0..20, xStep 20 and yStep 10, cells start at (0,0), (20,0), (0,10) and (20,10),
                // and each cell draws the pattern three times, with the pairs (y,-x), (-y,x) and
                // (y,x) passed to AffineMatrix.jxc.
                for (double x = minY; x < maxY; x += yStep)
                {
                    for (double y = minX; y < maxX; y += xStep)
                    {
                        // RestoreToCount(-1) pops every saved canvas state, so each copy starts
                        // from the base state with no clip or matrix left over from the previous
                        // draw.
                        recordingCanvas.RestoreToCount(-1);
                        pattern.Z().WqFgZ(
                            output,
                            AffineMatrix.jxc(y, -x));
                        recordingCanvas.RestoreToCount(-1);
                        pattern.Z().WqFgZ(
                            output,
                            AffineMatrix.jxc(-y, x));
                        recordingCanvas.RestoreToCount(-1);
                        pattern.Z().WqFgZ(
                            output,
                            AffineMatrix.jxc(y, x));
                    }
                }

                SKPicture picture = skRecorder.EndRecording();

                if (picture == null)
                {
                    cachedShader = SKShader.CreateEmpty();
                }
                else
                {
                    // The local matrix comes from the pattern read as a ParagraphProperty; the
                    // cast throws if the pattern is not one.
                    cachedShader = SKShader.CreatePicture(
                        picture,
                        SKShaderTileMode.Repeat,
                        SKShaderTileMode.Repeat,
                        SkiaConversions.ToSkiaMatrix(((ParagraphProperty)pattern).Z()),
                        new SKRect((float)minX, (float)minY, (float)maxX, (float)maxY));
                }
            }
        }

        this._tilingCache[pattern] = cachedShader;
        return cachedShader;
    }

    public SKShader GetTransformShader(TransformedPaint pattern)
    {
        if (this._transformCache.TryGetValue(pattern, out SKShader cachedShader))
        {
            return cachedShader;
        }

        // The gradient is cached separately under pattern.Z(), so transformed paints sharing one
        // shading reuse it and only the matrix wrapper differs per pattern; both objects are
        // disposed with the cache.
        cachedShader = this.GetGradientShader(pattern.Z());

        cachedShader = SKShader.CreateLocalMatrix(
            cachedShader,
            SkiaConversions.ToSkiaMatrix(((ParagraphProperty)pattern).Z()));

        this._transformCache[pattern] = cachedShader;
        return cachedShader;
    }

    public SKTypeface GetTypeface(EmbeddedFont typefaceObj)
    {
        if (this._typefaceCache.TryGetValue(typefaceObj, out SKTypeface cachedTypeface))
        {
            return cachedTypeface;
        }

        // A null result, when the stream cannot be read as a font, is returned without being
        // cached, so the next call tries the stream again.
        cachedTypeface = SKTypeface.FromStream(typefaceObj.ijw(), 0);
        if (cachedTypeface == null)
        {
            return null;
        }

        this._typefaceCache[typefaceObj] = cachedTypeface;
        return cachedTypeface;
    }

    private SKShader CreateLinearShader(LinearGradientSource shading)
    {
        // Colors are sampled at t = u()[0] + k·step for k from 0 to 999, so with u() = [0, 1] the
        // step is 0.001 and the last sample is taken at 0.999.
        const int sampleCount = 1000;
        FontProperty colorspace = shading.ReadName();
        double startPoint = shading.u()[0];
        double step = (shading.u()[1] - startPoint) / sampleCount;
        CurveNode[] functions = shading.iqq();

        int start = 0;
        int arrayLength = sampleCount;

        // When iqr()[0] is false, one extra slot is added before the samples and later made
        // transparent, and iqr()[1] false adds one after them; with both false the array has 1002
        // entries, samples fill entries 1 to 1000, and entries 0 and 1001 are transparent.
        if (!shading.iqr()[0])
        {
            start++;
            arrayLength++;
        }

        if (!shading.iqr()[1])
        {
            arrayLength++;
        }

        SKColor[] colors = new SKColor[arrayLength];

        for (int end = start + sampleCount; start < end; start++)
        {
            double[] t = new[] { startPoint };
            double[] fValues;
            // A single function yields all color components at once; with several, each
            // contributes only its first output, one per component.
            if (functions.Length == 1)
            {
                fValues = functions[0].NJFgZ(t);
            }
            else
            {
                fValues = new double[functions.Length];

                for (int i = 0; i < functions.Length; i++)
                {
                    var value = functions[i].NJFgZ(t);
                    fValues[i] = value[0];
                }
            }
            colors[start] = SkiaConversions.ToSkiaColor(
                colorspace, fValues, 1);
            startPoint += step;
        }

        if (!shading.iqr()[0])
        {
            colors[0] = SKColors.Transparent;
        }

        if (!shading.iqr()[1])
        {
            colors[^1] = SKColors.Transparent;
        }

        // No positions are passed, so Skia spaces the colors evenly from the point in Z()[0..1] to
        // the point in Z()[2..3]; Clamp repeats the end colors beyond them, which stays
        // transparent where an end slot was added.
        return SKShader.CreateLinearGradient(
            new SKPoint((float)shading.Z()[0], (float)shading.Z()[1]),
            new SKPoint((float)shading.Z()[2], (float)shading.Z()[3]),
            colors,
            SKShaderTileMode.Clamp);
    }

    /// <summary>
    /// Uses the same sampling as CreateLinearShader, driven by kke() and kkf(); Z() supplies the
    /// start center and radius in entries 0 to 2 and the end center and radius in entries 3 to 5.
    /// </summary>
    private SKShader CreateConicalShader(ConicalGradientSource shading)
    {
        const int sampleCount = 1000;
        FontProperty colorspace = shading.ReadName();
        double startPoint = shading.u()[0];
        double step = (shading.u()[1] - startPoint) / sampleCount;
        CurveNode[] functions = shading.kke();

        int start = 0;
        int arrayLength = sampleCount;

        if (!shading.kkf()[0])
        {
            start++;
            arrayLength++;
        }

        if (!shading.kkf()[1])
        {
            arrayLength++;
        }

        SKColor[] colors = new SKColor[arrayLength];

        for (int end = start + sampleCount; start < end; start++)
        {
            double[] t = new[] { startPoint };
            double[] fValues;
            if (functions.Length == 1)
            {
                fValues = functions[0].NJFgZ(t);
            }
            else
            {
                fValues = new double[functions.Length];

                for (int i = 0; i < functions.Length; i++)
                {
                    var value = functions[i].NJFgZ(t);
                    fValues[i] = value[0];
                }
            }
            colors[start] = SkiaConversions.ToSkiaColor(
                colorspace, fValues, 1);
            startPoint += step;
        }

        if (!shading.kkf()[0])
        {
            colors[0] = SKColors.Transparent;
        }
        if (!shading.kkf()[1])
        {
            colors[^1] = SKColors.Transparent;
        }

        return SKShader.CreateTwoPointConicalGradient(
            new SKPoint((float)shading.Z()[0], (float)shading.Z()[1]),
            (float)shading.Z()[2],
            new SKPoint((float)shading.Z()[3], (float)shading.Z()[4]),
            (float)shading.Z()[5],
            colors,
            SKShaderTileMode.Clamp);
    }

    public SKShader GetGradientShader(PropertyReader shading)
    {
        if (this._gradientCache.TryGetValue(shading, out SKShader cachedShader))
        {
            return cachedShader;
        }

        if (shading is LinearGradientSource linearSource)
        {
            cachedShader = this.CreateLinearShader(linearSource);
        }
        else if (shading is ConicalGradientSource conicalSource)
        {
            cachedShader = this.CreateConicalShader(conicalSource);
        }
        else
        {
            // Any other shading type gets an empty shader, which is cached like the rest.
            cachedShader = SKShader.CreateEmpty();
        }

        this._gradientCache[shading] = cachedShader;
        return cachedShader;
    }
}
