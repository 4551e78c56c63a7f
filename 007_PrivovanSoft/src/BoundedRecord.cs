/*
 * Reads a record body made of a bounds header, a 32-bit byte count and then that many payload
 * bytes. The count is clamped to what the stream still holds.
 */
using System;
using System.IO;

[Record(y = RecordType.EMR_GLSBOUNDEDRECORD, b = true)]
internal sealed class BoundedRecord : RecordBase5
{
    private BoundsRecord2 header;
    private uint dataLength;
    private byte[] payload;

    public BoundedRecord()
    {
        this.Header(new BoundsRecord2());
    }

    public BoundsRecord2 Header()
    {
        return this.header;
    }

    public void Header(BoundsRecord2 value)
    {
        this.header = value;
    }

    public uint DataLength()
    {
        return this.dataLength;
    }

    public void DataLength(uint value)
    {
        this.dataLength = value;
    }

    public byte[] Payload()
    {
        return this.payload;
    }

    public void Payload(byte[] value)
    {
        this.payload = value;
    }

    public override void ReadBody(BinaryReader reader)
    {
        this.Header().ReadFrom(reader);
        this.DataLength(reader.ReadUInt32());
        // AvailableCount bounds the read: a declared length of 100 with 40 bytes left reads 40.
        this.Payload(reader.ReadBytes(AvailableCount(reader, this.DataLength())));
    }

    /// <summary>
    /// On a seekable stream the count drops to the bytes left, and never below zero. On any stream,
    /// a count still above int.MaxValue raises RecordFormatException instead of wrapping in the
    /// cast.
    /// </summary>
    private static int AvailableCount(BinaryReader reader, long count)
    {
        Stream stream = reader.BaseStream;
        if (stream.CanSeek)
        {
            count = Math.Min(count, Math.Max(0L, stream.Length - stream.Position));
        }
        if (count > int.MaxValue)
        {
            throw new RecordFormatException();
        }
        return (int)count;
    }
}
