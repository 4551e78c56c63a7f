// Stand-in for PdfFocus's page renderer (007's PageRendering.PageRenderer, whose PDF reader and
// content parser stand in no part): PDFtoImage (PDFium) draws each page at the asked resolution,
// SkiaSharp encodes PNG and JPEG, and BitMiracle.LibTiff.NET writes TIFF.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BitMiracle.LibTiff.Classic;
using PDFtoImage;
using SkiaSharp;

#pragma warning disable CA1416 // PDFtoImage names the platforms it has natives for; Linux is one of them

internal static class PageImageWriter
{
    /// <summary>
    /// Writes one file a page into dir, named baseName, the page number (from 1) and the
    /// extension (jpg, png or tif), and gives their paths in page order.
    /// </summary>
    internal static string[] Write(byte[] pdf, string dir, string baseName, PrivovanSoft.PdfFocus.CImageOptions.ImageFormats format, int dpi)
    {
        string extension = format == PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Jpeg ? "jpg"
            : format == PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Tiff ? "tif" : "png";
        List<string> files = new List<string>();
        IList<SizeF> sizes = Conversion.GetPageSizes(pdf, null);
        for (int page = 0; page < sizes.Count; page++)
        {
            // Sized as PageRenderer sizes its bitmap: points to pixels, truncated (612 pt at 150 dpi
            // is 1275 px); PDFium's own sizing can fall a pixel short.
            RenderOptions options = new RenderOptions(Dpi: dpi, Width: (int)(sizes[page].Width / 72f * dpi), Height: (int)(sizes[page].Height / 72f * dpi));
            using (SKBitmap bitmap = Conversion.ToImage(pdf, page, null, options))
            {
                string file = Path.Combine(dir, baseName + (page + 1) + "." + extension);
                if (format == PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Tiff)
                {
                    WriteTiff(bitmap, file, dpi);
                }
                else
                {
                    SKEncodedImageFormat encoding = format == PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png;
                    using (SKData data = bitmap.Encode(encoding, 90))
                    {
                        File.WriteAllBytes(file, data.ToArray());
                    }
                }
                files.Add(file);
            }
        }
        return files.ToArray();
    }

    /// <summary>
    /// An 8-bit RGB TIFF, LZW-compressed, with the resolution set to dpi.
    /// </summary>
    private static void WriteTiff(SKBitmap bitmap, string file, int dpi)
    {
        using (SKBitmap rgba = bitmap.Copy(SKColorType.Rgba8888))
        using (Tiff tiff = Tiff.Open(file, "w"))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, rgba.Width);
            tiff.SetField(TiffTag.IMAGELENGTH, rgba.Height);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
            tiff.SetField(TiffTag.ROWSPERSTRIP, rgba.Height);
            tiff.SetField(TiffTag.XRESOLUTION, (double)dpi);
            tiff.SetField(TiffTag.YRESOLUTION, (double)dpi);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            byte[] pixels = rgba.Bytes;
            byte[] row = new byte[rgba.Width * 3];
            for (int y = 0; y < rgba.Height; y++)
            {
                for (int x = 0; x < rgba.Width; x++)
                {
                    int source = y * rgba.RowBytes + x * 4;
                    row[x * 3] = pixels[source];
                    row[x * 3 + 1] = pixels[source + 1];
                    row[x * 3 + 2] = pixels[source + 2];
                }
                tiff.WriteScanline(row, y);
            }
        }
    }
}
