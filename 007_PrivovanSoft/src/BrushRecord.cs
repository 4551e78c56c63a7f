/*
 * Holds a brush's style, color and hatch style, which default to solid black with a horizontal
 * hatch. It reads and writes them as a ushort style, four color bytes and a ushort hatch.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_CREATEBRUSHINDIRECT, Options = 7u)]
internal sealed class BrushRecord : BinaryRecord6
{
    private BrushStyle brushStyle;
    private SKColor color;
    private HatchStyle hatchStyle;

    public BrushRecord()
    {
        this.SetColor(SKColors.Black);
        this.SetBrushStyle(BrushStyle.BS_SOLID);
        this.SetHatchStyle(HatchStyle.HS_HORIZONTAL);
    }

    public BrushStyle Type()
    {
        return this.brushStyle;
    }

    public void SetBrushStyle(BrushStyle style)
    {
        this.brushStyle = style;
    }

    public SKColor GetColor()
    {
        return this.color;
    }

    public void SetColor(SKColor color)
    {
        this.color = color;
    }

    public HatchStyle GetHatchStyle()
    {
        return this.hatchStyle;
    }

    public void SetHatchStyle(HatchStyle style)
    {
        this.hatchStyle = style;
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.SetBrushStyle((BrushStyle)reader.ReadUInt16());
        byte[] array = reader.ReadBytes(4);
        // Only the first three bytes become red, green and blue; the fourth is read and dropped.
        // This SKColor constructor sets full alpha.
        this.SetColor(new SKColor(array[0], array[1], array[2]));
        this.SetHatchStyle((HatchStyle)reader.ReadUInt16());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        // Base fields come first, then the same eight-byte layout that ReadFields consumes.
        base.WriteFields(writer);
        writer.Write((ushort)this.Type());
        writer.Write(this.GetColor().Red);
        writer.Write(this.GetColor().Green);
        writer.Write(this.GetColor().Blue);
        // The fourth color byte is always written as zero, whatever the color's alpha.
        writer.Write((byte)0);
        writer.Write((ushort)this.GetHatchStyle());
    }

    /// <summary>
    /// Adds one labelled line each for style, color and hatch after the base description.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351792740) + this.Type().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792757) + this.GetColor().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792712) + this.GetHatchStyle().ToString());
    }
}
