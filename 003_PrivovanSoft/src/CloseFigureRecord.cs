/*
 * EMF close-figure record with a fixed 8-byte size and no fields.
 */
using System.IO;

[EmfRecordAttribute(TypeRecord = EmfRecordType.EMR_CLOSEFIGURE, Size = 8u)]
internal sealed class CloseFigureRecord : EmfRecordBase
{
    public override void ReadFields(BinaryReader sr)
    {
    }
}
