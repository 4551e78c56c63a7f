/*
 * Record for META_SETWINDOWORG holding two 16-bit origin values. ReadFields reads X and then Y.
 * WriteFields writes the base fields and then X and Y in that order. AppendDescription adds one
 * labeled line for each value. The accessor Type() returns the X value and Size() returns the Y
 * value.
 */
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SETWINDOWORG, Options = 5u)]
internal sealed class SetWindowOrgRecord : BinaryRecord6
{
    private short originX;
    private short originY;


    public SetWindowOrgRecord() : base()
    {
    }
    public short Type()
    {
        return originX;
    }

    public void OriginX(short value)
    {
        originX = value;
    }

    public short Size()
    {
        return originY;
    }

    public void OriginY(short value)
    {
        originY = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.OriginX(reader.ReadInt16());
        this.OriginY(reader.ReadInt16());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        base.WriteFields(writer);
        writer.Write(this.Type());
        writer.Write(this.Size());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351794663) + this.Type().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794205) + this.Size().ToString());
    }
}
