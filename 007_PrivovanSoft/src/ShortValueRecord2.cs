/*
 * Metafile record tagged META_RESTOREDC that carries a single signed 16-bit value, which
 * ReadFields reads and Type returns.
 */
using System.IO;

[RecordAttribute2(RecordType = MetaRecordType.META_RESTOREDC, Options = 4u)]
internal sealed class ShortValueRecord2 : BinaryRecord6
{
    private short value;

    public ShortValueRecord2()
    {
    }

    public short Type()
    {
        return value;
    }

    public void SetValue(short value)
    {
        this.value = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        SetValue(reader.ReadInt16());
    }
}
