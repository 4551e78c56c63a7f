/*
 * WMF window-extent record holding two 16-bit values. They are read and written X first, then Y,
 * and a text dump lists both.
 */
using System.IO;
using System.Text;

[RecordAttribute2(TypeRecord = MetaRecordType.META_SETWINDOWEXT, Size = 5u)]
internal sealed class ShortPairRecord : RecordBase
{
    private short _xOffset;

    private short _yOffset;

    public short XOffset()
    {
        return _xOffset;
    }

    public void SetXOffset(short value)
    {
        _xOffset = value;
    }

    public short YOffset()
    {
        return _yOffset;
    }

    public void SetYOffset(short value)
    {
        _yOffset = value;
    }

    public override void LoadAsBinary(BinaryReader sr)
    {
        // This order has to match SaveAsBinary: X first, then Y.
        SetXOffset(sr.ReadInt16());
        SetYOffset(sr.ReadInt16());
    }

    public override void SaveAsBinary(BinaryWriter sw)
    {
        // The base class's output comes before the two values.
        base.SaveAsBinary(sw);
        sw.Write(XOffset());
        sw.Write(YOffset());
    }

    protected override void AddInfo(StringBuilder sb)
    {
        base.AddInfo(sb);
        // Each line is a string-table label followed by the value.
        sb.AppendLine(StringTable.Get(-1807012318) + XOffset());
        sb.AppendLine(StringTable.Get(-1807012328) + YOffset());
    }
}
