/*
 * Decodes a variable-width LZW code stream into an output stream. Codes are read most-significant
 * bit first, starting at 9 bits and widening to 12 as the table grows. Code 256 resets the table
 * and 257 ends decoding. Decode, ReadCode and the table helpers share the bit buffer, read
 * position and next-code counter, so ResetTable must run before decoding starts.
 */
using System.IO;

namespace PrivovanSoft.Excel;

internal sealed class LzwDecoder
{
	private byte[][] table;

	private byte[] data;

	private Stream output;

	private int nextCode;

	private int position;

	private int bitBuffer;

	private int bitCount;

	private int codeWidth = 9;

	/// <summary>
	/// Index is codeWidth - 9, giving the mask for 9, 10, 11 or 12 bits.
	/// </summary>
	internal int[] widthMasks = new int[4] { 511, 1023, 2047, 4095 };

	public LzwDecoder()
	{
	}

	public void Decode(byte[] data, Stream output)
	{
		// Input that starts with bytes 0 and 1 is rejected with an IOException before any output
		// is written.
		if (data.Length >= 2 && data[0] == 0 && data[1] == 1)
		{
			throw new IOException(StringTable.Z(401932699));
		}
		ResetTable();
		this.data = data;
		this.output = output;
		position = 0;
		bitBuffer = 0;
		bitCount = 0;
		int code;
		int previousCode;
		for (previousCode = 0; (code = ReadCode()) != 257; previousCode = code)
		{
			if (code == 256)
			{
				ResetTable();
				code = ReadCode();
				// After a reset the next code must be a single-byte entry, which is written
				// without adding a table entry. Anything else ends decoding.
				if (code == 257 || code >= nextCode || table[code] == null)
				{
					break;
				}
				WriteBytes(table[code]);
				continue;
			}
			// A code beyond the next free slot cannot be resolved and stops decoding silently.
			if (code > nextCode)
			{
				break;
			}
			if (code < nextCode)
			{
				byte[] entry = table[code];
				WriteBytes(entry);
				AddEntry(table[previousCode], entry[0]);
				continue;
			}
			// A code equal to nextCode is not in the table yet, so its entry is the previous
			// string plus that string's own first byte.
			byte[] newEntry = table[previousCode];
			newEntry = ExtendEntry(newEntry, newEntry[0]);
			WriteBytes(newEntry);
			AddEntryRef(newEntry);
		}
	}

	public void ResetTable()
	{
		// Slots 0-255 hold single bytes and 256 and 257 stay empty, so new entries start at 258.
		table = new byte[8192][];
		for (int i = 0; i < 256; i++)
		{
			table[i] = new byte[1];
			table[i][0] = (byte)i;
		}
		nextCode = 258;
		codeWidth = 9;
	}

	public void WriteBytes(byte[] bytes)
	{
		output.Write(bytes, 0, bytes.Length);
	}

	public void AddEntry(byte[] prefix, byte value)
	{
		if (nextCode >= table.Length)
		{
			return;
		}
		int num = prefix.Length;
		byte[] array = new byte[num + 1];
		System.Array.Copy(prefix, 0, array, 0, num);
		array[num] = value;
		table[nextCode++] = array;
		// The width grows once nextCode reaches 511, 1023 or 2047, one code before the current
		// width is exhausted.
		if (nextCode == 511)
		{
			codeWidth = 10;
		}
		else if (nextCode == 1023)
		{
			codeWidth = 11;
		}
		else if (nextCode == 2047)
		{
			codeWidth = 12;
		}
	}

	public void AddEntryRef(byte[] entry)
	{
		if (nextCode >= table.Length)
		{
			return;
		}
		// The array is stored as is, without a copy, since ExtendEntry already built a fresh one.
		table[nextCode++] = entry;
		if (nextCode == 511)
		{
			codeWidth = 10;
		}
		else if (nextCode == 1023)
		{
			codeWidth = 11;
		}
		else if (nextCode == 2047)
		{
			codeWidth = 12;
		}
	}

	public byte[] ExtendEntry(byte[] prefix, byte value)
	{
		int num = prefix.Length;
		byte[] array = new byte[num + 1];
		System.Array.Copy(prefix, 0, array, 0, num);
		array[num] = value;
		return array;
	}

	public int ReadCode()
	{
		try
		{
			// Reads one byte, or two when fewer bits than codeWidth are buffered. At width 9, the
			// first call buffers 16 bits, returns the top 9 (buffer >> 7 & 511) and keeps 7; the
			// next call then needs only one more byte.
			bitBuffer = bitBuffer << 8 | (data[position++] & 0xFF);
			bitCount += 8;
			if (bitCount < codeWidth)
			{
				bitBuffer = bitBuffer << 8 | (data[position++] & 0xFF);
				bitCount += 8;
			}
			int result = (bitBuffer >> bitCount - codeWidth) & widthMasks[codeWidth - 9];
			bitCount -= codeWidth;
			return result;
		}
		catch
		{
			// Any failure, such as reading past the end of the data, is reported as end code 257,
			// so truncated input ends decoding quietly.
			return 257;
		}
	}
}
