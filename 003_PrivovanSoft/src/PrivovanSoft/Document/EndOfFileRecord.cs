namespace PrivovanSoft.Document;

/// <summary>
/// The META_EOF record marks the end of the metafile.
/// </summary>
[RecordAttribute2(y = MetaRecordType.META_EOF, U = 3)]
internal sealed class EndOfFileRecord : RecordBase {
    /// <summary>
    /// Adds no fields of its own, so this record has no data to read.
    /// </summary>
    public EndOfFileRecord() {
    }
}
