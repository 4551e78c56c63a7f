/*
 * EMF stroke-path record that reads only its header. The constructor creates the header so
 * ReadFields has an object to fill.
 */
using System.IO;

[EmfRecordAttribute(TypeRecord = EmfRecordType.EMR_STROKEPATH, VariableSize = true)]
internal sealed class StrokePathRecord : EmfRecordBase
{
    private RecordHeader _header;

    public StrokePathRecord()
    {
        SetPath(new RecordHeader());
    }

    public RecordHeader WordCount()
    {
        return _header;
    }

    public void SetPath(RecordHeader value)
    {
        _header = value;
    }

    public override void ReadFields(BinaryReader sr)
    {
        WordCount().ReadFrom(sr);
    }
}
