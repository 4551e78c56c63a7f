/// <summary>
/// A fixed 6-byte record made of three 16-bit fields. Reading keeps only the middle field, while
/// writing emits zero followed by the value twice.
/// </summary>
internal sealed class ShortRecord : RecordSerializer2 {
    private ushort storedValue;
    public ShortRecord(ushort value) {
        storedValue = value;
    }
    public ShortRecord() {
    }
    public ShortRecord(System.IO.BinaryReader reader) {
        reader.ReadUInt16();
        storedValue = reader.ReadUInt16();
        reader.ReadUInt16();
    }
    public ushort Value {
        get {
            return storedValue;
        }
        set {
            storedValue = value;
        }
    }
    public override int GetSize() {
        return 6;
    }
    public override void WriteTo(System.IO.BinaryWriter writer) {
        writer.Write((ushort)0);
        writer.Write(this.Value);
        writer.Write(this.Value);
    }
}
