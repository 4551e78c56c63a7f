/*
 * A FieldBase record, constructed with 8 and flags 3, that reads one byte and one 16-bit value and
 * blanks byte 1 of its serialized form.
 */
using System;

sealed class PackedRecord : FieldBase
{
    private byte kind;
    private ushort value;

    public PackedRecord(FieldKind2 field) : base(field, 8, (FieldFlags)3)
    {
    }

    public override void ReadFrom(byte[] data, int offset)
    {
        this.kind = data[offset];
        // BitConverter uses machine byte order, and data needs at least offset + 3 bytes.
        this.value = BitConverter.ToUInt16(data, offset + 1);
    }

    public override byte[] ToBytes()
    {
        var array = base.ToBytes();
        // The base array must have at least two bytes.
        array[1] = 0;
        return array;
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
