[RecordAttribute2(RecordType = MetaRecordType.META_CREATEPENINDIRECT, Options = 8)]
sealed class PenRecord2 : BinaryRecord6
{
    // A 16-bit unsigned integer that defines the pen style. This value MUST be constructed
    // from the pen style properties compatible with wingdi.h.
    private PenStyle penStyle;

    /// <summary>A PointS Object that defines the width in logical 
    ///units of the pen. If the PenStyle field is set to PS_COSMETIC, the x-value in 
    ///the PointS object MUST be set to 1.
    /// </summary>
    private SkiaSharp.SKPoint penWidth;

    /// <summary>Color of Pen
    /// </summary>
    private SkiaSharp.SKColor color;

    public PenRecord2()
    {
        PenColor = SkiaSharp.SKColors.Black;
        PenStyle = PenStyle.PS_COSMETIC;

        PenWidth = new SkiaSharp.SKPoint(4, 4);
    } 

    /// <summary>A 16-bit unsigned integer that defines the pen style. 
    ///This value MUST be constructed from the pen style properties compatible with wingdi.h.
    /// </summary>
    public PenStyle PenStyle
    {
        get { return penStyle; }
        set { penStyle = value; }

    }

    /// <summary>
    /// A PointS Object as defined in [MS-WMF] section 2.2.2.14 that defines 
    /// the width in logical units of the pen. If the PenStyle field is set to 
    /// PS_COSMETIC, the x-value in the PointS object MUST be set to 1.
    /// </summary>
    public SkiaSharp.SKPoint PenWidth
    {
        get { return penWidth; }
        set { penWidth = value; }
    }

    public SkiaSharp.SKColor PenColor
    {
        get { return color; }
        set { color = value; }
    }

    /// <summary>
    /// Reads 10 bytes: style (2), width x and y as signed 16-bit values (2 + 2), then 4 color
    /// bytes.
    /// </summary>
    public override void ReadFields(System.IO.BinaryReader reader)
    {
        this.PenStyle = (PenStyle)reader.ReadUInt16();
        short x = reader.ReadInt16();
        short y = reader.ReadInt16();
        this.PenWidth = new SkiaSharp.SKPoint(x, y);
        var array = reader.ReadBytes(4);
        // Only red, green and blue are taken. The fourth byte is read and dropped, and the
        // three-byte SKColor constructor gives full alpha.
        this.color = new SkiaSharp.SKColor(array[0], array[1], array[2]);//--color of pen
    }

    /// <summary>Save record in the binary stream
    /// </summary>
    /// <param name="writer"></param>
    public override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Writes the same 10-byte field order that ReadFields expects. Width is cast to a 16-bit
        // integer, so a fractional width like 2.7 is stored as 2.
        base.WriteFields(writer);
        //PenStyle:
        writer.Write((ushort)this.PenStyle);
        //PenWidth:
        writer.Write((ushort)this.PenWidth.X);
        writer.Write((ushort)this.PenWidth.Y);
        //Color:
        writer.Write((byte)this.PenColor.Red);
        writer.Write((byte)this.PenColor.Green);
        writer.Write((byte)this.PenColor.Blue);
        // Fourth color byte is written as zero. ReadFields ignores it, so alpha never round-trips.
        writer.Write((byte)0);
    }

    protected override void AppendDescription(System.Text.StringBuilder sb)
    {
        base.AppendDescription(sb);
        sb.AppendLine("PenStyle: " + this.PenStyle.ToString());
        sb.AppendLine("PenWidth:" + this.PenWidth.ToString());
        sb.AppendLine("Color:" + this.PenColor.ToString());
    }
};
