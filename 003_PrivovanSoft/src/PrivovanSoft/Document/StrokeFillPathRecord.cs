/*
 * Reads an EMR_STROKEANDFILLPATH metafile record, which has only a header. The constructor creates
 * that header, and ReadFields fills it in place.
 */
using System.IO;

namespace PrivovanSoft.Document;

[EmfRecord(Name = EmfRecordType.EMR_STROKEANDFILLPATH, Revised = true)]
internal sealed class StrokeFillPathRecord : EmfRecordBase
{
    private RecordHeader header;

    public StrokeFillPathRecord()
    {
        this.Header(new RecordHeader());
    }

    public RecordHeader WordCount()
    {
        return this.header;
    }

    public void Header(RecordHeader value)
    {
        this.header = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.WordCount().ReadFrom(reader);
    }
}
