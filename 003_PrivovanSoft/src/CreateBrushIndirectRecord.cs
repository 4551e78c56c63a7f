/*
 * Reads a create-brush metafile record: a 32-bit value stored as WordCount, then the brush fields,
 * which the DZ object reads from the same reader.
 */
using System.IO;

[EmfRecord(y = EmfRecordType.EMR_CREATEBRUSHINDIRECT, U = 0x18)]
internal sealed class CreateBrushIndirectRecord : EmfRecordBase
{
    private uint wordCount;

    private DZ brush;

    public CreateBrushIndirectRecord()
    {
        this.SetBrush(new DZ());
    }

    public uint WordCount()
    {
        return wordCount;
    }

    public void WordCount(uint value)
    {
        wordCount = value;
    }

    public DZ Brush()
    {
        return brush;
    }

    public void SetBrush(DZ value)
    {
        brush = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.WordCount(reader.ReadUInt32());
        // Reads into the DZ the constructor created.
        Brush().jWFgZ(reader);
    }
}
