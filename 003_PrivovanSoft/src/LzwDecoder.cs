/*
 * Decodes LZW data into a stream, reading codes most-significant bit first at widths from 9 to 12
 * bits. Codes 0–255 stand for single bytes, 256 resets the table and 257 ends the data. Decode
 * drives ReadCode, WriteBytes and AddEntry over state kept in fields.
 */
using System;
using System.IO;

internal sealed class LzwDecoder
{
	private byte[][] dictionary;
	private byte[] input;
	private Stream output;
	private int nextCode;
	private int position;
	private int bitBuffer;
	private int bitCount;
	private int codeWidth = 9;
	internal int[] codeMasks = new int[] { 511, 1023, 2047, 4095 };

	public LzwDecoder()
	{
	}

	public void Decode(byte[] data, Stream target)
	{
		// Input whose first two bytes are 0 and 1 is rejected before anything is written.
		if (data.Length >= 2 && data[0] == 0 && data[1] == 1)
			throw new IOException(StringTable.Get(-1806924494));

		ResetDictionary();
		input = data;
		output = target;
		position = 0;
		bitBuffer = 0;
		bitCount = 0;

		int code;
		int previous = 0;
		while ((code = ReadCode()) != 257)
		{
			if (code == 256)
			{
				ResetDictionary();
				code = ReadCode();
				if (code == 257)
					break;
				WriteBytes(dictionary[code]);
				previous = code;
			}
			else
			{
				byte[] entry;
				if (code < nextCode)
				{
					entry = dictionary[code];
					WriteBytes(entry);
					AddEntry(dictionary[previous], entry[0]);
					previous = code;
				}
				else
				{
					// A code not yet in the table stands for the previous entry plus that entry's
					// first byte.
					entry = dictionary[previous];
					entry = CloneWithSuffix(entry, entry[0]);
					WriteBytes(entry);
					AddEntryDirect(entry);
					previous = code;
				}
			}
		}
	}

	public void ResetDictionary()
	{
		dictionary = new byte[8192][];
		for (int i = 0; i < 256; i++)
		{
			dictionary[i] = new byte[1];
			dictionary[i][0] = (byte)i;
		}
		nextCode = 258;
		codeWidth = 9;
	}

	public void WriteBytes(byte[] bytes)
	{
		output.Write(bytes, 0, bytes.Length);
	}

	public void AddEntry(byte[] prefix, byte suffix)
	{
		AddEntryDirect(CloneWithSuffix(prefix, suffix));
	}

	public void AddEntryDirect(byte[] entry)
	{
		dictionary[nextCode++] = entry;
		// Width grows when nextCode reaches 511, 1023 or 2047, one short of each power of two.
		if (nextCode == 511)
			codeWidth = 10;
		else if (nextCode == 1023)
			codeWidth = 11;
		else if (nextCode == 2047)
			codeWidth = 12;
	}

	public byte[] CloneWithSuffix(byte[] prefix, byte suffix)
	{
		int length = prefix.Length;
		byte[] result = new byte[length + 1];
		Array.Copy(prefix, 0, result, 0, length);
		result[length] = suffix;
		return result;
	}

	public int ReadCode()
	{
		int code;
		try
		{
			// At width 9, bytes 0x80 and 0x00 give a 16-bit buffer of 0x8000, so the code is
			// (0x8000 >> 7) & 511 = 256, a reset, leaving 7 bits pending.
			bitBuffer = (bitBuffer << 8) | (input[position++] & 255);
			bitCount += 8;
			if (bitCount < codeWidth)
			{
				bitBuffer = (bitBuffer << 8) | (input[position++] & 255);
				bitCount += 8;
			}
			code = (bitBuffer >> (bitCount - codeWidth)) & codeMasks[codeWidth - 9];
			bitCount -= codeWidth;
		}
		catch
		{
			code = 257;
		}
		return code;
	}
}
