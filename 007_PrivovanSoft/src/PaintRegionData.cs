using System;
using System.IO;
using System.Text;

/// <summary>
/// Record with a single 16-bit region identifier.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_PAINTREGION, Options = 4u)]
internal sealed class PaintRegionData : BinaryRecord6
{
    private ushort regionId;

    public PaintRegionData()
    {
    }

    public ushort Type()
    {
        return this.regionId;
    }

    public void RegionId(ushort value)
    {
        this.regionId = value;
    }

    /// <summary>
    /// Reads only the identifier; unlike WriteFields it does not call the base, so base fields are
    /// not read here.
    /// </summary>
    public override void ReadFields(BinaryReader reader)
    {
        this.RegionId(reader.ReadUInt16());
    }

    /// <summary>
    /// Write the object to a binary serialization stream.
    /// </summary>
    public override void WriteFields(BinaryWriter writer)
    {
        base.WriteFields(writer);
        writer.Write(this.Type());
    }

    /// <summary>
    /// Adds the string that constructs the data and properties of the object to the StringBuilder.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351794254) + this.Type().ToString());
    }
}
