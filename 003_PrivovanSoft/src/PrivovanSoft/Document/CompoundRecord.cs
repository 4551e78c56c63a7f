/*
 * Reads an EMR_CHORD metafile record made of a header followed by two block records. The
 * constructor creates all three parts, so ReadFields can fill them in place right away. A
 * replacement passed to Header, First or Second is what the next read fills.
 */
using System.IO;

namespace PrivovanSoft.Document;

[EmfRecord(Name = EmfRecordType.EMR_CHORD, Revised = true)]
internal sealed class CompoundRecord : EmfRecordBase
{
    private RecordHeader header;

    private BlockRecord first;

    private BlockRecord second;

    /// <summary>
    /// All three parts must exist before ReadFields runs, because it calls ReadFrom on each of them
    /// directly.
    /// </summary>
    public CompoundRecord()
    {
        this.Header(new RecordHeader());
        this.First(new BlockRecord());
        this.Second(new BlockRecord());
    }

    public RecordHeader WordCount()
    {
        return this.header;
    }

    public void Header(RecordHeader value)
    {
        this.header = value;
    }

    public BlockRecord First()
    {
        return this.first;
    }

    public void First(BlockRecord value)
    {
        this.first = value;
    }

    /// <summary>
    /// Returns the second block, which is the one set by Second.
    /// </summary>
    public BlockRecord ByteSize()
    {
        return this.second;
    }

    public void Second(BlockRecord value)
    {
        this.second = value;
    }

    /// <summary>
    /// The order is the record's byte layout: the header first, then the first block, then the
    /// second. Changing the order would misread every field.
    /// </summary>
    public override void ReadFields(BinaryReader reader)
    {
        this.WordCount().ReadFrom(reader);
        this.First().ReadFrom(reader);
        this.ByteSize().ReadFrom(reader);
    }
}
