/*
 * Reads a palette-entries record: a start index, a reserved word and an entry count as UInt32
 * values, then that many ColorRecord entries, each read with ColorRecord.ReadFrom. The getter and
 * setter pairs expose the fields, and Read fills them in stream order.
 */
using System.Collections.Generic;
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETPALETTEENTRIES, b = true)]
internal sealed class SetPaletteEntriesRecord : RecordBase5
{
    private uint startIndex;

    private uint reserved;

    private uint entryCount;

    private ColorRecord[] entries;

    public SetPaletteEntriesRecord()
    {
    }

    public uint StartIndex()
    {
        return startIndex;
    }

    public void StartIndex(uint value)
    {
        startIndex = value;
    }

    public uint Reserved()
    {
        return reserved;
    }

    public void Reserved(uint value)
    {
        reserved = value;
    }

    public uint EntryCount()
    {
        return entryCount;
    }

    public void EntryCount(uint value)
    {
        entryCount = value;
    }

    public ColorRecord[] Entries()
    {
        return entries;
    }

    public void Entries(ColorRecord[] value)
    {
        entries = value;
    }

    public override void Read(BinaryReader reader)
    {
        StartIndex(reader.ReadUInt32());
        Reserved(reader.ReadUInt32());
        EntryCount(reader.ReadUInt32());
        Stream stream = reader.BaseStream;
        // Counts above int.MaxValue are rejected because the loop uses an int index. On seekable
        // streams, the count is also checked against the bytes left, assuming at least one byte
        // per entry; for example, 10 bytes left and a count of 11 throws before any allocation.
        if (EntryCount() > int.MaxValue || (stream.CanSeek && EntryCount() > stream.Length - stream.Position))
        {
            throw new EndOfStreamException();
        }

        List<ColorRecord> list = new List<ColorRecord>();
        // The int index is compared with a uint count, so both are promoted to long.
        for (int i = 0; i < EntryCount(); i++)
        {
            ColorRecord entry = new ColorRecord();
            entry.ReadFrom(reader);
            list.Add(entry);
        }

        Entries(list.ToArray());
    }
}
