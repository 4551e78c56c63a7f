/*
 * Stores the polygon fill mode from a fixed 12-byte EMF record. ReadRecord reads one unsigned
 * 32-bit value and keeps it through SetPolyFillMode.
 */
using System.IO;

namespace PrivovanSoft;

[RecordAttribute(RecordType = EmfRecordType.EMR_SETPOLYFILLMODE, Size = 12u)]
internal sealed class SetPolyFillModeRecord : MetafileRecord
{
    private PolyFillMode polyFillMode;

    public SetPolyFillModeRecord()
    {
    }

    public PolyFillMode GetPolyFillMode()
    {
        return polyFillMode;
    }

    public void SetPolyFillMode(PolyFillMode mode)
    {
        polyFillMode = mode;
    }

    public override void ReadRecord(BinaryReader reader)
    {
        // The enum cast does not check the range, so unknown values are kept as read.
        SetPolyFillMode((PolyFillMode)reader.ReadUInt32());
    }
}
