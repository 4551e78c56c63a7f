/*
 * Renders document pages to SkiaSharp bitmaps and encodes them to a stream as PNG, JPEG, TIFF, GIF
 * or BMP. The stream overloads first rasterize through the out overloads, then hand the bitmaps to
 * one encoder chosen by the format in the options. The static encoders write single-page formats
 * through SkiaSharp. They write multi-page TIFF through LibTiff and animated GIF through a frame
 * encoder. BMP headers and rows are built by hand. The Background colour is passed to page
 * rasterization only by the document-level out overload.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using BitMiracle.LibTiff.Classic;
using Format = SkiaSharp.SKEncodedImageFormat;
using SkiaSharp;
using Color = System.Drawing.Color;

namespace PrivovanSoft.Document
{
    internal class ImageWriter : IDocumentWriter
    {
	    /// <summary>
	    /// Fill colour handed to page rasterization when a whole document is rendered.
	    /// </summary>
	    private Color background = Color.White;
	    private TiffCompression compressionType = TiffCompression.None;

        public ImageWriter()
        {
        }

	    public Color Background
	    {
		    get { return background; }
		    set { background = value; }
	    }

	    public TiffCompression CompressionType
	    {
		    get { return compressionType; }
		    set { compressionType = value; }
	    }

	    public void SaveDocument(DocumentCore dc,System.IO.Stream stream, SaveOptions options)
		{
			// The cast throws InvalidCastException when the options are not ImageSaveOptions.
			ImageSaveOptions imageOptions = (ImageSaveOptions)options;
			SKBitmap[] images = null;

			SaveDocument(dc, out images, options);

			// PNG, JPEG and BMP encode only the first rendered page, while TIFF and GIF take every
			// page. TIFF pages become separate pages, and GIF pages become animation frames.
			switch (imageOptions.Format)
			{
				case ImageSaveFormat.Png:
					ToPng(images[0], stream, imageOptions);
					break;
				case ImageSaveFormat.Jpeg:
					ToJpeg(images[0], stream, imageOptions);
					break;
				case ImageSaveFormat.Tiff:
					images.EncodeToTiff(stream);
					break;
				case ImageSaveFormat.Gif:
					ToGif(images, stream, imageOptions);
					break;
				case ImageSaveFormat.Bmp:
					ToBmp(images[0], stream, imageOptions);
					break;
				default:
					throw new NotSupportedException($"{imageOptions.Format} does not supported.");
			}
		}

	    public void SavePage(DocumentPage dp, out SKBitmap result, ImageSaveOptions options)
	    {
		    // Rasterizes with the options alone; the Background colour is not passed on this path.
		    result = dp.Rasterize(options);
	    }

	    public void SavePage(DocumentPage dp, Stream stream, ImageSaveOptions options)
        {
			SKBitmap image = null;

			SavePage(dp, out image, options);

			switch (options.Format)
			{
				case ImageSaveFormat.Png:
					ToPng(image, stream, options);
					break;
				case ImageSaveFormat.Jpeg:
					ToJpeg(image, stream, options);
					break;
				case ImageSaveFormat.Tiff:
					// A single page is wrapped in a one-element array so the multi-page TIFF and
					// GIF encoders can take it.
					new SKBitmap[] { image }.EncodeToTiff(stream);
					break;
				case ImageSaveFormat.Gif:
					ToGif(new SKBitmap[] { image }, stream, options);
					break;
				case ImageSaveFormat.Bmp:
					ToBmp(image, stream, options);
					break;
				default:
					throw new NotSupportedException($"{options.Format} does not supported.");
			}
		}

		public void SaveDocument(DocumentCore dc, out SKBitmap[] result, SaveOptions options)
		{
			DocumentPaginator dp = dc.GetPaginator();
			ImageSaveOptions imageOptions = (ImageSaveOptions)options;

			// Array size comes from an explicit page list first, then from PageIndex to the end
			// when PageCount is 0, else PageCount. For example, with 10 pages and PageIndex 3 and
			// no count, 7 slots cover pages 3 to 9.
			if (imageOptions.SelectedPages != null && imageOptions.SelectedPages.Length > 0)
			{
				result = new SKBitmap[imageOptions.SelectedPages.Length];
			}
			else if (imageOptions.PageCount == 0)
			{
				result = new SKBitmap[dp.Pages.Count - imageOptions.PageIndex];
			}
			else
			{
				result = new SKBitmap[imageOptions.PageCount];
			}

			for (int i = 0, j = imageOptions.PageIndex; i < result.Length; i++)
			{
				if (imageOptions.SelectedPages != null && imageOptions.SelectedPages.Length > 0)
				{
					// With a selection, j is replaced every iteration, so the j++ below matters
					// only for the PageIndex-based ranges.
					j = imageOptions.SelectedPages[i];
				}

				// Indices outside the paginator's page range leave a null entry in the result
				// rather than throwing.
				if (j >= 0 && j < dp.Pages.Count)
				{
					result[i] = dp.Pages[j].Rasterize(options as ImageSaveOptions, Background);
				}

				j++;
			}
		}

		public static void ToTiff(SKBitmap[] images, System.IO.Stream stream, ImageSaveOptions options)
        {
            if (images == null)
                return;
            // open a TIFF for writing
            BitMiracle.LibTiff.Classic.Tiff tiffWriter = Tiff.ClientOpen("ImageStream", "w", stream, new TiffStream());

            Orientation orientation = Orientation.TOPLEFT;
            // An infinite DPI in the options falls back to 300.
            double dpiX = !double.IsInfinity(options.DpiX) ? options.DpiX : 300;
            double dpiY = !double.IsInfinity(options.DpiY) ? options.DpiY : 300;
            SKColorType pixelFormat = SKColorType.Rgb888x;

            int bytesPerPixel = 3;

            Photometric photometric = Photometric.RGB;

            // Any pixel format other than Rgb24 or Rgba32 is written as 8-bit grayscale with black
            // as zero.
            switch (options.PixelFormat)
            {
                case PixelFormat.Rgb24:
                    pixelFormat = SKColorType.Rgb888x;
                    bytesPerPixel = 3;
                    break;
                case PixelFormat.Rgba32:
                    pixelFormat = SKColorType.Rgba8888;
                    bytesPerPixel = 4;
                    break;
                default:
                    pixelFormat = SKColorType.Gray8;
                    bytesPerPixel = 1;
                    photometric = Photometric.MINISBLACK;
                    break;
            }
			
            int pN = 1;
            int total = images.Length;
            // For each TIFF-page
            foreach (SKBitmap bitmap in images)
            {
                // Set page attributes
                tiffWriter.SetField(TiffTag.IMAGEWIDTH, bitmap.Width);
                tiffWriter.SetField(TiffTag.IMAGELENGTH, bitmap.Height);
                // Rows per strip equal the height, so each page is stored as one strip.
                tiffWriter.SetField(TiffTag.ROWSPERSTRIP, bitmap.Height);
                tiffWriter.SetField(TiffTag.XRESOLUTION, dpiX);
                tiffWriter.SetField(TiffTag.YRESOLUTION, dpiY);
                tiffWriter.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                tiffWriter.SetField(TiffTag.COMPRESSION, Compression.LZW);
                tiffWriter.SetField(TiffTag.ORIENTATION, orientation);
                tiffWriter.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiffWriter.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                // Page numbers are 1-based, and each page carries the total page count.
                tiffWriter.SetField(TiffTag.PAGENUMBER, pN, total);

                tiffWriter.SetField(TiffTag.PHOTOMETRIC, photometric);
                if (pixelFormat == SKColorType.Gray8)
                    tiffWriter.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);

                // Some other essential fields to set
                tiffWriter.SetField(TiffTag.SAMPLESPERPIXEL, bytesPerPixel);
                tiffWriter.SetField(TiffTag.BITSPERSAMPLE, 8);

	            // The pixels are copied out once per page so rows can be indexed by byte offset.
	            byte[] pixelBytes = bitmap.PeekPixels().GetPixelSpan().ToArray();
	            int bufferRow = 0;
				
				// we must delete an extra bytes that were added while copying memory.
				if(options.PixelFormat == PixelFormat.Rgb24)
				{
					int rowBytesWithPadding = bitmap.RowBytes;
					// Rgb888x stores 4 bytes per pixel, so RowBytes minus Width gives 3 bytes per
					// pixel. For a width of 2 with 8 row bytes, the buffer is 6 bytes long.
					byte[] buffer = new byte[rowBytesWithPadding - bitmap.Width];

					for (int y = 0, copyFrom = 0; y < bitmap.Height; y++)
					{
						// Write RGB data to the image one row (scanline) at a time.
						for (int x = 0, position = 0; x < rowBytesWithPadding; x += 4, position += 3)
						{
							// The inner loop advances 4 source bytes and 3 destination bytes at a
							// time, dropping the unused fourth byte. With a width of 2, source
							// offsets 0 and 4 land at positions 0 and 3.
							Array.Copy(pixelBytes, copyFrom + x, buffer, position, 3);
						}

						// Write the scanline to the Tiff and read the next one.
						tiffWriter.WriteScanline(buffer, y);
						copyFrom += rowBytesWithPadding;
					}
				}
				else
				{
					if (options.PixelFormat == PixelFormat.Rgba32)
						tiffWriter.SetField(TiffTag.EXTRASAMPLES, 1, new short[] { 2 });

					int rowBytes = bitmap.RowBytes;
					// Write RGB data to the image one row (scanline) at a time.
					for (int y = 0; y < bitmap.Height; y++)
					{
						// Write the scanline to the Tiff and read the next one.
						tiffWriter.WriteScanline(pixelBytes, bufferRow, y);
						bufferRow += rowBytes;
					}
				}

	            // Finishes the current page's directory so the next SetField calls start a new
	            // page.
	            tiffWriter.WriteDirectory();
				pN++;
            }
        }

	    public static void ToGif(SKBitmap[] bitmaps, System.IO.Stream stream, ImageSaveOptions options)
	    {
		    using (Gif.Components.AnimatedGifEncoder gifWriter = new Gif.Components.AnimatedGifEncoder())
		    {
			    gifWriter.Start(stream);
			    gifWriter.SetDelay(options.GifDelay);
			    // The repeat count is set before any frame is added.
			    gifWriter.SetRepeat(0);

			    foreach (SKBitmap bitmap in bitmaps)
			    {
				    gifWriter.AddFrame(bitmap);
			    }

			    gifWriter.Finish();
		    }
	    }

        public static void ToJpeg(SKBitmap bitmap, System.IO.Stream stream, ImageSaveOptions options)
        {
            // JPEG is encoded at quality 90, and PNG at 100; the remaining options are not read by
            // either.
            bitmap.Encode(stream, SKEncodedImageFormat.Jpeg, 90);
		}

		public static void ToPng(SKBitmap bitmap, System.IO.Stream stream, ImageSaveOptions options)
        {
            bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
		}

		public static void ToBmp(SKBitmap bitmap, System.IO.Stream stream, ImageSaveOptions options)
        {
			double dpiX = !double.IsInfinity(options.DpiX) ? options.DpiX : 300;
			double dpiY = !double.IsInfinity(options.DpiY) ? options.DpiY : 300;
			int bmpBitCount;
			if (options.PixelFormat == PixelFormat.Gray8)
			{
				// bmpBitCount holds bytes per pixel: 1 for an 8-bit palette image and 3 for 24-bit
				// colour.
				bmpBitCount = 1;
			}
			else
			{
				bmpBitCount = 3;
			}

			var bitmapData = bitmap.PeekPixels().GetPixelSpan().ToArray();
			
			// Paddingical 4
			int paddedStride = (bitmap.Width * bmpBitCount + 3) / 4 * 4;
			var rasterSize = paddedStride * bitmap.Height;

			byte[] scanLine = new byte[paddedStride];
			int headerLength = 54; // 14 - file + 40 - info = 54
			// The header array is sized before the palette is added, so it stays 54 bytes. For
			// grayscale, headerLength becomes 1078, the pixel data offset stored at byte 10.
			byte[] header = new byte[headerLength];
			// grayscale palette
			if (bmpBitCount == 1)
				headerLength += 256 * 4;

			header[0] = 0x42;
			header[1] = 0x4d;

			Array.Copy(BitConverter.GetBytes(headerLength + rasterSize), 0, header, 2, 4);
			Array.Copy(BitConverter.GetBytes(headerLength), 0, header, 10, 4);
			Array.Copy(BitConverter.GetBytes(40), 0, header, 14, 4);
			Array.Copy(BitConverter.GetBytes(bitmap.Width), 0, header, 18, 4);
			Array.Copy(BitConverter.GetBytes(bitmap.Height), 0, header, 22, 4);

			Array.Copy(BitConverter.GetBytes((ushort)0x1), 0, header, 26, 2);
			Array.Copy(BitConverter.GetBytes((ushort)(bmpBitCount * 8)), 0, header, 28, 2);
			Array.Copy(BitConverter.GetBytes((uint)0), 0, header, 30, 4);
			Array.Copy(BitConverter.GetBytes((uint)rasterSize), 0, header, 34, 4);
			// DPI is converted to pixels per metre; 300 DPI gives 300/25.4*1000, about 11811.
			Array.Copy(BitConverter.GetBytes((uint)(dpiX / 25.4 * 1000)), 0, header, 38, 4);
			Array.Copy(BitConverter.GetBytes((uint)(dpiY / 25.4 * 1000)), 0, header, 42, 4);
			// A grayscale image declares 256 used and important colours; 24-bit declares 0.
			Array.Copy(BitConverter.GetBytes(bmpBitCount == 1 ? 256 : 0), 0, header, 46, 4);
			Array.Copy(BitConverter.GetBytes(bmpBitCount == 1 ? 256 : 0), 0, header, 50, 4);
			stream.Write(header, 0, header.Length);

			if (bmpBitCount == 1)
			{
				byte[] palette = new byte[4];
				// Palette entries are blue, green, red, then a fourth byte set to 0xff. Each entry
				// repeats the index value, giving a linear gray ramp.
				palette[3] = 0xff;
				for (int i = 0; i < 256; i++)
				{
					palette[0] = (byte)i;
					palette[1] = (byte)i;
					palette[2] = (byte)i;
					stream.Write(palette, 0, 4);
				}
			}

			// Convert BGR to RGB
			int inputStride = bitmap.RowBytes;
			int bytesPerPixel = bitmap.BytesPerPixel;
			// Bitmap is bottom-up
			for (int y = bitmap.Height - 1; y >= 0; y--)
			{
				int inputStrideStart = y * inputStride;
				int inputStrideEnd = inputStrideStart + inputStride;

				// The output starts at bmpBitCount because each pixel's bytes are written
				// backwards from the end of its slot. Source byte 0 lands in the last byte, which
				// swaps RGB into BMP's BGR order. Input steps by the source's bytes per pixel, so
				// a fourth byte is skipped.
				for (int input = inputStrideStart, output = bmpBitCount; input < inputStrideEnd;
					 input += bytesPerPixel, output += bmpBitCount)
				{
					for (int value = 0; value < bmpBitCount; value++)
					{
						scanLine[output - value - 1] = bitmapData[input + value];
					}
				}
				// Rows are written from the bottom row upward because a positive BMP height means
				// bottom-up storage.
				stream.Write(scanLine, 0, paddedStride);
			}
        }
    }
}
