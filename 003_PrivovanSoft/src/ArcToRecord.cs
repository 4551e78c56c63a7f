/*
 * Reads an arc-to record from a binary stream into three parts: a record header and two block
 * records. The constructor creates all three, and ReadFields reads them in place through the
 * getters. The header is read first, then the start block, then the end block. A setter call made
 * before reading changes which object receives those bytes.
 */
using System;
using System.IO;
[EmfRecord(Type = EmfRecordType.EMR_ARCTO, Handled = true)]
internal sealed class ArcToRecord : EmfRecordBase
{
    private RecordHeader bounds;
    private BlockRecord startPoint;
    private BlockRecord endPoint;
    public ArcToRecord()
    {
        Bounds(new RecordHeader());
        StartPoint(new BlockRecord());
        EndPoint2(new BlockRecord());
    }
    public RecordHeader WordCount()
    {
        return bounds;
    }
    public void Bounds(RecordHeader value)
    {
        bounds = value;
    }
    public BlockRecord StartPoint()
    {
        return startPoint;
    }
    public void StartPoint(BlockRecord value)
    {
        startPoint = value;
    }
    public BlockRecord ByteSize()
    {
        return endPoint;
    }
    public void EndPoint2(BlockRecord value)
    {
        endPoint = value;
    }
    
    /// <summary>
    /// Each part reads itself straight from the reader, one after the other with no length checks
    /// between them. If this order changes, the bytes land in the wrong fields.
    /// </summary>
    public override void ReadFields(BinaryReader reader)
    {
        WordCount().Read(reader);
        StartPoint().Read(reader);
        ByteSize().Read(reader);
    }
}
