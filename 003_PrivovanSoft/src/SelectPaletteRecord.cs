/*
 * Holds one palette-selection record whose single unsigned 32-bit field is filled by ReadFields
 * straight from the reader.
 */
using System;
using System.IO;

[EmfRecordAttribute(Type = EmfRecordType.EMR_SELECTPALETTE, Size = 12u)]
internal sealed class SelectPaletteRecord : EmfRecordBase
{
    private uint wordCount;

    public SelectPaletteRecord()
    {
    }

    public uint WordCount()
    {
        return wordCount;
    }

    public void WordCount(uint value)
    {
        wordCount = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        WordCount(reader.ReadUInt32());
    }
}
