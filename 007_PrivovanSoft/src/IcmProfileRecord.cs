/*
 * Reads a record body of flags, an offset and a size. It then reads a block of trailing bytes
 * whose count is offset plus size, clamped to what the stream still holds.
 */
using System;
using System.IO;

[Record(y = RecordType.EMR_SETICMPROFILEW, b = true)]
internal sealed class IcmProfileRecord : RecordBase5
{
    private uint flags;
    private uint profileOffset;
    private uint profileSize;
    private byte[] profileData;

    public IcmProfileRecord()
    {
    }

    public uint Flags()
    {
        return flags;
    }

    public void Flags(uint value)
    {
        flags = value;
    }

    public uint ProfileOffset()
    {
        return profileOffset;
    }

    public void ProfileOffset(uint value)
    {
        profileOffset = value;
    }

    public uint ProfileSize()
    {
        return profileSize;
    }

    public void ProfileSize(uint value)
    {
        profileSize = value;
    }

    public byte[] ProfileData()
    {
        return this.profileData;
    }

    public void ProfileData(byte[] value)
    {
        this.profileData = value;
    }

    public override void ReadBody(BinaryReader reader)
    {
        this.Flags(reader.ReadUInt32());
        this.ProfileOffset(reader.ReadUInt32());
        this.ProfileSize(reader.ReadUInt32());
        // The sum is taken in long, so two large uint values do not wrap: 4294967295 plus 2 stays
        // 4294967297. AvailableCount then clamps that on a seekable stream, or rejects it with
        // RecordFormatException otherwise.
        this.ProfileData(reader.ReadBytes(AvailableCount(reader, (long)this.ProfileOffset() + this.ProfileSize())));
    }

    /// <summary>
    /// Clamps like the bounded-record reader: never below zero, and a count left above int.MaxValue
    /// raises RecordFormatException.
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
