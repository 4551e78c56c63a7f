/*
 * Renders document pages to an image stream with SkiaSharp. Save picks the output format, pixel
 * layout and pages from the export settings, then hands either one rendered bitmap or a sequence
 * of deferred render calls to the BitmapExtensions writers. RenderPage sizes a bitmap from the
 * page box, rotation and settings, draws the page content and then each child that yields a
 * ShapeFeature, and may stamp a line of text in the corner. One ShaderCache is shared by every
 * render within a single Save call.
 */
using SkiaSharp;
using System;
using System.IO;
using System.Linq;

internal static class ImageExporter
{
	public static void Save(Document4 document, Stream output, ExportSettings options)
	{
		using ShaderCache shaderCache = new ShaderCache();
		// A NaN setting means no resolution was given, so each axis falls back to 300 dpi on its
		// own: Threshold sets x and Ceiling sets y.
		double dpiX = ((!double.IsNaN(options.Threshold())) ? options.Threshold() : 300.0);
		double dpiY = ((!double.IsNaN(options.Ceiling())) ? options.Ceiling() : 300.0);
		switch (options.CreateInstance())
		{
		// Kernel() picks the pixel format and alpha mode. Only the unpremultiplied choices (YCbCr,
		// CMYK, ICCLab and the default) let RenderPage clear to transparent.
		case cH.Png:
		{
			(SKColorType colorType, SKAlphaType alphaType) = options.Kernel() switch
			{
				Wr.YCbCr => (SKColorType.Bgra8888, SKAlphaType.Unpremul), 
				Wr.BlackIsZero => (SKColorType.Gray8, SKAlphaType.Premul), 
				Wr.RGB => (SKColorType.Bgra8888, SKAlphaType.Premul), 
				Wr.RGBPalette => (SKColorType.RgbaF32, SKAlphaType.Premul), 
				Wr.TransparencyMask => (SKColorType.RgbaF32, SKAlphaType.Premul), 
				Wr.CMYK => (SKColorType.Rgba8888, SKAlphaType.Unpremul), 
				Wr.WhiteIsZero => (SKColorType.Rgb565, SKAlphaType.Premul), 
				Wr.ICCLab => (SKColorType.RgbaF32, SKAlphaType.Unpremul), 
				_ => (SKColorType.Rgba8888, SKAlphaType.Unpremul), 
			};
			using SKBitmap bitmap = RenderPage((options.Levels() != null && options.Levels().Length != 0) ? document.GetPageCollection()[options.Levels()[0]] : document.GetPageCollection()[options.Padding()], shaderCache, options, colorType, alphaType, dpiX, dpiY);
			// A single-image format renders one page. That page is the first index in Levels()
			// when that list is non-empty, otherwise the page at index Padding(). Any further
			// Levels() entries are ignored.
			BitmapExtensions.SavePng(bitmap, output, 100);
			return;
		}
		case cH.Jpeg:
		{
			SKColorType colorType = options.Kernel() switch
			{
				Wr.YCbCr => SKColorType.Bgra8888, 
				Wr.BlackIsZero => SKColorType.Gray8, 
				Wr.RGB => SKColorType.Bgra8888, 
				Wr.WhiteIsZero => SKColorType.Rgb565, 
				_ => SKColorType.Rgba8888, 
			};
			using SKBitmap bitmap = RenderPage((options.Levels() != null && options.Levels().Length != 0) ? document.GetPageCollection()[options.Levels()[0]] : document.GetPageCollection()[options.Padding()], shaderCache, options, colorType, SKAlphaType.Premul, dpiX, dpiY);
			BitmapExtensions.SaveJpeg(bitmap, output, options.Quality());
			return;
		}
		case cH.Tiff:
		{
			(SKColorType colorType, SKAlphaType alphaType) = options.Kernel() switch
			{
				Wr.BlackIsZero => (SKColorType.Gray8, SKAlphaType.Premul), 
				Wr.Separated => (SKColorType.Rgb888x, SKAlphaType.Premul), 
				_ => (SKColorType.Rgba8888, SKAlphaType.Unpremul), 
			};
			CompressionKind compression = options.Filter() switch
			{
				ep.CcittGroup3 => CompressionKind.CCITTFAX3, 
				ep.CcittGroup4 => CompressionKind.CCITTFAX4, 
				ep.CcittRle => CompressionKind.CCITTRLE, 
				ep.Deflate => CompressionKind.DEFLATE, 
				ep.None => CompressionKind.NONE, 
				_ => CompressionKind.LZW, 
			};
			// Multi-page output renders either exactly the pages listed in Levels(), in that order
			// and with repeats kept, or a run of Scale() pages starting at Padding(). Skip and
			// Take shorten the run when it passes the end.
			if (options.Levels() != null && options.Levels().Length != 0)
			{
				// Each page becomes a Func<SKBitmap> rather than a bitmap, so a page is rendered
				// only when the writer invokes its factory. The factories capture shaderCache,
				// which is disposed when Save returns.
				BitmapExtensions.SaveTiffPages(Enumerable.Select(Enumerable.Select(options.Levels(), (int index) => document.GetPageCollection()[index]), (RotatedElement page) => new Func<SKBitmap>(() => RenderPage(page, shaderCache, options, colorType, alphaType, dpiX, dpiY))), output, compression, colorType, dpiX, dpiY);
			}
			else
			{
				BitmapExtensions.SaveTiffPages(Enumerable.Select(Enumerable.Take(Enumerable.Skip(document.GetPageCollection(), options.Padding()), options.Scale()), (RotatedElement page) => new Func<SKBitmap>(() => RenderPage(page, shaderCache, options, colorType, alphaType, dpiX, dpiY))), output, compression, colorType, dpiX, dpiY);
			}
			break;
		}
		case cH.Gif:
			if (options.Levels() != null && options.Levels().Length != 0)
			{
				BitmapExtensions.SaveMultiPageTiff(Enumerable.Select(Enumerable.Select(options.Levels(), (int index) => document.GetPageCollection()[index]), (RotatedElement page) => new Func<SKBitmap>(() => RenderPage(page, shaderCache, options, SKColorType.Bgra8888, SKAlphaType.Premul, dpiX, dpiY))), output, options.Delay(), true);
			}
			else
			{
				BitmapExtensions.SaveMultiPageTiff(Enumerable.Select(Enumerable.Take(Enumerable.Skip(document.GetPageCollection(), options.Padding()), options.Scale()), (RotatedElement page) => new Func<SKBitmap>(() => RenderPage(page, shaderCache, options, SKColorType.Bgra8888, SKAlphaType.Premul, dpiX, dpiY))), output, options.Delay(), true);
			}
			break;
		case cH.Bmp:
		{
			SKColorType colorType = ((options.Kernel() == Wr.BlackIsZero) ? SKColorType.Gray8 : SKColorType.Rgb888x);
			using SKBitmap bitmap = RenderPage((options.Levels() != null && options.Levels().Length != 0) ? document.GetPageCollection()[options.Levels()[0]] : document.GetPageCollection()[options.Padding()], shaderCache, options, colorType, SKAlphaType.Premul, dpiX, dpiY);
			BitmapExtensions.SaveBmp(bitmap, output, null, null, null);
			break;
		}
		default:
			throw new NotSupportedException($"{options.CreateInstance()}{EmbeddedStrings.GetString(-1351953679)}");
		}
	}

