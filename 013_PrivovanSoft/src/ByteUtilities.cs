/*
 * Static helpers for an unsigned int shift, a copy from a reader into bytes and UTF-8 conversion.
 */
using System.IO;
using System.Text;

internal sealed class ByteUtilities
{
	public static int UnsignedShiftRight(int value, int shift)
	{
		// Shifting as uint fills the top with zeros: -8 shifted by 1 gives 2147483644, not -4.
		return (int)((uint)value >> shift);
	}

	public static int ReadBytes(TextReader reader, byte[] buffer, int offset, int count)
	{
		if (buffer.Length == 0)
		{
			return 0;
		}
		char[] chars = new char[buffer.Length];
		// Chars land at the same offset in the temporary array, and each one keeps only its low 8
		// bits, so 0x0141 becomes 0x41. An empty buffer returns 0 without reading, and a reader
		// that yields nothing returns -1.
		int read = reader.Read(chars, offset, count);
		if (read == 0)
		{
			return -1;
		}
		for (int index = offset; index < offset + read; index++)
		{
			buffer[index] = (byte)chars[index];
		}
		return read;
	}

	internal static byte[] GetUtf8Bytes(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}

	internal static char[] GetUtf8Chars(byte[] bytes)
	{
		return Encoding.UTF8.GetChars(bytes);
	}
}
