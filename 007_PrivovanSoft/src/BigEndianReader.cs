/*
 * Lets one reader serve both byte orders. With bigEndian false, every numeric read falls through
 * to BinaryReader. With it true, each read takes exactly the value's width in bytes, reverses them
 * and decodes the result with BitConverter. The flag is fixed at construction, and chars and
 * strings are not overridden, so they depend only on the encoding passed to the base class.
 */
using System;
using System.IO;

/// <summary>
/// A BinaryReader that, when bigEndian is set, reverses each multi-byte value before converting it.
/// BitConverter uses machine byte order, so this assumes a little-endian host. At end of stream
/// ReadBytes returns a short bytes and BitConverter throws ArgumentException, not
/// EndOfStreamException.
/// </summary>
internal sealed class BigEndianReader : BinaryReader
{
    /// <summary>
    /// Only the two constructors that take a bigEndian argument set this; the others leave it
    /// false, so the reader behaves as a plain BinaryReader.
    /// </summary>
    private bool bigEndian;

    public BigEndianReader(Stream stream)
        : base(stream)
    {
    }

    public BigEndianReader(Stream stream, System.Text.Encoding encoding)
        : base(stream, encoding)
    {
    }

    public BigEndianReader(Stream stream, System.Text.Encoding encoding, bool bigEndian)
        : base(stream, encoding)
    {
        this.bigEndian = bigEndian;
    }

    /// <summary>
    /// The flag also picks the text encoding: BigEndianUnicode when true, ASCII when false.
    /// </summary>
    public BigEndianReader(Stream stream, bool bigEndian)
        : base(stream, bigEndian ? System.Text.Encoding.BigEndianUnicode : System.Text.Encoding.ASCII)
    {
        this.bigEndian = bigEndian;
    }

    public override decimal ReadDecimal()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(16);
            // Reversing all 16 bytes also reverses the order of the four 32-bit parts, so the
            // stream must hold flags, hi, mid, lo, each most significant byte first, to become the
            // lo, mid, hi, flags array that decimal(int[]) takes.
            Array.Reverse(bytes);
            return new decimal(new int[] { BitConverter.ToInt32(bytes, 0), BitConverter.ToInt32(bytes, 4), BitConverter.ToInt32(bytes, 8), BitConverter.ToInt32(bytes, 12) });
        }
        return base.ReadDecimal();
    }

    public override double ReadDouble()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }
        return base.ReadDouble();
    }

    public override short ReadInt16()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(2);
            Array.Reverse(bytes);
            return BitConverter.ToInt16(bytes, 0);
        }
        return base.ReadInt16();
    }

    public override int ReadInt32()
    {
        if (bigEndian)
        {
            // Example: stream bytes 00 00 01 02 reverse to 02 01 00 00, which a little-endian
            // BitConverter reads as 0x0102 = 258.
            byte[] bytes = ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }
        return base.ReadInt32();
    }

    public override long ReadInt64()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }
        return base.ReadInt64();
    }

    public override float ReadSingle()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }
        return base.ReadSingle();
    }

    public override ushort ReadUInt16()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(2);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }
        return base.ReadUInt16();
    }

    public override uint ReadUInt32()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }
        return base.ReadUInt32();
    }

    public override ulong ReadUInt64()
    {
        if (bigEndian)
        {
            byte[] bytes = ReadBytes(8);
            Array.Reverse(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }
        return base.ReadUInt64();
    }
}
