/*
 * Holds a metafile palette-creation record and hands reading, writing and text output to a
 * PaletteRecord it creates. ReadRecord has to run before WriteRecord or BuildText, because both
 * dereference the palette that ReadRecord creates.
 */
using System.Text;
using System.IO;

namespace PrivovanSoft.Document
{
    [RecordAttribute2(RecordType = MetaRecordType.META_CREATEPALETTE, CreatesObject = true)]
    internal sealed class CreatePaletteRecord : RecordBase
    {
        private short entryCount;
        private PaletteRecord paletteRecord;

        public short GetEntryCount()
        {
            return this.entryCount;
        }
        public void SetEntryCount(short value)
        {
            this.entryCount = value;
        }
        public PaletteRecord GetPaletteRecord()
        {
            return this.paletteRecord;
        }
        public void SetPaletteRecord(PaletteRecord value)
        {
            this.paletteRecord = value;
        }

        public override void ReadRecord(BinaryReader reader)
        {
            SetPaletteRecord(new PaletteRecord(MetaRecordType.META_CREATEPALETTE));
            GetPaletteRecord().ReadFrom(reader);
            // The record size is computed from the palette just parsed, so it reflects the entries
            // actually read.
            SetRecordSize(GetPaletteRecord().ComputeSize());
        }
        public override void WriteRecord(BinaryWriter writer)
        {
            // The base record header goes out first, followed by the palette body.
            base.WriteRecord(writer);
            GetPaletteRecord().WriteTo(writer);
        }

        protected override void BuildText(StringBuilder builder)
        {
            base.BuildText(builder);
            GetPaletteRecord().AppendDescription(builder);
        }
    }
}
