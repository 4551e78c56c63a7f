/*
 * A record of type META_SELECTCLIPREGION that carries one 16-bit value. The value is exposed
 * through Type() and set by SetMode. It is read alone, written after the base fields, and
 * described as RegionMode.
 */
using System.Text;

/// <summary>
/// Represents record type META_SELECTCLIPREGION.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_SELECTCLIPREGION, Options = 4u)]
internal sealed class SelectClipRegionRecord : BinaryRecord6
{
    private ushort mode;

    public SelectClipRegionRecord()
    {
    }

    public ushort Type()
    {
        return mode;
    }

    public void SetMode(ushort value)
    {
        mode = value;
    }

    public override void ReadFields(System.IO.BinaryReader reader)
    {
        this.SetMode(reader.ReadUInt16());
    }

    public override void WriteFields(System.IO.BinaryWriter writer)
    {
        base.WriteFields(writer);
        // The 16-bit value is written after whatever the base class writes.
        writer.Write(this.Type());
    }

    protected override void AppendDescription(System.Text.StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine("RegionMode = " + this.Type());
    }
}
