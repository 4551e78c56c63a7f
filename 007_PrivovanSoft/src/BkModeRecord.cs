using System.Text;
using System.IO;

[RecordAttribute2(RecordType = MetaRecordType.META_SETBKMODE, Options = 4u)]
internal sealed class BkModeRecord : BinaryRecord6
{
    private ImageTransparency bmode;

    public BkModeRecord()
    {
    }

    /// <summary>
    ///     Gets the background mix mode of the device context.
    /// </summary>
    public new ImageTransparency Type()
    {
        return this.bmode;
    }

    /// <summary>
    ///     Sets the background mix mode of the device context.
    /// </summary>
    public void Mode(ImageTransparency value)
    {
        this.bmode = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        // The mode is stored as a 16-bit word and cast to the enum without a range check.
        this.Mode((ImageTransparency)((int)reader.ReadUInt16()));
    }

    public override void WriteFields(BinaryWriter writer)
    {
        base.WriteFields(writer);
        // Narrowed to 16 bits, to match ReadFields.
        writer.Write((ushort)(int)this.Type());
    }

    protected override void AppendDescription(StringBuilder sb)
    {
        base.AppendDescription(sb);
        sb.AppendFormat(EmbeddedStrings.GetString(-1351791353), (ushort)(int)this.Type(), this.Type().ToString()).AppendLine();
    }
}
