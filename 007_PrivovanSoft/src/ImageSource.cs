/*
 * Keeps an image's encoded bytes in memory and works out its format, pixel size and resolution
 * from them. FromStream and FromFile copy the input into a byte array and then run DetectFormat.
 * DetectFormat asks the SkiaSharp codec for format and pixel size and gets resolution from
 * ImageDimensionReader. It falls back to reading a TIFF directory when Skia cannot create a codec.
 * SizeInPoints converts pixels to points using that resolution, or 96 per inch when none is known.
 * FromBytes skips detection and stores the caller's array and values as given.
 */
using System.IO;
using SkiaSharp;

internal sealed class ImageSource
{
    private ImageFormat3 _format;
    private string _filePath;
    /// <summary>
    /// Never replaced after construction; every stream from OpenStream reads this same array.
    /// </summary>
    private readonly byte[] _data;
    private ImageLoadStatus _status;
    private DoublePoint? _nativeSize;
    private DoublePoint? _resolution;

    /// <summary>
    /// Status is set to Loaded in every case, including the empty image that FromStream returns for
    /// null or empty input.
    /// </summary>
    private ImageSource(byte[] data, ImageFormat3 format, DoublePoint? nativeSize = null, DoublePoint? resolution = null)
    {
        _data = data;
        _format = format;
        NativeSize = nativeSize;
        Resolution = resolution;
        _status = ImageLoadStatus.Loaded;
    }

    public ImageFormat3 Format
    {
        get { return _format; }
    }

    public string FilePath
    {
        get { return _filePath; }
    }

    public MemoryStream OpenStream()
    {
        // Each call returns a new non-writable stream at position 0, so callers can read the bytes
        // but cannot change them, and should dispose the stream.
        return new MemoryStream(_data, false);
    }

    public ImageLoadStatus Status
    {
        get { return _status; }
        set { _status = value; }
    }

    internal DoublePoint? NativeSize
    {
        get { return _nativeSize; }
        private set { _nativeSize = value; }
    }

    internal DoublePoint? Resolution
    {
        get { return _resolution; }
        set { _resolution = value; }
    }

    internal DoublePoint SizeInPoints
    {
        get
        {
            // Gives zero when pixel size is unknown. Example: 200x100 pixels with no resolution
            // gives 150x75 points (factor 0.75); at 300 per inch it gives 48x24.
            if (!NativeSize.HasValue)
                return new DoublePoint(0d, 0d);
            if (!Resolution.HasValue)
                return new DoublePoint(NativeSize.Value.X * 0.75, NativeSize.Value.Y * 0.75);
            return new DoublePoint(NativeSize.Value.X * (72d / Resolution.Value.X), NativeSize.Value.Y * (72d / Resolution.Value.Y));
        }
    }

    private void DetectFormat()
    {
        // Reset first so that when detection fails both values are null and no earlier values
        // remain.
        NativeSize = null;
        Resolution = null;
        using (MemoryStream stream = OpenStream())
        {
            // SKManagedStream is told not to dispose the memory stream, which must stay open for
            // the dimension readers and the TIFF fallback.
            using (SKStream skStream = new SKManagedStream(stream, false))
            using (SKCodec codec = SKCodec.Create(skStream))
            {
                if (codec != null)
                {
                    // GIF and unrecognised encodings leave Resolution null, so SizeInPoints uses
                    // the 0.75 factor for them.
                    NativeSize = new DoublePoint(codec.Info.Width, codec.Info.Height);
                    int width, height;
                    switch (codec.EncodedFormat)
                    {
                        case SKEncodedImageFormat.Png:
                            _format = ImageFormat3.Png;
                            if (ImageDimensionReader.TryGetPngDimensions(stream, out width, out height))
                                Resolution = new DoublePoint(width, height);
                            break;
                        case SKEncodedImageFormat.Bmp:
                            _format = ImageFormat3.Bmp;
                            if (ImageDimensionReader.TryGetFixedDimensions(stream, out width, out height))
                                Resolution = new DoublePoint(width, height);
                            break;
                        case SKEncodedImageFormat.Gif:
                            _format = ImageFormat3.Gif;
                            break;
                        case SKEncodedImageFormat.Jpeg:
                            _format = ImageFormat3.Jpeg;
                            if (ImageDimensionReader.TryGetJpegDimensions(stream, out width, out height))
                                Resolution = new DoublePoint(width, height);
                            break;
                        default:
                            _format = ImageFormat3.Unknown;
                            break;
                    }
                    // Returns whenever Skia created a codec, even if the format stays Unknown, so
                    // the TIFF path runs only when no codec could be created.
                    return;
                }
            }

            // Rewinds so the TIFF reader starts at the first byte.
            stream.Seek(0L, SeekOrigin.Begin);
            using (BufferedStreamReader reader = BufferedStreamReader.ClientOpen(EmbeddedStrings.GetString(-1351912127), EmbeddedStrings.GetString(-1351896803), stream, new StreamAccessor()))
            {
                // When no reader or no directory is obtained, the format keeps its earlier value
                // (Unknown from FromStream) and both sizes stay null.
                if (reader == null)
                    return;
                string error;
                TiffDirectory directory = TiffDirectory.Read(reader, false, out error);
                if (directory == null)
                    return;
                _format = ImageFormat3.Tiff;
                NativeSize = new DoublePoint(directory.Width, directory.Height);
                TagValue[] xResolution = reader.GetField(CompressionOptions.XRESOLUTION);
                TagValue[] yResolution = reader.GetField(CompressionOptions.YRESOLUTION);
                // Resolution is set only when both tags are present, and only the first value of
                // each tag is used.
                if (xResolution != null && yResolution != null)
                    Resolution = new DoublePoint(xResolution[0].ToFloat(), yResolution[0].ToFloat());
            }
        }
    }

    internal ImageSource Clone()
    {
        // Copies the bytes so the clone and the original never share a buffer; path and status are
        // copied too.
        byte[] copy = new byte[_data.Length];
        _data.CopyTo(copy, 0);
        return new ImageSource(copy, Format, NativeSize, Resolution) { _filePath = _filePath, _status = _status };
    }

    internal static ImageSource FromStream(Stream stream)
    {
        // Null or zero-length input gives an empty, Unknown image and no detection runs.
        if (stream == null || stream.Length == 0L)
            return new ImageSource(System.Array.Empty<byte>(), ImageFormat3.Unknown, null, null);

        byte[] bytes;
        MemoryStream memoryStream = stream as MemoryStream;
        if (memoryStream != null)
        {
            // ToArray copies the whole buffer no matter where the stream's position is.
            bytes = memoryStream.ToArray();
        }
        else
        {
            // Other streams are read from their current position until the array is full or Read
            // returns 0. A short read leaves the rest of the array as zero bytes.
            bytes = new byte[stream.Length];
            int total = 0, read;
            while (total < bytes.Length && (read = stream.Read(bytes, total, bytes.Length - total)) > 0)
            {
                total += read;
            }
        }
        ImageSource result = new ImageSource(bytes, ImageFormat3.Unknown, null, null);
        result.DetectFormat();
        return result;
    }

    internal static ImageSource FromFile(string path, bool keepPath)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            ImageSource result = FromStream(stream);
            // FilePath stays null unless keepPath is true.
            if (keepPath)
                result._filePath = path;
            return result;
        }
    }

    internal static ImageSource FromBytes(byte[] data, ImageFormat3 format, DoublePoint? nativeSize, DoublePoint? resolution)
    {
        return new ImageSource(data, format, nativeSize, resolution);
    }
}
