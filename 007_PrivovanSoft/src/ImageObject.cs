/*
 * Wraps an image dictionary or array and reads its properties; each dictionary getter returns 0,
 * null or false instead whenever ResourceLookup.lfi(this) is non-null. Decode lets SkiaSharp
 * identify the format. BMP, GIF and PNG pixels are rewritten into a Flate stream of 8-bit gray or
 * RGB samples, and JPEG bytes are stored unchanged under DCTDecode. Anything else is rewound and
 * tried as TIFF, and the call fails with NotSupportedException if that also fails. For
 * unpremultiplied or associated alpha, the builders add an 8-bit gray soft mask under DC, and each
 * builder sets the display size from pixel counts and dpi.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class ImageObject : HX
{
	private ImageObject(ContainerType container)
		: base(container.kea())
	{
	}

	private ImageObject(H5 array)
		: base(array)
	{
	}

	/// <summary>
	/// Returns the size stored by SetSize when there is one; otherwise it falls back to the pixel
	/// width and height, so an image whose size was never set reports pixel counts.
	/// </summary>
	public yG GetSize()
	{
		return hmx.GetValueOrDefault(new yG(GetPixelWidth(), GetPixelHeight()));
	}

	public void SetSize(yG size)
	{
		// Rejects a size with either component zero or negative and keeps the previous one; for
		// example, (0, 50) leaves hmx unchanged.
		if (size.u() <= 0.0 || size.Z() <= 0.0)
		{
			return;
		}
		hmx = size;
	}

	public int GetPixelWidth()
	{
		// When lfi yields something for this image, the dictionary is not consulted and 0 is
		// returned; each later getter uses the same guard with its own neutral value.
		if (ResourceLookup.lfi(this) != null)
		{
			return 0;
		}
		return ((r5)ObjectResolver.C(ResourceLookup.Z(this), HashKey.Id, true, ObjectKind.Number)).Z();
	}

	public int GetPixelHeight()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return 0;
		}
		return ((r5)ObjectResolver.C(ResourceLookup.Z(this), HashKey.Bn, true, ObjectKind.Number)).Z();
	}

	public nb GetColorSpace()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return null;
		}
		MapValue e = ObjectResolver.C(ResourceLookup.Z(this), HashKey.w9, true, ObjectKind.Name, ObjectKind.Array);
		if (e is HashKey h)
		{
			return nb.Z(h);
		}
		if (e is H5 h2)
		{
			return nb.Z(h2);
		}
		return null;
	}

	public int? GetBitsPerComponent()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return null;
		}
		if (!(ObjectResolver.C(ResourceLookup.Z(this), HashKey.xh, true, ObjectKind.Number) is r5 r5))
		{
			return null;
		}
		return r5.Z();
	}

	public bool IsMask()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return false;
		}
		return ObjectResolver.Z(ResourceLookup.Z(this), HashKey.Nx, X5.Z()).kje();
	}

	public ImageObject GetMaskImage()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return null;
		}
		// Key l0 may hold a stream, wrapped through FromDictionary, or an array, passed to
		// FromStreamObject; any other value gives null.
		MapValue e = ObjectResolver.C(ResourceLookup.Z(this), HashKey.l0, true, ObjectKind.Stream, ObjectKind.Array);
		if (e is ContainerType W)
		{
			return FromDictionary(W);
		}
		if (e is H5 H)
		{
			return FromStreamObject(H);
		}
		return null;
	}

	public ImageObject GetSoftMaskImage()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return null;
		}
		// Reads key DC, the same key FromBitmap and FromTiff use to attach their alpha channel, so
		// an image built there returns that channel here.
		if (!(ObjectResolver.C(ResourceLookup.Z(this), HashKey.DC, true, ObjectKind.Stream) is ContainerType W))
		{
			return null;
		}
		return FromDictionary(W);
	}

	internal double[] GetDecodeValues()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return null;
		}
		if (!(ObjectResolver.C(ResourceLookup.Z(this), HashKey.vg, true, ObjectKind.Array) is H5 h))
		{
			return null;
		}
		// Each element is cast to Q5, so an element of another type throws InvalidCastException
		// instead of being skipped.
		return h.Select((MapValue _) => ((Q5)_).Z()).ToArray();
	}

	internal double[] GetMatte()
	{
		if (ResourceLookup.lfi(this) != null)
		{
			return null;
		}
		if (!(ObjectResolver.C(ResourceLookup.Z(this), HashKey.Z2, true, ObjectKind.Array) is H5 h))
		{
			return null;
		}
		return h.Select((MapValue _) => ((Q5)_).Z()).ToArray();
	}

	private static ImageObject FromBitmap(Stream source, SKCodec codec, e5 options)
	{
		SKImageInfo info = codec.Info;
		if (codec.GetPixels(out var pixels) != SKCodecResult.Success)
		{
			throw new InvalidOperationException(StringDecoder.Z(-2123680111));
		}
		int width = info.Width;
		int height = info.Height;
		int num = info.RowBytes;
		int bytesPerPixel = info.BytesPerPixel;
		ContainerType container;
		// Only these four 8-bit layouts are accepted; any other colour type, such as Rgb565,
		// throws before a container is built.
		if (info.ColorType != SKColorType.Gray8 && info.ColorType != SKColorType.Rgba8888 && info.ColorType != SKColorType.Rgb888x && info.ColorType != SKColorType.Bgra8888)
		{
			throw new NotSupportedException(StringDecoder.Z(-2123680094));
		}
		container = ContainerType.ked();
		container.kea()[HashKey.bw] = HashKey.vx;
		container.kea()[HashKey.Id] = r5.Z(width);
		container.kea()[HashKey.Bn] = r5.Z(height);
		// Gray8 gets the single-channel key ig; the three colour layouts all become three-byte
		// samples under Yg.
		container.kea()[HashKey.w9] = ((info.ColorType == SKColorType.Gray8) ? HashKey.ig : HashKey.Yg);
		container.kea()[HashKey.xh] = r5.Z(8);
		container.keb().Z(zG.FlateDecode);
		using (Stream stream = container.Z(s5.Raw, w5.None))
		{
			Stream stream2 = null;
			// A separate gray soft-mask stream is written only for unpremultiplied alpha; it is
			// stored under DC in the main container before any bytes are written.
			if (info.AlphaType == SKAlphaType.Unpremul)
			{
				ContainerType maskContainer = ContainerType.ked();
				maskContainer.kea()[HashKey.bw] = HashKey.vx;
				maskContainer.kea()[HashKey.Id] = r5.Z(width);
				maskContainer.kea()[HashKey.Bn] = r5.Z(height);
				maskContainer.kea()[HashKey.w9] = HashKey.ig;
				maskContainer.kea()[HashKey.xh] = r5.Z(8);
				maskContainer.keb().Z(zG.FlateDecode);
				container.kea()[HashKey.DC] = maskContainer.v5FgZ(true);
				stream2 = maskContainer.Z(s5.Raw, w5.None);
			}
			try
			{
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						byte b = 0;
						switch (info.ColorType)
						{
						case SKColorType.Gray8:
							// The byte offset is row * RowBytes + column * BytesPerPixel; with
							// RowBytes 40 and 4 bytes per pixel, row 2 column 3 starts at 2*40 +
							// 3*4 = 92.
							stream.WriteByte(pixels[i * num + j * bytesPerPixel]);
							break;
						case SKColorType.Rgba8888:
						case SKColorType.Rgb888x:
							stream.WriteByte(pixels[i * num + j * bytesPerPixel]);
							stream.WriteByte(pixels[i * num + j * bytesPerPixel + 1]);
							stream.WriteByte(pixels[i * num + j * bytesPerPixel + 2]);
							b = pixels[i * num + j * bytesPerPixel + 3];
							break;
						case SKColorType.Bgra8888:
							b = pixels[i * num + j * bytesPerPixel + 3];
							// Bgra8888 stores blue first, so offsets 2, 1 and 0 are written to
							// produce R, G, B order.
							stream.WriteByte(pixels[i * num + j * bytesPerPixel + 2]);
							stream.WriteByte(pixels[i * num + j * bytesPerPixel + 1]);
							stream.WriteByte(pixels[i * num + j * bytesPerPixel]);
							break;
						}
						// Gray8 never sets b, so any mask byte written for it is 0.
						stream2?.WriteByte(b);
					}
				}
			}
			finally
			{
				// The mask stream is closed in finally, before the main stream's using block ends,
				// even when a write throws.
				stream2?.Dispose();
			}
		}
		int dpiX = 96;
		int dpiY = 96;
		// PNG and BMP read their dpi from the source through R1.Z and R1.u; GIF keeps the 96
		// default.
		if (codec.EncodedFormat == SKEncodedImageFormat.Png)
		{
			R1.Z(source, out dpiX, out dpiY);
		}
		else if (codec.EncodedFormat == SKEncodedImageFormat.Bmp)
		{
			R1.u(source, out dpiX, out dpiY);
		}
		ImageObject image = FromDictionary(container);
		image.SetSize(new yG(ys.u(width, dpiX), ys.u(height, dpiY)));
		return image;
	}

	private static ImageObject FromJpeg(Stream source, SKCodec codec, e5 options)
	{
		SKImageInfo info = codec.Info;
		int width = info.Width;
		int height = info.Height;
		ContainerType container = ContainerType.ked();
		container.kea()[HashKey.bw] = HashKey.vx;
		container.kea()[HashKey.Id] = r5.Z(width);
		container.kea()[HashKey.Bn] = r5.Z(height);
		container.kea()[HashKey.w9] = ((info.ColorType == SKColorType.Gray8) ? HashKey.ig : HashKey.Yg);
		container.kea()[HashKey.xh] = r5.Z(8);
		container.keb().Z(zG.DCTDecode);
		// The encoded JPEG bytes are copied whole from position 0 rather than decoded and
		// rewritten, which needs a seekable source.
		using (Stream stream = container.Z(s5.Raw, w5.Compress))
		{
			source.Seek(0L, SeekOrigin.Begin);
			source.CopyTo(stream);
		}
		ImageObject image = FromDictionary(container);
		if (!R1.C(source, out var dpiX, out var dpiY))
		{
			dpiX = (dpiY = 96);
		}
		image.SetSize(new yG(ys.u(width, dpiX), ys.u(height, dpiY)));
		return image;
	}

	private static ImageObject FromTiff(Stream source, e5 options)
	{
		try
		{
			using Uv tiff = Uv.Z(StringDecoder.Z(-2123532372), StringDecoder.Z(-2123544338), source, new ev());
			// A null here, or a false from the pixel read below, returns null, which Decode turns
			// into NotSupportedException.
			Mv rgbaImage = Mv.Z(tiff, false, out _);
			if (rgbaImage == null)
			{
				return null;
			}
			rgbaImage.Z(BD.TOPLEFT);
			// The buffer holds one int per pixel, u() rows by jft() columns, and the copy loop
			// indexes it as i * jft() + j.
			int[] array = new int[rgbaImage.u() * rgbaImage.jft()];
			if (!rgbaImage.Z(array, 0, rgbaImage.jft(), rgbaImage.u()))
			{
				return null;
			}
			ContainerType container = ContainerType.ked();
			container.kea()[HashKey.bw] = HashKey.vx;
			container.kea()[HashKey.Id] = r5.Z(rgbaImage.jft());
			container.kea()[HashKey.Bn] = r5.Z(rgbaImage.u());
			container.kea()[HashKey.w9] = HashKey.Yg;
			container.kea()[HashKey.xh] = r5.Z(8);
			container.keb().Z(zG.FlateDecode);
			using (Stream stream = container.Z(s5.Raw, w5.None))
			{
				Stream stream2 = null;
				// A soft mask under DC is created only when jfs() reports bD.ASSOCALPHA; otherwise
				// the byte from kal is not written anywhere.
				if (rgbaImage.jfs() == bD.ASSOCALPHA)
				{
					ContainerType maskContainer = ContainerType.ked();
					maskContainer.kea()[HashKey.bw] = HashKey.vx;
					maskContainer.kea()[HashKey.Id] = r5.Z(rgbaImage.jft());
					maskContainer.kea()[HashKey.Bn] = r5.Z(rgbaImage.u());
					maskContainer.kea()[HashKey.w9] = HashKey.ig;
					maskContainer.kea()[HashKey.xh] = r5.Z(8);
					maskContainer.keb().Z(zG.FlateDecode);
					container.kea()[HashKey.DC] = maskContainer.v5FgZ(true);
					stream2 = maskContainer.Z(s5.Raw, w5.None);
				}
				try
				{
					for (int i = 0; i < rgbaImage.u(); i++)
					{
						for (int j = 0; j < rgbaImage.jft(); j++)
						{
							int num = array[i * rgbaImage.jft() + j];
							stream.WriteByte((byte)Uv.jzz(num));
							stream.WriteByte((byte)Uv.kaf(num));
							stream.WriteByte((byte)Uv.kah(num));
							stream2?.WriteByte((byte)Uv.kal(num));
						}
					}
				}
				finally
				{
					stream2?.Dispose();
				}
			}
			// Only the first value of each resolution tag is used; a missing tag falls back to
			// 96 dpi.
			int num2 = tiff.jyh(mv.XRESOLUTION)?[0].jcc() ?? 96;
			int num3 = tiff.jyh(mv.YRESOLUTION)?[0].jcc() ?? 96;
			ImageObject image = FromDictionary(container);
			image.SetSize(new yG(ys.u(rgbaImage.jft(), num2), ys.u(rgbaImage.u(), num3)));
			return image;
		}
		catch
		{
			return null;
		}
	}

	public static ImageObject Load(string path)
	{
		return LoadFile(path, e5.Z());
	}

	public static ImageObject LoadFile(string path, e5 options)
	{
		using FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		return Decode(file, options);
	}

	public static ImageObject LoadStream(Stream stream)
	{
		return Decode(stream, e5.Z());
	}

	public static ImageObject Decode(Stream stream, e5 options)
	{
		// disposeBaseStream: false keeps the caller's stream open, because FromJpeg copies it and
		// the TIFF path seeks it after this block.
		using (SKManagedStream skStream = new SKManagedStream(stream, disposeBaseStream: false))
		{
			using SKCodec codec = SKCodec.Create(skStream);
			if (codec != null)
			{
				// Only BMP, GIF, PNG and JPEG are handled here; a null codec or any other format
				// leaves the block and falls through to the TIFF attempt.
				switch (codec.EncodedFormat)
				{
				case SKEncodedImageFormat.Bmp:
				case SKEncodedImageFormat.Gif:
				case SKEncodedImageFormat.Png:
					return FromBitmap(stream, codec, options);
				case SKEncodedImageFormat.Jpeg:
					return FromJpeg(stream, codec, options);
				}
			}
		}
		stream.Seek(0L, SeekOrigin.Begin);
		return FromTiff(stream, options) ?? throw new NotSupportedException(StringDecoder.Z(-2123680175));
	}

	internal static ImageObject FromDictionary(ContainerType container)
	{
		// Passes ResourceLookup.Z a factory instead of a new instance, so whether a wrapper is
		// created is left to that call.
		return ResourceLookup.Z(container.kea(), () => new ImageObject(container));
	}

	internal static ImageObject FromStreamObject(H5 array)
	{
		return ResourceLookup.Z(array, () => new ImageObject(array));
	}
}
