/*
 * A BinaryWriter whose numeric writes can be switched to big-endian order. In that mode each
 * overridden Write reverses the bytes BitConverter gives, so on a little-endian machine 0x01020304
 * goes out as 01 02 03 04. Writes not overridden here, such as bytes, strings and booleans, keep
 * the base behavior.
 */
using System;
using System.IO;
using System.Text;

internal sealed class EndianBinaryWriter : BinaryWriter
{
    // Fields
    private bool bigEndian;

    // Methods
    public EndianBinaryWriter(Stream output) : base(output)
    {
    }

    /// <summary>
    /// Leaves bigEndian false, as the single-argument constructor does, so numbers keep the base
    /// writer's order.
    /// </summary>
    public EndianBinaryWriter(Stream output, Encoding encoding) : base(output, encoding)
    {
    }

    public EndianBinaryWriter(Stream output, Encoding encoding, bool bigEndian) : base(output, encoding)
    {
        this.bigEndian = bigEndian;
    }

    /// <summary>
    /// Pairs the byte order with a text encoding: BigEndianUnicode when big-endian, otherwise
    /// ASCII.
    /// </summary>
    public EndianBinaryWriter(Stream output, bool bigEndian) : base(output, bigEndian ? Encoding.BigEndianUnicode : Encoding.ASCII)
    {
        this.bigEndian = bigEndian;
    }

    public override void Write(decimal value)
    {
        if (this.bigEndian)
        {
            // Decimal has no big-endian form here and is refused with NotSupportedException.
            throw new NotSupportedException();
        }
        base.Write(value);
    }

    public override void Write(double value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            // base.Write(byte[]) writes the reversed array as raw bytes, with no length prefix.
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(float value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(int value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(long value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(short value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(uint value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(ulong value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }

    public override void Write(ushort value)
    {
        if (this.bigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            base.Write(bytes);
            return;
        }
        base.Write(value);
    }
}
