using System.IO;

namespace PrivovanSoft.Document;

/// <summary>
/// "META_EXTCREATEFONTINDIRECTW" metafile record is defined in [MS-EMF] https://msdn.microsoft.com/en-us/library/cc230952.aspx.
/// The EMR_EXTCREATEFONTINDIRECTW record type defines a logical font that has specific attributes for height, width, and rotation.
/// This font can be selected as the current font for any device context.
/// </summary>
[EmfRecord(y = EmfRecordType.EMR_EXTCREATEFONTINDIRECTW, b = true)]
internal sealed class ExtCreateFontIndirectRecord : EmfRecordBase {
    private uint fontIndex;
    private mZ payload;

    public ExtCreateFontIndirectRecord() {
        SetPayload(new mZ());
    }

    /// <summary>
    /// Hides the base WordCount and holds the font object index read from the record, not a count.
    /// </summary>
    public new uint WordCount() {
        return fontIndex;
    }

    public new void WordCount(uint value) {
        fontIndex = value;
    }

    public mZ GetPayload() {
        return payload;
    }

    public void SetPayload(mZ value) {
        payload = value;
    }

    public override void ReadFields(BinaryReader reader) {
        WordCount(reader.ReadUInt32());
        // Payload fields are read only when the record is longer than its 12 fixed bytes, and the
        // remainder is handed to the payload as its size. For example, a size of 92 leaves 80
        // bytes for the payload.
        if (base.WordCount() > 12) {
            GetPayload().Z(base.WordCount() - 12);
            GetPayload().ReadFields(reader);
        }
    }
}
