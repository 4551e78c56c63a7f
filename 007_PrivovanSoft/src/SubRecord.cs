/*
 * BinaryBlob subclass that adds a public RecordChain field, left null by both constructors, which
 * pass straight through to the base.
 */
using System.IO;

internal class SubRecord : BinaryBlob
{
    public RecordChain Data;

    public SubRecord(ErrorRecord record, int size, BinaryReader reader)
        : base(record, size, reader)
    {
    }

    public SubRecord(ErrorRecord record)
        : base(record)
    {
    }
}
