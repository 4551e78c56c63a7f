/// <summary>
/// Converts the program's matrices, bounds, path segments, point arrays, colors, brushes and image
/// formats into SkiaSharp types. The methods share no state. Segment conversion walks the items in
/// order and tracks the current point. Paint conversion picks a solid color, a bitmap shader or
/// transparency.
/// </summary>
internal static class DrawingExtensions
{
	public static SkiaSharp.SKMatrix ToSKMatrix(this AffineMatrix matrix)
	{
		// Elements 0, 2 and 4 fill the first row (scale X, skew X, translate X) and 1, 3 and 5
		// fill the second, under the fixed affine row 0, 0, 1.
		return new SkiaSharp.SKMatrix((float)matrix[0], (float)matrix[2], (float)matrix[4], (float)matrix[1], (float)matrix[3], (float)matrix[5], 0f, 0f, 1f);
	}

	public static SkiaSharp.SKRect ToSKRect(this Bounds bounds)
	{
		// SKRect takes left, top, right, bottom, so Z, C, u and y are used in that order.
		return new SkiaSharp.SKRect((float)bounds.Z(), (float)bounds.C(), (float)bounds.u(), (float)bounds.y());
	}

	public static SkiaSharp.SKPath ToSKPath(this IElementSink sink)
	{
		SkiaSharp.SKPath sKPath = new SkiaSharp.SKPath();
		// The current point starts at the origin, so an arc that comes before any move is placed
		// relative to (0, 0).
		Point2D lk2 = new Point2D(0.0, 0.0);
		foreach (ModelBase item in sink)
		{
			// Segment kinds with no case below add nothing to the path.
			switch (item.Kind())
			{
			case ScopeKind.M:
			{
				lk2 = (item as MoveSegment).Z();
				sKPath.MoveTo((float)lk2.Z(), (float)lk2.u());
				break;
			}
			case ScopeKind.L:
			{
				Point2D lk4 = (item as ScopeWrapper).Inner();
				sKPath.LineTo((float)lk4.Z(), (float)lk4.u());
				lk2 = lk4;
				break;
			}
			case ScopeKind.Z:
				sKPath.Close();
				break;
			case ScopeKind.u:
			{
				Margins2 hk2 = (Margins2)item;
				Point2D[] array = ArcApproximator.Z(hk2.Bottom(), hk2.Left(), hk2.Top(), hk2.Right());
				if (array.Length != 0)
				{
					AffineMatrix matrix = new AffineMatrix();
					// Shifts the whole arc so that its start lands on the current point. For
					// example, a start of (10, 0) with a current point of (3, 4) translates by
					// (-7, 4). The points after it are then read three at a time, as two control
					// points and an end point.
					matrix.Translate(0.0 - array[0].Z() + lk2.Z(), 0.0 - array[0].u() + lk2.u());
					array = matrix.TransformAll(array);
					for (int i = 1; i < array.Length; i += 3)
					{
						sKPath.CubicTo((float)array[i].Z(), (float)array[i].u(), (float)array[i + 1].Z(), (float)array[i + 1].u(), (float)array[i + 2].Z(), (float)array[i + 2].u());
						lk2 = array[i + 2];
					}
				}
				break;
			}
			case ScopeKind.y:
			{
				Point2D lk5 = (item as TripleGroup).First();
				Point2D lk6 = (item as TripleGroup).Second();
				Point2D lk3 = (item as TripleGroup).Third();
				sKPath.CubicTo((float)lk5.Z(), (float)lk5.u(), (float)lk6.Z(), (float)lk6.u(), (float)lk3.Z(), (float)lk3.u());
				lk2 = lk3;
				break;
			}
			case ScopeKind.U:
			{
				Point2D lk7 = (item as BinaryPair).Left();
				Point2D lk8 = (item as BinaryPair).Right();
				sKPath.QuadTo((float)lk7.Z(), (float)lk7.u(), (float)lk8.Z(), (float)lk8.u());
				lk2 = lk8;
				break;
			}
			}
		}
		return sKPath;
	}

	public static SkiaSharp.SKPath ToSKPath(this Point2D[] points, bool close)
	{
		SkiaSharp.SKPath sKPath = new SkiaSharp.SKPath();
		// An empty array gives an empty path, and close applies only when there is at least one
		// point.
		if (points.Length != 0)
		{
			sKPath.MoveTo((float)points[0].Z(), (float)points[0].u());
			for (int i = 1; i < points.Length; i++)
			{
				sKPath.LineTo((float)points[i].Z(), (float)points[i].u());
			}
			if (close)
			{
				sKPath.Close();
			}
		}
		return sKPath;
	}

	public static SkiaSharp.SKColor ResolveColor(this Color color, Color fallback)
	{
		// If either mao() or map() is true, the fallback is used. The channels are then passed as
		// red, green, blue and alpha.
		color = ((color.mao() || color.map()) ? fallback : color);
		return new SkiaSharp.SKColor(color.u(), color.C(), color.y(), color.Z());
	}

	public static SkiaSharp.SKPaint ToSKPaint(this ChainBuilder brush, Color fallback)
	{
		SkiaSharp.SKPaint sKPaint = new SkiaSharp.SKPaint();
		if (brush is NestedStyleState)
		{
			sKPaint.Color = (brush as NestedStyleState).Fork().ResolveColor(fallback);
			return sKPaint;
		}
		ImageFill fill = brush as ImageFill;
		// An image fill whose format is defined becomes a bitmap shader. A TIFF image is first
		// converted to PNG through BitmapConverter.
		if (fill != null && fill.Fork().Z() != ImageFormat.Undefined)
		{
			Image pk = fill.Fork();
			if (pk.Z() == ImageFormat.Tiff)
			{
				pk = BitmapConverter.ConvertFormat(pk, ImageFormat.Png, 100);
			}
			using (System.IO.MemoryStream memoryStream = pk.kwd())
			{
				if (memoryStream.Length != 0L)
				{
					sKPaint.Shader = SkiaSharp.SKShader.CreateBitmap(SkiaSharp.SKBitmap.Decode(memoryStream));
					return sKPaint;
				}
			}
		}
		// Transparent paint results from any other brush, and from an image fill whose stream is
		// empty.
		sKPaint.Color = SkiaSharp.SKColor.Empty;
		return sKPaint;
	}

	public static SkiaSharp.SKEncodedImageFormat? ToEncodedFormat(this ImageFormat format)
	{
		// Formats other than these four map to null, so callers must handle having no Skia
		// encoder.
		return format switch
		{
			ImageFormat.Png => SkiaSharp.SKEncodedImageFormat.Png, 
			ImageFormat.Jpeg => SkiaSharp.SKEncodedImageFormat.Jpeg, 
			ImageFormat.Bmp => SkiaSharp.SKEncodedImageFormat.Bmp, 
			ImageFormat.Gif => SkiaSharp.SKEncodedImageFormat.Gif, 
			_ => null, 
		};
	}
}
