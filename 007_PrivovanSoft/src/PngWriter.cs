/// <summary>
/// Encodes raw pixel rows as a PNG byte array. Encode creates a writer over a MemoryStream, and the
/// writer's constructor writes the 8-byte signature. Encode then emits the header, the optional
/// colour-profile and palette chunks, the compressed image data and the end chunk, in the order PNG
/// requires. Each of these chunks goes through WriteChunk, which adds the length prefix and a
/// CRC-32 computed from the static table.
/// </summary>
sealed class PngWriter
{
	private static readonly byte[] signature;

	private static readonly byte[] headerChunk;

	private static readonly byte[] paletteChunk;

	private static readonly byte[] dataChunk;

	private static readonly byte[] endChunk;

	private static readonly byte[] iccChunk;

	private static readonly uint[] crcTable;

	private System.IO.Stream stream;

	static PngWriter()
	{
		signature = new byte[8]
		{
			137,
			80,
			78,
			71,
			13,
			10,
			26,
			10

		};
		headerChunk = EncodingExtensions.GetBytes(CMapType.Z(), EmbeddedStrings.GetString(-1351787153));
		paletteChunk = EncodingExtensions.GetBytes(CMapType.Z(), EmbeddedStrings.GetString(-1351787166));
		dataChunk = EncodingExtensions.GetBytes(CMapType.Z(), EmbeddedStrings.GetString(-1351787111));
		endChunk = EncodingExtensions.GetBytes(CMapType.Z(), EmbeddedStrings.GetString(-1351787124));
		iccChunk = EncodingExtensions.GetBytes(CMapType.Z(), EmbeddedStrings.GetString(-1351787133));
		// Builds the standard table-driven CRC-32 lookup, with the reflected polynomial and one
		// entry per byte value, that UpdateCrc uses.
		crcTable = new uint[256];
		for (uint num = 0u; num < 256; num++)
		{
			uint num2 = num;
			for (int i = 0; i < 8; i++)
			{
				if ((num2 & 1) != 0)
				{
					num2 = (uint)(3988292384L ^ (num2 >> 1));
				}
				else
				{
					num2 >>= 1;
				}
			}
			crcTable[num] = num2;
		}
	}

	private PngWriter(System.IO.Stream output)
	{
		stream = output;
		output.Write(signature, 0, signature.Length);
	}

	private static uint UpdateCrc(uint crc, byte[] buffer, int offset, int count)
	{
		uint num = crc;
		for (int i = 0; i < count; i++)
		{
			// Each byte indexes the table with the low 8 bits of crc XOR that byte. Callers start
			// with 0xFFFFFFFF and XOR the final result, as WriteChunk does.
			num = crcTable[(num ^ buffer[i + offset]) & 0xFF] ^ (num >> 8);
		}
		return num;
	}

	private void WriteHeader(int width, int height, int bitDepth, int colorType)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		WriteInt(width, memoryStream);
		WriteInt(height, memoryStream);
		memoryStream.WriteByte((byte)bitDepth);
		memoryStream.WriteByte((byte)colorType);
		// The compression, filter and interlace method bytes are all written as 0.
		memoryStream.WriteByte(0);
		memoryStream.WriteByte(0);
		memoryStream.WriteByte(0);
		WriteChunk(headerChunk, memoryStream.ToArray());
	}

	private void WriteEnd()
	{
		WriteChunk(endChunk, new byte[0]);
	}

	private void WriteData(byte[] pixels, int rowBytes)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		Org.BouncyCastle.Utilities.Zlib.ZOutputStream zOutputStream = new Org.BouncyCastle.Utilities.Zlib.ZOutputStream(memoryStream, 5);
		try
		{
			int i;
			// Each row gets filter byte 0, meaning no filtering. The loop stops one row early so
			// the remainder block writes the last row, whether full or partial: 25 bytes with
			// rowBytes 10 writes rows at 0 and 10, then the last 5 bytes.
			for (i = 0; i < pixels.Length - rowBytes; i += rowBytes)
			{
				zOutputStream.WriteByte(0);
				zOutputStream.Write(pixels, i, rowBytes);
			}
			int num = pixels.Length - i;
			if (num > 0)
			{
				zOutputStream.WriteByte(0);
				zOutputStream.Write(pixels, i, num);
			}
			// Closing before ToArray makes the compressor flush its final block into memoryStream.
			zOutputStream.Close();
		}
		finally
		{
			zOutputStream.Dispose();
		}
		WriteChunk(dataChunk, memoryStream.ToArray());
	}

	private void WritePalette(byte[] palette)
	{
		WriteChunk(paletteChunk, palette);
	}

	private void WriteIccProfile(byte[] profile)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		// Five fixed prefix bytes precede the zlib-compressed profile bytes. Disposing the zlib
		// stream before ToArray flushes the compressed data.
		memoryStream.WriteByte(73);
		memoryStream.WriteByte(67);
		memoryStream.WriteByte(67);
		memoryStream.WriteByte(0);
		memoryStream.WriteByte(0);
		System.IO.Compression.ZLibStream zlibStream = new System.IO.Compression.ZLibStream(memoryStream, System.IO.Compression.CompressionMode.Compress);
		try
		{
			zlibStream.Write(profile, 0, profile.Length);
		}
		finally
		{
			zlibStream.Dispose();
		}
		WriteChunk(iccChunk, memoryStream.ToArray());
	}

	private void WriteInt(int value)
	{
		WriteInt(value, stream);
	}

	private static void WriteInt(int value, System.IO.Stream target)
	{
		target.WriteByte((byte)(value >> 24));
		target.WriteByte((byte)(value >> 16));
		target.WriteByte((byte)(value >> 8));
		target.WriteByte((byte)value);
	}

	private void WriteChunk(byte[] type, byte[] data)
	{
		WriteInt(data.Length);
		stream.Write(type, 0, 4);
		stream.Write(data, 0, data.Length);
		// The CRC covers the 4 type bytes and the data, but not the length prefix.
		uint num = UpdateCrc(uint.MaxValue, type, 0, type.Length);
		num = UpdateCrc(num, data, 0, data.Length) ^ 0xFFFFFFFFu;
		WriteInt((int)num);
	}

	public static byte[] Encode(int width, int height, int bitDepth, int channels, int colorType, byte[] iccProfile, byte[] palette, byte[] pixels)
	{
		System.IO.MemoryStream result = new System.IO.MemoryStream();
		PngWriter writer = new PngWriter(result);
		writer.WriteHeader(width, height, bitDepth, colorType);
		if (iccProfile != null && iccProfile.Length != 0)
		{
			writer.WriteIccProfile(iccProfile);
		}
		if (palette != null && palette.Length != 0)
		{
			writer.WritePalette(palette);
		}
		// Row size in bytes is the bits per row rounded up to a multiple of 8. Width 3, depth 1
		// and one channel gives 3 bits, rounded to 8, which is 1 byte. Width 10, depth 8 and three
		// channels gives 240 bits, or 30 bytes.
		int num = (width * bitDepth * channels + 7) & -8;
		num >>= 3;
		writer.WriteData(pixels, num);
		writer.WriteEnd();
		return result.ToArray();
	}
}
