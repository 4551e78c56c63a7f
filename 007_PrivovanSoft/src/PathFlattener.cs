/*
 * Converts the program's font, geometry, color, stroke and image values into SkiaSharp types, and
 * turns SkiaSharp paths back into point arrays. Font weight and width go through the two read-only
 * dictionaries, while slant, fill rule, caps and joins go through switches or ifs. The path
 * builders emit Skia move, line and cubic calls in the same order as the figures, corners or point
 * lists they read. FlattenPath goes the other way: it lazily splits a path into one point array
 * per Move verb and passes each point through a matrix. Apart from the two maps, the methods keep
 * no state.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal static partial class PathFlattener {
    /// <summary>
    /// Lookup used by ToSkiaWeight. A weight that has no entry here makes the indexer throw
    /// KeyNotFoundException instead of falling back to a default.
    /// </summary>
    private static readonly Dictionary<FontWeight, SKFontStyleWeight> weightMap = new Dictionary<FontWeight, SKFontStyleWeight>() {
        { FontWeight.Thin, SKFontStyleWeight.Thin },
        { FontWeight.ExtraLight, SKFontStyleWeight.ExtraLight },
        { FontWeight.Light, SKFontStyleWeight.Light },
        { FontWeight.Normal, SKFontStyleWeight.Normal },
        { FontWeight.Medium, SKFontStyleWeight.Medium },
        { FontWeight.SemiBold, SKFontStyleWeight.SemiBold },
        { FontWeight.Bold, SKFontStyleWeight.Bold },
        { FontWeight.ExtraBold, SKFontStyleWeight.ExtraBold },
        { FontWeight.Black, SKFontStyleWeight.Black }
    };
    /// <summary>
    /// Lookup used by ToSkiaWidth. As with weights, a stretch value that has no entry throws
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<FontStretch, SKFontStyleWidth> widthMap = new Dictionary<FontStretch, SKFontStyleWidth>() {
        { FontStretch.UltraCondensed, SKFontStyleWidth.UltraCondensed },
        { FontStretch.ExtraCondensed, SKFontStyleWidth.ExtraCondensed },
        { FontStretch.Condensed, SKFontStyleWidth.Condensed },
        { FontStretch.SemiCondensed, SKFontStyleWidth.SemiCondensed },
        { FontStretch.Normal, SKFontStyleWidth.Normal },
        { FontStretch.SemiExpanded, SKFontStyleWidth.SemiExpanded },
        { FontStretch.Expanded, SKFontStyleWidth.Expanded },
        { FontStretch.ExtraExpanded, SKFontStyleWidth.ExtraExpanded },
        { FontStretch.UltraExpanded, SKFontStyleWidth.UltraExpanded }
    };

    public static SKFontStyleWeight ToSkiaWeight(this FontWeight Z) {
        return weightMap[Z];
    }

    public static SKFontStyleWidth ToSkiaWidth(this FontStretch Z) {
        return widthMap[Z];
    }

    /// <summary>
    /// Only Oblique and Italic are mapped explicitly, and every other slant value becomes Upright.
    /// </summary>
    public static SKFontStyleSlant ToSkiaSlant(this FontSlant Z) {
        switch (Z) {
            case FontSlant.Oblique:
                return SKFontStyleSlant.Oblique;
            case FontSlant.Italic:
                return SKFontStyleSlant.Italic;
            default:
                return SKFontStyleSlant.Upright;
        }
    }

    /// <summary>
    /// Arguments follow SKMatrix's (scaleX, skewX, transX, skewY, scaleY, transY, persp0, persp1,
    /// persp2) order. M21 feeds skewX and M12 feeds skewY, so the 2×2 part is transposed relative
    /// to its M indices. The bottom row is fixed at 0, 0, 1, which keeps the result affine.
    /// </summary>
    public static SKMatrix ToSkiaMatrix(this Matrix2D Z) {
        return new SKMatrix((float)Z.M11(), (float)Z.M21(), (float)Z.OffsetX(), (float)Z.M12(), (float)Z.M22(), (float)Z.OffsetY(), 0f, 0f, 1f);
    }

    /// <summary>
    /// PageSize is used as a point here: its width becomes X and its height becomes Y, both
    /// narrowed to float.
    /// </summary>
    public static SKPoint ToSkiaPoint(this PageSize Z) {
        return new SKPoint((float)Z.GetWidth(), (float)Z.GetHeight());
    }

    /// <summary>
    /// Each figure becomes its own contour: a MoveTo to its start point, one call per segment, and
    /// a Close only if the figure reports itself closed.
    /// </summary>
    public static SKPath ToSkiaPath(this PathBuilder4 Z) {
        SKPath result = new SKPath();
        foreach (Edge C in Z.Figures()) {
            result.MoveTo(PathFlattener.ToSkiaPoint(C.StartPoint()));
            foreach (PathSegment s in C.Segments()) {
                if (s.IsLine()) {
                    result.LineTo(PathFlattener.ToSkiaPoint(s.EndPoint()));
                } else {
                    result.CubicTo(PathFlattener.ToSkiaPoint(s.Control1()), PathFlattener.ToSkiaPoint(s.Control2()), PathFlattener.ToSkiaPoint(s.EndPoint()));
                }
            }
            if (C.IsClosed()) {
                result.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// The corners are traced from Point1 to Point4 and the path is closed, so a skewed or rotated
    /// quadrilateral keeps its shape. The corner order decides the winding direction.
    /// </summary>
    public static SKPath ToSkiaRectPath(this Rectangle Z) {
        SKPath result = new SKPath();
        PageSize C = Z.Point1();
        result.MoveTo((float)C.GetWidth(), (float)C.GetHeight());
        C = Z.Point2();
        result.LineTo((float)C.GetWidth(), (float)C.GetHeight());
        C = Z.Point3();
        result.LineTo((float)C.GetWidth(), (float)C.GetHeight());
        C = Z.Point4();
        result.LineTo((float)C.GetWidth(), (float)C.GetHeight());
        result.Close();
        return result;
    }

    /// <summary>
    /// An empty array gives an empty path. Otherwise the first point is the MoveTo, each later
    /// point adds a LineTo, and u decides whether the contour is closed.
    /// </summary>
    public static SKPath ToSkiaPolygonPath(this PageSize[] Z, bool u) {
        SKPath result = new SKPath();
        if (Z.Length != 0) {
            result.MoveTo((float)Z[0].GetWidth(), (float)Z[0].GetHeight());
            for (int i = 1; i < Z.Length; i++) {
                result.LineTo((float)Z[i].GetWidth(), (float)Z[i].GetHeight());
            }
            if (u) {
                result.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Each array is appended as a separate contour rather than joined to the previous one, so the
    /// fill type of the combined path decides how overlapping polygons fill.
    /// </summary>
    public static SKPath ToSkiaCombinedPath(this IEnumerable<PageSize[]> Z, bool u) {
        SKPath result = new SKPath();
        foreach (PageSize[] list in Z) {
            result.AddPath(PathFlattener.ToSkiaPolygonPath(list, u), SKPathAddMode.Append);
        }
        return result;
    }

    public static PageSize ToPoint(this SKPoint Z) {
        return new PageSize(Z.X, Z.Y);
    }

    /// <summary>
    /// The method is a lazy iterator, so nothing is read until enumeration starts. The raw iterator
    /// is disposed when enumeration ends or the enumerator is disposed.
    /// </summary>
    public static IEnumerable<PageSize[]> FlattenPath(this SKPath Z, Matrix2D u) {
        using (SKPath.RawIterator rawIterator = Z.CreateRawIterator()) {
            List<PageSize> list = new List<PageSize>();
            SKPoint[] pts = new SKPoint[4];
            SKPathVerb sKPathVerb;
            // pts receives up to four points. For Line and Cubic verbs, pts[0] repeats the
            // previous end point, which is why only pts[1] and later are appended.
            while ((sKPathVerb = rawIterator.Next(pts)) != SKPathVerb.Done) {
                switch (sKPathVerb) {
                    case SKPathVerb.Move:
                        // A Move starts a new figure, so the points collected so far are
                        // transformed and yielded first.
                        if (list.Count > 0) {
                            yield return list.Select((PageSize point) => u.TransformPoint(point)).ToArray();
                            list = new List<PageSize>();
                        }
                        list.Add(pts[0].ToPoint());
                        break;
                    case SKPathVerb.Line:
                        list.Add(pts[1].ToPoint());
                        break;
                    // The control points are appended as vertices rather than sampled along the
                    // curve. For example, a cubic from (0,0) with controls (1,2) and (3,2) ending
                    // at (4,0) adds the three vertices (1,2), (3,2) and (4,0). Quad, Conic and
                    // Close verbs match no case and add nothing.
                    case SKPathVerb.Cubic:
                        list.Add(pts[1].ToPoint());
                        list.Add(pts[2].ToPoint());
                        list.Add(pts[3].ToPoint());
                        break;
                }
            }
            // The last figure has no following Move to push it out, so it is yielded here.
            if (list.Count > 0) {
                yield return list.Select((PageSize point) => u.TransformPoint(point)).ToArray();
            }
        }
    }

    /// <summary>
    /// Any rule other than NonZero, not only an even-odd value, maps to EvenOdd.
    /// </summary>
    public static SKPathFillType ToSkiaFillType(this FillRule Z) {
        if (Z != FillRule.NonZero) {
            return SKPathFillType.EvenOdd;
        }
        return SKPathFillType.Winding;
    }

    /// <summary>
    /// Each component is scaled by 255 and truncated by the byte cast, so 0.5 becomes 127 and an
    /// alpha C of 1.0 becomes 255. SKColor.Empty is returned when TryGetValues fails.
    /// </summary>
    public static SKColor ToSkiaColor(this TypedValue Z, double[] u, double C) {
        if (!Z.TryGetValues(u, out double h, out double h2, out double h3)) {
            return SKColor.Empty;
        }
        return new SKColor((byte)(255.0 * h), (byte)(255.0 * h2), (byte)(255.0 * h3), (byte)(C * 255.0));
    }

    public static SKColor ToSkiaColorWithAlpha(this ColorValue Z, double u) {
        if (!Z.TryGetRgb(out double C, out double h, out double h2)) {
            return SKColor.Empty;
        }
        return new SKColor((byte)(255.0 * C), (byte)(255.0 * h), (byte)(255.0 * h2), (byte)(u * 255.0));
    }

    /// <summary>
    /// A cap or join value that matches no case leaves the paint's current setting unchanged.
    /// PathEffect is replaced only when the dash set is non-empty, so an empty set keeps any
    /// earlier effect.
    /// </summary>
    public static void ApplyStrokeStyle(this SKPaint Z, double u, LineCap C, LineJoin y, double U, WeightedSet b, bool D) {
        Z.StrokeWidth = (float)u;
        switch (C) {
            case LineCap.Butt:
                Z.StrokeCap = SKStrokeCap.Butt;
                break;
            case LineCap.Square:
                Z.StrokeCap = SKStrokeCap.Square;
                break;
            case LineCap.Round:
                Z.StrokeCap = SKStrokeCap.Round;
                break;
        }
        switch (y) {
            case LineJoin.Bevel:
                Z.StrokeJoin = SKStrokeJoin.Bevel;
                break;
            case LineJoin.Miter:
                Z.StrokeJoin = SKStrokeJoin.Miter;
                break;
            case LineJoin.Round:
                Z.StrokeJoin = SKStrokeJoin.Round;
                break;
        }
        Z.StrokeMiter = (float)U;
        if (!b.IsEmpty()) {
            float[] intervals;
            // Skia's dash effect needs an even number of intervals, so an odd list gets its last
            // value repeated: [3,2,1] becomes [3,2,1,1].
            if (b.GetValues().Count % 2 != 0) {
                List<float> list = b.GetValues().Select((double value) => (float)value).ToList();
                list.Add((float)b.GetValues().Last());
                intervals = list.ToArray();
            } else {
                intervals = b.GetValues().Select((double value) => (float)value).ToArray();
            }
            // The dash phase passed to Skia is b.GetTotal().
            Z.PathEffect = SKPathEffect.CreateDash(intervals, (float)b.GetTotal());
        }
        Z.IsAutohinted = D;
    }

    /// <summary>
    /// Grayscale is checked before alpha, and an image with neither becomes Rgb888x. Data() must
    /// match the byte layout of the chosen color type.
    /// </summary>
    public static SKBitmap ToSkiaBitmap(this ByteChunk Z) {
        if (Z.IsGray()) {
            return BitmapExtensions.CreateBitmapFromBytes(Z.Data(), Z.Width(), Z.Height(), SKColorType.Gray8, SKAlphaType.Opaque);
        }
        if (Z.HasAlpha()) {
            return BitmapExtensions.CreateBitmapFromBytes(Z.Data(), Z.Width(), Z.Height(), SKColorType.Rgba8888, SKAlphaType.Unpremul);
        }
        return BitmapExtensions.CreateBitmapFromBytes(Z.Data(), Z.Width(), Z.Height(), SKColorType.Rgb888x, SKAlphaType.Unpremul);
    }
}
