/// <summary>
/// Extension methods that translate this library's drawing types into SkiaSharp ones, covering font
/// weight, width and slant, affine matrices, points, paths, polylines, fill rules, colors, stroke
/// settings and bitmaps. Weight and width go through fixed lookup tables, while the rest use
/// switches or direct construction. Every path builder returns a new SKPath.
/// </summary>
internal static class SkiaConversions
{
	/// <summary>
	/// Nine one-to-one pairs. ToSkiaWeight indexes this table directly, so a weight outside these
	/// keys throws KeyNotFoundException.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<FontWeight, SkiaSharp.SKFontStyleWeight> weights = new System.Collections.Generic.Dictionary<FontWeight, SkiaSharp.SKFontStyleWeight>
	{
		{
			FontWeight.Thin,
			SkiaSharp.SKFontStyleWeight.Thin
		},
		{
			FontWeight.ExtraLight,
			SkiaSharp.SKFontStyleWeight.ExtraLight
		},
		{
			FontWeight.Light,
			SkiaSharp.SKFontStyleWeight.Light
		},
		{
			FontWeight.Normal,
			SkiaSharp.SKFontStyleWeight.Normal
		},
		{
			FontWeight.Medium,
			SkiaSharp.SKFontStyleWeight.Medium
		},
		{
			FontWeight.SemiBold,
			SkiaSharp.SKFontStyleWeight.SemiBold
		},
		{
			FontWeight.Bold,
			SkiaSharp.SKFontStyleWeight.Bold
		},
		{
			FontWeight.ExtraBold,
			SkiaSharp.SKFontStyleWeight.ExtraBold
		},
		{
			FontWeight.Black,
			SkiaSharp.SKFontStyleWeight.Black
		}
	};

	/// <summary>
	/// Same scheme for widths, and an unlisted stretch throws the same way.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<FontStretch, SkiaSharp.SKFontStyleWidth> widths = new System.Collections.Generic.Dictionary<FontStretch, SkiaSharp.SKFontStyleWidth>
	{
		{
			FontStretch.UltraCondensed,
			SkiaSharp.SKFontStyleWidth.UltraCondensed
		},
		{
			FontStretch.ExtraCondensed,
			SkiaSharp.SKFontStyleWidth.ExtraCondensed
		},
		{
			FontStretch.Condensed,
			SkiaSharp.SKFontStyleWidth.Condensed
		},
		{
			FontStretch.SemiCondensed,
			SkiaSharp.SKFontStyleWidth.SemiCondensed
		},
		{
			FontStretch.Normal,
			SkiaSharp.SKFontStyleWidth.Normal
		},
		{
			FontStretch.SemiExpanded,
			SkiaSharp.SKFontStyleWidth.SemiExpanded
		},
		{
			FontStretch.Expanded,
			SkiaSharp.SKFontStyleWidth.Expanded
		},
		{
			FontStretch.ExtraExpanded,
			SkiaSharp.SKFontStyleWidth.ExtraExpanded
		},
		{
			FontStretch.UltraExpanded,
			SkiaSharp.SKFontStyleWidth.UltraExpanded
		}
	};

	public static SkiaSharp.SKFontStyleWeight ToSkiaWeight(this FontWeight weight)
	{
		return weights[weight];
	}

	public static SkiaSharp.SKFontStyleWidth ToSkiaWidth(this FontStretch stretch)
	{
		return widths[stretch];
	}

	/// <summary>
	/// Any style other than Oblique and Italic becomes Upright.
	/// </summary>
	public static SkiaSharp.SKFontStyleSlant ToSkiaSlant(this FontStyle style)
	{
		return style switch
		{
			FontStyle.Oblique => SkiaSharp.SKFontStyleSlant.Oblique, 
			FontStyle.Italic => SkiaSharp.SKFontStyleSlant.Italic, 
			_ => SkiaSharp.SKFontStyleSlant.Upright, 
		};
	}

