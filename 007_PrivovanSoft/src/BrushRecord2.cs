using System.IO;

[Processing(Priority = 8)]
internal sealed class BrushRecord2 : VersionedRecord
{
    private BrushStyle brushStyle;
    private SkiaSharp.SKColor color;
    private HatchStyle hatchStyle;

    /// <summary>
    /// A new record starts as a solid black brush with horizontal hatch, so writing a record that
    /// was never read emits these values.
    /// </summary>
    public BrushRecord2()
    {
        this.SetColor(SkiaSharp.SKColors.Black);
        this.SetBrushStyle(BrushStyle.BS_SOLID);
        this.SetHatchStyle(HatchStyle.HS_HORIZONTAL);
    }

    public BrushStyle GetBrushStyle() => this.brushStyle;

    public void SetBrushStyle(BrushStyle value)
    {
        this.brushStyle = value;
    }

    public SkiaSharp.SKColor GetColor() => this.color;

    public void SetColor(SkiaSharp.SKColor value)
    {
        this.color = value;
    }

    public HatchStyle GetHatchStyle() => this.hatchStyle;

    public void SetHatchStyle(HatchStyle value)
    {
        this.hatchStyle = value;
    }

    /// <summary>
    /// The layout is a 16-bit style, four color bytes, then a 16-bit hatch: eight bytes in all.
    /// Write emits the same order.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        this.SetBrushStyle((BrushStyle)reader.ReadUInt16());
        // The fourth byte is read but ignored, and the three-byte SKColor constructor sets alpha
        // to 255, so alpha never round-trips.
        byte[] rgb = reader.ReadBytes(4);
        this.SetColor(new SkiaSharp.SKColor(rgb[0], rgb[1], rgb[2]));
        this.SetHatchStyle((HatchStyle)reader.ReadUInt16());
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write((ushort)this.GetBrushStyle());
        writer.Write(this.GetColor().Red);
        writer.Write(this.GetColor().Green);
        writer.Write(this.GetColor().Blue);
        // This pads the color to four bytes. Read skips this byte, so any value written here is
        // lost on the next read.
        writer.Write((byte)0);
        writer.Write((ushort)this.GetHatchStyle());
    }

    public override void AppendDescription(System.Text.StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351787557) + ((object)this.GetBrushStyle()).ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787577) + this.GetColor().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787531) + ((object)this.GetHatchStyle()).ToString());
    }
}
