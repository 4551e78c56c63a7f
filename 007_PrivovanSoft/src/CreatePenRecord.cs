/*
 * Reads a pen-creation record body from one reader, in this order: a 32-bit style value, then the
 * pen details, which an ObjectRecord reads itself.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_CREATEPEN, b = true)]
internal sealed class CreatePenRecord : RecordBase5
{
    private uint _penStyle;
    private ObjectRecord _penInfo;

    public CreatePenRecord()
    {
        // Gives ReadRecord an ObjectRecord to fill in place, so a new record can be read without
        // calling SetPenInfo first.
        SetPenInfo(new ObjectRecord());
    }

    public uint GetPenStyle()
    {
        return _penStyle;
    }

    public void SetPenStyle(uint penStyle)
    {
        _penStyle = penStyle;
    }

    public ObjectRecord GetPenInfo()
    {
        return _penInfo;
    }

    public void SetPenInfo(ObjectRecord penInfo)
    {
        _penInfo = penInfo;
    }

    public override void ReadRecord(BinaryReader reader)
    {
        SetPenStyle(reader.ReadUInt32());
        GetPenInfo().ReadFrom(reader);
    }
}
