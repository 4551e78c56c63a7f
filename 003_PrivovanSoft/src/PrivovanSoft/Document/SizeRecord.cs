/*
 * Reads a fixed eight-byte record of two unsigned 32-bit values through BinaryReader, with a
 * getter and a setter for each value.
 */
using System.IO;

namespace PrivovanSoft.Document;

[FieldSize(C = 8)]
internal sealed class SizeRecord : BinaryRecordBase {
    private uint firstValue;
    private uint secondValue;

    public uint GetFirstValue() {
        return firstValue;
    }

    public void SetFirstValue(uint value) {
        firstValue = value;
    }

    public uint GetSecondValue() {
        return secondValue;
    }

    public void SetSecondValue(uint value) {
        secondValue = value;
    }

    /// <summary>
    /// BinaryReader reads little-endian, and the order of the two calls decides which four bytes
    /// land in which field.
    /// </summary>
    public override void ReadFields(BinaryReader reader) {
        SetFirstValue(reader.ReadUInt32());
        SetSecondValue(reader.ReadUInt32());
    }
}
