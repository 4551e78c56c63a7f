/*
 * Record holding three float values with getter and setter pairs. They are read, written and
 * described in the fixed order first, second, third.
 */
using System.IO;
using System.Text;

[ProcessingAttribute(Priority = 12)]
internal sealed class Vector3Record : VersionedRecord
{
    private float firstValue;

    private float secondValue;

    private float thirdValue;

    public Vector3Record()
    {
    }

    public float FirstValue()
    {
        return this.firstValue;
    }

    public void FirstValue(float value)
    {
        this.firstValue = value;
    }

    public float SecondValue()
    {
        return this.secondValue;
    }

    public void SecondValue(float value)
    {
        this.secondValue = value;
    }

    public float ThirdValue()
    {
        return this.thirdValue;
    }

    public void ThirdValue(float value)
    {
        this.thirdValue = value;
    }

    /// <summary>
    /// Read and Write must keep the same first, second, third order. Each value takes four bytes,
    /// twelve in all.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        this.FirstValue(reader.ReadSingle());
        this.SecondValue(reader.ReadSingle());
        this.ThirdValue(reader.ReadSingle());
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.FirstValue());
        writer.Write(this.SecondValue());
        writer.Write(this.ThirdValue());
    }

    /// <summary>
    /// The base's lines come first, then one labelled line per value in stream order.
    /// </summary>
    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351788309) + this.FirstValue().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787752) + this.SecondValue().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787767) + this.ThirdValue().ToString());
    }
}
