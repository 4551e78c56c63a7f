/*
 * Reads and writes a META_SETTEXTJUSTIFICATION record body made of two unsigned 16-bit values, and
 * appends both to a text dump. ReadBody and WriteBody use the same order, first then second, so a
 * record that is read and written again keeps its layout.
 */
using System.IO;
using System.Text;

namespace PrivovanSoft.Document;

[RecordAttribute2(Name = MetaRecordType.META_SETTEXTJUSTIFICATION, Size = 5u)]
internal sealed class UInt16PairRecord : RecordBase
{
    private ushort first;

    private ushort second;

    public UInt16PairRecord()
    {
    }

    public ushort First()
    {
        return this.first;
    }

    public void First(ushort value)
    {
        this.first = value;
    }

    public ushort Second()
    {
        return this.second;
    }

    public void Second(ushort value)
    {
        this.second = value;
    }

    public override void ReadBody(BinaryReader reader)
    {
        this.First(reader.ReadUInt16());
        this.Second(reader.ReadUInt16());
    }

    /// <summary>
    /// The base class writes its part first, then the two values follow in the same order that
    /// ReadBody reads them.
    /// </summary>
    public override void WriteBody(BinaryWriter writer)
    {
        base.WriteBody(writer);
        writer.Write(this.First());
        writer.Write(this.Second());
    }

    /// <summary>
    /// Adds one labelled line for each value after the details from the base class.
    /// </summary>
    protected override void AppendDetails(StringBuilder builder)
    {
        base.AppendDetails(builder);
        builder.AppendLine(StringTable.Get(-1807015336) + this.First().ToString());
        builder.AppendLine(StringTable.Get(-1807015355) + this.Second().ToString());
    }
}