	private static SKBitmap RenderPage(RotatedElement page, ShaderCache shaderCache, ExportSettings options, SKColorType colorType, SKAlphaType alphaType, double dpiX, double dpiY)
	{
		Rectangle mediaBox = Rectangle.Z(((SceneNode)page).GetMediaBox());
		double scale = page.GetScale();
		int rotation;
		// Page size is the media box times the page scale, with the sides swapped for quarter
		// turns. Math.Abs(rotation % 360) makes -90 and 450 both give 90, while 180 and -180 keep
		// the order.
		Size2D2 pageSize = (((rotation = Math.Abs(page.GetRotation() % 360)) != 90 && rotation != 270) ? new Size2D2(mediaBox.U() * scale, mediaBox.b() * scale) : new Size2D2(mediaBox.b() * scale, mediaBox.U() * scale));
		// If both pixel settings are NaN, the size comes from page size and dpi through
		// GraphTraversal.Z. If only Tolerance is set, it is the height and the width follows the
		// page ratio: a 612x792 page with 1000 gives about 773x1000. If only Resolution is set, it
		// is the width. If both are set, they are used as given, even if the ratio changes.
		Size2D2 pixelSize = (double.IsNaN(options.Resolution()) && double.IsNaN(options.Tolerance())) ? new Size2D2(GraphTraversal.Z(pageSize.Width(), dpiX), GraphTraversal.Z(pageSize.Height(), dpiY)) : (double.IsNaN(options.Resolution()) ? new Size2D2(options.Tolerance() * pageSize.Width() / pageSize.Height(), options.Tolerance()) : (double.IsNaN(options.Tolerance()) ? new Size2D2(options.Resolution(), options.Resolution() * pageSize.Height() / pageSize.Width()) : new Size2D2(options.Resolution(), options.Tolerance())));
		// If either side is over 22000 pixels, both sides shrink by the same factor. For example,
		// 44000x11000 gives a factor of 0.5 and 22000x5500, which keeps the ratio.
		if (pixelSize.Width() > 22000.0 || pixelSize.Height() > 22000.0)
		{
			double factor = Math.Min(22000.0 / pixelSize.Width(), 22000.0 / pixelSize.Height());
			pixelSize = new Size2D2(pixelSize.Width() * factor, pixelSize.Height() * factor);
		}
		SKBitmap sKBitmap = new SKBitmap((int)pixelSize.Width(), (int)pixelSize.Height(), colorType, alphaType);
		using SKCanvas sKCanvas = new SKCanvas(sKBitmap);
		// A transparent background needs both an unpremultiplied format and the Transparent()
		// setting; every other case starts white.
		sKCanvas.Clear((alphaType == SKAlphaType.Unpremul && options.Transparent()) ? SKColors.Transparent : SKColors.White);
		// A negated y scale with an offset by the page height flips the page vertically into the
		// bitmap. The page's own transform matrix is then combined with it.
		Matrix2D transform = new Matrix2D(pixelSize.Width() / pageSize.Width(), 0.0, 0.0, (0.0 - pixelSize.Height()) / pageSize.Height(), 0.0, 0.0);
		transform.Translate(0.0, 0.0 - pageSize.Height());
		transform = Matrix2D.Multiply(page.GetTransformMatrix(), transform);
		CanvasRenderer2 renderer = new CanvasRenderer2(sKCanvas, shaderCache);
		page.GetCachedView().WriteStyle(renderer, transform);
		Document4 document = ((ClonableNode)((DeferredBase)page).GetOrCreateResult()).ValidateWritable();
		foreach (ClonedObject child in page.GetParent())
		{
			ShapeFeature feature = child.Z().jul();
			if (feature != null)
			{
				// Style data falls back from the feature to the document's annotation registry and
				// then to Registry.Instance.
				Registry registry = feature.GetStyleData() ?? document.GetAnnotations().mvt(false) ?? Registry.Instance;
				Document3 appearance = Document3.FromSource(feature, new ElementProperties(), true, registry);
				Matrix2D featureMatrix = feature.GetBounds();
				Rectangle bounds = featureMatrix.TransformQuad(Rectangle.Z(feature.GetRoot()));
				BoundingBox target = child.meq();
				// placement moves the feature's transformed box onto the child's target box and
				// scales by the size ratio. With bounds.kuj() 0, kul() 10 and a target 50 wide, x
				// scales by 5.
				Matrix2D placement = Matrix2D.CreateTranslation(target.MinX() - bounds.kuj(), target.MinY() - bounds.kuk());
				placement.ScaleAt(target.Width() / (bounds.kul() - bounds.kuj()), target.Height() / (bounds.kum() - bounds.kuk()), 0.0, 0.0);
				Matrix2D combined = feature.GetBounds() * placement;
				renderer.Reset();
				appearance.WriteStyle(renderer, combined * transform);
			}
		}
		if (Document4.GetCompatibility() != 0)
		{
			using SKPaint sKPaint = new SKPaint
			{
				Color = SKColors.Red,
				IsAntialias = true,
				TextSize = 12f
			};
			string text = EmbeddedStrings.GetString(-1351951539);
			// SetMatrix replaces the page transform with a plain pixel-per-unit scale and no y
			// flip, so the text at (5, 14) lands near the bitmap's top-left corner.
			sKCanvas.SetMatrix(SKMatrix.CreateScale((float)(pixelSize.Width() / pageSize.Width()), (float)(pixelSize.Height() / pageSize.Height())));
			SKRect sKRect = default(SKRect);
			sKPaint.MeasureText(text, ref sKRect);
			SKPoint sKPoint = new SKPoint(5f, 14f);
			sKCanvas.DrawText(text, sKPoint, sKPaint);
		}
		return sKBitmap;
	}
}
