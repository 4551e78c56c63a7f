/*
 * Converts bytes to and from hexadecimal text. Decoding pairs hex digits into bytes and stops at
 * the '>' end marker. Encoding writes two uppercase digits per byte and closes with '>'.
 */
using System.IO;

internal sealed class AsciiHexFilter : FilterBase2
{
    public AsciiHexFilter()
    {
    }

    public override FilterType GetFilterKind()
    {
        return FilterType.Hex;
    }

    internal override Symbol GetFilterName()
    {
        return Symbol.fA;
    }

    /// <summary>
    /// Whitespace between digits is skipped. Any other character that is not a hex digit throws
    /// IOException. Nothing after byte 62 ('&gt;') is read, and input without that byte is decoded
    /// to its end.
    /// </summary>
    private protected override byte[] DecodeAsciiHex(byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream();
        bool highNibble = true;
        int high = 0;
        for (int i = 0; i < data.Length; i++)
        {
            byte b = data[i];
            if (b == 62)
            {
                break;
            }
            if (!TokenReader.IsWhitespace(b, true))
            {
                int digit = TokenReader.HexDigitValue(b);
                if (digit == -1)
                {
                    throw new IOException(EmbeddedStrings.GetString(-1351749688));
                }
                if (highNibble)
                {
                    high = digit;
                }
                else
                {
                    memoryStream.WriteByte((byte)((high << 4) + digit));
                }
                highNibble = !highNibble;
            }
        }
        // An odd number of digits leaves a pending high nibble, which is written with a zero low
        // nibble, so "4A3" decodes to 0x4A, 0x30.
        if (!highNibble)
        {
            memoryStream.WriteByte((byte)(high << 4));
        }
        return memoryStream.ToArray();
    }

    private protected override byte[] EncodeAsciiHex(byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream();
        for (int i = 0; i < data.Length; i++)
        {
            byte b = data[i];
            // Each nibble becomes '0'–'9' (48 plus n) or 'A'–'F' (65 plus n minus 10). For
            // example, the single byte 0x3F encodes as "3F>".
            int nibble = (b >> 4) & 0xF;
            memoryStream.WriteByte((byte)((nibble >= 10) ? (65 + nibble - 10) : (48 + nibble)));
            nibble = (b & 0xF);
            memoryStream.WriteByte((byte)((nibble >= 10) ? (65 + nibble - 10) : (48 + nibble)));
        }
        memoryStream.WriteByte(62);
        return memoryStream.ToArray();
    }
}
