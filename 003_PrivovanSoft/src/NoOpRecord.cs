/*
 * An EMF record of the set-meta-region type whose field reader reads nothing, so it consumes no
 * bytes.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using System.IO;

[EmfRecord(y = EmfRecordType.EMR_SETMETARGN, b = true)]
internal sealed class NoOpRecord : EmfRecordBase
{
    public NoOpRecord() : base()
    {
    }

    public override void ReadFields(BinaryReader reader)
    {
        //Empty members
    }
}
