/*
 * Holds four signed 16-bit values and moves them between a binary stream and memory in one fixed
 * order: first, second, third, fourth. Read and Write use the same order, so a record that is
 * written and then read back gives the same four values. Describe appends one labeled line per
 * value after the base class's own lines.
 */
using System.IO;
using System.Text;

[RecordField(C = 8)]
internal sealed class QuadShortRecord : RecordBase
{
    /// <summary>
    /// Each field accepts the full short range, -32768 to 32767, and no setter checks or clamps the
    /// value.
    /// </summary>
    private short firstValue;
    private short secondValue;
    private short thirdValue;
    private short fourthValue;
    public QuadShortRecord() { }
    public short FirstValue()
    {
        return firstValue;
    }
    public void FirstValue(short wReason)
    {
        firstValue = wReason;
    }
    public short SecondValue()
    {
        return secondValue;
    }
    public void SecondValue(short wXMag)
    {
        secondValue = wXMag;
    }
    public short ThirdValue()
    {
        return thirdValue;
    }
    public void ThirdValue(short wYMag)
    {
        thirdValue = wYMag;
    }
    public short FourthValue()
    {
        return fourthValue;
    }
    public void FourthValue(short wMode)
    {
        fourthValue = wMode;
    }
    /// <summary>
    /// Consumes eight bytes, two per value, in the little-endian form BinaryReader uses; a stream
    /// that ends early throws EndOfStreamException.
    /// </summary>
    public override void Read(System.IO.BinaryReader reader)
    {
        this.FirstValue(reader.ReadInt16());
        this.SecondValue(reader.ReadInt16());
        this.ThirdValue(reader.ReadInt16());
        this.FourthValue(reader.ReadInt16());
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(this.FirstValue());
        writer.Write(this.SecondValue());
        writer.Write(this.ThirdValue());
        writer.Write(this.FourthValue());
    }
    public override void Describe(StringBuilder builder)
    {
        base.Describe(builder);
        builder.AppendLine(LabelTable.Z(-1787994295) + this.FirstValue().ToString());
        builder.AppendLine(LabelTable.Z(-1787994309) + this.SecondValue().ToString());
        builder.AppendLine(LabelTable.Z(-1787994314) + this.ThirdValue().ToString());
        builder.AppendLine(LabelTable.Z(-1787994329) + this.FourthValue().ToString());
    }
}
