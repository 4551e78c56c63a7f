/*
 * Reads an EMF record made of a header, a 32-bit count and a payload from a binary stream.
 */
using System.IO;

[EmfRecord(y = EmfRecordType.EMR_INVERTRGN, b = true)]
internal sealed class RecordEntry: EmfRecordBase {
    private RecordHeader header;
    private uint recordCount;
    private RecordPayload body;

    public RecordEntry() {
        this.SetHeader(new RecordHeader());
        this.SetBody(new RecordPayload());
    }

    /// <summary>
    /// Despite the shared name, WordCount() returns the header, while WordCount(uint) sets the
    /// count.
    /// </summary>
    public RecordHeader WordCount() => this.header;

    public void SetHeader(RecordHeader value) => this.header = value;

    public uint GetRecordCount() => this.recordCount;

    public void WordCount(uint value) => this.recordCount = value;

    public RecordPayload GetBody() => this.body;

    public void SetBody(RecordPayload value) => this.body = value;

    /// <summary>
    /// The order header, count, payload is fixed, because each read starts where the previous one
    /// stopped; the constructor supplies the header and payload objects that are filled here.
    /// </summary>
    public override void ReadFields(BinaryReader reader) {
        this.WordCount().jWFgZ(reader);
        this.WordCount(reader.ReadUInt32());
        this.GetBody().jWFgZ(reader);
    }
}
