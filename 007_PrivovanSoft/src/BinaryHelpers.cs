/*
 * Reads into byte buffers, emulates an unsigned right shift on signed int and long values, and
 * converts between strings or bytes and UTF-8. The static methods share no state.
 */
using System.Text;
using System.IO;

internal sealed class BinaryHelpers
{
    public static int ReadStream(Stream stream, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0){
            return 0;
        }
        if (count == 0){
            return 0;
        }
        return stream.Read(buffer, offset, count);
    }
    /// <summary>
    /// Reads up to count chars into a scratch array the size of buffer, at the same offset, and
    /// keeps each char's low 8 bits; a read of zero chars returns -1.
    /// </summary>
    public static int ReadTextReader(TextReader reader, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0){
            return 0;
        }
        char[] chars = new char[buffer.Length];
        int r = reader.Read(chars, offset, count);
        if (r == 0){
            return -1;
        }
        for (int i = offset; i < offset + r; i++){
            buffer[i] = (byte)chars[i];
        }
        return r;
    }
    public static int LogicalShiftRight(int value, int shift)
    {
        if (value >= 0){
            return value >> shift;
        } else {
            // For shift 0 to 31, ~shift acts as 31-shift, so the added 2^(32-shift) clears the
            // copied sign bits: -16 shifted by 4 is -1 plus 2^28, or 268435455.
            return (value >> shift) + (2 << ~shift);
        }
    }
    public static int LogicalShiftRight(int value, long shift)
    {
        return BinaryHelpers.LogicalShiftRight(value, (int)shift);
    }
    public static long LogicalShiftRight(long value, int shift)
    {
        if (value >= 0){
            return value >> shift;
        } else {
            return (value >> shift) + (2L << ~shift);
        }
    }
    public static long LogicalShiftRight(long value, long shift)
    {
        return BinaryHelpers.LogicalShiftRight(value, (int)shift);
    }
    internal static byte[] ToUtf8Bytes(string text)
    {
        return System.Text.Encoding.UTF8.GetBytes(text);
    }
    internal static char[] ToUtf8Chars(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetChars(bytes);
    }
}
