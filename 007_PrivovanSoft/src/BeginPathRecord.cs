/*
 * A begin-path record with a fixed size of eight; reading it takes no further bytes.
 */
using System;
using System.IO;



[Record(Type = RecordType.EMR_BEGINPATH, FixedSize = 8u)]
internal sealed class BeginPathRecord : RecordBase5
{
    
    public BeginPathRecord()
    {
    }

    
    public override void ReadFrom(BinaryReader reader)
    {
    }
}
