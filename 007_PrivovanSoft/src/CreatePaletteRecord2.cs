/*
 * Models a palette record as a 16-bit version, a 16-bit entry count and an array of entries. Read
 * fills these fields in that order, sizing the array from the stored count. Write emits the
 * version, then the array's own length in place of the stored field, then each entry. GetByteSize
 * counts a four-byte header plus four bytes per entry, so three entries give 4 + 3 * 4 = 16. The
 * description appends the version, the stored count, and each entry's own description.
 */
using System.IO;
using System.Text;

[Processing(Enabled = true)]
internal sealed class CreatePaletteRecord2 : VersionedRecord
{
    private short paletteVersion;
    private short entryCount;
    private BinaryRecord2[] entries;

    public CreatePaletteRecord2(MetaRecordType type)
    {
        // Only the create-palette type presets version 768; any other type leaves the version at
        // zero until Read or SetPaletteVersion sets it.
        if (type == MetaRecordType.META_CREATEPALETTE)
            SetPaletteVersion((short)768);
    }

    public short GetPaletteVersion()
    {
        return paletteVersion;
    }

    public void SetPaletteVersion(short value)
    {
        paletteVersion = value;
    }

    public short GetEntryCount()
    {
        return entryCount;
    }

    public void SetEntryCount(short value)
    {
        entryCount = value;
    }

    public BinaryRecord2[] GetEntries()
    {
        return entries;
    }

    public void SetEntries(BinaryRecord2[] value)
    {
        entries = value;
    }

    public uint GetByteSize()
    {
        if (GetEntries() == null)
            return 4u;
        return (uint)(4 + GetEntries().Length * 4);
    }

    public override int GetRecordSize()
    {
        return (int)GetByteSize();
    }

    public override void Read(BinaryReader reader)
    {
        SetPaletteVersion(reader.ReadInt16());
        SetEntryCount(reader.ReadInt16());
        // The count is a signed short, so a negative stored value makes this array allocation
        // throw OverflowException before any entry is read.
        SetEntries(new BinaryRecord2[GetEntryCount()]);
        for (int i = 0; i < GetEntryCount(); i++)
        {
            GetEntries()[i] = new BinaryRecord2();
            GetEntries()[i].Read(reader);
        }
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(GetPaletteVersion());
        if (GetEntries() == null)
        {
            writer.Write((short)0);
            return;
        }
        // The count written comes from the array length, so a stale entryCount field never reaches
        // the output; a length above 32767 does not fit the short cast.
        writer.Write((short)GetEntries().Length);
        foreach (BinaryRecord2 entry in GetEntries())
        {
            entry.Write(writer);
        }
    }

    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351787551) + GetPaletteVersion().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788016) + GetEntryCount().ToString());
        if (GetEntries() != null)
        {
            foreach (BinaryRecord2 entry in GetEntries())
            {
                entry.AppendDescription(builder);
            }
        }
    }
}
