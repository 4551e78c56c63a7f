/*
 * Stores one unsigned 16-bit handle and serializes it: Read takes only the handle's two bytes,
 * while Write first lets the base class write its part and then appends the handle.
 */
using System.IO;
using System.Text;

[MetaRecord(y = MetaFunction.META_SELECTCLIPREGION,U = 4)]
internal sealed class SelectClipRegionRecord : FieldRecordBase
{
    /// <summary>
    /// Takes any value from 0 to 65535, and the setter stores it unchanged.
    /// </summary>
    private ushort handle;
    public SelectClipRegionRecord() { }
    public ushort Handle()
    {
        return handle;
    }
    public void Handle(ushort wObjectIndex)
    {
        handle = wObjectIndex;
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        this.Handle(reader.ReadUInt16());
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(this.Handle());
    }
    protected override void Describe(StringBuilder builder)
    {
        base.Describe(builder);
        builder.AppendLine(LabelTable.Z(-1787997180) + this.Handle().ToString());
    }
}
