/*
 * Builds SkiaSharp shaders and typefaces for drawing and memoizes each one in one of five
 * dictionaries keyed by its source object, so repeat requests return the same instance. ApplyPaint
 * goes through CreateShader, which checks what color.ksi() returns. A PageLayout2 becomes a tiled
 * picture shader. An EdgeListValue goes through CreateTransformedShader to CreateShaderFor, which
 * builds an axial or radial gradient sampled at 1000 points. Anything else ends in a solid paint
 * color. Pictures are recorded through CanvasRenderer2, which receives this cache so nested
 * drawing reuses it. Dispose releases every stored object, so shaders handed out earlier are
 * disposed along with the cache.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ShaderCache : IDisposable
{
    /// <summary>
    /// Filled only by LoadTypeface, and only when Skia could parse the font.
    /// </summary>
    readonly Dictionary<FontReader, SkiaSharp.SKTypeface> typefaces;
    readonly Dictionary<FeatureValue, SkiaSharp.SKShader> featureShaders;
    bool disposed;

    public ShaderCache()
    {
        typefaces = new Dictionary<FontReader, SkiaSharp.SKTypeface>();
        // u holds tile picture shaders from CreatePictureShader, C holds matrix-wrapped shaders
        // from CreateTransformedShader, and y holds recorded pattern shaders from
        // CreateRecordedShader.
        u = new Dictionary<PageLayout2, SkiaSharp.SKShader>();
        C = new Dictionary<EdgeListValue, SkiaSharp.SKShader>();
        featureShaders = new Dictionary<FeatureValue, SkiaSharp.SKShader>();
        y = new Dictionary<HashDictionary, SkiaSharp.SKShader>();
    }

    /// <summary>
    /// Owns every cached typeface and shader and disposes each one once.
    /// </summary>
    void Dispose(bool disposing)
    {
        // The flag makes a second Dispose call do nothing.
        if (!disposed) 
        {
            if (disposing) 
            {
                // Each collection's values are disposed before it is cleared, so no entry is left
                // pointing at a disposed object.
                foreach (var x in typefaces.Values)
                    ((IDisposable)x).Dispose();
                typefaces.Clear();
                foreach (var x in u.Values)
                    ((IDisposable)x).Dispose();
                u.Clear();
                foreach (var x in C.Values)
                    ((IDisposable)x).Dispose();
                C.Clear();
                foreach (var x in featureShaders.Values)
                    ((IDisposable)x).Dispose();
                featureShaders.Clear();
                foreach (var x in y.Values)
                    ((IDisposable)x).Dispose();
                y.Clear();
            }
            disposed = true;
        }
    }

    void IDisposable.Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public SkiaSharp.SKShader CreateShader(ColorValue color, double opacity)
    {
        // The tile check runs first, so a value that is a PageLayout2 never reaches the shading
        // branch.
        var tile = color.ksi() as PageLayout2;
        if (tile is object) {
            var x = CreatePictureShader(tile);
            if (!tile.IsLandscape()) {
                // SrcIn keeps the picture's coverage but replaces its color with the one built
                // from color.Z(), color.ksg() and opacity. WithColorFilter makes a new shader on
                // every call that is not stored in any dictionary, so Dispose does not release it.
                x = x.WithColorFilter(SkiaSharp.SKColorFilter.CreateBlendMode(PathFlattener.ToSkiaColor(color.Z(), color.ksg(), opacity), SkiaSharp.SKBlendMode.SrcIn));
            }
            return x;
        }

        var shading = color.ksi() as EdgeListValue;
        if (shading is object) {
            var x = CreateTransformedShader(shading);
            if (opacity != 1.0) {
                // Modulate multiplies the gradient by a color whose alpha comes from opacity. At
                // exactly 1.0 the cached shader is returned as is.
                x = x.WithColorFilter(SkiaSharp.SKColorFilter.CreateBlendMode(PathFlattener.ToSkiaColorWithAlpha(PresetVectors.C, opacity), SkiaSharp.SKBlendMode.Modulate));
            }
            return x;
        }

        // Null tells ApplyPaint to fall back to a solid color.
        return null;
    }

    public void ApplyPaint(SkiaSharp.SKPaint skPaint, ColorValue color, double opacity)
    {
        var shader = CreateShader(color, opacity);
        if (shader is object) {
            skPaint.Shader = shader;
        }
        else {
            // A Shader already set on skPaint is not cleared here.
            skPaint.Color = PathFlattener.ToSkiaColorWithAlpha(color, opacity);
        }
    }

    public SkiaSharp.SKShader CreateRecordedShader(HashDictionary pattern)
    {
        SkiaSharp.SKShader result;
        if (y.TryGetValue(pattern, out result))
            return result;
        // The result is discarded; only the required lookup of Symbol.GS as a Name takes effect.
        _ = (Symbol)DictionaryChain.GetResolvedRequiredValue(pattern, Symbol.GS, new ValueKind[] { ValueKind.Name });
        var feature = ShapeFeature.Create((PdfStreamObject)DictionaryChain.GetResolvedRequiredValue(pattern, Symbol.Pn, new ValueKind[] { ValueKind.Stream }));
        var style = feature.ResolveStyle(null);
        SkiaSharp.SKPictureRecorder skPictureRecorder;
        using (skPictureRecorder = new SkiaSharp.SKPictureRecorder()) {
            var bounds = feature.GetRoot();
            // Min and Max order the bounds so the rectangle has left <= right and top <= bottom.
            // MinX 100 with MaxX 0 gives a rectangle from 0 to 100.
            double num = Math.Min(bounds.MinX(), bounds.MaxX());
            double num2 = Math.Max(bounds.MinX(), bounds.MaxX());
            double num3 = Math.Min(bounds.MinY(), bounds.MaxY());
            double num4 = Math.Max(bounds.MinY(), bounds.MaxY());
            var x = skPictureRecorder.BeginRecording(new SkiaSharp.SKRect((float)num, (float)num3, (float)num2, (float)num4));
            CanvasRenderer2 renderer = new(x, this);
            // The style is drawn once with the identity transform. The resulting picture is
            // repeated in both directions through the matrix from feature.GetBounds().
            style.WriteStyle(renderer, Matrix2D.Identity());
            var skPicture = skPictureRecorder.EndRecording();
            // A null picture gives an empty shader, which is still cached, so later calls do not
            // record again.
            result = (skPicture != null) ? SkiaSharp.SKShader.CreatePicture(skPicture, SkiaSharp.SKShaderTileMode.Repeat, SkiaSharp.SKShaderTileMode.Repeat, PathFlattener.ToSkiaMatrix(feature.GetBounds()), new SkiaSharp.SKRect((float)num, (float)num3, (float)num2, (float)num4)) : SkiaSharp.SKShader.CreateEmpty();
        }
        y[pattern] = result;
        return result;
    }

    public SkiaSharp.SKShader CreatePictureShader(PageLayout2 tile)
    {
        SkiaSharp.SKShader result;
        if (u.TryGetValue(tile, out result))
            return result;
        // The loops below step by the absolute zoom and width, so a zero value would never
        // advance; an empty shader is used instead.
        if (tile.GetZoom() == 0.0 || tile.GetWidth() == 0.0) {
            result = SkiaSharp.SKShader.CreateEmpty();
        }
        else {
            SkiaSharp.SKPictureRecorder skPictureRecorder;
            using (skPictureRecorder = new SkiaSharp.SKPictureRecorder()) {
                var bounds = tile.GetBoundaries();
                double num = Math.Min(bounds.MinX(), bounds.MaxX());
                double num2 = Math.Max(bounds.MinX(), bounds.MaxX());
                double num3 = Math.Min(bounds.MinY(), bounds.MaxY());
                double num4 = Math.Max(bounds.MinY(), bounds.MaxY());
                var skCanvas = skPictureRecorder.BeginRecording(new SkiaSharp.SKRect((float)num, (float)num3, (float)num2, (float)num4));
                // Clearing to transparent lets the gaps between tile copies show through.
                skCanvas.Clear(SkiaSharp.SKColors.Transparent);
                CanvasRenderer2 renderer = new(skCanvas, this);
                double num5 = Math.Abs(tile.GetZoom());
                double num6 = Math.Abs(tile.GetWidth());
                // Rows step by |GetWidth()| and columns by |GetZoom()|. Bounds 0..10 in x and y
                // with zoom 5 and width 10 give positions x 0 and 5 at y 0, each drawn three
                // times.
                for (double num7 = num3; num7 < num4; num7 += num6) {
                    for (double num8 = num; num8 < num2; num8 += num5) {
                        // RestoreToCount with a count below 1 unwinds every save, so each copy
                        // starts from the base canvas state.
                        skCanvas.RestoreToCount(-1);
                        tile.GetRoot().WriteStyle(renderer, Matrix2D.CreateTranslation(num8, 0.0 - num7));
                        skCanvas.RestoreToCount(-1);
                        tile.GetRoot().WriteStyle(renderer, Matrix2D.CreateTranslation(0.0 - num8, num7));
                        skCanvas.RestoreToCount(-1);
                        tile.GetRoot().WriteStyle(renderer, Matrix2D.CreateTranslation(num8, num7));
                    }
                }
                var skPicture = skPictureRecorder.EndRecording();
                // The repeat pattern is placed by the matrix from the tile's root value.
                result = (skPicture != null) ? SkiaSharp.SKShader.CreatePicture(skPicture, SkiaSharp.SKShaderTileMode.Repeat, SkiaSharp.SKShaderTileMode.Repeat, PathFlattener.ToSkiaMatrix(((ValueNode2)tile).GetRoot()), new SkiaSharp.SKRect((float)num, (float)num3, (float)num2, (float)num4)) : SkiaSharp.SKShader.CreateEmpty();
            }
        }
        u[tile] = result;
        return result;
    }

    public SkiaSharp.SKShader CreateTransformedShader(EdgeListValue shading)
    {
        SkiaSharp.SKShader result;
        if (C.TryGetValue(shading, out result))
            return result;
        // The inner gradient is also cached in featureShaders. Both it and this wrapper are
        // stored, and each is disposed through its own dictionary.
        result = CreateShaderFor(shading.Z());
        result = SkiaSharp.SKShader.CreateLocalMatrix(result, PathFlattener.ToSkiaMatrix(((ValueNode2)shading).GetRoot()));
        C[shading] = result;
        return result;
    }

    public SkiaSharp.SKTypeface LoadTypeface(FontReader font)
    {
        SkiaSharp.SKTypeface result;
        if (typefaces.TryGetValue(font, out result))
            return result;
        // Reads face 0 of a freshly built stream. A null result is not cached, so the next call
        // tries again.
        result = SkiaSharp.SKTypeface.FromStream(font.BuildStream(), 0);
        if (result == null)
            return null;
        typefaces[font] = result;
        return result;
    }

    private SkiaSharp.SKShader CreateAxialShader(ValueArrayReader shading)
    {
        const int num = 1000;
        var colorSpace = ((FeatureValue)shading).GetRoot();
        var domain = shading.GetDefaultDoubles();
        double num2 = domain[0];
        // The step is a thousandth of the domain, so with domain [0,1] the samples are 0, 0.001 up
        // to 0.999, and the end value itself is never sampled.
        double num3 = (domain[1] - num2) / (double)num;
        var functions = shading.GetUHValues();
        var num4 = 0;
        var num5 = num;
        if (!shading.GetBoolValues()[0]) {
            num4++;
            // With both ends unextended, num4 becomes 1 and num5 becomes 1002. Slots 1 to 1000 get
            // samples, and slots 0 and 1001 become transparent.
            num5++;
        }
        if (!shading.GetBoolValues()[1]) {
            num5++;
        }
        // Sampling fills 1000 slots from num4, so only a slot reserved for an end without
        // extension stays for transparency.
        var result = new SkiaSharp.SKColor[num5];
        var end = num4 + num;
        while (num4 < end) {
            var array = new double[] { num2 };
            double[] array2;
            if (functions.Length == 1) {
                // With one function, its whole output is the color. With several, each gives one
                // component from its first output, so three functions give three components.
                array2 = functions[0].Transform(array);
            }
            else {
                array2 = new double[functions.Length];
                for (int i = 0; i < functions.Length; i++) {
                    var array3 = functions[i].Transform(array);
                    array2[i] = array3[0];
                }
            }
            result[num4] = PathFlattener.ToSkiaColor(colorSpace, array2, 1.0);
            num2 += num3;
            num4++;
        }
        if (!shading.GetBoolValues()[0]) {
            result[0] = SkiaSharp.SKColors.Transparent;
        }
        if (!shading.GetBoolValues()[1]) {
            result[result.Length - 1] = SkiaSharp.SKColors.Transparent;
        }
        // Colors are spread evenly between the two points, and Clamp repeats the end colors past
        // them, so a transparent end slot hides the area beyond that end.
        return SkiaSharp.SKShader.CreateLinearGradient(new SkiaSharp.SKPoint((float)shading.GetRoot()[0], (float)shading.GetRoot()[1]), new SkiaSharp.SKPoint((float)shading.GetRoot()[2], (float)shading.GetRoot()[3]), result, SkiaSharp.SKShaderTileMode.Clamp);
    }

    private SkiaSharp.SKShader CreateRadialShader(ArrayValue shading)
    {
        const int num = 1000;
        var colorSpace = ((FeatureValue)shading).GetRoot();
        var domain = shading.GetNumbersOrDefault();
        double num2 = domain[0];
        double num3 = (domain[1] - num2) / (double)num;
        var functions = shading.GetObjects();
        var num4 = 0;
        var num5 = num;
        if (!shading.GetBooleans()[0]) {
            num4++;
            num5++;
        }
        if (!shading.GetBooleans()[1]) {
            num5++;
        }
        var result = new SkiaSharp.SKColor[num5];
        var end = num4 + num;
        while (num4 < end) {
            var array = new double[] { num2 };
            double[] array2;
            if (functions.Length == 1) {
                array2 = functions[0].Transform(array);
            }
            else {
                array2 = new double[functions.Length];
                for (int i = 0; i < functions.Length; i++) {
                    var array3 = functions[i].Transform(array);
                    array2[i] = array3[0];
                }
            }
            result[num4] = PathFlattener.ToSkiaColor(colorSpace, array2, 1.0);
            num2 += num3;
            num4++;
        }
        if (!shading.GetBooleans()[0]) {
            result[0] = SkiaSharp.SKColors.Transparent;
        }
        if (!shading.GetBooleans()[1]) {
            result[result.Length - 1] = SkiaSharp.SKColors.Transparent;
        }
        // Same sampling as the axial case. The six root numbers give the first center, its radius,
        // the second center and its radius.
        return SkiaSharp.SKShader.CreateTwoPointConicalGradient(new SkiaSharp.SKPoint((float)shading.GetRoot()[0], (float)shading.GetRoot()[1]), (float)shading.GetRoot()[2], new SkiaSharp.SKPoint((float)shading.GetRoot()[3], (float)shading.GetRoot()[4]), (float)shading.GetRoot()[5], result, SkiaSharp.SKShaderTileMode.Clamp);
    }

    public SkiaSharp.SKShader CreateShaderFor(FeatureValue feature)
    {
        SkiaSharp.SKShader result;
        if (featureShaders.TryGetValue(feature, out result))
            return result;
        var axial = feature as ValueArrayReader;
        if (axial is object) {
            result = CreateAxialShader(axial);
        }
        else {
            var radial = feature as ArrayValue;
            // Any other feature kind gets an empty shader, which is cached like the rest.
            result = (radial is object) ? CreateRadialShader(radial) : SkiaSharp.SKShader.CreateEmpty();
        }
        featureShaders[feature] = result;
        return result;
    }
}
