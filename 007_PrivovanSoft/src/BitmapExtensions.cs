/*
 * SkiaSharp bitmap helpers: canvas-based resize, rotate and crop that each return a new bitmap;
 * JPEG and PNG encoding with a clamped quality; a hand-built BMP writer for 8-bit grayscale or
 * 24-bit output; two multi-page TIFF writers that take a sequence of bitmap factories; and a
 * wrapper that exposes a byte array as a bitmap without copying. The transform methods draw into a
 * freshly allocated bitmap of the source's color and alpha type and dispose their canvas in a
 * finally block. The TIFF writers call each factory only when iteration reaches it and dispose
 * that bitmap before the next one, so only one page is alive at a time.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;

static class BitmapExtensions
{
    /// <summary>
    /// Allocates width × height in the source's color and alpha type and draws the source unscaled
    /// at the top-left. A larger target keeps cleared pixels to the right and below, and a smaller
    /// one clips the source.
    /// </summary>
    public static SKBitmap Resize(this SKBitmap bmp, int width, int height)
    {
        SKBitmap result = new SKBitmap(width, height, bmp.ColorType, bmp.AlphaType);
        SKCanvas canvas = new SKCanvas(result);
        try
        {
            // Clear with no color leaves transparent pixels wherever the source does not reach.
            canvas.Clear();
            canvas.DrawBitmap(bmp, new SKPoint());
        }
        finally
        {
            canvas.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Sizes the output to the bounding box of the rotated source. The local named cos holds |sin
    /// θ| and sin holds |cos θ|, so newWidth = |cos θ|·w + |sin θ|·h. For a 200×100 bitmap at 30°,
    /// newWidth = (int)(0.866·200 + 0.5·100) = 223 and newHeight = (int)(0.866·100 + 0.5·200) =
    /// 186.
    /// </summary>
    public static SKBitmap Rotate(this SKBitmap bmp, double angle)
    {
        double angleRadians = Math.PI * angle / 180.0;
        float cos = (float)Math.Abs(Math.Sin(angleRadians));
        float sin = (float)Math.Abs(Math.Cos(angleRadians));
        var w = bmp.Width;
        var h = bmp.Height;
        var newWidth = (int)(sin * w + cos * h);
        var newHeight = (int)(sin * h + cos * w);
        SKBitmap result = new SKBitmap(newWidth, newHeight, bmp.ColorType, bmp.AlphaType);
        SKCanvas canvas = new SKCanvas(result);
        try
        {
            canvas.Clear();
            // These steps put the source's centre on the output's centre: move the origin to the
            // output centre, rotate about it, then shift back by half the source size. The halves
            // use integer division, so odd sizes can sit half a pixel off.
            canvas.Translate(newWidth / 2, newHeight / 2);
            canvas.RotateDegrees((float)angle);
            canvas.Translate(-w / 2, -h / 2);
            canvas.DrawBitmap(bmp, new SKPoint());
        }
        finally
        {
            canvas.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Trims left and top pixels from the near edges and right and bottom pixels from the far
    /// edges. A 100×80 source with (10, 5, 20, 15) gives the rectangle (10, 5)–(80, 65), so the
    /// result is 70×60. If the margins leave no area, an empty SKBitmap is returned instead of
    /// throwing.
    /// </summary>
    public static SKBitmap Crop(this SKBitmap bmp, int left, int top, int right, int bottom)
    {
        float x = left;
        float y = top;
        float w = bmp.Width - right;
        float h = bmp.Height - bottom;
        var rect = new SKRect(x, y, w, h);
        if (rect.Width <= 0 || rect.Height <= 0)
        {
            return new SKBitmap();
        }
        SKBitmap result = new SKBitmap((int)rect.Width, (int)rect.Height, bmp.ColorType, bmp.AlphaType);
        SKCanvas canvas = new SKCanvas(result);
        try
        {
            canvas.Clear();
            // The whole source is drawn into a rect-sized destination and then scaled by
            // source/rect size, which undoes the shrink. Pixels therefore land at their original
            // scale, shifted by (-left, -top); in the example the scale is 100/70 by 80/60.
            canvas.Translate(-x, -y);
            canvas.Scale((float)(bmp.Width / rect.Width), (float)(bmp.Height / rect.Height));
            canvas.DrawBitmap(bmp, new SKRect(0f, 0f, bmp.Width, bmp.Height), new SKRect(0f, 0f, rect.Width, rect.Height));
            return result;
        }
        finally
        {
            canvas.Dispose();
        }
    }

    /// <summary>
    /// Quality is clamped to 1..100 before encoding: 0 becomes 1 and 150 becomes 100.
    /// </summary>
    public static void SaveJpeg(this SKBitmap bmp, Stream stream, int qualityLevel)
    {
        var quality = Math.Max(1, Math.Min(qualityLevel, 100));
        bmp.Encode(stream, SKEncodedImageFormat.Jpeg, quality);
    }

    /// <summary>
    /// Uses the same 1..100 clamp as SaveJpeg, passed to the PNG encoder.
    /// </summary>
    public static void SavePng(this SKBitmap bmp, Stream stream, int qualityLevel)
    {
        var quality = Math.Max(1, Math.Min(qualityLevel, 100));
        bmp.Encode(stream, SKEncodedImageFormat.Png, quality);
    }

    /// <summary>
    /// Writes an uncompressed bottom-up BMP: a 54-byte header, a 256-entry grayscale palette for
    /// 8-bit output, then rows padded to four bytes. A null, NaN or infinite DPI falls back to 300.
    /// </summary>
    public static void SaveBmp(this SKBitmap bmp, Stream stream, SKColorType? saveAs = null,
                               double? xDpi = null, double? yDpi = null)
    {
        const double defX = 300;
        const double defY = 300;
        xDpi ??= defX;
        if (double.IsInfinity((double)xDpi)
            || double.IsNaN((double)xDpi))
        {
            xDpi = defX;
        }
        yDpi ??= defY;
        if (double.IsInfinity((double)yDpi)
            || double.IsNaN((double)yDpi))
        {
            yDpi = defY;
        }
        // 54 is a 14-byte file header plus a 40-byte info header, matching the header-size value
        // written at offset 14.
        const int HeaderSize = 54;

        // Output depth follows the source: 1-byte pixels stay 8-bit and anything else becomes
        // 24-bit. saveAs overrides this only for Rgba8888 or Gray8; other saveAs values leave the
        // choice alone.
        int bytesPerPixel = bmp.BytesPerPixel == 1 ? 1 : 3;
        if (saveAs.HasValue)
        {
            switch (saveAs)
            {
                case SKColorType.Rgba8888:
                    bytesPerPixel = 3;
                    break;
                case SKColorType.Gray8:
                    bytesPerPixel = 1;
                    break;
                default:
                    break;
            }
        }
        // Pixels are copied out once. Rows are later addressed by RowBytes, not by width.
        byte[] imageData = bmp.PeekPixels().GetPixelSpan().ToArray();
        // BMP rows are padded to a multiple of four bytes: width 10 at 24 bits gives (30 + 3) / 4
        // * 4 = 32.
        int stride = (bmp.Width * bytesPerPixel + 3) / 4 * 4;
        int imageDataSize = stride * bmp.Height;
        // Allocated once and reused for every output row.
        byte[] pixelLine = new byte[stride];

        // 256 palette entries of four bytes each.
        int paletteSize = bytesPerPixel == 1 ? 1024 : 0;

        int fileSize = HeaderSize + imageDataSize + paletteSize;

        byte[] header = new byte[HeaderSize];
        // Signature bytes. The fields after them go through BitConverter, so they come out in
        // machine byte order.
        header[0] = 0x42;
        header[1] = 0x4D;

        // File size
        Array.Copy(BitConverter.GetBytes(fileSize), 0, header, 2, 4);

        // File offset to Raster Data
        Array.Copy(BitConverter.GetBytes(HeaderSize + paletteSize), 0, header, 10, 4);

        // Bitmap Header Size
        Array.Copy(BitConverter.GetBytes(40), 0, header, 14, 4);

        // Width
        Array.Copy(BitConverter.GetBytes(bmp.Width), 0, header, 18, 4);

        // Height
        Array.Copy(BitConverter.GetBytes(bmp.Height), 0, header, 22, 4);

        // Planes
        Array.Copy(BitConverter.GetBytes((ushort)1), 0, header, 26, 2);

        // Bits per pixel
        Array.Copy(BitConverter.GetBytes((ushort)(bytesPerPixel * 8)), 0, header, 28, 2);

        // Compression: no compression:
        Array.Copy(BitConverter.GetBytes(0), 0, header, 30, 4);

        // Image Size
        Array.Copy(BitConverter.GetBytes(imageDataSize), 0, header, 34, 4);

        // Resolution Horizontal
        Array.Copy(BitConverter.GetBytes((uint)((double)xDpi / 25.4 * 1000.0)), 0, header, 38, 4);

        // Resolution Vertical
        Array.Copy(BitConverter.GetBytes((uint)((double)yDpi / 25.4 * 1000.0)), 0, header, 42, 4);

        // Number of Colors:
        Array.Copy(BitConverter.GetBytes(bytesPerPixel == 1 ? 256 : 0), 0, header, 46, 4);

        // Important Colors:
        Array.Copy(BitConverter.GetBytes(bytesPerPixel == 1 ? 256 : 0), 0, header, 50, 4);

        // The header is complete here. Its resolution fields hold pixels per metre (dpi / 25.4 ×
        // 1000), so 300 dpi is stored as 11811.
        stream.Write(header, 0, header.Length);

        // The palette maps index i to (i, i, i) with a fourth byte of 255, so 8-bit values are
        // written unchanged as gray levels.
        if (bytesPerPixel == 1)
        {
            byte[] colour = new byte[] { 0, 0, 0, 255 };
            for (int i = 0; i < 256; i++)
            {
                colour[0] = (byte)i;
                colour[1] = (byte)i;
                colour[2] = (byte)i;

                stream.Write(colour, 0, 4);
            }
        }

        // stride2 is the source row length and step the source pixel size; both can differ from
        // the output's stride and bytesPerPixel.
        var stride2 = bmp.RowBytes;
        var step = bmp.BytesPerPixel;

        // Rows go out last to first because a positive height in the header means bottom-up
        // storage.
        for (int y = bmp.Height - 1; y >= 0; y--)
        {
            var a = y * stride2;

            // x steps through source pixels and z marks the end of the matching output pixel;
            // bytes are copied in reverse order unless the source is already BGRA, so the output
            // is B,G,R; a source pixel narrower than the output repeats its last byte.
            for (int x = 0, z = bytesPerPixel; x < stride2; x += step, z += bytesPerPixel)
            {
                for (int i = 0; i < bytesPerPixel; i++)
                {
                    pixelLine[bmp.ColorType == SKColorType.Bgra8888 ? z - bytesPerPixel + i : z - i - 1] = imageData[a + x + Math.Min(i, step - 1)];
                }
            }

            // Always writes the padded output stride, not the source row length.
            stream.Write(pixelLine, 0, stride);
        }
    }

    /// <summary>
    /// Hands MultiPageWriter the output stream, then maxWidth, then 0 or -1 depending on zip, in
    /// that order. It then passes each frame and finally calls the parameterless Z(). Each factory
    /// is called only when reached, and its bitmap is disposed right after being passed on.
    /// </summary>
    public static void SaveMultiPageTiff(this IEnumerable<Func<SKBitmap>> enumerator, Stream outStream,
                                         int maxWidth, bool zip = true)
    {
        using var writer = new MultiPageWriter();
        writer.Z(outStream);
        writer.Z(maxWidth);
        writer.C(zip ? 0 : -1);

        foreach (var fn in enumerator)
        {
            using var frame = fn();
            writer.Z(frame);
        }

        writer.Z();
    }

    /// <summary>
    /// Writes one TIFF page per factory, each as a single strip (ROWSPERSTRIP = height) with 8-bit
    /// samples. Compression is LZW unless saveAs is given, and DPI defaults to 300 when null, NaN
    /// or infinite.
    /// </summary>
    public static void SaveTiffPages(this IEnumerable<Func<SKBitmap>> enumerator, Stream outStream,
                                     CompressionKind? saveAs, SKColorType? saveAsPixelFormat,
                                     double? xDpi = null, double? yDpi = null)
    {
        const double defX = 300;
        const double defY = 300;
        xDpi ??= defX;
        if (double.IsInfinity((double)xDpi)
            || double.IsNaN((double)xDpi))
        {
            xDpi = defX;
        }
        yDpi ??= defY;
        if (double.IsInfinity((double)yDpi)
            || double.IsNaN((double)yDpi))
        {
            yDpi = defY;
        }

        using var tif = BufferedStreamReader.Z(EmbeddedStrings.GetString(-1351912127), EmbeddedStrings.GetString(-1351912079), outStream, new StreamAccessor());
        int pageNumber = 0;
        foreach (var fn in enumerator)
        {
            using var bmp = fn();

            var photometric = PhotometricKind.RGB;
            var samplesPerPixel = 1;

            // The sample count comes only from saveAsPixelFormat, not from the bitmap. Rgba8888
            // gives 4 RGB samples, Rgb888x gives 3, and null or any other value gives one
            // MINISBLACK sample, so each bitmap's bytes must already match that layout.
            switch (saveAsPixelFormat ?? SKColorType.Gray8)
            {
                case SKColorType.Rgba8888:
                    samplesPerPixel = 4;
                    break;
                case SKColorType.Rgb888x:
                    samplesPerPixel = 3;
                    break;
                default:
                    samplesPerPixel = 1;
                    photometric = PhotometricKind.MINISBLACK;
                    break;
            }

            tif.Z(CompressionOptions.IMAGEWIDTH, new object[] { bmp.Width });
            tif.Z(CompressionOptions.IMAGELENGTH, new object[] { bmp.Height });
            tif.Z(CompressionOptions.ROWSPERSTRIP, new object[] { bmp.Height });
            tif.Z(CompressionOptions.XRESOLUTION, new object[] { (double)xDpi });
            tif.Z(CompressionOptions.YRESOLUTION, new object[] { (double)yDpi });
            tif.Z(CompressionOptions.RESOLUTIONUNIT, new object[] { MeasurementUnit.INCH });
            tif.Z(CompressionOptions.COMPRESSION, new object[] { saveAs ?? CompressionKind.LZW });
            tif.Z(CompressionOptions.ORIENTATION, new object[] { AnchorPoint.TOPLEFT });
            tif.Z(CompressionOptions.PLANARCONFIG, new object[] { PlanarConfiguration.CONTIG });
            tif.Z(CompressionOptions.SUBFILETYPE, new object[] { PageKind.PAGE });
            // pageNumber++ passes the current index and then advances it, so pages are numbered 0,
            // 1, 2 and so on; the second value is always 0.
            tif.Z(CompressionOptions.PAGENUMBER, new object[] { pageNumber++, 0 });
            tif.Z(CompressionOptions.PHOTOMETRIC, new object[] { photometric });
            // FILLORDER is set only for single-sample pages.
            if (samplesPerPixel == 1)
            {
                tif.Z(CompressionOptions.FILLORDER, new object[] { FillOrder.MSB2LSB });
            }
            tif.Z(CompressionOptions.SAMPLESPERPIXEL, new object[] { samplesPerPixel });

            tif.Z(CompressionOptions.BITSPERSAMPLE, new object[] { 8 });

            var imageData = bmp.PeekPixels().GetPixelSpan().ToArray();

            // Three-sample output drops the fourth byte of every four-byte source pixel. With
            // RowBytes 400 for a 100-pixel row, pixelLine holds 400 - 100 = 300 bytes, three per
            // pixel.
            if (samplesPerPixel == 3)
            {
                var stride = bmp.RowBytes;
                var pixelLine = new byte[stride - bmp.Width];

                for (int y = 0, c = 0; y < bmp.Height; y++, c += stride)
                {
                    for (int x = 0, b = 0; x < stride; x += 4, b += 3)
                    {
                        Array.Copy(imageData, c + x, pixelLine, b, 3);
                    }
                    tif.u(pixelLine, y, (short)0);
                }
            }
            else
            {
                if (samplesPerPixel == 4)
                {
                    tif.Z(CompressionOptions.EXTRASAMPLES, new object[] { 1, new short[] { 2 } });
                }
                var stride = bmp.RowBytes;

                // Four- and one-sample pages pass the whole pixel array with each row's starting
                // offset a, instead of copying rows.
                for (int y = 0, a = 0; y < bmp.Height; y++, a += stride)
                {
                    tif.u(imageData, a, y, (short)0);
                }
            }

            // Called once per page, after all its rows.
            tif.lou();
        }
    }

    /// <summary>
    /// Wraps imageData without copying. The array is pinned so its address stays fixed, and the
    /// release delegate frees the pin when the bitmap lets go of the pixels. Changes to the array
    /// after this call show in the bitmap, and the array must hold at least height × info.RowBytes
    /// bytes.
    /// </summary>
    public static SKBitmap CreateBitmapFromBytes(byte[] imageData, int width, int height, SKColorType colorType, SKAlphaType alphaType)
    {
        var handle = System.Runtime.InteropServices.GCHandle.Alloc(imageData, System.Runtime.InteropServices.GCHandleType.Pinned);
        var ptr = handle.AddrOfPinnedObject();
        var info = new SKImageInfo(width, height, colorType, alphaType);
        var bitmap = new SKBitmap();
        bitmap.InstallPixels(info, ptr, info.RowBytes, (p, c) => handle.Free());

        return bitmap;
    }
}
