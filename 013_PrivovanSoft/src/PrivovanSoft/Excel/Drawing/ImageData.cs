/*
 * Holds the bytes of a picture together with its detected format, optional pixel size and
 * resolution, an optional source path and a fill mode. FromStream and FromFile copy their input
 * into a private byte array and then run format detection. Detection first asks SkiaSharp's codec
 * and falls back to a TIFF reader. Create and Copy take format and sizes as given, without
 * detection. GetSizeInPoints turns the stored pixel size and DPI into a point size, and the bytes
 * are exposed only through read-only streams.
 */
using SkiaSharp;
using System;
using System.IO;

namespace PrivovanSoft.Excel.Drawing
{
    public sealed class ImageData
    {
        private ExcelPictureFormat _format;
        private string _link;
        private readonly byte[] _data;
        private PictureFillMode _fillMode;
        private Size? _dataSize;
        private Size? _resolution;

        /// <summary>
        /// Fill mode starts as Stretch; the link stays null unless FromFile or Copy sets it.
        /// </summary>
        private ImageData(byte[] data, ExcelPictureFormat format, Size? dataSize = null, Size? resolution = null)
        {
            _data = data;
            _format = format;
            SetPixelSize(dataSize);
            SetDpi(resolution);

            _fillMode = PictureFillMode.Stretch;
        }

        public ExcelPictureFormat Format
        {
            get { return _format; }
        }

        public string Link
        {
            get { return _link; }
        }


        /// <summary>
        /// Each call wraps the same array in a new read-only MemoryStream, so callers own and
        /// dispose what they receive.
        /// </summary>
        public MemoryStream GetStream()
        {
            return new MemoryStream(_data, writable: false);
        }

        public PictureFillMode FillMode
        {
            get { return _fillMode; }
            set { _fillMode = value; }
        }

        internal Size? GetPixelSize()
        {
            return _dataSize;
        }

        private void SetPixelSize(Size? size)
        {
            _dataSize = size;
        }

        internal Size? GetDpi()
        {
            return _resolution;
        }

        internal void SetDpi(Size? resolution)
        {
            _resolution = resolution;
        }

        /// <summary>
        /// Without a pixel size the result is 0 by 0. Without DPI, pixels are scaled by 0.75, which
        /// equals 72/96. With DPI, each axis uses 72/dpi, so 200 by 100 pixels at 144 DPI gives 100
        /// by 50 points, and without DPI it gives 150 by 75.
        /// </summary>
        internal Size GetSizeInPoints()
        {
            if (GetPixelSize() == null)
            {
                return new Size(0, 0);
            }
            else if (GetDpi() == null)
            {
                return new Size(GetPixelSize().Value.Width * 0.75d, GetPixelSize().Value.Height * 0.75d);
            }
            else
            {
                return new Size(GetPixelSize().Value.Width * (72d / GetDpi().Value.Width),
                    GetPixelSize().Value.Height * (72d / GetDpi().Value.Height));
            }
        }

