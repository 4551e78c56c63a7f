/*
 * Field record holding one unsigned 16-bit number, read from an object array or from a byte buffer
 * at an offset. It is written by copying the number's bytes, in machine byte order, to index 1 of
 * the buffer that the base WriteBytes returns.
 */
using System;

internal sealed class ShortRecord2 : FieldBase
{
    private ushort number;

    public ShortRecord2()
        : base((FieldKind2)30, 3, (FieldFlags)3)
    {
    }

    public ushort Number()
    {
        return number;
    }

    public override void ReadFields(object[] values)
    {
        number = (ushort)values[0];
    }

    public override void ReadBytes(byte[] data, int offset)
    {
        number = BitConverter.ToUInt16(data, offset);
    }

    public override byte[] WriteBytes()
    {
        byte[] array = base.WriteBytes();
        BitConverter.GetBytes(Number()).CopyTo(array, 1);
        return array;
    }

    public override string ToString()
    {
        return number.ToString();
    }
}
