/*
 * Turns BMP, GIF, PNG, JPEG and TIFF data into image streams and reads image entries back from a
 * dictionary. Decode asks SkiaSharp for a codec: BMP, GIF and PNG are decoded to pixels and
 * rewritten as Flate-compressed 8-bit gray or RGB, and JPEG bytes are copied unchanged under a DCT
 * filter. Anything else is rewound and tried as TIFF before a NotSupportedException. The bitmap
 * and TIFF builders can add an 8-bit gray alpha image under Mask, and every builder sets a display
 * size from the pixel size and a resolution, 96 when none is read. The accessors give 0 or null
 * whenever PropertyAccess.GetReference returns non-null.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class RasterImage : ToolBase {
    private RasterImage(ConfigSource image) : base(image.GetDictionary()) { }

    private RasterImage(TokenArray image)
        : base(image) {
    }

    /// <summary>
    /// A display size set through SetSize wins; otherwise the pixel width and height are used.
    /// </summary>
    public PlotSize GetSize() {
        return displaySize.GetValueOrDefault(new PlotSize(GetWidth(), GetHeight()));
    }

    /// <summary>
    /// Zero or negative sizes are ignored and the earlier size is kept.
    /// </summary>
    public void SetSize(PlotSize value) {
        if (value.GetWidth() <= 0 || value.GetHeight() <= 0) {
            return;
        }

        displaySize = value;
    }

    /// <summary>
    /// Gives 0 instead of reading Width when GetReference is non-null; GetHeight follows the same
    /// rule.
    /// </summary>
    public int GetWidth() {
        return PropertyAccess.GetReference(this) == null ? ((AlignmentCode)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Width, ValueKind.Number)).ToInt32() : 0;
    }

    public int GetHeight() {
        return PropertyAccess.GetReference(this) == null ? ((AlignmentCode)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Height, ValueKind.Number)).ToInt32() : 0;
    }

    public PdfColorSpace GetColorSpace() {
        if (PropertyAccess.GetReference(this) != null) {
            return null;
        }

        // ColorSpace may be a name or an array; any other result gives null.
        var colorSpace = PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.ColorSpace, true, ValueKind.Name, ValueKind.Array);
        switch (colorSpace) {
            case PropertyKey nameColorSpace:
                return PdfColorSpace.Create(nameColorSpace);
            case TokenArray arrColorSpace:
                return PdfColorSpace.Create(arrColorSpace);
        }

        return null;
    }

    /// <summary>
    /// Null when GetReference is non-null or the entry is missing or not an AlignmentCode.
    /// </summary>
    public int? GetBitsPerComponent() {
        return PropertyAccess.GetReference(this) == null ? PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.BitsPerComponent, true, ValueKind.Number) is AlignmentCode v ? v.ToInt32() : (int?)null : null;
    }

    public RasterImage GetSMask() {
        if (PropertyAccess.GetReference(this) != null) {
            return null;
        }

        // SMask accepts a stream or an array, while GetMask below accepts only a stream.
        var smack = PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.SMask, true, ValueKind.Stream, ValueKind.Array);
        switch (smack) {
            case ConfigSource smackStream:
                return Create(smackStream);
            case TokenArray smackArr:
                return Create(smackArr);
        }

        return null;
    }

    public RasterImage GetMask() {
        return PropertyAccess.GetReference(this) != null
            ? null
            : PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Mask, true, ValueKind.Stream) is ConfigSource mask
                ? Create(mask)
                : null;
    }

    /// <summary>
    /// Each element is cast to AlignmentCode and its Value widened to double; GetDecodeValues does
    /// the same for its own entry.
    /// </summary>
    internal double[] GetDecodeArray() {
        if (PropertyAccess.GetReference(this) != null) {
            return null;
        }

        return PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.DecodeArray, true, ValueKind.Array) is TokenArray a
            ? a.Select(x => (double)((AlignmentCode)x).Value).ToArray()
            : null;
    }

    internal double[] GetDecodeValues() {
        if (PropertyAccess.GetReference(this) != null) {
            return null;
        }

        return PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.DecodeValues, true, ValueKind.Array) is TokenArray a
            ? a.Select(x => (double)((AlignmentCode)x).Value).ToArray()
            : null;
    }

    /// <summary>
    /// A failed pixel decode throws InvalidOperationException, and only Gray8, Bgra8888, Rgba8888
    /// and Rgb888x are accepted; other color types throw NotSupportedException before anything is
    /// written.
    /// </summary>
    private static RasterImage FromBitmap(Stream i_stream, SKCodec i_codec, OperationContext i_context) {
        /* Decode the image */
        if (i_codec.GetPixels(out var pixels) != SKCodecResult.Success) {
            throw new InvalidOperationException(Messages.GetString(-835468888));
        }

        var info = i_codec.Info;
        var height = i_codec.Info.Height;
        var width = i_codec.Info.Width;
        // Rows are stepped by RowBytes rather than width times BytesPerPixel, since rows may be
        // padded. Pixel (row i, column j) starts at i * RowBytes + j * BytesPerPixel; with 4 bytes
        // per pixel and 12-byte rows, row 1 column 2 starts at 20.
        var bytesPerRow = info.RowBytes;
        var bytesPerPixel = info.BytesPerPixel;

        ConfigSource hdr;
        if (info.ColorType == SKColorType.Gray8 ||
            info.ColorType == SKColorType.Bgra8888 ||
            info.ColorType == SKColorType.Rgba8888 ||
            info.ColorType == SKColorType.Rgb888x) {
            hdr = ConfigSource.Create();
            hdr.GetDictionary()[PropertyKey.Subtype] = PropertyKey.Image;
            hdr.GetDictionary()[PropertyKey.Width] = AlignmentCode.FromInt32(width);
            hdr.GetDictionary()[PropertyKey.Height] = AlignmentCode.FromInt32(height);
            hdr.GetDictionary()[PropertyKey.ColorSpace] = info.ColorType == SKColorType.Gray8 ? PropertyKey.DeviceGray : PropertyKey.DeviceRgb;
            hdr.GetDictionary()[PropertyKey.BitsPerComponent] = AlignmentCode.FromInt32(8);
            hdr.GetFilters().Add(FilterType.Flate);
        }
        else {
            throw new NotSupportedException(Messages.GetString(-835468835));
        }

        using (var outStream = hdr.OpenStream(StreamMode.Write, StreamEncoding.Decoded)) {
            /* Alpha */
            Stream outStreamAlpha = null;
            // The gray alpha image is built only for unpremultiplied alpha and is linked under
            // Mask; its stream is disposed in the finally block before the main stream closes.
            if (info.AlphaType == SKAlphaType.Unpremul) {
                var hdrAlpha = ConfigSource.Create();
                hdrAlpha.GetDictionary()[PropertyKey.Subtype] = PropertyKey.Image;
                hdrAlpha.GetDictionary()[PropertyKey.Width] = AlignmentCode.FromInt32(width);
                hdrAlpha.GetDictionary()[PropertyKey.Height] = AlignmentCode.FromInt32(height);
                hdrAlpha.GetDictionary()[PropertyKey.ColorSpace] = PropertyKey.DeviceGray;
                hdrAlpha.GetDictionary()[PropertyKey.BitsPerComponent] = AlignmentCode.FromInt32(8);
                hdrAlpha.GetFilters().Add(FilterType.Flate);
                hdr.GetDictionary()[PropertyKey.Mask] = hdrAlpha.GetContainerOrWrap(true);
                outStreamAlpha = hdrAlpha.OpenStream(StreamMode.Write, StreamEncoding.Decoded);
            }

            try {
                /* Write actual data */
                for (var i = 0; i < height; ++i) {
                    for (var j = 0; j < width; ++j) {
                        byte alpha = 0;
                        // The RGB types are written as R, G, B, so Bgra8888 bytes are reversed
                        // from memory order. Alpha is byte 3 of the four-byte types and stays 0
                        // for Gray8.
                        switch (info.ColorType) {
                            case SKColorType.Gray8:
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel]);
                                break;
                            case SKColorType.Rgba8888:
                            case SKColorType.Rgb888x:
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel]);
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel + 1]);
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel + 2]);
                                alpha = pixels[i * bytesPerRow + j * bytesPerPixel + 3];
                                break;
                            case SKColorType.Bgra8888:
                                alpha = pixels[i * bytesPerRow + j * bytesPerPixel + 3];
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel + 2]);
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel + 1]);
                                outStream.WriteByte(pixels[i * bytesPerRow + j * bytesPerPixel]);
                                break;
                        }

                        if (outStreamAlpha != null) {
                            outStreamAlpha.WriteByte(alpha);
                        }
                    }
                }
            }
            finally {
                outStreamAlpha?.Dispose();
            }
        }

        // 96 is kept for formats other than PNG and BMP, such as GIF.
        var horzRes = 96;
        var vertRes = 96;

        if (i_codec.EncodedFormat == SKEncodedImageFormat.Png) {
            ImageResolution.ReadPng(i_stream, out horzRes, out vertRes);
        }
        else if(i_codec.EncodedFormat == SKEncodedImageFormat.Bmp) {
            ImageResolution.ReadBmp(i_stream, out horzRes, out vertRes);
        }

        var stream = Create(hdr);
        stream.SetSize(new PlotSize(CurveBuilder.PixelsToPoints(width, horzRes), CurveBuilder.PixelsToPoints(height, vertRes)));
        return stream;
    }

    /// <summary>
    /// Nothing is decoded: the whole input is rewound and copied as encoded data under a DCT
    /// filter, so the codec only supplies the size and the choice of gray for Gray8 or RGB
    /// otherwise.
    /// </summary>
    private static RasterImage FromJpeg(Stream i_stream, SKCodec i_codec, OperationContext i_context) {
        // JPEG
        var info = i_codec.Info;
        var width = i_codec.Info.Width;
        var height = i_codec.Info.Height;

        var hdr = ConfigSource.Create();
        hdr.GetDictionary()[PropertyKey.Subtype] = PropertyKey.Image;
        hdr.GetDictionary()[PropertyKey.Width] = AlignmentCode.FromInt32(width);
        hdr.GetDictionary()[PropertyKey.Height] = AlignmentCode.FromInt32(height);
        hdr.GetDictionary()[PropertyKey.ColorSpace] = info.ColorType == SKColorType.Gray8 ? PropertyKey.DeviceGray : PropertyKey.DeviceRgb;
        hdr.GetDictionary()[PropertyKey.BitsPerComponent] = AlignmentCode.FromInt32(8);
        hdr.GetFilters().Add(FilterType.Dct);

        using (var outStream = hdr.OpenStream(StreamMode.Write, StreamEncoding.Encoded)) {
            i_stream.Seek(0, SeekOrigin.Begin);
            i_stream.CopyTo(outStream);
        }

        var stream = Create(hdr);
        // The resolution is read from the same stream after the copy; 96 is used in both
        // directions when that fails.
        if (ImageResolution.ReadJpeg(i_stream, out var horzRes, out var vertRes) == false) {
            horzRes = vertRes = 96;
        }
        stream.SetSize(new PlotSize(CurveBuilder.PixelsToPoints(width, horzRes), CurveBuilder.PixelsToPoints(height, vertRes)));
        return stream;
    }

    /// <summary>
    /// A failed reader, a failed raster read or any exception gives null, so Decode can report the
    /// format as unsupported.
    /// </summary>
    private static RasterImage FromTiff(Stream stream, OperationContext i_context) {
        try {
            using (var tiff = TiffFile.ClientOpen(Messages.GetString(-835557279), Messages.GetString(-835561678), stream, new TiffStreamAdapter())) {
                var bmp = TiffRgbaReader.Create(tiff, false, out _);
                if (bmp == null) {
                    return null;
                }

                // Top-left orientation puts the top image row first in the buffer, matching the
                // row order written below.
                bmp.SetOrientation(Orientation.TOPLEFT);
                var buffer = new int[bmp.GetHeight() * bmp.GetWidth()];
                if (bmp.ReadRaster(buffer, 0, bmp.GetWidth(), bmp.GetHeight()) == false) {
                    return null;
                }

                var hdr = ConfigSource.Create();
                hdr.GetDictionary()[PropertyKey.Subtype] = PropertyKey.Image;
                hdr.GetDictionary()[PropertyKey.Width] = AlignmentCode.FromInt32(bmp.GetWidth());
                hdr.GetDictionary()[PropertyKey.Height] = AlignmentCode.FromInt32(bmp.GetHeight());
                hdr.GetDictionary()[PropertyKey.ColorSpace] = PropertyKey.DeviceRgb;
                hdr.GetDictionary()[PropertyKey.BitsPerComponent] = AlignmentCode.FromInt32(8);
                hdr.GetFilters().Add(FilterType.Flate);
                using (var outStream = hdr.OpenStream(StreamMode.Write, StreamEncoding.Decoded)) {
                    /* Alpha */
                    Stream outStreamAlpha = null;
                    // Alpha is written only when the extra sample is associated alpha; the RGB
                    // bytes are written as read.
                    if (bmp.GetExtraSamples() == ExtraSample.ASSOCALPHA) {
                        var hdrAlpha = ConfigSource.Create();
                        hdrAlpha.GetDictionary()[PropertyKey.Subtype] = PropertyKey.Image;
                        hdrAlpha.GetDictionary()[PropertyKey.Width] = AlignmentCode.FromInt32(bmp.GetWidth());
                        hdrAlpha.GetDictionary()[PropertyKey.Height] = AlignmentCode.FromInt32(bmp.GetHeight());
                        hdrAlpha.GetDictionary()[PropertyKey.ColorSpace] = PropertyKey.DeviceGray;
                        hdrAlpha.GetDictionary()[PropertyKey.BitsPerComponent] = AlignmentCode.FromInt32(8);
                        hdrAlpha.GetFilters().Add(FilterType.Flate);
                        hdr.GetDictionary()[PropertyKey.Mask] = hdrAlpha.GetContainerOrWrap(true);
                        outStreamAlpha = hdrAlpha.OpenStream(StreamMode.Write, StreamEncoding.Decoded);
                    }

                    try {
                        /* Write actual data */
                        for (var y = 0; y < bmp.GetHeight(); ++y) {
                            for (var x = 0; x < bmp.GetWidth(); ++x) {
                                var pixel = buffer[y * bmp.GetWidth() + x];
                                outStream.WriteByte((byte)TiffFile.GetRed(pixel));
                                outStream.WriteByte((byte)TiffFile.GetGreen(pixel));
                                outStream.WriteByte((byte)TiffFile.GetBlue(pixel));
                                if (outStreamAlpha != null) {
                                    outStreamAlpha.WriteByte((byte)TiffFile.GetAlpha(pixel));
                                }
                            }
                        }
                    }
                    finally {
                        outStreamAlpha?.Dispose();
                    }
                }

                // Only the first value of each resolution tag is used, as an integer.
                var horzRes = tiff.GetField(TiffTag.XRESOLUTION)[0].ToInt();
                var vertRes = tiff.GetField(TiffTag.YRESOLUTION)[0].ToInt();

                var image = Create(hdr);
                image.SetSize(new PlotSize(CurveBuilder.PixelsToPoints(bmp.GetWidth(), horzRes), CurveBuilder.PixelsToPoints(bmp.GetHeight(), vertRes)));
                return image;
            }
        }
        catch {
            return null;
        }
    }

    /// <summary>
    /// Uses the default OperationContext.
    /// </summary>
    public static RasterImage Load(string i_path) {
        return Load(i_path, OperationContext.Default());
    }

    public static RasterImage Load
        (string path, OperationContext i_context) {
        // Opens the file read-only with read sharing and closes it once decoding returns.
        using (var inStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return Decode(inStream, i_context);
        }
    }

    /// <summary>
    /// The caller's stream stays open and must support seeking, since decoding rewinds it.
    /// </summary>
    public static RasterImage Load(Stream i_stream) {
        return Decode(i_stream, OperationContext.Default());
    }

    public static RasterImage Decode(Stream i_stream, OperationContext i_context) {
        using (SKStream skstream = new SKManagedStream(i_stream, false)) {
            using (var codec = SKCodec.Create(skstream)) {
                /* skstream takes ownership of the passed in stream, disabling disposing with 'false' as the second argument prevents that. */
                /* Try Skia */
                if (codec != null) {
                    // GIF shares the bitmap route. A format that Skia detects but that this switch
                    // lacks leaves the codec unused and moves on to the TIFF attempt, as
                    // undetected data does.
                    switch (codec.EncodedFormat) {
                        case SKEncodedImageFormat.Bmp:
                        case SKEncodedImageFormat.Gif:
                        case SKEncodedImageFormat.Png:
                            return FromBitmap(i_stream, codec, i_context);

                        case SKEncodedImageFormat.Jpeg:
                            return FromJpeg(i_stream, codec, i_context);
                    }
                }
            }
        }

        // The Skia stream and codec are disposed before this rewind, and TIFF is the last try
        // before NotSupportedException.
        i_stream.Seek(0, SeekOrigin.Begin);
        var image = FromTiff(i_stream, i_context);
        if (image != null) {
            return image;
        }
        throw new NotSupportedException(Messages.GetString(-835468824));
    }
}
