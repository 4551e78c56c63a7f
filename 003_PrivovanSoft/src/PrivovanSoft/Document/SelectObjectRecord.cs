using System.IO;

namespace PrivovanSoft.Document;

/// <summary>
/// The EMR_SELECTOBJECT record type specifies which
/// logical structure object in the shared playback device context to use for graphics operations.
/// </summary>
[EmfRecord(y = EmfRecordType.EMR_SELECTOBJECT, U = 12)]
internal sealed class SelectObjectRecord : EmfRecordBase {
    private uint objectIndex;

    /// <summary>
    /// Hides the base WordCount and returns the selected object index, not a count.
    /// </summary>
    public new uint WordCount() {
        return objectIndex;
    }

    public new void WordCount(uint value) {
        objectIndex = value;
    }

    /// <summary>
    /// Only the 4-byte index is read; the record's remaining 12-byte layout belongs to the base.
    /// </summary>
    public override void ReadFields(BinaryReader reader) {
        WordCount(reader.ReadUInt32());
    }
}
