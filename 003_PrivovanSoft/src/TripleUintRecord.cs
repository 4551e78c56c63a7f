/*
 * Holds a fixed-size binary record made of three unsigned 32-bit values, read in order by ReadBody
 * and exposed through paired getter and setter methods.
 */
using System.IO;

[FieldSizeAttribute(Size = 12)]
internal sealed class TripleUintRecord : BinaryRecordBase
{
    private uint firstValue;
    private uint secondValue;
    private uint thirdValue;

    public TripleUintRecord()
    {
    }

    public uint FirstValue()
    {
        return firstValue;
    }

    public void FirstValue(uint value)
    {
        firstValue = value;
    }

    public uint SecondValue()
    {
        return secondValue;
    }

    public void SecondValue(uint value)
    {
        secondValue = value;
    }

    public uint ThirdValue()
    {
        return thirdValue;
    }

    public void ThirdValue(uint value)
    {
        thirdValue = value;
    }

    /// <summary>
    /// Reads the three values in sequence, which advances the reader 12 bytes in total.
    /// </summary>
    public override void ReadBody(BinaryReader reader)
    {
        FirstValue(reader.ReadUInt32());
        SecondValue(reader.ReadUInt32());
        ThirdValue(reader.ReadUInt32());
    }
}
