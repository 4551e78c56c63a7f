/*
 * Reads an icon image entry from a binary stream and turns its pixel data into a SkiaSharp bitmap.
 * ReadFrom seeks using DataOffset plus the stored width and bit-count values, reads a header whose
 * type depends on the height value, then reads up to Planes bytes of pixel data. For a
 * RecordHeader3 with category 0, it expands 24-, 16- or 1-bit rows to 32-bit BGRA, flips the rows
 * to top-down order and installs the result in a pinned buffer. Before each conversion it checks
 * that the pixel array is long enough and throws InvalidDataException otherwise.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed class IconImage : RecordBase2
{
	/// <summary>
	/// Stream position that ReadFrom adds the width and bit-count values to when it seeks.
	/// </summary>
	private long dataOffset;

	/// <summary>
	/// Added to DataOffset to find where the header starts.
	/// </summary>
	private uint width;

	/// <summary>
	/// Zero means nothing is read; 12 selects a BitmapInfo header, and any other value selects a
	/// RecordHeader3.
	/// </summary>
	private uint height;

	/// <summary>
	/// Added to DataOffset to find where the pixel data starts.
	/// </summary>
	private uint bitCount;

	/// <summary>
	/// Maximum number of pixel bytes that ReadFrom reads.
	/// </summary>
	private uint planes;

	/// <summary>
	/// Set by ReadFrom; its type and category decide whether a bitmap is built.
	/// </summary>
	private RecordBase2 header;

	/// <summary>
	/// Holds the raw bytes after reading, then 32-bit BGRA rows in top-down order once a bitmap is
	/// built.
	/// </summary>
	private byte[] pixels;

	/// <summary>
	/// Points into the array that was pinned when it was created.
	/// </summary>
	private SKBitmap bitmap;

	/// <summary>
	/// Only stores the five values; nothing is read until ReadFrom runs.
	/// </summary>
	public IconImage(uint width, uint height, uint bitCount, uint planes, long dataOffset)
	{
		SetWidth(width);
		SetHeight(height);
		SetBitCount(bitCount);
		SetPlanes(planes);
		SetDataOffset(dataOffset);
	}

	public long DataOffset()
	{
		return dataOffset;
	}

	public void SetDataOffset(long value)
	{
		dataOffset = value;
	}

	public uint Width()
	{
		return width;
	}

	public void SetWidth(uint value)
	{
		width = value;
	}

	public uint Height()
	{
		return height;
	}

	public void SetHeight(uint value)
	{
		height = value;
	}

	public uint BitCount()
	{
		return bitCount;
	}

	public void SetBitCount(uint value)
	{
		bitCount = value;
	}

	public uint Planes()
	{
		return planes;
	}

	public void SetPlanes(uint value)
	{
		planes = value;
	}

	public RecordBase2 Header()
	{
		return header;
	}

	public void SetHeader(RecordBase2 value)
	{
		header = value;
	}

	public byte[] Pixels()
	{
		return pixels;
	}

	public void SetPixels(byte[] value)
	{
		pixels = value;
	}

	public SKBitmap Bitmap()
	{
		return bitmap;
	}

	public void SetBitmap(SKBitmap value)
	{
		bitmap = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		// A zero height leaves the entry with no header, pixels or bitmap.
		if (Height() == 0)
		{
			return;
		}
		// Discards bytes up to DataOffset + Width, where the header begins.
		long skip = Width() + DataOffset() - reader.BaseStream.Position;
		ReadAvailable(reader, skip);
		// A height value of 12 selects BitmapInfo; any other value selects RecordHeader3.
		header = ((Height() == 12) ? ((RecordBase2)new BitmapInfo()) : ((RecordBase2)new RecordHeader3()));
		Header().ReadFrom(reader);
		// The same kind of skip, now to DataOffset + BitCount, where the pixel data begins.
		skip = BitCount() + DataOffset() - reader.BaseStream.Position;
		ReadAvailable(reader, skip);
		// Planes caps the pixel byte count; a stream that ends early yields fewer bytes.
		SetPixels(ReadAvailable(reader, Planes()));
		RecordHeader3 info = Header() as RecordHeader3;
		// A BitmapInfo header or a nonzero category keeps the raw pixels and builds no bitmap.
		if (info == null || info.GetCategory() != 0)
		{
			return;
		}
		// GetOffset serves as the pixel width and GetLength as the row count in the conversions
		// below.
		long columns = (long)info.GetOffset();
		long rows = (long)info.GetLength();
		// The product limit keeps the four-bytes-per-pixel target within the largest array size;
		// e.g. 1000 by 1000 pixels needs 4,000,000 bytes, well inside it.
		if (columns < 0 || rows < 0 || columns > int.MaxValue || rows > int.MaxValue || columns * rows > Array.MaxLength / 4)
		{
			throw new InvalidDataException();
		}
		// Every path ends in 32-bit BGRA rows; the 24-, 16- and 1-bit paths write alpha 255.
		SKColorType colorType = SKColorType.Bgra8888;
		SKAlphaType alphaType = SKAlphaType.Premul;
		switch (info.GetKind())
		{
		case BitDepth.Depth24:
		{
			// Rows are padded to four bytes, because 3c + c % 4 is always a multiple of four; e.g.
			// 5 columns give 15 + 1 = 16 bytes.
			long sourceStride = columns * 3 + columns % 4;
			// The last row needs only its pixel bytes, not its padding.
			RequireLength((rows == 0) ? 0 : ((rows - 1) * sourceStride + columns * 3), Pixels().Length);
			byte[] target = new byte[info.GetOffset() * info.GetLength() * 4];
			int dst = 0;
			int src = 0;
			for (int row = 0; row < info.GetLength(); row++)
			{
				for (int column = 0; column < info.GetOffset(); column++)
				{
					// Bytes are copied in source order into the B, G and R slots of Bgra8888.
					target[dst] = Pixels()[src];
					target[dst + 1] = Pixels()[src + 1];
					target[dst + 2] = Pixels()[src + 2];
					target[dst + 3] = byte.MaxValue;
					dst += 4;
					src += 3;
				}
				if (info.GetOffset() % 4 != 0)
				{
					// Skips the row padding so src matches sourceStride at each row start.
					src += (int)(info.GetOffset() % 4);
				}
			}
			SetPixels(target);
			break;
		}
		case BitDepth.Depth16:
		{
			// Two-byte pixels; an odd column count adds two padding bytes, so each row is a
			// multiple of four.
			long sourceStride = columns * 2 + ((columns % 2 != 0) ? 2 : 0);
			RequireLength((rows == 0) ? 0 : ((rows - 1) * sourceStride + columns * 2), Pixels().Length);
			byte[] target = new byte[info.GetOffset() * info.GetLength() * 4];
			int dst = 0;
			int src = 0;
			for (int row = 0; row < info.GetLength(); row++)
			{
				for (int column = 0; column < info.GetOffset(); column++)
				{
					// Red is bits 14 to 10 of the little-endian pixel, scaled by 8; bit 15 is
					// ignored.
					target[dst + 2] = (byte)((Pixels()[src + 1] & 0x7C) >> 2);
					target[dst + 2] *= 8;
					// Green is pixel bits 9 to 5, split across both bytes.
					target[dst + 1] = (byte)(((Pixels()[src + 1] & 3) << 3) + ((Pixels()[src] & 0xE0) >> 5));
					target[dst + 1] *= 8;
					// Blue is the low five bits; e.g. 0x7FFF gives 31 for each channel, stored as
					// 248.
					target[dst] = (byte)(Pixels()[src] & 0x1F);
					target[dst] *= 8;
					target[dst + 3] = byte.MaxValue;
					dst += 4;
					src += 2;
				}
				if (info.GetOffset() % 2 != 0)
				{
					src += 2;
				}
			}
			SetPixels(target);
			break;
		}
		case BitDepth.Depth1:
		{
			// Bits per row are rounded up to a multiple of 32, then converted to bytes; e.g. 10
			// bits become 32 bits, so 4 bytes.
			long rowBytes = ((long)(info.GetOffset() * info.GetFlags()) * (int)info.GetKind() + 31L) & -32L;
			rowBytes /= 8L;
			// Bytes in a row that actually hold pixels, capped by the padded row size.
			long usedBytes = Math.Min(rowBytes, (columns + 7) / 8);
			if (rows > 0 && usedBytes > 0)
			{
				if (rows > 1 && rowBytes > Pixels().Length)
				{
					throw new InvalidDataException();
				}
				// The 8 extra bytes are the two color entries that come before the bit rows.
				RequireLength((rows - 1) * rowBytes + usedBytes + 8, Pixels().Length);
			}
			byte[] target = new byte[info.GetOffset() * info.GetLength() * 4];
			for (long row = 0L; row < info.GetLength(); row++)
			{
				long x = 0L;
				// x counts pixels in the row and stops at the width even when padding bits remain.
				for (long column = 0L; column < rowBytes; column++)
				{
					for (int bit = 7; x < info.GetOffset() && bit > -1; x++, bit--)
					{
						// Bits are read most significant first; the offset of 8 skips the color
						// entries.
						if ((Pixels()[row * rowBytes + column + 8] & (1 << bit)) != 0)
						{
							// A set bit takes the color at bytes 4 to 6; column * 32 + (7 - bit) *
							// 4 addresses pixel column * 8 + 7 - bit, at four bytes per pixel.
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4] = Pixels()[4];
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4 + 1] = Pixels()[5];
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4 + 2] = Pixels()[6];
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4 + 3] = byte.MaxValue;
						}
						else
						{
							// A clear bit takes the color at bytes 0 to 2.
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4] = Pixels()[0];
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4 + 1] = Pixels()[1];
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4 + 2] = Pixels()[2];
							target[row * info.GetOffset() * 4 + column * 32 + (7 - bit) * 4 + 3] = byte.MaxValue;
						}
					}
				}
			}
			SetPixels(target);
			break;
		}
		case BitDepth.Depth32:
			// 32-bit data is already in the target layout and is used as read.
			break;
		}
		SKImageInfo imageInfo = new SKImageInfo((int)info.GetOffset(), (int)info.GetLength(), colorType, alphaType);
		// Rows arrive bottom-up and are reversed to top-down for the bitmap.
		SetPixels(FlipRows(Pixels(), imageInfo.Width, imageInfo.Height, imageInfo.BytesPerPixel));
		// The handle stays pinned on success because the bitmap points into this array. The
		// bitmap frees it when it releases the pixels.
		GCHandle handle = GCHandle.Alloc(Pixels(), GCHandleType.Pinned);
		try
		{
			IntPtr address = handle.AddrOfPinnedObject();
			int rowBytes = imageInfo.RowBytes;
			SKBitmap image = new SKBitmap();
			// When InstallPixels returns false, the throw leads to the catch below, which frees
			// the handle.
			if (!image.InstallPixels(imageInfo, address, rowBytes, (pixels, context) => handle.Free()))
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971807));
			}
			SetBitmap(image);
		}
		catch
		{
			// Releases the pin on failure before the exception is rethrown.
			if (handle.IsAllocated)
			{
				handle.Free();
			}
			throw;
		}
	}

	private static byte[] ReadAvailable(BinaryReader reader, long count)
	{
		// Clamps the count to the bytes left, so a short stream returns a shorter array; a
		// position past the end counts as zero bytes left.
		long remaining = Math.Max(reader.BaseStream.Length - reader.BaseStream.Position, 0L);
		return reader.ReadBytes((int)Math.Min(count, remaining));
	}

	private static void RequireLength(long required, long available)
	{
		// A negative requirement is rejected the same way as one larger than the buffer.
		if (required < 0 || required > available)
		{
			throw new InvalidDataException();
		}
	}

	public static byte[] FlipRows(byte[] source, int width, int height, int bytesPerPixel)
	{
		// Expects source to hold at least height rows of width * bytesPerPixel bytes; any bytes
		// beyond them stay zero in the result.
		int stride = width * bytesPerPixel;
		byte[] result = new byte[source.Length];
		for (int i = 0; i < height; i++)
		{
			int sourceIndex = i * stride;
			// Row i moves to row height - 1 - i; e.g. with 3 rows, rows 0 and 2 swap and row 1
			// stays.
			int dstOffset = (height - 1 - i) * stride;
			Buffer.BlockCopy(source, sourceIndex, result, dstOffset, stride);
		}
		return result;
	}
}
