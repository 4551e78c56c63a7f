/*
 * A metafile record carrying one polygon fill mode, stored as a 16-bit value and exposed through
 * Type and RecordFunction. AppendDescription shows the mode as both number and name.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SETPOLYFILLMODE, Options = 4u)]
internal sealed class PolyFillModeRecord : BinaryRecord6
{
    // Fields
    private RecordFunction fillMode;

    // Methods
    public PolyFillModeRecord()
    {
    }

    public RecordFunction Type()
    {
        return fillMode;
    }

    public void RecordFunction(RecordFunction mode)
    {
        fillMode = mode;
    }

    public override void ReadFields(System.IO.BinaryReader reader)
    {
        // The mode is read as an unsigned 16-bit value and cast to RecordFunction.
        this.RecordFunction((RecordFunction)(int)reader.ReadUInt16());
        BinaryReaderExtensions.Z(reader, (int)this.Size() - 8);
    }

    public override void WriteFields(System.IO.BinaryWriter writer)
    {
        base.WriteFields(writer);
        // Written as a ushort after the base fields.
        writer.Write((ushort)(int)this.Type());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendFormat(EmbeddedStrings.GetString(-1351791147), (ushort)(int)this.Type(), this.Type().ToString()).AppendLine();
    }
}
