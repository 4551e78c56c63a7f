/*
 * Converts ImageData between picture formats with SkiaSharp. ConvertFormat returns the input as is
 * when its format is unknown or already the target. Otherwise SVG, EMF and WMF sources are
 * rendered to PNG by their own renderers, and TIFF pixels are read through ArchiveReader and
 * RasterImage. Other sources are decoded by SKBitmap.Decode and then encoded as PNG, JPEG, GIF or
 * BMP, depending on the requested format. ToPng sends TIFF through ConvertFormat first, then
 * re-encodes the decoded bitmap as PNG at quality 100.
 */
using System;
using System.IO;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using SkiaSharp;
using Svg.Skia;

internal static class ImageExtensions
{
    /// <summary>
    /// The quality argument reaches the EMF, WMF, PNG and JPEG encoders; SVG rasterization and its
    /// padded re-encode use a fixed 100, and GIF and BMP encoding do not receive it.
    /// </summary>
    public static ImageData ConvertFormat(this ImageData image, PictureFormat format, int quality)
    {
        // With an unknown source format, or when no change is needed, the same instance is
        // returned without a copy.
        if (image.Format == default(PictureFormat) || image.Format == format)
        {
            return image;
        }

        if (image.Format == PictureFormat.Svg && image.Format != format)
        {
            var svgInput = SKSvg.CreateFromStream(image.GetStream());
            var imageSKBitmap = new MemoryStream();

            // The SVG is rasterized to PNG with SKColors.Empty as background into a memory stream,
            // which is then rewound so it can be decoded or wrapped from its start.
            svgInput.Save(imageSKBitmap, SKColors.Empty, SKEncodedImageFormat.Png, 100);
            imageSKBitmap.Seek(0, SeekOrigin.Begin);

            #region Apply padding

            if (image.Padding.HasValue)
            {
                // Padding is applied only when at least one side is nonzero.
                if (image.Padding.Value.Left != 0 || image.Padding.Value.Right != 0 || image.Padding.Value.Top != 0 || image.Padding.Value.Bottom != 0)
                {
                    // Any exception while decoding or cropping is swallowed, and control falls
                    // through to return the uncropped PNG.
                    try
                    {
                        // The display size is captured before the image is replaced, so the
                        // cropped result keeps the original on-screen size.
                        var widthHeight = image.GetDisplaySize();

                        using (var originalBitmap = SKBitmap.Decode(imageSKBitmap))
                        {
                            if (originalBitmap != null)
                            {
                                var originalSize = image.GetPixelSize().GetValueOrDefault();

                                // Each side's padding is divided by 100 and scaled by the pixel
                                // size on that axis, giving crop amounts in pixels for left, top,
                                // right and bottom.
                                using (SKBitmap croppedBitmap = BitmapEncoder.Crop(originalBitmap,
                                                                                (int)((image.Padding.Value.Left / 100) * originalSize.Width),
                                                                                (int)((image.Padding.Value.Top / 100) * originalSize.Height),
                                                                                (int)((image.Padding.Value.Right / 100) * originalSize.Width),
                                                                                (int)((image.Padding.Value.Bottom / 100) * originalSize.Height)))
                                using (MemoryStream pngStream = new MemoryStream())
                                {
                                    BitmapEncoder.EncodePng(croppedBitmap, pngStream, 100);
                                    image = ImageData.FromStream(pngStream);
                                    image.SetDisplaySize(widthHeight);
                                    return image;
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            #endregion


            // Reached when there is no padding, when the bitmap fails to decode, or when cropping
            // throws; the unpadded PNG is returned.
            return ImageData.FromStream(imageSKBitmap);

        }
        else if (image.Format == PictureFormat.Emf && image.Format != format)
        {
            // A null document reader leaves the image unchanged.
            DocumentReader Z1 = DocumentReader.Load(image.GetStream());

            if (Z1 is null)
            {
                return image;
            }

            var m1 = new MemoryStream();

            CanvasRenderer.Render(Z1).Encode(m1, SKEncodedImageFormat.Png, quality);

            // Rewinds the stream to its start after encoding, before it is wrapped.
            m1.Position = 0;
            return ImageData.FromStream(m1);
        }
        else if (image.Format == PictureFormat.Wmf && image.Format != format)
        {
            WmfFile wmfFile = new WmfFile();
            wmfFile.Load(image.GetStream());

            var m1 = new MemoryStream();

            MetafileRenderer.Render(wmfFile).Encode(m1, SKEncodedImageFormat.Png, quality);

            return ImageData.FromStream(m1);
        }

        // Declared outside the try so that the finally block can dispose it on every exit,
        // including the early returns below.
        SKBitmap? SKBitmapImage = null;
        try
        {
            using var m1 = image.GetStream();
            if (image.Format == PictureFormat.Tiff)
            {
                // TIFF input is opened through ArchiveReader; a null reader, a null raster or a
                // failed pixel read returns the original image.
                using var m2 = ArchiveReader.Open(StringTable.Get(-1806853641), StringTable.Get(-1806869933), m1, new StreamSource());
                if (m2 is null)
                {
                    return image;
                }

                var m3 = RasterImage.Create(m2, false, out _);
                if (m3 is null)
                {
                    return image;
                }

                // TopLeft orientation makes row 0 of the pixel buffer the top row, matching the
                // row-major copy below.
                m3.SetOrientation(RasterOrientation.TopLeft);
                var m4 = new int[m3.GetHeight() * m3.GetWidth()];
                if (!m3.ReadPixels(m4, 0, m3.GetWidth(), m3.GetHeight()))
                {
                    return image;
                }


                using var m5 = new MemoryStream();

                for (int i01 = 0; i01 < m3.GetHeight(); i01++)
                {
                    for (int i02 = 0; i02 < m3.GetWidth(); i02++)
                    {
                        // Row-major indexing: in a 10-pixel-wide image, row 2 column 3 reads
                        // element 2*10+3 = 23. Its red, green, blue and alpha bytes are written in
                        // that order, matching Rgba8888.
                        var d1 = m4[i01 * m3.GetWidth() + i02];
                        m5.WriteByte((byte)ArchiveReader.GetRed(d1));
                        m5.WriteByte((byte)ArchiveReader.GetGreen(d1));
                        m5.WriteByte((byte)ArchiveReader.GetBlue(d1));
                        m5.WriteByte((byte)ArchiveReader.GetAlpha(d1));
                    }
                }

                // The byte buffer is wrapped as an unpremultiplied Rgba8888 bitmap of the raster's
                // size.
                SKBitmapImage = BitmapEncoder.FromPixels(m5.ToArray(), m3.GetWidth(), m3.GetHeight(), SKColorType.Rgba8888, SKAlphaType.Unpremul);
            }
            else
            {
                // A null decode returns the original image.
                SKBitmapImage = SKBitmap.Decode(m1);
                if (SKBitmapImage == null)
                {
                    return image;
                }
            }

            using var m22 = new MemoryStream();
            switch (format)
            {
                case PictureFormat.Png:
                    BitmapEncoder.EncodePng(SKBitmapImage, m22, quality);
                    break;

                case PictureFormat.Jpeg:
                    BitmapEncoder.EncodeJpeg(SKBitmapImage, m22, quality);
                    break;

                case PictureFormat.Gif:
                    // GIF output is a single frame built from the decoded bitmap.
                    BitmapEncoder.EncodeGif(new Func<SKBitmap>[] { () => SKBitmapImage }, m22, 33, true);
                    break;

                case PictureFormat.Bmp:
                    double? width = null;
                    double? height = null;
                    // BMP encoding receives the display size when one is set, and null width and
                    // height otherwise.
                    if (image.GetDisplaySize() is not null)
                    {
                        width = image.GetDisplaySize()!.Value.Width;
                        height = image.GetDisplaySize()!.Value.Height;
                    }
                    BitmapEncoder.EncodeBmp(SKBitmapImage, m22, null, width, height);
                    break;
                default:
                    break;
            }

            return ImageData.FromStream(m22);
        }
        finally
        {
            // Releases the decoded bitmap after encoding or after an early return.
            SKBitmapImage?.Dispose();
        }
    }

    /// <summary>
    /// Unlike ConvertFormat, this re-encodes any decodable image as PNG at quality 100, even when
    /// the source is already PNG.
    /// </summary>
    public static ImageData ToPng(this ImageData image)
    {
        if (image.Format == default(PictureFormat))
        {
            return image;
        }

        // TIFF is first turned into PNG through ConvertFormat's pixel reader, so the decode below
        // works on that PNG output.
        if (image.Format == PictureFormat.Tiff)
        {
            image = ImageExtensions.ConvertFormat(image, PictureFormat.Png, 100);
        }

        using var m11 = image.GetStream();
        using var originalBitmap = SKBitmap.Decode(m11);
        // If decoding fails, the input is returned unchanged.
        if (originalBitmap == null)
        {
            return image;
        }

        using var m21 = new MemoryStream();
        BitmapEncoder.EncodePng(originalBitmap, m21, 100);
        return ImageData.FromStream(m21);
    }
}
