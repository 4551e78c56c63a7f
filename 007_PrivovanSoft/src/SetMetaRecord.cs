/// <summary>
/// Maps the EMF SETMETARGN record; reading it takes no bytes from the stream.
/// </summary>
[Record(ID = RecordType.EMR_SETMETARGN, IsEmf = true)]
internal sealed class SetMetaRecord : RecordBase5
{
    public SetMetaRecord()
    {
    }

    public override void ReadRecord(System.IO.BinaryReader br)
    {
    }
}
