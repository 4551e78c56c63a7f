/*
 * WMF META_SETTEXTJUSTIFICATION record with two unsigned 16-bit fields. Type returns the
 * horizontal field and Size returns the vertical one. Both reading and writing handle horizontal
 * before vertical; writing also puts the base fields first. The description adds one labelled line
 * per field.
 */
using System.IO;
using System.Text;

/// <summary>
/// [MS-WMF] META_SETTEXTJUSTIFICATION Record.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_SETTEXTJUSTIFICATION, Options = 5u)]
internal sealed class OffsetRecord : BinaryRecord6
{
    private ushort horizontal;
    private ushort vertical;

    public OffsetRecord() { }

    public ushort Type() => horizontal;
    public void SetHorizontal(ushort value) => horizontal = value;

    public ushort Size() => vertical;
    public void SetVertical(ushort value) => vertical = value;

    public override void ReadFields(BinaryReader reader)
    {
        // This field order must match the order in WriteFields for the record to round-trip.
        SetHorizontal(reader.ReadUInt16());
        SetVertical(reader.ReadUInt16());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        base.WriteFields(writer);
        writer.Write(Type());
        writer.Write(Size());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351791527) + Type().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791548) + Size().ToString());
    }
}