	public static SkiaSharp.SKMatrix ToSkiaMatrix(this AffineMatrix matrix)
	{
		// SKMatrix takes scale X, skew X, translate X, then skew Y, scale Y, translate Y, then the
		// perspective row, where 0, 0, 1 keeps it affine. Values narrow from double to float.
		return new SkiaSharp.SKMatrix((float)matrix.ScaleX(), (float)matrix.SkewX(), (float)matrix.OffsetX(), (float)matrix.SkewY(), (float)matrix.ScaleY(), (float)matrix.OffsetY(), 0f, 0f, 1f);
	}

	public static SkiaSharp.SKPoint ToSkiaPoint(this Point2D point)
	{
		return new SkiaSharp.SKPoint((float)point.X(), (float)point.Y());
	}

	/// <summary>
	/// Each figure opens a subpath at its start point. A segment that is not a line becomes a cubic
	/// through its two control points, and only closed figures are closed.
	/// </summary>
	public static SkiaSharp.SKPath ToSkiaPath(this PathData path)
	{
		SkiaSharp.SKPath result = new SkiaSharp.SKPath();
		foreach (ListOwner figure in path.Figures())
		{
			result.MoveTo(SkiaConversions.ToSkiaPoint(figure.StartPoint()));
			foreach (ListItem2 segment in figure.Segments())
			{
				if (segment.IsLine())
				{
					result.LineTo(SkiaConversions.ToSkiaPoint(segment.EndPoint()));
				}
				else
				{
					result.CubicTo(SkiaConversions.ToSkiaPoint(segment.FirstControlPoint()), SkiaConversions.ToSkiaPoint(segment.SecondControlPoint()), SkiaConversions.ToSkiaPoint(segment.EndPoint()));
				}
			}
			if (figure.IsClosed())
			{
				result.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Traces top-left, top-right, bottom-right and bottom-left in that order, then closes the
	/// outline.
	/// </summary>
	public static SkiaSharp.SKPath ToSkiaRectPath(this BoundingBox box)
	{
		SkiaSharp.SKPath sKPath = new SkiaSharp.SKPath();
		sKPath.MoveTo((float)box.TopLeft().X(), (float)box.TopLeft().Y());
		sKPath.LineTo((float)box.TopRight().X(), (float)box.TopRight().Y());
		sKPath.LineTo((float)box.BottomRight().X(), (float)box.BottomRight().Y());
		sKPath.LineTo((float)box.BottomLeft().X(), (float)box.BottomLeft().Y());
		sKPath.Close();
		return sKPath;
	}

	/// <summary>
	/// An empty array returns an empty path and ignores closed, and a single point gives a lone
	/// MoveTo.
	/// </summary>
	public static SkiaSharp.SKPath ToSkiaPolyline(this Point2D[] points, bool closed)
	{
		SkiaSharp.SKPath result = new SkiaSharp.SKPath();
		if (points.Length != 0)
		{
			result.MoveTo((float)points[0].X(), (float)points[0].Y());
			for (int i = 1; i < points.Length; i++)
			{
				result.LineTo((float)points[i].X(), (float)points[i].Y());
			}
			if (closed)
			{
				result.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Each polygon becomes its own subpath through AddPath, and all of them share the closed flag.
	/// </summary>
	public static SkiaSharp.SKPath ToSkiaPolygons(this System.Collections.Generic.IEnumerable<Point2D[]> polygons, bool closed)
	{
		SkiaSharp.SKPath result = new SkiaSharp.SKPath();
		using (System.Collections.Generic.IEnumerator<Point2D[]> enumerator = polygons.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Point2D[] current = enumerator.Current;
				result.AddPath(SkiaConversions.ToSkiaPolyline(current, closed));
			}
		}
		return result;
	}

	public static Point2D ToPoint(this SkiaSharp.SKPoint point)
	{
		return new Point2D(point.X, point.Y);
	}

	/// <summary>
	/// Any value other than Winding falls back to EvenOdd.
	/// </summary>
	public static SkiaSharp.SKPathFillType ToFillType(this FillRule2 fillRule)
	{
		return fillRule switch
		{
			FillRule2.Winding => SkiaSharp.SKPathFillType.Winding, 
			FillRule2.EvenOdd => SkiaSharp.SKPathFillType.EvenOdd, 
			_ => SkiaSharp.SKPathFillType.EvenOdd, 
		};
	}

	/// <summary>
	/// The color's own TryGetRgb resolves the components, and a failure returns SKColor.Empty.
	/// Channels are multiplied by 255 and truncated, so 0.5 becomes 127, and alpha 1.0 gives 255.
	/// </summary>
	public static SkiaSharp.SKColor ToSkiaColor(this FontProperty color, double[] components, double alpha)
	{
		if (!color.TryGetRgb(components, out var red, out var green, out var blue))
		{
			return SkiaSharp.SKColor.Empty;
		}
		return new SkiaSharp.SKColor((byte)(255.0 * red), (byte)(255.0 * green), (byte)(255.0 * blue), (byte)(alpha * 255.0));
	}

	public static SkiaSharp.SKColor ToSkiaColorAlpha(this CellAlignment color, double alpha)
	{
		if (!color.TryGetRgb(out var red, out var green, out var blue))
		{
			return SkiaSharp.SKColor.Empty;
		}
		return new SkiaSharp.SKColor((byte)(255.0 * red), (byte)(255.0 * green), (byte)(255.0 * blue), (byte)(alpha * 255.0));
	}

	/// <summary>
	/// Cap and join values outside the listed cases leave the paint's current setting, and a solid
	/// pattern leaves its PathEffect untouched.
	/// </summary>
	public static void ApplyStrokeStyle(this SkiaSharp.SKPaint paint, double strokeWidth, LineCap cap, LineJoin join, double miterLimit, DashPattern dash, bool autohinted)
	{
		paint.StrokeWidth = (float)strokeWidth;
		switch (cap)
		{
		case LineCap.Butt:
			paint.StrokeCap = SkiaSharp.SKStrokeCap.Butt;
			break;
		case LineCap.Square:
			paint.StrokeCap = SkiaSharp.SKStrokeCap.Square;
			break;
		case LineCap.Round:
			paint.StrokeCap = SkiaSharp.SKStrokeCap.Round;
			break;
		}
		switch (join)
		{
		case LineJoin.Bevel:
			paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Bevel;
			break;
		case LineJoin.Miter:
			paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Miter;
			break;
		case LineJoin.Round:
			paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Round;
			break;
		}
		paint.StrokeMiter = (float)miterLimit;
		if (!dash.IsSolid())
		{
			float[] intervals;
			// Skia dash intervals come in on/off pairs, so an odd-length pattern gets its last
			// value repeated: 3, 2, 1 becomes 3, 2, 1, 1.
			if (dash.Dashes().Count % 2 != 0)
			{
				System.Collections.Generic.List<float> list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(dash.Dashes(), (double value) => (float)value));
				list.Add((float)System.Linq.Enumerable.Last(dash.Dashes()));
				intervals = list.ToArray();
			}
			else
			{
				intervals = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(dash.Dashes(), (double value) => (float)value));
			}
			paint.PathEffect = SkiaSharp.SKPathEffect.CreateDash(intervals, (float)dash.Offset());
		}
		paint.IsAutohinted = autohinted;
	}

	/// <summary>
	/// Chooses the pixel layout from flags checked in order: IsFlipped gives one-byte gray, opaque;
	/// otherwise IsVisible gives unpremultiplied RGBA; otherwise RGB with a padding byte.
	/// </summary>
	public static SkiaSharp.SKBitmap ToSkiaBitmap(this BitmapDescriptor bitmap)
	{
		if (bitmap.IsFlipped())
		{
			return BitmapEncoder.CreateBitmap(bitmap.Pixels(), bitmap.Width(), bitmap.Height(), SkiaSharp.SKColorType.Gray8, SkiaSharp.SKAlphaType.Opaque);
		}
		if (bitmap.IsVisible())
		{
			return BitmapEncoder.CreateBitmap(bitmap.Pixels(), bitmap.Width(), bitmap.Height(), SkiaSharp.SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Unpremul);
		}
		return BitmapEncoder.CreateBitmap(bitmap.Pixels(), bitmap.Width(), bitmap.Height(), SkiaSharp.SKColorType.Rgb888x, SkiaSharp.SKAlphaType.Unpremul);
	}
}
