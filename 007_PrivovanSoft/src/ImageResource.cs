/*
 * Wraps a PDF image dictionary and reads its entries, and builds new image streams from encoded
 * files. Decode first asks a SkiaSharp codec for the format. PNG, GIF and BMP are decoded to raw
 * 8-bit samples and Flate-compressed, with a gray soft mask when the codec reports unpremultiplied
 * alpha. JPEG bytes are embedded unchanged under DCTDecode. Other input is tried in turn as TIFF,
 * SVG, a record list and a metafile; the vector formats are rendered to PNG and fed back through
 * Decode. Each builder sets a point size from the pixel dimensions and a resolution that falls
 * back to 96.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed class ImageResource : DataNode
{
    /// <summary>
    /// Explicit display size; while null, GetRoot falls back to the pixel Width and Height from the
    /// dictionary.
    /// </summary>
    private Size2D2? size;

    private ImageResource(PdfStreamObject data) : base(data.GetDictionary())
    {
    }

    private ImageResource(NodeList2 data) : base(data)
    {
    }

    public Size2D2 GetRoot() => this.size ?? new Size2D2(this.Width(), this.Height());

    /// <summary>
    /// Ignores sizes with a non-positive side, so passing (0, 10) keeps whatever size was already
    /// set.
    /// </summary>
    public void SetSize(Size2D2 value)
    {
        if (value.Width() <= 0 || value.Height() <= 0)
            return;
        this.size = value;
    }

    /// <summary>
    /// Returns 0 when AsQhElement finds a value; otherwise the Width entry is required, must
    /// resolve to a number and is read as an IntegerValue.
    /// </summary>
    public int Width() => ElementExtensions2.AsQhElement(this) == null ? ((IntegerValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Width, new[] { ValueKind.Number })).GetEmpty() : 0;

    public int Height() => ElementExtensions2.AsQhElement(this) == null ? ((IntegerValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Height, new[] { ValueKind.Number })).GetEmpty() : 0;

    /// <summary>
    /// ColorSpace may be a name or an array: a name goes through TypedValue.FromKind, an array
    /// through TypedValue.ParseFrom, and a missing or other value gives null.
    /// </summary>
    public TypedValue GetFilter() => ElementExtensions2.AsQhElement(this) != null ? null : DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.ColorSpace, true, new[] { ValueKind.Name, ValueKind.Array }) switch
    {
        Symbol j => TypedValue.FromKind(j),
        NodeList2 j => TypedValue.ParseFrom(j),
        _ => null
    };

    /// <summary>
    /// Null both when AsQhElement finds a value and when the entry is missing or not an integer.
    /// </summary>
    public int? BitsPerComponent() => ElementExtensions2.AsQhElement(this) != null ? null : DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.BitsPerComponent, true, new[] { ValueKind.Number }) is IntegerValue j ? (int?)j.GetEmpty() : null;

    /// <summary>
    /// A missing ImageMask entry counts as false.
    /// </summary>
    public bool IsTransparent() => ElementExtensions2.AsQhElement(this) == null && DictionaryChain.GetValueOrDefault<BooleanValue>(ElementExtensions2.AsYhElement(this), Symbol.ImageMask, BooleanValue.GetFalse()).GetValue();

    /// <summary>
    /// Mask may be a stream, wrapped as another image through Create, or an array, wrapped through
    /// FromNode; anything else gives null.
    /// </summary>
    public ImageResource GetFilteredStream() => ElementExtensions2.AsQhElement(this) != null ? null : DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Mask, true, new[] { ValueKind.Stream, ValueKind.Array }) switch
    {
        PdfStreamObject j => Create(j),
        NodeList2 j => FromNode(j),
        _ => null
    };

    /// <summary>
    /// Only a stream-valued SMask is accepted; the result is wrapped through Create, so it shares
    /// any cached wrapper for that dictionary.
    /// </summary>
    public ImageResource GetSoftMask() => ElementExtensions2.AsQhElement(this) != null ? null : DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.SMask, true, new[] { ValueKind.Stream }) is PdfStreamObject j ? Create(j) : null;

    /// <summary>
    /// A missing Decode entry gives null; otherwise each element is read as a NumericValue and the
    /// array keeps the entry's order.
    /// </summary>
    internal double[] GetDecodeValues() => ElementExtensions2.AsQhElement(this) != null ? null : (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Decode, true, new[] { ValueKind.Array }) is NodeList2 j ? j.Select(d => ((NumericValue)d).GetEmpty()).ToArray() : null;

    internal double[] GetDecodeRanges() => ElementExtensions2.AsQhElement(this) != null ? null : (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Range, true, new[] { ValueKind.Array }) is NodeList2 j ? j.Select(d => ((NumericValue)d).GetEmpty()).ToArray() : null;

    /// <summary>
    /// Decodes the codec's pixels and rewrites them as 8-bit samples in a new Flate-compressed
    /// image stream. Only Gray8, Bgra8888, Rgba8888 and Rgb888x are accepted; any other color type
    /// throws NotSupportedException after the pixels have been read.
    /// </summary>
    private static ImageResource ReadBitmap(Stream stream, SKCodec sKCodec, SelectionState options)
    {
        if (sKCodec.GetPixels(out byte[] bytes) != SKCodecResult.Success)
            throw new InvalidOperationException("Failed to get pixels");

        var info = sKCodec.Info;
        int width = info.Width, height = info.Height;
        byte[] pixels = bytes;
        int rowBytes = info.RowBytes;
        int bytesPerPixel = info.BytesPerPixel;
        PdfStreamObject imageData;

        if (info.ColorType == SKColorType.Gray8 ||
            info.ColorType == SKColorType.Bgra8888 ||
            info.ColorType == SKColorType.Rgba8888 ||
            info.ColorType == SKColorType.Rgb888x)
        {
            imageData = PdfStreamObject.CreateEmpty();
            imageData.GetDictionary()[Symbol.Subtype] = Symbol.Image;
            imageData.GetDictionary()[Symbol.Width] = IntegerValue.Create(width);
            imageData.GetDictionary()[Symbol.Height] = IntegerValue.Create(height);
            // Gray8 keeps one channel; the three other accepted types are written as RGB.
            imageData.GetDictionary()[Symbol.ColorSpace] = info.ColorType == SKColorType.Gray8 ? Symbol.DeviceGray : Symbol.DeviceRGB;
            imageData.GetDictionary()[Symbol.BitsPerComponent] = IntegerValue.Create(8);
            imageData.GetFilters().Add(FilterType.FlateDecode);
        }
        else
        {
            throw new NotSupportedException("Invalid Color Type.");
        }

        // Samples are written decoded, so the FlateDecode filter added above is applied as the
        // stream is written.
        using (var bitmapStream = imageData.OpenStream(StreamMode.Write, StreamAccess.Decoded))
        {
            Stream alphaStream = null;

            // A soft mask is built only for unpremultiplied alpha. It is stored in the SMask entry
            // before any pixel is written and is filled in the same pass as the color samples.
            if (info.AlphaType == SKAlphaType.Unpremul)
            {
                PdfStreamObject alphaData = PdfStreamObject.CreateEmpty();
                alphaData.GetDictionary()[Symbol.Subtype] = Symbol.Image;
                alphaData.GetDictionary()[Symbol.Width] = IntegerValue.Create(width);
                alphaData.GetDictionary()[Symbol.Height] = IntegerValue.Create(height);
                alphaData.GetDictionary()[Symbol.ColorSpace] = Symbol.DeviceGray;
                alphaData.GetDictionary()[Symbol.BitsPerComponent] = IntegerValue.Create(8);
                alphaData.GetFilters().Add(FilterType.FlateDecode);
                imageData.GetDictionary()[Symbol.SMask] = alphaData.WithReadOnly(true);
                alphaStream = alphaData.OpenStream(StreamMode.Write, StreamAccess.Decoded);
            }

            try
            {
                // Each sample sits at y * rowBytes + x * bytesPerPixel, so row padding is skipped.
                // For example, with Bgra8888, rowBytes 40 and 4 bytes per pixel, pixel (2, 1)
                // starts at 48, and bytes 50, 49 and 48 are written as R, G and B.
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        byte alpha = 0;
                        switch (info.ColorType)
                        {
                            case SKColorType.Gray8:
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel]);
                                break;

                            case SKColorType.Bgra8888:
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel + 2]);
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel + 1]);
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel]);
                                alpha = pixels[y * rowBytes + x * bytesPerPixel + 3];
                                break;

                            case SKColorType.Rgba8888:
                            case SKColorType.Rgb888x:
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel]);
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel + 1]);
                                bitmapStream.WriteByte(pixels[y * rowBytes + x * bytesPerPixel + 2]);
                                alpha = pixels[y * rowBytes + x * bytesPerPixel + 3];
                                break;
                        }

                        // Alpha stays 0 for Gray8, but a gray image reaches this line only if its
                        // codec reported unpremultiplied alpha.
                        alphaStream?.WriteByte(alpha);
                    }
                }
            }
            finally
            {
                // The mask stream is closed in finally, so it is disposed even when a write
                // throws, and before the color stream's using block ends.
                alphaStream?.Dispose();
            }
        }

        // Resolution defaults to 96. PNG and BMP are read for their own values, and a failed read
        // resets both to 96 so leftover out values are not used. GIF and any other format keep 96.
        int hResolution = 96;
        int vResolution = 96;

        if (sKCodec.EncodedFormat == SKEncodedImageFormat.Png && !ImageDimensionReader.TryGetPngDimensions(stream, out hResolution, out vResolution))
            hResolution = vResolution = 96;
        else if (sKCodec.EncodedFormat == SKEncodedImageFormat.Bmp && !ImageDimensionReader.TryGetFixedDimensions(stream, out hResolution, out vResolution))
            hResolution = vResolution = 96;

        // Wrapped through Create before the size is set, so a cached wrapper for the same
        // dictionary would get the new size.
        var imageBox = Create(imageData);
        imageBox.SetSize(new Size2D2(
            GraphTraversal.PixelsToPoints(width, hResolution),
            GraphTraversal.PixelsToPoints(height, vResolution)));
        return imageBox;
    }

    /// <summary>
    /// Copies the whole source, from offset 0, into the PDF stream as already-encoded data, so the
    /// JPEG is never decompressed or recompressed. The color space is DeviceGray only when the
    /// codec reports Gray8, and DeviceRGB otherwise.
    /// </summary>
    private static ImageResource ReadJpeg(Stream stream, SKCodec sKCodec, SelectionState options)
    {
        var (width, height) = (sKCodec.Info.Width, sKCodec.Info.Height);

        var imageData = PdfStreamObject.CreateEmpty();
        imageData.GetDictionary()[Symbol.Subtype] = Symbol.Image;
        imageData.GetDictionary()[Symbol.Width] = IntegerValue.Create(width);
        imageData.GetDictionary()[Symbol.Height] = IntegerValue.Create(height);
        imageData.GetDictionary()[Symbol.ColorSpace] = sKCodec.Info.ColorType == SKColorType.Gray8 ? Symbol.DeviceGray : Symbol.DeviceRGB;
        imageData.GetDictionary()[Symbol.BitsPerComponent] = IntegerValue.Create(8);
        imageData.GetFilters().Add(FilterType.DCTDecode);

        using (var bitmapStream = imageData.OpenStream(StreamMode.Write, StreamAccess.Encoded))
        {
            stream.Seek(0, SeekOrigin.Begin);
            stream.CopyTo(bitmapStream);
        }

        var imageBox = Create(imageData);
        // The resolution is read after the copy; a failed read falls back to 96 in both
        // directions.
        if (!ImageDimensionReader.TryGetJpegDimensions(stream, out var hResolution, out var vResolution))
            hResolution = vResolution = 96;

        imageBox.SetSize(new Size2D2(
            GraphTraversal.PixelsToPoints(width, hResolution),
            GraphTraversal.PixelsToPoints(height, vResolution)));
        return imageBox;
    }

    /// <summary>
    /// Renders the SVG to PNG at scale 1 on a transparent background, then sends the PNG back
    /// through Decode, where it takes the bitmap path. Any exception or failed step gives null, so
    /// Decode moves on to the next format.
    /// </summary>
    private static ImageResource ReadSvg(Stream stream, SelectionState options)
    {
        try
        {
            var svg = Svg.Skia.SKSvg.CreateFromStream(stream);
            if (svg != null)
            {
                using var pngStream = new MemoryStream();
                if (svg.Save(pngStream, SKColors.Empty, SKEncodedImageFormat.Png, 100, 1f, 1f))
                {
                    pngStream.Position = 0;
                    return Decode(pngStream, options);
                }
            }
            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Loads a record list, renders it to a bitmap with CanvasRenderer, encodes that as PNG at
    /// quality 100 and decodes the PNG. A failure at any step gives null.
    /// </summary>
    private static ImageResource ReadRecordList(Stream stream, SelectionState options)
    {
        try
        {
            var records = new RecordListReader();
            records.LoadStream(stream);
            if (records != null)
            {
                using var pngStream = new MemoryStream();
                if (CanvasRenderer.Render(records).Encode(pngStream, SKEncodedImageFormat.Png, 100))
                {
                    pngStream.Position = 0;
                    return Decode(pngStream, options);
                }
            }
            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same render-to-PNG route as the record-list reader, but the input is loaded with PathBuilder
    /// and drawn by MetafileRenderer.
    /// </summary>
    private static ImageResource ReadMetafile(Stream stream, SelectionState options)
    {
        try
        {
            var wmf = new PathBuilder();
            wmf.LoadFromStream(stream);
            if (wmf != null)
            {
                using var pngStream = new MemoryStream();
                if (MetafileRenderer.RenderToBitmap(wmf).Encode(pngStream, SKEncodedImageFormat.Png, 100))
                {
                    pngStream.Position = 0;
                    return Decode(pngStream, options);
                }
            }
            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reads the first TIFF directory into one packed int per pixel and writes it as RGB samples. A
    /// gray soft mask is added only for associated alpha. An unreadable file, a non-positive
    /// dimension, a raster too large for one array or any exception gives null.
    /// </summary>
    private static ImageResource ReadTiff(Stream stream, SelectionState options)
    {
        try
        {
            using var readTiff = BufferedStreamReader.Open("tiff", EmbeddedStrings.GetString(-1351896803), stream, new StreamAccessor());
            if (readTiff == null)
                return null;

            var tiffMetaData = TiffDirectory.Create(readTiff, false, out _);
            if (tiffMetaData == null)
                return null;

            // The orientation is set to top-left before the raster is read, so row i of the buffer
            // is written as row i of the PDF image.
            tiffMetaData.SetOrientation(AnchorPoint.TOPLEFT);
            if (tiffMetaData.Width() <= 0 || tiffMetaData.Height() <= 0)
                return null;

            // The product is taken as a long so large images cannot overflow int. For example,
            // 50,000 × 50,000 gives 2.5 billion, which is above Array.MaxLength, so null is
            // returned before any allocation.
            long pixelCount = (long)tiffMetaData.Height() * tiffMetaData.Width();
            if (pixelCount > Array.MaxLength)
                return null;

            int[] imageBytes = new int[pixelCount];
            if (!tiffMetaData.ReadRaster(imageBytes, 0, tiffMetaData.Width(), tiffMetaData.Height()))
            {
                return null;
            }

            var imageData = PdfStreamObject.CreateEmpty();
            imageData.GetDictionary()[Symbol.Subtype] = Symbol.Image;
            imageData.GetDictionary()[Symbol.Width] = IntegerValue.Create(tiffMetaData.Width());
            imageData.GetDictionary()[Symbol.Height] = IntegerValue.Create(tiffMetaData.Height());
            imageData.GetDictionary()[Symbol.ColorSpace] = Symbol.DeviceRGB;
            imageData.GetDictionary()[Symbol.BitsPerComponent] = IntegerValue.Create(8);
            imageData.GetFilters().Add(FilterType.FlateDecode);

            using (var bitmapStream = imageData.OpenStream(StreamMode.Write, StreamAccess.Decoded))
            {
                Stream alphaStream = null;

                if (tiffMetaData.GetAlphaMode() == AlphaMode.ASSOCALPHA)
                {
                    var alphaData = PdfStreamObject.CreateEmpty();
                    alphaData.GetDictionary()[Symbol.Subtype] = Symbol.Image;
                    alphaData.GetDictionary()[Symbol.Width] = IntegerValue.Create(tiffMetaData.Width());
                    alphaData.GetDictionary()[Symbol.Height] = IntegerValue.Create(tiffMetaData.Height());
                    alphaData.GetDictionary()[Symbol.ColorSpace] = Symbol.DeviceGray;
                    alphaData.GetDictionary()[Symbol.BitsPerComponent] = IntegerValue.Create(8);
                    alphaData.GetFilters().Add(FilterType.FlateDecode);
                    imageData.GetDictionary()[Symbol.SMask] = alphaData.WithReadOnly(true);
                    alphaStream = alphaData.OpenStream(StreamMode.Write, StreamAccess.Decoded);
                }

                try
                {
                    for (int i = 0; i < tiffMetaData.Height(); ++i)
                    {
                        for (int j = 0; j < tiffMetaData.Width(); j++)
                        {
                            // Pixels are indexed row-major as i * width + j. Each packed int is
                            // split into channels with the reader's GetRed, GetGreen, GetBlue and
                            // GetAlpha helpers.
                            var imageBuffer = imageBytes[i * tiffMetaData.Width() + j];
                            bitmapStream.WriteByte((byte)BufferedStreamReader.GetRed(imageBuffer));
                            bitmapStream.WriteByte((byte)BufferedStreamReader.GetGreen(imageBuffer));
                            bitmapStream.WriteByte((byte)BufferedStreamReader.GetBlue(imageBuffer));
                            alphaStream?.WriteByte((byte)BufferedStreamReader.GetAlpha(imageBuffer));
                        }
                    }
                }
                finally
                {
                    alphaStream?.Dispose();
                }
            }

            // Only the first value of each resolution field is used, converted with ToInt; a
            // missing field falls back to 96.
            var xResolution = readTiff.GetField(CompressionOptions.XRESOLUTION);
            int hResolution = xResolution == null ? 96 : xResolution[0].ToInt();

            var yResolution = readTiff.GetField(CompressionOptions.YRESOLUTION);
            int vResolution = yResolution == null ? 96 : yResolution[0].ToInt();

            var imageBox = Create(imageData);
            imageBox.SetSize(new Size2D2(
                GraphTraversal.PixelsToPoints(tiffMetaData.Width(), hResolution),
                GraphTraversal.PixelsToPoints(tiffMetaData.Height(), vResolution)));

            return imageBox;
        }
        catch
        {
            return null;
        }
    }

    public static ImageResource LoadFile(string filePath) => LoadFileWithOptions(filePath, SelectionState.GetInstance());
    /// <summary>
    /// The file is opened read-only and shared for reading, and it is closed when Decode returns.
    /// This is possible because every builder has copied the pixel or JPEG bytes into its own PDF
    /// stream by then.
    /// </summary>
    public static ImageResource LoadFileWithOptions(string filePath, SelectionState options)
    {
        using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        return Decode(stream, options);
    }

    public static ImageResource LoadStream(Stream stream) => Decode(stream, SelectionState.GetInstance());
    /// <summary>
    /// Tries the formats in a fixed order and returns the first image built. The stream must be
    /// seekable, because every fallback rewinds it to offset 0. A format the Skia codec recognizes
    /// but the switch does not list, or a null codec, goes on to the fallback chain. Input that no
    /// reader accepts throws NotSupportedException.
    /// </summary>
    public static ImageResource Decode(Stream stream, SelectionState options)
    {
        // The false flag leaves the caller's stream open when the Skia wrapper is disposed, so the
        // fallbacks can still read it.
        using (var skStream = new SKManagedStream(stream, false))
        using (var info = SKCodec.Create(skStream))
        {
            if (info != null)
            {
                switch (info.EncodedFormat)
                {
                    case SKEncodedImageFormat.Png:
                    case SKEncodedImageFormat.Gif:
                    case SKEncodedImageFormat.Bmp:
                        return ReadBitmap(stream, info, options);

                    case SKEncodedImageFormat.Jpeg:
                        return ReadJpeg(stream, info, options);
                }
            }
        }

        // not a bitmap or JPEG image: try TIFF
        stream.Seek(0, SeekOrigin.Begin);
        ImageResource imageBox = ReadTiff(stream, options);
        if (imageBox != null)
            return imageBox;

        // try SVG
        stream.Seek(0, SeekOrigin.Begin);
        imageBox = ReadSvg(stream, options);
        if (imageBox != null)
            return imageBox;

        // The record-list reader gets an in-memory copy of the whole input, rewound to its start,
        // rather than the original stream.
        stream.Seek(0, SeekOrigin.Begin);
        var bmpStream = new MemoryStream();
        stream.CopyTo(bmpStream);
        bmpStream.Position = 0;
        imageBox = ReadRecordList(bmpStream, options);
        if (imageBox != null)
            return imageBox;

        // try a metafile
        stream.Seek(0, SeekOrigin.Begin);
        imageBox = ReadMetafile(stream, options);
        if (imageBox != null)
            return imageBox;

        throw new NotSupportedException("Invalid Image Format");
    }

    /// <summary>
    /// Goes through ElementExtensions2.GetOrCreate keyed by the dictionary, so a new wrapper is
    /// built only when that call does not return one.
    /// </summary>
    internal static ImageResource Create(PdfStreamObject data) => ElementExtensions2.GetOrCreate<ImageResource>(data.GetDictionary(), () => new ImageResource(data));
    /// <summary>
    /// The array-backed version, keyed by the array itself.
    /// </summary>
    internal static ImageResource FromNode(NodeList2 data) => ElementExtensions2.GetOrCreate<ImageResource>(data, () => new ImageResource(data));
}
