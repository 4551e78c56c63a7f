/*
 * Reads one record registered for EMR_CREATECOLORSPACEW from a binary stream: a 32-bit record
 * type, a nested MO block read by its own method, a 32-bit size, a 32-bit data length, and then
 * that many payload bytes.
 */
using System.IO;

[RecordAttribute(y = global::RecordType.EMR_CREATECOLORSPACEW, b = true)]
sealed class CreateColorSpaceRecord : RecordBase5
{
    private uint recordType;
    private MO colorSpaceData;
    private uint size;
    private uint dataLength;
    private byte[] payload;

    public CreateColorSpaceRecord() : base()
    {
        // The MO instance has to exist before ReadRecord, which reads into it rather than
        // replacing it.
        ColorSpaceData(new MO());
    }

    public uint RecordType() => recordType;
    public void RecordType(uint value) => recordType = value;
    public MO ColorSpaceData() => colorSpaceData;
    public void ColorSpaceData(MO value) => colorSpaceData = value;
    public uint Size() => size;
    public void Size(uint value) => size = value;
    public uint DataLength() => dataLength;
    public void DataLength(uint value) => dataLength = value;
    public byte[] Payload() => payload;
    public void Payload(byte[] value) => payload = value;

    public override void ReadRecord(System.IO.BinaryReader reader)
    {
        // The reads must stay in this order to match the stream layout; Size is stored but not
        // checked against DataLength.
        RecordType(reader.ReadUInt32());
        ColorSpaceData().iqFgZ(reader);
        Size(reader.ReadUInt32());
        DataLength(reader.ReadUInt32());
        // BinaryReader.ReadBytes returns fewer bytes if the stream ends early, so Payload can be
        // shorter than DataLength.
        Payload(reader.ReadBytes((int)DataLength()));
    }
}
