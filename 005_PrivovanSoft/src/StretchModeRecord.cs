/// <summary>
/// Record tagged META_SETSTRETCHBLTMODE that holds one stretch mode.
/// </summary>
[ql(y = te.META_SETSTRETCHBLTMODE, b = true)]
internal sealed class StretchModeRecord : ee
{
    private StretchMode mode;

    public StretchModeRecord()
    {
    }

    public StretchMode Mode()
    {
        return mode;
    }

    public void Mode(StretchMode value)
    {
        mode = value;
    }

    public override void ReadFields(System.IO.BinaryReader reader)
    {
        this.Mode((StretchMode)(int)reader.ReadUInt16());
        // When u() exceeds 8, one more 16-bit value is read and discarded, so the reader ends past
        // it.
        if (this.u() > 8u)
        {
            reader.ReadUInt16();
        }
    }
}
