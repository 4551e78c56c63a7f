/*
 * Computes the standard reflected CRC-32 (polynomial 0xEDB88320) over a whole stream or over byte
 * ranges, and can also copy the stream to an output. The static constructor builds the 256-entry
 * lookup table once for all instances. runningCrc starts as all ones and Update folds bytes into
 * it; the reported value is its bitwise complement cast to int. ComputeCrc resets the running
 * value and the byte count first, whereas direct Update calls keep adding to the existing state.
 */
using System;
using System.IO;

internal sealed class Crc32
{
	static Crc32()
	{
		uint polynomial = 3988292384U;
		Crc32.crcTable = new uint[256];
		for (uint i = 0U; i < 256U; i++)
		{
			// Each table entry is the byte value put through eight shift steps; a step XORs in the
			// polynomial only when the bit shifted out was 1.
			uint value = i;
			for (uint bit = 8U; bit > 0U; bit--)
			{
				if ((value & 1U) == 1U)
				{
					value = value >> 1 ^ polynomial;
				}
				else
				{
					value >>= 1;
				}
			}
			Crc32.crcTable[(int)i] = value;
		}
	}

	public Crc32()
	{
	}

	public long TotalBytes()
	{
		return this.totalBytes;
	}

	public int GetCrcValue()
	{
		// Reads the current value without changing it, so it can be called between Update calls to
		// get the CRC of the bytes seen so far.
		return ~(int)this.runningCrc;
	}

	public int ComputeCrc(Stream input)
	{
		return this.ComputeCrc(input, null);
	}

	public int ComputeCrc(Stream input, Stream output)
	{
		if (input == null)
		{
			throw new ReaderException(EmbeddedStrings.GetString(-1351972394), new ArgumentException(EmbeddedStrings.GetString(-1351901365), EmbeddedStrings.GetString(-1352028956)));
		}
		byte[] buffer = new byte[8192];
		int bufferSize = 8192;
		// Resetting here means each ComputeCrc call reports only its own stream, even when the
		// instance was used before.
		this.totalBytes = 0L;
		this.runningCrc = uint.MaxValue;
		// The first chunk is read outside the loop so a copy to output happens even when the
		// stream is empty (read is 0).
		int read = input.Read(buffer, 0, bufferSize);
		if (output != null)
		{
			output.Write(buffer, 0, read);
		}
		while (read > 0)
		{
			// Update adds count to totalBytes, so each chunk is counted once.
			this.Update(buffer, 0, read);
			read = input.Read(buffer, 0, bufferSize);
			if (output != null)
			{
				output.Write(buffer, 0, read);
			}
		}
		return ~(int)this.runningCrc;
	}

	internal int UpdateTable(uint crc, byte value)
	{
		// Performs the same single-byte table step as Update but returns the new value instead of
		// storing it, leaving runningCrc untouched.
		return (int)(Crc32.crcTable[(int)((crc ^ (uint)value) & 255U)] ^ crc >> 8);
	}

	public void Update(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new ReaderException(EmbeddedStrings.GetString(-1351972409), new ArgumentException(EmbeddedStrings.GetString(-1351901344), EmbeddedStrings.GetString(-1352009138)));
		}
		for (int i = 0; i < count; i++)
		{
			int index = offset + i;
			// The low byte of the running value XOR the input byte picks the table entry, which is
			// then XORed with the running value shifted right by 8.
			this.runningCrc = (this.runningCrc >> 8 ^ Crc32.crcTable[buffer[index] ^ (byte)(this.runningCrc & 255U)]);
		}
		this.totalBytes += count;
	}

	private long totalBytes;

	private static uint[] crcTable;

	private uint runningCrc = uint.MaxValue;
}
