/*
 * Computes the standard CRC-32 over byte arrays or a whole stream, using a 256-entry lookup table
 * built once for the reflected polynomial 0xEDB88320. The running remainder starts at all ones,
 * each byte is folded into it through the table, and the result is its bitwise complement.
 * ComputeCrcAndCopy resets that state, reads 8192-byte chunks, feeds each chunk to Update, and can
 * mirror the chunks to a second stream.
 */
using System;
using System.IO;

internal sealed class Crc32Calculator
{
	private static uint[] table;

	private long bytesProcessed;

	private uint crc = 0xFFFFFFFFu;

	static Crc32Calculator()
	{
		uint polynomial = 0xEDB88320u;
		table = new uint[256];
		for (uint i = 0u; i < 256u; i++)
		{
			uint value = i;
			// Eight shifts, one per bit of the byte, XORing in the polynomial whenever a 1 bit
			// drops out.
			for (uint bit = 8u; bit > 0u; bit--)
			{
				if ((value & 1u) == 1u)
				{
					value = (value >> 1) ^ polynomial;
				}
				else
				{
					value >>= 1;
				}
			}
			table[i] = value;
		}
	}

	public Crc32Calculator()
	{
	}

	public long BytesProcessed()
	{
		return this.bytesProcessed;
	}

	public int Checksum()
	{
		return ~(int)this.crc;
	}

	public int ComputeCrc(Stream input)
	{
		return this.ComputeCrcAndCopy(input, null);
	}

	public int ComputeCrcAndCopy(Stream input, Stream output)
	{
		if (input == null)
		{
			throw new CacheErrorBase(StringTable.Z(401761143), new ArgumentException(StringTable.Z(401830453), StringTable.Z(401687131)));
		}
		byte[] buffer = new byte[8192];
		int bufferSize = 8192;
		this.bytesProcessed = 0L;
		this.crc = 0xFFFFFFFFu;
		// The first chunk is written before the loop and each later one after its read, so end of
		// stream ends with one zero-length write.
		int count = input.Read(buffer, 0, bufferSize);
		if (output != null)
		{
			output.Write(buffer, 0, count);
		}
		while (count > 0)
		{
			this.Update(buffer, 0, count);
			count = input.Read(buffer, 0, bufferSize);
			if (output != null)
			{
				output.Write(buffer, 0, count);
			}
		}
		return ~(int)this.crc;
	}

	/// <summary>
	/// Does one table step for a single byte on a caller-supplied remainder, leaving the instance
	/// state untouched.
	/// </summary>
	internal int StepCrc(uint value, byte data)
	{
		return (int)(table[(value ^ data) & 0xFFu] ^ (value >> 8));
	}

	public void Update(byte[] data, int offset, int count)
	{
		if (data == null)
		{
			throw new CacheErrorBase(StringTable.Z(401761028), new ArgumentException(StringTable.Z(401830626), StringTable.Z(401676050)));
		}
		for (int i = 0; i < count; i++)
		{
			int index = offset + i;
			this.crc = (this.crc >> 8) ^ table[(data[index] ^ this.crc) & 0xFFu];
		}
		this.bytesProcessed += count;
	}
}
