/*
 * Reads a fixed-layout record: a header record, an entry count, two offsets, a footer record and a
 * checksum, followed by a UTF-16 label and a uint array that are both entryCount long. The getters
 * and setters only store values. ReadFrom fills the existing header and footer in place, so both
 * must be non-null when it runs.
 */
using System.IO;
using System.Text;

#pragma warning disable 1591

[Option(Enabled = true)]
internal sealed class TableRecord : RecordBase2
{
    private Int32PairRecord header;
    private uint entryCount;
    private uint firstOffset;
    private uint secondOffset;
    private BoundsRecord2 footer;
    private uint checksum;
    private string label;
    private uint[] values;

    public TableRecord()
    {
        this.SetHeader(new Int32PairRecord());
        this.SetFooter(new BoundsRecord2());
    }

    public Int32PairRecord GetHeader()
    {
        return this.header;
    }

    public void SetHeader(Int32PairRecord value)
    {
        this.header = value;
    }

    public uint GetEntryCount()
    {
        return this.entryCount;
    }

    public void SetEntryCount(uint value)
    {
        this.entryCount = value;
    }

    public uint GetFirstOffset()
    {
        return this.firstOffset;
    }

    public void SetFirstOffset(uint value)
    {
        this.firstOffset = value;
    }

    public uint GetSecondOffset()
    {
        return this.secondOffset;
    }

    public void SetSecondOffset(uint value)
    {
        this.secondOffset = value;
    }

    public BoundsRecord2 GetFooter()
    {
        return this.footer;
    }

    public void SetFooter(BoundsRecord2 value)
    {
        this.footer = value;
    }

    public uint GetChecksum()
    {
        return this.checksum;
    }

    public void SetChecksum(uint value)
    {
        this.checksum = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public uint[] GetValues()
    {
        return this.values;
    }

    public void SetValues(uint[] value)
    {
        this.values = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.GetHeader().ReadFrom(reader);
        this.SetEntryCount(reader.ReadUInt32());
        this.SetFirstOffset(reader.ReadUInt32());
        this.SetSecondOffset(reader.ReadUInt32());
        this.GetFooter().ReadFrom(reader);
        this.SetChecksum(reader.ReadUInt32());
        // Each entry takes 6 bytes: 2 for one UTF-16 code unit of the label and 4 for one uint
        // value, so a count of 10 needs 60 bytes. Computing in long prevents overflow. The check
        // rejects the read before any allocation when the total exceeds int.MaxValue or, on a
        // seekable stream, the bytes left.
        long required = (long) this.GetEntryCount() * 6;
        Stream stream = reader.BaseStream;
        if (required > int.MaxValue || (stream.CanSeek && required > stream.Length - stream.Position))
        {
            throw new EndOfStreamException();
        }
        // Multiplying the count by 2 cannot overflow here, because the count times 6 has already
        // passed the int.MaxValue check.
        this.SetLabel(Encoding.Unicode.GetString(reader.ReadBytes((int) this.GetEntryCount() * 2)));
        this.SetValues(new uint[(int) this.GetEntryCount()]);
        for (int index = 0; index < (long) ((ulong) this.GetEntryCount()); index++)
        {
            this.GetValues()[index] = reader.ReadUInt32();
        }
    }
}
