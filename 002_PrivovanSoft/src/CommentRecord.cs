/*
 * Reads an EMF comment record: a 32-bit data size, then passes the reader and that size, cast to
 * int, to Cq.Z.
 */
using System.IO;

[Record(y = EmfRecordType.EMR_COMMENT, b = true)]
internal sealed class CommentRecord : MetafileRecord {
    uint dataSize;

    public CommentRecord() {
        // Stays zero until Read stores the size taken from the stream.
        DataSize(0);
    }

    public uint DataSize() { return this.dataSize; }
    public void DataSize(uint value) { this.dataSize = value; }

    // MS-EMF 2.3.3.1 EMR_COMMENT Record
    // http://msdn.microsoft.com/en-us/library/dd145124(v=office.12).aspx
    public override void Read(BinaryReader reader) {
        this.DataSize(reader.ReadUInt32());
        Cq.Z(reader, (int)this.DataSize());
    }
}
