/*
 * Windows metafile record that reads a 16-bit mode value. When Size() exceeds 8, a further 16-bit
 * value is read and dropped so the reader ends past the record.
 */
using System;
using System.IO;

[RecordAttribute2(RecordType = MetaRecordType.META_SETSTRETCHBLTMODE, IsCompact = true)]
internal sealed class StretchBltModeRecord : BinaryRecord6 {
    private Yl mode;

    public StretchBltModeRecord() {
    }

    public Yl Type() {
        return this.mode;
    }

    public void Mode(Yl value) {
        this.mode = value;
    }

    public override void ReadFields(BinaryReader reader) {
        this.Mode((Yl) reader.ReadUInt16());

        if( this.Size() > 8 )
            reader.ReadUInt16();
    }
}
