/*
 * Reads everything after the first 8 bytes of the record's Size as raw bytes; when Size is 8 or
 * less, Data is left as it was.
 */
using System.IO;

internal sealed class RawPayloadChunk : RecordBase5 {
    private byte[] data;
    public RawPayloadChunk() {
    }
    public byte[] Data() {
        return data;
    }
    public void Data(byte[] data) {
        this.data = data;
    }
    public override void ReadContent(BinaryReader reader) {
        int length = (int)this.Size() - 8;
        if (length > 0) {
            this.Data(reader.ReadBytes(length));
        }
    }
}
