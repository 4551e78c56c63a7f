/*
 * Models a palette record: a 16-bit version, a 16-bit entry count and an array of entry records.
 * The record can be read from a binary stream, written to one, and appended to a text description.
 * ReadFrom uses the stored count to size the array. WriteTo and ComputeSize use the array's actual
 * length instead, so after the setters are used the count field and the array length can differ.
 * GetVersion returns the computed byte size, not the version field.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using System;
using System.IO;
using System.Text;

[Record(y = true)]
internal sealed class PaletteRecord : Describable
{
    private short mVersion;
    private short mCountEntries;
    private BorderRecord[] mPaletteEntries;

    public PaletteRecord(MetaRecordType meta) : base()
    {
        if (meta == MetaRecordType.META_CREATEPALETTE)
        {
            // Only the create-palette metafile type gets the preset version 0x0300; any other type
            // leaves the version at zero until ReadFrom or the setter sets it.
            this.Version((short)0x00000300);
        }
    }

    public short Version()
    {
        return this.mVersion;
    }

    public void Version(short a)
    {
        this.mVersion = a;
    }

    /// <summary>
    /// Gets or sets the number of palette entries in the PaletteEntries array.
    /// </summary>
    public short EntryCount()
    {
        return this.mCountEntries;
    }

    /// <summary>
    /// Gets or sets the number of palette entries in the PaletteEntries array.
    /// </summary>
    public void EntryCount(short a)
    {
        this.mCountEntries = a;
    }

    /// <summary>
    /// Gets or sets the a array of palette entries this record will color.
    /// </summary>
    public BorderRecord[] Entries()
    {
        return this.mPaletteEntries;
    }

    public void Entries(BorderRecord[] a)
    {
        this.mPaletteEntries = a;
    }

    public uint ComputeSize()
    {
        if (Entries() == null)
        {
            return 4u;
        }

        // Four bytes for the two shorts plus four per entry; for example, 3 entries give 4 + 12 =
        // 16. A null array counts as zero entries.
        return (uint)(4 + Entries().Length * 4);
    }

    public override int GetVersion()
    {
        return (int)ComputeSize();
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.Version(reader.ReadInt16());
        this.EntryCount(reader.ReadInt16());
        // A negative count read from the stream makes this allocation throw; a count of zero gives
        // an empty array, and the loop below does not run.
        this.Entries(new BorderRecord[this.EntryCount()]);

        for (int i = 0; i < this.EntryCount(); i++)
        {
            Entries()[i] = new BorderRecord();
            Entries()[i].ReadFrom(reader);
        }
    }

    public override void WriteTo(BinaryWriter writer)
    {
        writer.Write(this.Version());
        // With no array, a count of zero is written and no entries follow, matching the 4 bytes
        // that ComputeSize reports.
        if (Entries() == null)
        {
            writer.Write((short)0);
            return;
        }

        // The count written comes from the array length, not from the EntryCount field.
        writer.Write((short)Entries().Length);
        foreach (BorderRecord palette in Entries())
        {
            palette.WriteTo(writer);
        }
    }

    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);

        builder.AppendLine(
            StringTable.Z(-1807013856) + this.Version().ToString());

        builder.AppendLine(
            StringTable.Z(-1807013871) + this.EntryCount().ToString());

        // Entries are described only when the array exists; the count line above is printed from
        // the field in either case.
        if (Entries() != null)
        {
            foreach (BorderRecord palatte in Entries())
            {
                palatte.AppendDescription(builder);
            }
        }
    }
}
