using System.IO;
using SkiaSharp;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// An image XObject. JPEG data passes as it is (DCTDecode); other formats are decoded to 8-bit
    /// RGB, deflated, with a soft mask for their alpha when any pixel is not opaque. Data that
    /// cannot be decoded gives one transparent pixel, so the page's "Do" still finds its object.
    /// </summary>
    internal class PdfImage : PdfObject
    {
        private ImageData _image;

        private static void WriteImage(PdfWriter writer, int objectNumber, int width, int height, string colorSpace, string filter, byte[] data, int sMask)
        {
            writer.BeginObject(objectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /XObject");
            writer.WriteLine("/Subtype /Image");
            writer.WriteLine(string.Format("/Width {0} /Height {1}", width, height));
            writer.WriteLine("/ColorSpace " + colorSpace);
            writer.WriteLine("/BitsPerComponent 8");
            writer.WriteLine("/Filter " + filter);
            if (sMask > -1)
            {
                writer.WriteLine(string.Format("/SMask {0} 0 R", sMask));
            }
            writer.WriteLine("/Length " + data.Length.ToString());

            writer.EndDict();

            writer.BeginStream();
            writer.WriteData(data, true);
            writer.EndStream();

            writer.EndObject();
        }

        public override void Render(PdfWriter writer)
        {
            byte[] data = _image.GetStream().ToArray();
            using (SKCodec codec = SKCodec.Create(new MemoryStream(data)))
            {
                if (codec != null && _image.Format == PictureFormat.Jpeg)
                {
                    string colorSpace = codec.Info.ColorType == SKColorType.Gray8 ? "/DeviceGray" : "/DeviceRGB";
                    WriteImage(writer, ObjectNumber, codec.Info.Width, codec.Info.Height, colorSpace, "/DCTDecode", data, -1);
                    return;
                }

                SKImageInfo info = new SKImageInfo(codec != null ? codec.Info.Width : 1, codec != null ? codec.Info.Height : 1, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                byte[] pixels = new byte[info.Width * info.Height * 4];
                if (codec != null)
                {
                    using (SKBitmap bitmap = SKBitmap.Decode(codec, info))
                    {
                        pixels = bitmap.Bytes;
                    }
                }

                int count = info.Width * info.Height;
                byte[] rgb = new byte[count * 3];
                byte[] alpha = new byte[count];
                bool transparent = false;
                for (int idx = 0; idx < count; idx++)
                {
                    rgb[idx * 3] = pixels[idx * 4];
                    rgb[idx * 3 + 1] = pixels[idx * 4 + 1];
                    rgb[idx * 3 + 2] = pixels[idx * 4 + 2];
                    alpha[idx] = pixels[idx * 4 + 3];
                    transparent |= alpha[idx] != 255;
                }

                int sMask = transparent ? writer.NextObjectNumber() : -1;
                WriteImage(writer, ObjectNumber, info.Width, info.Height, "/DeviceRGB", "/FlateDecode", PdfWriter.FlateDecode(rgb), sMask);
                if (sMask > -1)
                {
                    WriteImage(writer, sMask, info.Width, info.Height, "/DeviceGray", "/FlateDecode", PdfWriter.FlateDecode(alpha), -1);
                }
            }
        }

        public PdfImage(int objectNumber, ImageData image)
            : base(objectNumber)
        {
            _image = image;
        }
    }
}
