/*
 * Holds the raw bytes of one picture and works out what it is. FromStream copies the input and
 * recognises WMF and EMF by their first four bytes. Otherwise DetectFormat tries a Skia codec,
 * then SVG, then TIFF, and records the format, pixel size and resolution of whichever succeeds.
 * GetSizeInPoints turns those values into points.
 */
using System;
using System.IO;
using SkiaSharp;
using Svg.Skia;

internal sealed class Image
{
    private ImageFormat format;

    private Margins? orientation;

    private string filePath;

    /// <summary>
    /// Set only by the constructor; OpenStream wraps this same array as non-writable, so all
    /// readers share it, while Clone copies it.
    /// </summary>
    private readonly byte[] data;

    private ImageState mode;

    private SizeD? pixelSize;

    private SizeD? dpi;

    public ImageFormat GetImageKind()
    {
        return format;
    }

    public Margins? GetOrientation()
    {
        return orientation;
    }

    public void SetOrientation(Margins? value)
    {
        orientation = value;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public MemoryStream OpenStream()
    {
        return new MemoryStream(data, false);
    }

    public ImageState GetMode()
    {
        return mode;
    }

    public void SetMode(ImageState value)
    {
        mode = value;
    }

    internal SizeD? GetPixelSize()
    {
        return pixelSize;
    }

    private void SetPixelSize(SizeD? value)
    {
        pixelSize = value;
    }

    internal SizeD? GetDpi()
    {
        return dpi;
    }

    internal void SetDpi(SizeD? value)
    {
        dpi = value;
    }

    /// <summary>
    /// Points are 1/72 inch. With no pixel size the result is 0×0. With no resolution, 96 dpi is
    /// assumed (factor 0.75), so 200 px gives 150 pt. With 300 dpi, 600 px gives 600 × 72 / 300 =
    /// 144 pt.
    /// </summary>
    internal SizeD GetSizeInPoints()
    {
        if (!GetPixelSize().HasValue)
        {
            return new SizeD(0.0, 0.0);
        }
        if (!GetDpi().HasValue)
        {
            return new SizeD(GetPixelSize().Value.X() * 0.75, GetPixelSize().Value.Y() * 0.75);
        }
        return new SizeD(GetPixelSize().Value.X() * (72.0 / GetDpi().Value.X()), GetPixelSize().Value.Y() * (72.0 / GetDpi().Value.Y()));
    }

    private void DetectFormat()
    {
        // Cleared first, so a failed detection leaves no size or resolution behind.
        SetPixelSize(null);
        SetDpi(null);
        using MemoryStream memoryStream = OpenStream();
        // Passing false keeps the memory stream open after the Skia wrapper is disposed, because
        // the SVG and TIFF attempts below rewind and reuse it.
        using (SKStream skStream = new SKManagedStream(memoryStream, false))
        {
            using SKCodec sKCodec = SKCodec.Create(skStream);
            if (sKCodec != null)
            {
                SetPixelSize(new SizeD(sKCodec.Info.Width, sKCodec.Info.Height));
                switch (sKCodec.EncodedFormat)
                {
                case SKEncodedImageFormat.Bmp:
                    format = ImageFormat.Bmp;
                    if (ImageDimensionReader.TryGetFixedDimensions(memoryStream, out var bmpX, out var bmpY))
                    {
                        SetDpi(new SizeD(bmpX, bmpY));
                    }
                    break;
                case SKEncodedImageFormat.Png:
                    format = ImageFormat.Png;
                    if (ImageDimensionReader.TryGetPngDimensions(memoryStream, out var pngX, out var pngY))
                    {
                        SetDpi(new SizeD(pngX, pngY));
                    }
                    break;
                case SKEncodedImageFormat.Gif:
                    format = ImageFormat.Gif;
                    return;
                case SKEncodedImageFormat.Jpeg:
                    format = ImageFormat.Jpeg;
                    if (ImageDimensionReader.TryGetJpegDimensions(memoryStream, out var jpegX, out var jpegY))
                    {
                        SetDpi(new SizeD(jpegX, jpegY));
                    }
                    break;
                default:
                    format = ImageFormat.Unknown;
                    break;
                }
                return;
            }
        }
        // Reached only when Skia found no codec, since every codec path returns; rewinding lets
        // the SVG parser start from the first byte.
        memoryStream.Seek(0L, SeekOrigin.Begin);
        // Any exception from the SVG parser is swallowed, so non-SVG data falls through to the
        // TIFF attempt.
        try
        {
            SKSvg sKSvg = SKSvg.CreateFromStream(memoryStream);
            if (sKSvg != null)
            {
                format = ImageFormat.Svg;
                SetPixelSize(new SizeD(sKSvg.Picture.CullRect.Width, sKSvg.Picture.CullRect.Height));
                return;
            }
        }
        catch
        {
        }
        memoryStream.Seek(0L, SeekOrigin.Begin);
        using BufferedStreamReader tiffReader = BufferedStreamReader.Open(EmbeddedStrings.GetString(-1351912127), EmbeddedStrings.GetString(-1351896803), memoryStream, new StreamAccessor());
        if (tiffReader == null)
        {
            return;
        }
        TiffDirectory directory = TiffDirectory.Read(tiffReader, false, out var _);
        if (directory != null)
        {
            format = ImageFormat.Tiff;
            SetPixelSize(new SizeD((double)directory.GetWidth(), (double)directory.GetHeight()));
            TagValue[] array = tiffReader.GetField(CompressionOptions.XRESOLUTION);
            TagValue[] array2 = tiffReader.GetField(CompressionOptions.YRESOLUTION);
            // Resolution comes from the first value of each tag, and is set only when both tags
            // are present.
            if (array != null && array2 != null)
            {
                SetDpi(new SizeD(array[0].ToDouble(), array2[0].ToDouble()));
            }
        }
    }

    private Image(byte[] data, ImageFormat kind, SizeD? pixelSize = null, SizeD? dpi = null)
    {
        this.data = data;
        format = kind;
        SetPixelSize(pixelSize);
        SetDpi(dpi);
        mode = (ImageState)1;
        orientation = null;
    }

    /// <summary>
    /// Deep copy: the clone gets its own byte array and keeps the format, sizes, path and mode,
    /// while its orientation starts null as in any new image.
    /// </summary>
    internal Image Clone()
    {
        byte[] array = new byte[data.Length];
        data.CopyTo(array, 0);
        return new Image(array, GetImageKind(), GetPixelSize(), GetDpi())
        {
            filePath = filePath,
            mode = mode
        };
    }

    internal static Image FromStream(Stream stream)
    {
        // Null or empty input gives an Unknown image with no bytes and skips detection.
        if (stream == null || stream.Length == 0L)
        {
            return new Image(Array.Empty<byte>(), ImageFormat.Unknown);
        }
        byte[] array;
        // ToArray copies the MemoryStream's whole content regardless of position; other streams
        // are read from their current position until the array is full or Read returns 0, leaving
        // any unread tail as zeros.
        if (stream is MemoryStream memoryStream)
        {
            array = memoryStream.ToArray();
        }
        else
        {
            array = new byte[stream.Length];
            int total = 0, read;
            while (total < array.Length && (read = stream.Read(array, total, array.Length - total)) > 0)
            {
                total += read;
            }
        }
        // Data shorter than four bytes throws IndexOutOfRangeException here and in the EMF check;
        // both are caught, so such data still reaches DetectFormat.
        try
        {
            if ((array[0] == 1 && array[1] == 0 && array[2] == 9 && array[3] == 0) || (array[0] == 215 && array[1] == 205 && array[2] == 198 && array[3] == 154))
            {
                // WMF and EMF images get no pixel size or resolution, so their GetSizeInPoints is
                // 0×0.
                return new Image(array, ImageFormat.Wmf, null, null);
            }
        }
        catch
        {
        }
        try
        {
            if (array[0] == 1 && array[1] == 0 && array[2] == 0 && array[3] == 0)
            {
                return new Image(array, ImageFormat.Emf, null, null);
            }
        }
        catch
        {
        }
        Image image = new Image(array, ImageFormat.Unknown);
        image.DetectFormat();
        return image;
    }

    internal static Image FromFile(string path, bool keepPath)
    {
        using FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        Image image = FromStream(stream);
        // The file is closed on return; the image keeps its own copy of the bytes.
        if (keepPath)
        {
            image.filePath = path;
        }
        return image;
    }

    internal static Image Create(byte[] data, ImageFormat kind, SizeD? pixelSize, SizeD? dpi)
    {
        return new Image(data, kind, pixelSize, dpi);
    }
}
