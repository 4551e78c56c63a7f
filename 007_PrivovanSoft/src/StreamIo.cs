/*
 * Static helpers: identity overloads, a right-shift routine, buffered reads from streams and text
 * readers into byte arrays, and UTF-8 conversion.
 */
using System.IO;
using System.Text;

internal sealed class StreamIo
{
    public StreamIo()
    {
    }
    public static long Identity(long value)
    {
        return value;
    }

    public static ulong Identity(ulong value)
    {
        return value;
    }

    public static float Identity(float value)
    {
        return value;
    }

    public static double Identity(double value)
    {
        return value;
    }
    public static int ShiftRightArithmetic(int number, int bits)
    {
        // For a negative number the added term turns the arithmetic shift into a logical one: -8
        // and 3 give -1 plus 2 << 28, which is 536870911, the same as (uint)-8 >> 3; with bits 0
        // the term overflows to 0.
        return number >= 0 ? number >> bits : (number >> bits) + (2 << ~bits);
    }

    public static int ShiftRightArithmetic(int number, long bits)
    {
        // The long shift count is truncated to int first.
        return StreamIo.ShiftRightArithmetic(number, (int)bits);
    }

    public static long ShiftRightArithmetic(long number, int bits)
    {
        return number >= 0L ? number >> bits : (number >> bits) + (2L << ~bits);
    }

    public static long ShiftRightArithmetic(long number, long bits)
    {
        return StreamIo.ShiftRightArithmetic(number, (int)bits);
    }

    /// <summary>
    /// Returns -1 when the stream yields nothing and 0 for an empty buffer; offset and count are the
    /// offset and count in both arrays.
    /// </summary>
    public static int ReadBlock(Stream stream, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0) return 0;
        // Reading into a scratch array leaves buffer untouched when nothing arrives; an offset and
        // count beyond the buffer make Stream.Read throw.
        byte[] temp = new byte[buffer.Length];
        int read = stream.Read(temp, offset, count);
        if (read == 0)
            return -1;
        for (int index = offset; index < offset + read; ++index)
            buffer[index] = temp[index];
        return read;
    }
    public static int ReadTextBlock(TextReader streamReader, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0) return 0;
        char[] charArray = new char[buffer.Length];
        // Each char keeps only its low eight bits: U+00E9 gives 0xE9, but U+0151 gives 0x51.
        int read = streamReader.Read(charArray, offset, count);
        if (read == 0)
            return -1;
        for (int index = offset; index < offset + read; ++index)
            buffer[index] = (byte)charArray[index];
        return read;
    }
    public static byte[] ToUtf8Bytes(string str)
    {
        return Encoding.UTF8.GetBytes(str);
    }

    public static char[] ToUtf8Chars(byte[] buffer)
    {
        return Encoding.UTF8.GetChars(buffer);
    }
}
