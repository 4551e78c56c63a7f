/*
 * Builds a complete PNG file in memory. CreatePng writes the signature through the private
 * constructor, then the header chunk, an optional ICC profile chunk, an optional palette chunk,
 * one compressed image-data chunk and the end chunk. WriteChunk writes each chunk as a big-endian
 * length, four type bytes, the data and a CRC over type and data, using a table built by the
 * static constructor.
 */
using Org.BouncyCastle.Utilities.Zlib;

internal sealed class PngWriter
{
	private static readonly byte[] signature = new byte[8] { 137, 80, 78, 71, 13, 10, 26, 10 };

	private static readonly byte[] headerChunk = StringResolver.Z((ResourceHolder)ResourceLoader.Z(), StringTable.Z(-1807010776));

	private static readonly byte[] paletteChunk = StringResolver.Z((ResourceHolder)ResourceLoader.Z(), StringTable.Z(-1807010787));

	private static readonly byte[] dataChunk = StringResolver.Z((ResourceHolder)ResourceLoader.Z(), StringTable.Z(-1807010798));

	private static readonly byte[] endChunk = StringResolver.Z((ResourceHolder)ResourceLoader.Z(), StringTable.Z(-1807010809));

	private static readonly byte[] profileChunk = StringResolver.Z((ResourceHolder)ResourceLoader.Z(), StringTable.Z(-1807010692));

	/// <summary>
	/// Each entry is its index shifted right eight times, XORed with the constant whenever the bit
	/// shifted out was 1.
	/// </summary>
	private static readonly uint[] crcTable = new uint[256];

	private System.IO.Stream stream;

	private PngWriter(System.IO.Stream stream)
	{
		this.stream = stream;
		stream.Write(signature, 0, signature.Length);
	}

	static PngWriter()
	{
		for (uint num = 0u; num < 256; num++)
		{
			uint num2 = num;
			for (int i = 0; i < 8; i++)
			{
				num2 = (((num2 & 1) == 0) ? (num2 >> 1) : (3988292384u ^ (num2 >> 1)));
			}
			crcTable[num] = num2;
		}
	}

	/// <summary>
	/// Each byte XORs the low byte of the running value to select a table entry, which is then
	/// XORed with the value shifted right by 8; callers start at uint.MaxValue and invert the
	/// result at the end.
	/// </summary>
	private static uint UpdateCrc(uint crc, byte[] data, int offset, int count)
	{
		uint num = crc;
		for (int i = 0; i < count; i++)
		{
			num = crcTable[(num ^ data[i + offset]) & 0xFF] ^ (num >> 8);
		}
		return num;
	}

	/// <summary>
	/// Body of 13 bytes: big-endian width and height, bit depth and colour type cut to one byte
	/// each, then three zero method bytes.
	/// </summary>
	private void WriteHeader(int width, int height, int bitDepth, int colorType)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		WriteInt(width, memoryStream);
		WriteInt(height, memoryStream);
		memoryStream.WriteByte((byte)bitDepth);
		memoryStream.WriteByte((byte)colorType);
		memoryStream.WriteByte(0);
		memoryStream.WriteByte(0);
		memoryStream.WriteByte(0);
		WriteChunk(headerChunk, memoryStream.ToArray());
	}

	private void WriteEnd()
	{
		WriteChunk(endChunk, new byte[0]);
	}

	private void WriteImageData(byte[] data, int rowLength)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		ZOutputStream zOutputStream = new ZOutputStream(memoryStream, 5);
		try
		{
			int num = 0;
			// Every row gets a leading filter byte 0. The remainder step writes the last row, so
			// 25 bytes with rows of 10 give rows at 0 and 10 in the loop and a final 5-byte row.
			while (num < data.Length - rowLength)
			{
				((System.IO.Stream)zOutputStream).WriteByte(0);
				((System.IO.Stream)zOutputStream).Write(data, num, rowLength);
				num += rowLength;
			}
			int num2 = data.Length - num;
			if (num2 > 0)
			{
				((System.IO.Stream)zOutputStream).WriteByte(0);
				((System.IO.Stream)zOutputStream).Write(data, num, num2);
			}
			((System.IO.Stream)zOutputStream).Close();
		}
		finally
		{
			((System.IDisposable)zOutputStream)?.Dispose();
		}
		WriteChunk(dataChunk, memoryStream.ToArray());
	}

	private void WritePalette(byte[] palette)
	{
		WriteChunk(paletteChunk, palette);
	}

	/// <summary>
	/// Writes three name bytes, a terminating zero and compression method 0 before the compressed
	/// profile.
	/// </summary>
	private void WriteIccProfile(byte[] profile)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		memoryStream.WriteByte(73);
		memoryStream.WriteByte(67);
		memoryStream.WriteByte(67);
		memoryStream.WriteByte(0);
		memoryStream.WriteByte(0);
		System.IO.Compression.ZLibStream deflateStream = new System.IO.Compression.ZLibStream(memoryStream, System.IO.Compression.CompressionMode.Compress);
		try
		{
			deflateStream.Write(profile, 0, profile.Length);
		}
		finally
		{
			((System.IDisposable)deflateStream)?.Dispose();
		}
		WriteChunk(profileChunk, memoryStream.ToArray());
	}

	private void WriteInt(int value)
	{
		WriteInt(value, stream);
	}

	/// <summary>
	/// Big-endian, so 300 is written as 00 00 01 2C.
	/// </summary>
	private static void WriteInt(int value, System.IO.Stream output)
	{
		output.WriteByte((byte)(value >> 24));
		output.WriteByte((byte)(value >> 16));
		output.WriteByte((byte)(value >> 8));
		output.WriteByte((byte)value);
	}

	private void WriteChunk(byte[] type, byte[] data)
	{
		WriteInt(data.Length);
		stream.Write(type, 0, 4);
		stream.Write(data, 0, data.Length);
		// The CRC starts at all ones, runs over the type and then the data, and is inverted before
		// it is written.
		uint num = UpdateCrc(uint.MaxValue, type, 0, type.Length);
		num = UpdateCrc(num, data, 0, data.Length) ^ 0xFFFFFFFFu;
		WriteInt((int)num);
	}

	public static byte[] CreatePng(int width, int height, int bitDepth, int channels, int colorType, byte[] iccProfile, byte[] palette, byte[] pixels)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		PngWriter writer = new PngWriter(memoryStream);
		writer.WriteHeader(width, height, bitDepth, colorType);
		// The profile chunk is written ahead of the palette chunk, the order PNG requires for
		// these two chunks.
		if (iccProfile != null && iccProfile.Length != 0)
		{
			writer.WriteIccProfile(iccProfile);
		}
		if (palette != null && palette.Length != 0)
		{
			writer.WritePalette(palette);
		}
		// Bits per row rounded up to whole bytes: width 5 at 1 bit and 1 channel gives 5 bits,
		// which rounds to 1 byte; width 10 at 8 bits and 3 channels gives 240 bits, which is 30
		// bytes.
		int rowLength = (width * bitDepth * channels + 7 & -8) / 8;
		writer.WriteImageData(pixels, rowLength);
		writer.WriteEnd();
		return memoryStream.ToArray();
	}
}
