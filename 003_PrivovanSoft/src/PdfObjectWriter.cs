/*
 * Low-level byte writer for PDF output over one caller-supplied Stream. Each method appends ASCII
 * punctuation, hex digits, big-endian integers or encoded text directly to the stream, with no
 * buffering or state of its own, so output order is exactly call order. Numbers use a
 * culture-independent format with a fixed decimal separator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;

internal partial class PdfObjectWriter
{
    private protected readonly System.IO.Stream output;
    public PdfObjectWriter(System.IO.Stream output)
    {
        this.output = output;
    }
    /// <summary>
    /// The separator comes from this instance, not the current culture, so number output does not
    /// vary with the machine's locale.
    /// </summary>
    public static readonly NumberFormatInfo decimalFormat = new NumberFormatInfo()
    {
        NumberDecimalSeparator = StringTable.Z(-1806760746)
    };
    public static readonly byte[] lineBreakBytes = StringResolver.Z(ResourceLoader.C(), StringTable.Z(-1806901428));
    public static readonly byte[] keywordBytes = StringResolver.Z(ResourceLoader.C(), StringTable.Z(-1806746217));
    public virtual CryptoHandlerBase GetDocumentInfo()
    {
        return null;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static byte ToHexDigit(int value)
    {
        // Maps 0 to 9 to ASCII '0' to '9' and 10 to 15 to 'A' to 'F'. For 11 it returns 65 + 1 =
        // 66, which is 'B'. Values outside 0 to 15 are not checked.
        return (byte)(value < 10 ? 48 + value : 65 + value - 10);
    }
    public static IEnumerable<byte> ToByteSequence(byte value)
    {
        return new BitSplitEnumerator(-2)
        {
            U = value
        };
    }
    public void WriteSpace()
    {
        this.output.WriteByte((byte)32);
    }
    public virtual void WriteNewLine(bool force)
    {
        // Always writes a single line feed; the force argument is not used in this implementation.
        this.output.WriteByte((byte)10);
    }
    public void WriteLineBreak()
    {
        this.output.Write(lineBreakBytes, 0, lineBreakBytes.Length);
    }
    public void WriteKeyword()
    {
        this.output.Write(keywordBytes, 0, keywordBytes.Length);
    }
    public void WriteArrayStart()
    {
        this.output.WriteByte((byte)91);
    }
    public void WriteArrayEnd()
    {
        this.output.WriteByte((byte)93);
    }
    public void WriteHexByte(int value)
    {
        // Writes '#' followed by two uppercase hex digits of the low byte, so 47 (0x2F) becomes
        // #2F. Higher bits are dropped by the masks.
        this.output.WriteByte((byte)35);
        this.output.WriteByte(ToHexDigit(value >> 4 & 15));
        this.output.WriteByte(ToHexDigit(value & 15));
    }
    public void WriteRawByte(int value)
    {
        this.output.WriteByte((byte)value);
    }
    public void WriteHexPair(int value)
    {
        this.output.WriteByte(ToHexDigit(value >> 4 & 15));
        this.output.WriteByte(ToHexDigit(value & 15));
    }
    public void WriteBytes(byte[] bytes)
    {
        this.output.Write(bytes, 0, bytes.Length);
    }
    public void WriteByteSequence(IEnumerable<byte> bytes)
    {
        foreach (byte item in bytes)
        {
            this.output.WriteByte(item);
        }
    }
    public void WriteBigEndian(long value, int byteCount)
    {
        // Writes the lowest byteCount bytes, most significant first: value 258 with byteCount 3
        // gives 00 01 02. A count of zero or less writes nothing.
        while ((byteCount = byteCount - 1) >= 0)
        {
            this.output.WriteByte((byte)(value >> byteCount * 8));
        }
    }
    public void WriteText(string text)
    {
        byte[] bytes = StringResolver.Z(ResourceLoader.C(), text);
        this.output.Write(bytes, 0, bytes.Length);
    }
    public void WriteTextEncoded(string text, ResourceHolder encoding)
    {
        byte[] bytes = StringResolver.Z(encoding, text);
        this.output.Write(bytes, 0, bytes.Length);
    }
    public void WriteIntValue(int value)
    {
        this.WriteText(value.ToString(CultureInfo.InvariantCulture));
    }
    public void WriteNumber(double value)
    {
        // Truncates toward zero at seven decimals before formatting, so 0.123456789 becomes
        // 0.1234567. A value such as -0.00000001 becomes zero and is written as the dedicated zero
        // text instead of through the format string.
        value = Math.Round(value, 7, MidpointRounding.ToZero);
        this.WriteText(value == 0 ? StringTable.Z(-1806748965) : value.ToString(StringTable.Z(-1806901412), decimalFormat));
    }
    public void WriteNumberArray(double[] values)
    {
        // Formats each value exactly as WriteNumber does and joins the results with single spaces
        // in one write. An empty array joins to an empty string.
        this.WriteText(string.Join(' ', values.Select(number =>
        {
            number = Math.Round(number, 7, MidpointRounding.ToZero);
            return number == 0 ? StringTable.Z(-1806748965) : number.ToString(StringTable.Z(-1806901412), decimalFormat);
        })));
    }
}