        /// <summary>
        /// Size and DPI are cleared first so that a failed detection leaves both null. The format
        /// is only overwritten when a codec or a TIFF page is recognised.
        /// </summary>
        private void DetectFormat()
        {
            SetPixelSize(null);
            SetDpi(null);

            // The same stream serves the Skia wrapper, which is created not to dispose it, and the
            // header readers. The finally block disposes it on every exit path.
            MemoryStream data = this.GetStream();

            try
            {
                using (SKStream sKStream = new SKManagedStream(data, false))
                using (SKCodec codec = SKCodec.Create(sKStream))
                {
                    if (codec != null)
                    {
                        // Pixel size comes from the codec header. GIF and unrecognised formats
                        // keep DPI null, while PNG, BMP and JPEG try to read it from the raw
                        // header bytes.
                        SetPixelSize(new Size(codec.Info.Width, codec.Info.Height));

                        switch (codec.EncodedFormat)
                        {
                            case SKEncodedImageFormat.Png:
                                _format = ExcelPictureFormat.Png;
                                {
                                    int w, h;
                                    if (ImageHeaderReader.ReadPngResolution(data, out w, out h))
                                    {
                                        SetDpi(new Size(w, h));
                                    }
                                }
                                break;
                            case SKEncodedImageFormat.Bmp:
                                _format = ExcelPictureFormat.Bmp;
                                {
                                    int w, h;
                                    if (ImageHeaderReader.ReadBmpResolution(data, out w, out h))
                                    {
                                        SetDpi(new Size(w, h));
                                    }
                                }
                                break;
                            case SKEncodedImageFormat.Gif:
                                _format = ExcelPictureFormat.Gif;
                                break;
                            case SKEncodedImageFormat.Jpeg:
                                _format = ExcelPictureFormat.Jpeg;
                                {
                                    int w, h;
                                    if (ImageHeaderReader.ReadJpegResolution(data, out w, out h))
                                    {
                                        SetDpi(new Size(w, h));
                                    }
                                }
                                break;
                            default:
                                _format = ExcelPictureFormat.Unknown;
                                break;
                        }

                        return;
                    }
                }

                // Reached only when Skia could not build a codec; rewinding lets the TIFF reader
                // start at the first byte.
                data.Seek(0, SeekOrigin.Begin);

                using (TiffDocument tiffDocument = TiffDocument.Open(StringTable.GetString(401840335), StringTable.GetString(401824871), data, new TiffOptions()))
                {
                    if (tiffDocument == null)
                    {
                        return;
                    }

                    string error;
                    TiffPage page = TiffPage.Read(tiffDocument, false, out error);
                    if (page == null)
                    {
                        return;
                    }

                    _format = ExcelPictureFormat.Tiff;
                    SetPixelSize(new Size(page.GetWidth(), page.GetHeight()));
                    TiffTag[] xTags = tiffDocument.GetTags(TiffTagId.XRESOLUTION);
                    TiffTag[] yTags = tiffDocument.GetTags(TiffTagId.YRESOLUTION);
                    // Both resolution tags must be present; the first tag of each supplies
                    // horizontal and vertical DPI.
                    if (xTags != null && yTags != null)
                    {
                        SetDpi(new Size(xTags[0].GetDoubleValue(), yTags[0].GetDoubleValue()));
                    }
                }
            }
            finally
            {
                data?.Dispose();
            }
        }

        /// <summary>
        /// Deep-copies the bytes so the copy never shares the array. Format, sizes, link and fill
        /// mode carry over without running detection again.
        /// </summary>
        internal ImageData Copy()
        {
            byte[] data = new byte[_data.Length];
            _data.CopyTo(data, 0);

            return new ImageData(data, Format, GetPixelSize(), GetDpi()) { _link = _link, _fillMode = _fillMode };
        }

        internal static ImageData FromStream(Stream stream)
        {
            // A null or zero-length stream yields an empty image of Unknown format, which
            // PictureFillBrush reports as empty.
            if (stream == null || stream.Length == 0)
            {
                return new ImageData(new byte[0], ExcelPictureFormat.Unknown);
            }

            // Copy to memory.
            byte[] data;
            // ToArray copies the whole MemoryStream regardless of its position; other streams are
            // read from their current position.
            if (stream is MemoryStream)
            {
                data = (stream as MemoryStream).ToArray();
            }
            else
            {
                data = new byte[stream.Length];
                int total = 0, read;
                // Read may return fewer bytes than asked, so this loops until the buffer is full
                // or the stream ends. A short stream leaves trailing zero bytes.
                while (total < data.Length && (read = stream.Read(data, total, data.Length - total)) > 0)
                {
                    total += read;
                }
            }

            // Load image.
            ImageData image = new ImageData(data, ExcelPictureFormat.Unknown);

            image.DetectFormat();

            return image;
        }

        /// <summary>
        /// The file is opened read-only and closed once its bytes are copied. The path is stored as
        /// the link only when setPictureLink is true.
        /// </summary>
        internal static ImageData FromFile(string filePath, bool setPictureLink)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                ImageData image = ImageData.FromStream(fileStream);

                if (setPictureLink)
                {
                    image._link = filePath;
                }

                return image;
            }
        }

        internal static ImageData Create(byte[] data, ExcelPictureFormat format, Size? dataSize, Size? resolution)
        {
            return new ImageData(data, format, dataSize, resolution);
        }
    }
}
