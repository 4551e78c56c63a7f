/*
 * Handles EMR_SELECTCLIPPATH records: ReadRecord reads one unsigned 32-bit value and stores it as
 * the clip-path RegionMode.
 */
using System.IO;

[Record(Type = RecordType.EMR_SELECTCLIPPATH, Handled = true)]
internal sealed class SelectClipPathRecord : RecordBase5
{
    private RegionMode clipPathMode;

    public SelectClipPathRecord()
    {
    }

    public RegionMode ClipPathMode
    {
        get
        {
            return clipPathMode;
        }
        set
        {
            clipPathMode = value;
        }
    }

    public override void ReadRecord(BinaryReader reader)
    {
        // The cast does not check the value, so numbers outside the enum's members are kept as
        // they are.
        ClipPathMode = (RegionMode)(int)reader.ReadUInt32();
    }
}
