using System;
using System.IO;
using System.Text;
using SkiaSharp;

namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// The bytes of a picture and their format. A linked image keeps the path it was loaded from
    /// in Source and is written back as a link. Unknown means "no image yet" or bytes that were
    /// not recognised.
    /// </summary>
    internal sealed class ImageData
    {
        private byte[] data;
        private PictureFormat format;

        public ImageData(byte[] data, PictureFormat format)
        {
            this.data = data;
            this.format = format;
            this.FillMode = PictureFillMode.Stretch;
        }

        public PictureFormat Format
        {
            get { return this.format; }
        }

        public PictureFillMode FillMode { get; set; }

        public bool IsLink { get; private set; }

        public string Source { get; private set; }

        /// <summary>
        /// Reads the rest of the stream. An Unknown format is replaced by the one the bytes
        /// show, when they show one.
        /// </summary>
        public static ImageData Load(Stream stream, PictureFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                byte[] bytes = ms.ToArray();
                if (format == PictureFormat.Unknown)
                    format = DetectFormat(bytes);
                return new ImageData(bytes, format);
            }
        }

        /// <summary>
        /// Takes the bytes as they are; an Unknown format is replaced by the one they show.
        /// </summary>
        public static ImageData Load(byte[] data, PictureFormat format)
        {
            if (format == PictureFormat.Unknown)
                format = DetectFormat(data);
            return new ImageData(data, format);
        }

        public static ImageData Load(Stream stream)
        {
            return Load(stream, PictureFormat.Unknown);
        }

        /// <summary>
        /// With isLink the picture is kept as a link to the file; its bytes are still read for
        /// layout and rendering.
        /// </summary>
        public static ImageData Load(string path, bool isLink)
        {
            ImageData image;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                image = Load(stream, Ext2PictureFormat(path));
            image.IsLink = isLink;
            image.Source = path;
            return image;
        }

        /// <summary>
        /// Format named by the extension of a file name or URI; Unknown when there is none or it
        /// is not a picture extension.
        /// </summary>
        public static PictureFormat Ext2PictureFormat(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
            switch (extension)
            {
                case ".jpg":
                case ".jpeg":
                case ".jpe":
                    return PictureFormat.Jpeg;
                case ".png":
                    return PictureFormat.Png;
                case ".gif":
                    return PictureFormat.Gif;
                case ".bmp":
                case ".dib":
                    return PictureFormat.Bmp;
                case ".tif":
                case ".tiff":
                    return PictureFormat.Tiff;
                case ".wmf":
                    return PictureFormat.Wmf;
                case ".emf":
                    return PictureFormat.Emf;
                case ".svg":
                    return PictureFormat.Svg;
                default:
                    return PictureFormat.Unknown;
            }
        }

        /// <summary>
        /// A new stream over a copy of the bytes, positioned at the start.
        /// </summary>
        public MemoryStream GetStream()
        {
            return new MemoryStream(this.data, 0, this.data.Length, false, true);
        }

        /// <summary>
        /// Size in points: metafiles from their header frame, raster images from their pixel size
        /// at 96 dpi. Bytes that cannot be read give an empty size.
        /// </summary>
        public Size GetPhysicalSize()
        {
            if (this.format == PictureFormat.Emf && this.data.Length >= 40)
            {
                // rclFrame, in hundredths of a millimetre, starts at offset 24 of the EMR_HEADER.
                int left = BitConverter.ToInt32(this.data, 24), top = BitConverter.ToInt32(this.data, 28);
                int right = BitConverter.ToInt32(this.data, 32), bottom = BitConverter.ToInt32(this.data, 36);
                return new Size((right - left) / 100.0 / 25.4 * 72.0, (bottom - top) / 100.0 / 25.4 * 72.0);
            }
            if (this.format == PictureFormat.Wmf && this.data.Length >= 16 && BitConverter.ToUInt32(this.data, 0) == 0x9AC6CDD7)
            {
                // Placeable header: bounding box in logical units and the units per inch.
                short left = BitConverter.ToInt16(this.data, 6), top = BitConverter.ToInt16(this.data, 8);
                short right = BitConverter.ToInt16(this.data, 10), bottom = BitConverter.ToInt16(this.data, 12);
                ushort inch = BitConverter.ToUInt16(this.data, 14);
                if (inch == 0)
                    return new Size(0, 0);
                return new Size((right - left) * 72.0 / inch, (bottom - top) * 72.0 / inch);
            }
            using (SKCodec codec = SKCodec.Create(new MemoryStream(this.data)))
            {
                if (codec == null)
                    return new Size(0, 0);
                return new Size(codec.Info.Width * 72.0 / 96.0, codec.Info.Height * 72.0 / 96.0);
            }
        }

        /// <summary>
        /// Cuts the given margins, in points of the physical size, off a raster image. The result
        /// is stored as PNG.
        /// </summary>
        public void Crop(Padding crop)
        {
            Size size = GetPhysicalSize();
            using (SKBitmap bitmap = SKBitmap.Decode(this.data))
            {
                if (bitmap == null || size.Width <= 0 || size.Height <= 0)
                    return;
                double sx = bitmap.Width / size.Width, sy = bitmap.Height / size.Height;
                int left = (int)Math.Round(crop.Left * sx), top = (int)Math.Round(crop.Top * sy);
                int right = bitmap.Width - (int)Math.Round(crop.Right * sx), bottom = bitmap.Height - (int)Math.Round(crop.Bottom * sy);
                if (right <= left || bottom <= top)
                    return;
                using (SKBitmap part = new SKBitmap())
                {
                    if (!bitmap.ExtractSubset(part, new SKRectI(left, top, right, bottom)))
                        return;
                    using (SKImage image = SKImage.FromBitmap(part))
                    using (SKData encoded = image.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        this.data = encoded.ToArray();
                        this.format = PictureFormat.Png;
                    }
                }
            }
        }

        /// <summary>
        /// Meant to render a WMF picture into a PNG of the given size. Playing metafile records
        /// needs a metafile engine that no part holds, so the picture stays in WMF (stand-in
        /// body).
        /// </summary>
        public void ConvertWmfToPng(Size size)
        {
        }

        public ImageData Clone()
        {
            return new ImageData((byte[])this.data.Clone(), this.format)
            {
                FillMode = this.FillMode,
                IsLink = this.IsLink,
                Source = this.Source
            };
        }

        private static PictureFormat DetectFormat(byte[] bytes)
        {
            if (bytes.Length >= 3 && bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF)
                return PictureFormat.Jpeg;
            if (bytes.Length >= 8 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
                return PictureFormat.Png;
            if (bytes.Length >= 4 && bytes[0] == 'G' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == '8')
                return PictureFormat.Gif;
            if (bytes.Length >= 2 && bytes[0] == 'B' && bytes[1] == 'M')
                return PictureFormat.Bmp;
            if (bytes.Length >= 4 && ((bytes[0] == 'I' && bytes[1] == 'I' && bytes[2] == 42 && bytes[3] == 0) || (bytes[0] == 'M' && bytes[1] == 'M' && bytes[2] == 0 && bytes[3] == 42)))
                return PictureFormat.Tiff;
            if (bytes.Length >= 4 && BitConverter.ToUInt32(bytes, 0) == 0x9AC6CDD7)
                return PictureFormat.Wmf;
            if (bytes.Length >= 44 && BitConverter.ToUInt32(bytes, 0) == 1 && BitConverter.ToUInt32(bytes, 40) == 0x464D4520)
                return PictureFormat.Emf;
            if (bytes.Length > 0)
            {
                string head = Encoding.UTF8.GetString(bytes, 0, Math.Min(bytes.Length, 512));
                if (head.Contains("<svg"))
                    return PictureFormat.Svg;
            }
            return PictureFormat.Unknown;
        }
    }
}
