/*
 * Writes a document or a single page out as a bitmap image, picking the encoder from the export
 * options. Pages reach Write as lazy factories, so a page is rendered only when its factory is
 * invoked. The single-image formats (PNG, JPEG, BMP) invoke just the first factory, while TIFF
 * passes the whole sequence to SaveTiffPages. Each page is drawn by RenderBitmap with a
 * short-lived Skia renderer. Whoever invokes a factory owns the returned bitmap and disposes it
 * after encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class BitmapSource : DocumentWriterBase2, IStreamSerializer
{
  // Constructors
  public BitmapSource()
  {
  }

  // Methods
  private static SKBitmap RenderBitmap(BlockLayout page, ExportOptions2 options, Color background)
  {
    // The renderer lives only for this one page and is disposed in the finally block even if
    // rendering throws; the returned bitmap outlives it and belongs to the caller.
    SkiaCanvasRenderer renderer = new SkiaCanvasRenderer();
    try
    {
      return renderer.RenderPage(page, options, background);
    }
    finally
    {
      ((IDisposable)renderer).Dispose();
    }
  }

  /// <summary>
  /// Dispatches on options.Format(); any format without a case throws NotSupportedException, so
  /// adding a format means adding a case here.
  /// </summary>
  private static void Write(Stream output, ExportOptions2 options, IEnumerable<Func<SKBitmap>> pages)
  {
    switch (options.Format())
    {
      case HZ.Png:
      {
        // Only the first factory is taken, so later pages are never rendered for single-image
        // formats; an empty sequence writes nothing to the stream.
        Func<SKBitmap>? func = pages.FirstOrDefault();
        if (func != null)
        {
          SKBitmap sKBitmap = func();
          try
          {
            // PNG is saved with the quality argument 100.
            BitmapExtensions.SavePng(sKBitmap, output, 100);
          }
          finally
          {
            sKBitmap?.Dispose();
          }
        }

        break;
      }

      case HZ.Jpeg:
      {
        Func<SKBitmap>? func = pages.FirstOrDefault();
        if (func != null)
        {
          SKBitmap sKBitmap = func();
          try
          {
            // JPEG is saved at quality 90.
            BitmapExtensions.SaveJpeg(sKBitmap, output, 90);
          }
          finally
          {
            sKBitmap?.Dispose();
          }
        }

        break;
      }

      case HZ.Tiff:
      {
        Hc compression = options.Compression();
        // Maps the compression option to a pixel layout: Grayscale gives Gray8, Rgba gives
        // Rgba8888 and every other value gives Rgb888x.
        SKColorType colorType = ((compression != Hc.Grayscale) ? ((compression == Hc.Rgba) ? SKColorType.Rgba8888 : SKColorType.Rgb888x) : SKColorType.Gray8);
        CompressionKind compressionKind;
        // Maps the filter option to a TIFF compression scheme; any value not listed falls back to
        // LZW.
        switch (options.Filter())
        {
          case Qj.G3:
            compressionKind = CompressionKind.CCITTFAX3;
            break;
          case Qj.G4:
            compressionKind = CompressionKind.CCITTFAX4;
            break;
          case Qj.Rle:
            compressionKind = CompressionKind.CCITTRLE;
            break;
          case Qj.Flate:
            compressionKind = CompressionKind.DEFLATE;
            break;
          case Qj.None:
            compressionKind = CompressionKind.NONE;
            break;
          default:
            compressionKind = CompressionKind.LZW;
            break;
        }

        // The factories are handed over unevaluated, so rendering of each page happens inside
        // SaveTiffPages together with the DPI values from the options.
        BitmapExtensions.SaveTiffPages(pages, output, compressionKind, colorType, options.HorizontalDpi(), options.VerticalDpi());
        break;
      }

      case HZ.Gif:
        BitmapExtensions.SaveMultiPageTiff(pages, output, options.BitDepth(), true);
        break;

      case HZ.Bmp:
      {
        Func<SKBitmap>? func = pages.FirstOrDefault();
        if (func != null)
        {
          SKBitmap sKBitmap = func();
          try
          {
            Hc compression = options.Compression();
            // Uses the same compression-to-pixel-layout mapping as the TIFF branch.
            SKColorType colorType = ((compression != Hc.Grayscale) ? ((compression == Hc.Rgba) ? SKColorType.Rgba8888 : SKColorType.Rgb888x) : SKColorType.Gray8);
            BitmapExtensions.SaveBmp(sKBitmap, output, colorType, options.HorizontalDpi(), options.VerticalDpi());
          }
          finally
          {
            sKBitmap?.Dispose();
          }
        }

        break;
      }

      default:
        // The message joins the unsupported format value with an embedded string.
        throw new NotSupportedException($"{options.Format()}{EmbeddedStrings.GetString(-1351953679)}");
    }
  }

  public void SWFgZ(PathBuilder2 source, Stream output, FileHandler handler)
  {
    ExportOptions2 options = (ExportOptions2)handler;
    // Wraps the single page in a one-element array of factories, so rendering is deferred until
    // Write needs the bitmap; the background passed is Color.N.
    BitmapSource.Write(output, options, new Func<SKBitmap>[1]
    {
      () => BitmapSource.RenderBitmap(source.Source(), options, Color.N)
    });
  }

  public void Save(DocumentModel document, Stream output, FileHandler handler)
  {
    // Both the options and the page sequence come from the same handler cast, so the pages are
    // enumerated with the options they will be written with.
    BitmapSource.Write(output, (ExportOptions2)handler, BitmapSource.EnumeratePages(document, (ExportOptions2)handler));
  }
}
