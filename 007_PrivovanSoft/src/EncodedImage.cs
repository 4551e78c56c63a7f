/*
 * Keeps one picture for an ImageCollection as encoded bytes plus an ImageFormat3 value. The
 * picture comes either from a Skia bitmap, which is re-encoded as PNG, or from a MemoryStream
 * whose bytes are kept as given. TIFF input is the exception: DecodeToBitmap turns it into a Skia
 * bitmap, which is stored as PNG. FormatFromPath maps a file extension to an ImageFormat3 value,
 * and GetImageData and GetOwner return the stored bytes and format.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed class EncodedImage : SegmentLayout
{
	internal EncodedImage(ImageCollection owner, int index, SKBitmap bitmap, DoubleRect bounds) : base(owner, index, bounds)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Encode(memoryStream, SKEncodedImageFormat.Png, 100);
		memoryStream.Position = 0L;
		this.imageData = memoryStream.ToArray();
		this.RecalculateAnchors();
		this.host = new RenderState();
	}

	public EncodedImage(ImageCollection owner, int index, MemoryStream stream, DoubleRect bounds, ImageFormat3 format) : base(owner, index, bounds)
	{
		// TIFF is decoded and re-encoded, so only PNG bytes are stored and the format is recorded
		// as Png to match.
		if (format == ImageFormat3.Tiff)
		{
			MemoryStream memoryStream = new MemoryStream();
			EncodedImage.DecodeToBitmap(stream).Copy().Encode(memoryStream, SKEncodedImageFormat.Png, 100);
			memoryStream.Position = 0L;
			this.imageData = memoryStream.ToArray();
			this.format = ImageFormat3.Png;
		}
		else
		{
			// ToArray copies the whole stream from its start, whatever the current Position.
			this.imageData = stream.ToArray();
			this.format = format;
		}
		this.host = new RenderState();
	}

	public EncodedImage(ImageCollection owner, int index, MemoryStream stream, ImageFormat3 format) : base(owner, index)
	{
		if (format == ImageFormat3.Tiff)
		{
			MemoryStream memoryStream = new MemoryStream();
			EncodedImage.DecodeToBitmap(stream).Copy().Encode(memoryStream, SKEncodedImageFormat.Png, 100);
			memoryStream.Position = 0L;
			this.imageData = memoryStream.ToArray();
			this.format = ImageFormat3.Png;
		}
		else
		{
			this.imageData = stream.ToArray();
			this.format = format;
		}
		this.host = new RenderState();
	}

	public ImageFormat3 GetOwner()
	{
		return this.format;
	}

	public byte[] GetImageData()
	{
		return this.imageData;
	}

	/// <summary>
	/// Returns null instead of throwing when the reader, the decoder or the pixel copy fails.
	/// </summary>
	private static SKBitmap DecodeToBitmap(Stream source)
	{
		SKBitmap result;
		try
		{
			using (BufferedStreamReader reader = BufferedStreamReader.Z(EmbeddedStrings.GetString(-1351912127), EmbeddedStrings.GetString(-1351896803), source, new StreamAccessor()))
			{
				Mv decoder = Mv.Z(reader, false, out string b);
				if (decoder == null)
				{
					result = null;
				}
				else
				{
					decoder.Z(AnchorPoint.TOPLEFT);
					// One int per pixel, u() rows of kqg() columns, read row by row after setting
					// AnchorPoint.TOPLEFT.
					int[] array = new int[decoder.u() * decoder.kqg()];
					if (!decoder.Z(array, 0, decoder.kqg(), decoder.u()))
					{
						result = null;
					}
					else
					{
						try
						{
							EncodedImage.PixelPin pin = new EncodedImage.PixelPin();
							// Each int becomes four bytes in RGBA order. Pixel (row j, column k)
							// starts at (j * kqg() + k) * 4, so row 2, column 3 of a 10-wide image
							// starts at 92.
							byte[] array2 = new byte[decoder.u() * decoder.kqg() * 4];
							for (int j = 0; j < decoder.u(); j++)
							{
								for (int k = 0; k < decoder.kqg(); k++)
								{
									int pixel = array[j * decoder.kqg() + k];
									array2[j * decoder.kqg() * 4 + k * 4] = (byte)BufferedStreamReader.lnu(pixel);
									array2[j * decoder.kqg() * 4 + k * 4 + 1] = (byte)BufferedStreamReader.loa(pixel);
									array2[j * decoder.kqg() * 4 + k * 4 + 2] = (byte)BufferedStreamReader.loc(pixel);
									array2[j * decoder.kqg() * 4 + k * 4 + 3] = (byte)BufferedStreamReader.log(pixel);
								}
							}
							SKImageInfo info = new SKImageInfo(decoder.kqg(), decoder.u(), SKColorType.Rgba8888, SKAlphaType.Premul, null);
							// Pinning lets Skia read the array by address, and ReleasePixels frees
							// the pin when Skia releases the pixels. Copy returns a bitmap with
							// its own pixel memory.
							pin.PinHandle = GCHandle.Alloc(array2, GCHandleType.Pinned);
							SKBitmap skbitmap = new SKBitmap();
							skbitmap.InstallPixels(info, pin.PinHandle.AddrOfPinnedObject(), info.RowBytes, new SKBitmapReleaseDelegate(pin.ReleasePixels), null);
							result = skbitmap.Copy();
						}
						catch
						{
							result = null;
						}
					}
				}
			}
		}
		catch
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Compares the extension after its dot, lower-cased; a missing or unknown extension yields
	/// Png.
	/// </summary>
	internal static ImageFormat3 FormatFromPath(string path)
	{
		string extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			return ImageFormat3.Png;
		}
		string text = extension.Substring(1).ToLower();
		if (text == EmbeddedStrings.GetString(-1351981645) || text == EmbeddedStrings.GetString(-1351952766))
		{
			return ImageFormat3.Jpeg;
		}
		if (text == EmbeddedStrings.GetString(-1351952711))
		{
			return ImageFormat3.Gif;
		}
		if (text == EmbeddedStrings.GetString(-1351981655) || text == EmbeddedStrings.GetString(-1351954165))
		{
			return ImageFormat3.Tiff;
		}
		if (text == EmbeddedStrings.GetString(-1351954124))
		{
			return ImageFormat3.Emf;
		}
		if (text == EmbeddedStrings.GetString(-1351981621))
		{
			return ImageFormat3.Exif;
		}
		if (text == EmbeddedStrings.GetString(-1351981601))
		{
			return ImageFormat3.Ico;
		}
		if (text == EmbeddedStrings.GetString(-1351954114))
		{
			return ImageFormat3.Wmf;
		}
		if (text == EmbeddedStrings.GetString(-1351981611))
		{
			return ImageFormat3.Bmp;
		}
		return ImageFormat3.Png;
	}

	private ImageFormat3 format;

	private byte[] imageData;

	/// <summary>
	/// Keeps the pin handle together with the delegate that frees it.
	/// </summary>
	private sealed class PixelPin
	{
		internal void ReleasePixels(IntPtr address, object context)
		{
			this.PinHandle.Free();
		}

		public GCHandle PinHandle;
	}
}
