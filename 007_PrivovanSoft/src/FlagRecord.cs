/// <summary>
/// Maps an EMR_SETBKMODE record to a class whose ReadFields reads one unsigned 32-bit value and
/// stores it, cast to eq.
/// </summary>
[Record(y = RecordType.EMR_SETBKMODE, U = 12u)]
internal sealed class FlagRecord : RecordBase5 {
    private eq flags;
    public FlagRecord() {
    }
    public eq GetFlags() {
        return flags;
    }
    public void SetFlags(eq value) {
        flags = value;
    }
    public override void ReadFields(System.IO.BinaryReader reader) {
        SetFlags((eq)reader.ReadUInt32());
    }
}
