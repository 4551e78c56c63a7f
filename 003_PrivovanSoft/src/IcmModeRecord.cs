/*
 * EMF record holding one 32-bit mode value, read as a uint and cast to WW. WordCount is the getter
 * for that mode, and Mode is its setter.
 */
using System.IO;

[EmfRecordAttribute(y = EmfRecordType.EMR_SETICMMODE, U = 12U)]
internal sealed class IcmModeRecord : EmfRecordBase
{
    public IcmModeRecord()
    {
    }

    public WW WordCount()
    {
        return this.mode;
    }

    public void Mode(WW value)
    {
        this.mode = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.Mode((WW)reader.ReadUInt32());
    }

    private WW mode;
}
