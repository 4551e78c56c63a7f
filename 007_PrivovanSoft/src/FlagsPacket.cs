/*
 * Record carrying one 16-bit flags value. ReadBody takes it from bytes 2 and 3 of the body.
 * GetHeaderBytes writes a fixed 22-byte image in the machine's byte order: three constant shorts,
 * the flags at offset 6, and zeros from offset 8 to the end.
 */
using System;

internal sealed class FlagsPacket : Record
{
    // Fields
    private ushort flags;
    // Constructors
    public FlagsPacket() {
    }
#nullable disable

    // Methods

    public ushort GetKind()
    {
        return flags;
    }

    public void SetFlags(ushort value)
    {
        flags = value;
    }

    public override void ReadBody(byte[] data)
    {
        flags = BitConverter.ToUInt16(data, 2);
    }

    public override byte[] GetHeaderBytes()
    {
        byte[] result = new byte[22];
        BitConverter.GetBytes((short)21).CopyTo(result, 0);
        BitConverter.GetBytes((short)18).CopyTo(result, 2);
        BitConverter.GetBytes((short)25).CopyTo(result, 4);
        BitConverter.GetBytes(flags).CopyTo(result, 6);
        BitConverter.GetBytes((ushort)0).CopyTo(result, 8);
        new byte[12].CopyTo(result, 10);
        return result;
    }
}
#nullable enable
