/*
 * Holds a BitmapHeaderRecord for the record type named in its EmfRecordAttribute, and reads that
 * record's fields by handing the reader to the header.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[EmfRecordAttribute(y = EmfRecordType.EMR_PIXELFORMAT, U = 48u)]
internal sealed class BinaryRecordHolder : EmfRecordBase
{
    private BitmapHeaderRecord header;
    public BinaryRecordHolder()
    {
        // Starts with an empty header, so ReadFields always has an object to fill unless SetHeader
        // later replaces it.
        this.SetHeader(new BitmapHeaderRecord());
    }
    public BitmapHeaderRecord WordCount()
    {
        return this.header;
    }
    public void SetHeader(BitmapHeaderRecord value)
    {
        this.header = value;
    }
    public override void ReadFields(System.IO.BinaryReader reader)
    {
        this.WordCount().jWFgZ(reader);
    }
}
