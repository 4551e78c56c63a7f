/*
 * Reads and writes two signed 32-bit values as eight bytes in the same order. Its text description
 * adds two lines after the base class's lines.
 */
using System.IO;
using System.Text;

[Processing(Priority = 8)]
internal sealed class IntPairRecord : VersionedRecord
{
    private int first;
    private int second;

    public IntPairRecord()
    {
    }

    public int First()
    {
        return first;
    }

    public void First(int value)
    {
        first = value;
    }

    public int Second()
    {
        return second;
    }

    public void Second(int value)
    {
        second = value;
    }

    public override void Read(BinaryReader reader)
    {
        this.First(reader.ReadInt32());
        this.Second(reader.ReadInt32());
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.First());
        writer.Write(this.Second());
    }

    /// <summary>
    /// The base lines come first, then one line per value. Each line is a fixed label followed by
    /// the number as current-culture text.
    /// </summary>
    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351787945) + this.First().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787958) + this.Second().ToString());
    }
}
