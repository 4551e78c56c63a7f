/*
 * Static helpers that turn chars and strings into byte arrays and convert an int to and from a
 * hexadecimal string.
 */
using System;
using System.Globalization;

internal sealed class ByteConverter
{
	private ByteConverter()
	{
	}

	public static byte[] CharsToBytes(char[] chars)
	{
		byte[] array = new byte[chars.Length * 2];
		for (int i = 0; i < chars.Length; i++)
		{
			// Splits each char high byte first, so 'A' (0x0041) becomes 0x00 then 0x41.
			array[2 * i] = (byte)(chars[i] / '\u0100');
			array[2 * i + 1] = (byte)(chars[i] % 'Ā');
		}
		return array;
	}

	public static byte[] StringToBytes(string text)
	{
		if (text == null)
		{
			return null;
		}
		int length = text.Length;
		byte[] array = new byte[length];
		for (int i = 0; i < length; i++)
		{
			// Keeps only each char's low 8 bits; a null string gives null.
			array[i] = (byte)text[i];
		}
		return array;
	}

	public static string IntToHex(int value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		string text = string.Empty;
		foreach (byte b in bytes)
		{
			text += b.ToString(EmbeddedStrings.GetString(-1352086205));
		}
		return text;
	}

	public static int HexToInt(string text)
	{
		int result = 0;
		int value;
		int.TryParse(text, NumberStyles.HexNumber, null, out value);
		// If parsing fails, value stays 0. The first (length + 1) / 2 bytes are taken in
		// BitConverter order, which reverses them on a little-endian machine: "0102" parses to
		// 0x0102, gives bytes 02 01, and the result is 0x0201.
		byte[] bytes = BitConverter.GetBytes(value);
		int byteCount = (text.Length + 1) / 2;
		for (int i = 0; i < byteCount; i++)
		{
			result = (result << 8) + bytes[i];
		}
		return result;
	}
}
