/*
 * Reads a fixed 16-byte header: two Int32 origin values, then four UInt16 values (channels, depth,
 * stride and flags), in the little-endian order BinaryReader uses. Each value has a matching
 * getter and setter.
 */
using System;
using System.IO;

[OptionAttribute(Priority = 16)]
internal sealed class FileHeader : RecordBase2
{
    private int originX;

    private int originY;

    private ushort channels;

    private ushort depth;

    private ushort stride;

    private ushort flags;

    public FileHeader()
    {
    }

    public int OriginX()
    {
        return originX;
    }

    public void OriginX(int value)
    {
        originX = value;
    }

    public int OriginY()
    {
        return originY;
    }

    public void OriginY(int value)
    {
        originY = value;
    }

    public ushort Channels()
    {
        return channels;
    }

    public void Channels(ushort value)
    {
        channels = value;
    }

    public ushort Depth()
    {
        return depth;
    }

    public void Depth(ushort value)
    {
        depth = value;
    }

    public ushort Stride()
    {
        return stride;
    }

    public void Stride(ushort value)
    {
        stride = value;
    }

    public ushort Flags()
    {
        return flags;
    }

    public void Flags(ushort value)
    {
        flags = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        // The read order must match the stream layout. A short stream throws EndOfStreamException
        // after the earlier fields have already been stored.
        OriginX(reader.ReadInt32());
        OriginY(reader.ReadInt32());
        Channels(reader.ReadUInt16());
        Depth(reader.ReadUInt16());
        Stride(reader.ReadUInt16());
        Flags(reader.ReadUInt16());
    }
}
