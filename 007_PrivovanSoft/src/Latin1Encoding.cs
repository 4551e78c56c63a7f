/*
 * Implements a one-byte-per-character encoding: each char with code 0–255 maps to the byte of the
 * same value, and each byte maps back to the char with that code, so every count method simply
 * returns its input count. Chars above 255 cannot be represented and become byte 63, the ASCII
 * question mark, so encoding can lose data while decoding always succeeds for valid ranges.
 */
using System;
using System.Text;

internal sealed class Latin1Encoding : Encoding
{
    public Latin1Encoding()
    {
    }

    public override string WebName
    {
        get { return EmbeddedStrings.GetString(-1352085955); }
    }

    public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
    {
        // Both arrays must be non-null, the index and count non-negative, the source range must
        // fit inside chars, and byteIndex must lie within 0..bytes.Length.
        if (chars == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351901267), EmbeddedStrings.GetString(-1351901280));
        }
        if (bytes == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351901231), EmbeddedStrings.GetString(-1351901280));
        }
        if (charIndex < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901244));
        }
        if (charCount < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901189));
        }
        if (chars.Length - charIndex < charCount)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901205));
        }
        if (byteIndex < 0 || byteIndex > bytes.Length)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901666));
        }

        // Example: 'é' (233) is written as byte 233, while '€' (8364) exceeds 255 and is written
        // as 63.
        for (int i = 0; i < charCount; i++)
        {
            char c = chars[charIndex + i];
            if (c > 255)
            {
                bytes[byteIndex + i] = 63;
            }
            else
            {
                bytes[byteIndex + i] = (byte)c;
            }
        }
        // One byte is produced per char, so the number of bytes written equals charCount.
        return charCount;
    }

    public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
    {
        if (chars == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351901675), EmbeddedStrings.GetString(-1351901280));
        }
        if (bytes == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351901688), EmbeddedStrings.GetString(-1351901280));
        }
        if (byteIndex < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901633));
        }
        if (byteCount < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901189));
        }
        if (bytes.Length - byteIndex < byteCount)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901646));
        }
        if (charIndex < 0 || charIndex > chars.Length)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351901655));
        }

        // Each byte is widened straight to a char; for example, byte 233 becomes 'é'.
        for (int i = 0; i < byteCount; i++)
        {
            chars[charIndex + i] = (char)bytes[i + byteIndex];
        }
        return byteCount;
    }

    /// <summary>
    /// The index is ignored because the result depends only on how many chars there are.
    /// </summary>
    public override int GetByteCount(char[] chars, int index, int count)
    {
        return count;
    }

    public override int GetCharCount(byte[] bytes, int index, int count)
    {
        return count;
    }

    public override int GetMaxByteCount(int charCount)
    {
        return charCount;
    }

    public override int GetMaxCharCount(int byteCount)
    {
        return byteCount;
    }

    /// <summary>
    /// 256 is the number of distinct byte values, that is, codes 0 through 255, which round-trip
    /// unchanged.
    /// </summary>
    public static int GetByteLimit()
    {
        return 256;
    }
}
