/*
 * Holds a fixed record and moves it between binary streams and a text description. The record is a
 * nested bitmap info header, five 32-bit unsigned fields, a nested section triple and three
 * floats. ReadFrom and WriteTo visit the fields in the same order, so a written record reads back
 * field for field. AppendDescription follows that order too and hands the nested records their own
 * part of the text. The constructor pre-creates both nested objects, but ReadFrom replaces them
 * with the ones ReaderHelper.Z returns.
 */
using System.IO;
using System.Text;

[RecordAttribute(C = 108)]
internal sealed class GraphicObjectRecord : Describable
{
    /// <summary>
    /// Pre-creating the nested records means Pen() and Font() return objects rather than null
    /// before any read has happened.
    /// </summary>
    public GraphicObjectRecord()
    {
        this.Pen(new BitmapInfoHeader());
        this.Font(new SectionTriple());
    }

    public BitmapInfoHeader Pen()
    {
        return this.pen;
    }

    public void Pen(BitmapInfoHeader value)
    {
        this.pen = value;
    }

    public uint ColorRef()
    {
        return this.colorRef;
    }

    public void ColorRef(uint value)
    {
        this.colorRef = value;
    }

    public uint StyleCount()
    {
        return this.styleCount;
    }

    public void StyleCount(uint value)
    {
        this.styleCount = value;
    }

    public uint Width()
    {
        return this.width;
    }

    public void Width(uint value)
    {
        this.width = value;
    }

    public uint Height()
    {
        return this.height;
    }

    public void Height(uint value)
    {
        this.height = value;
    }

    public Cb Alignment()
    {
        return this.alignment;
    }

    public void Alignment(Cb value)
    {
        this.alignment = value;
    }

    public SectionTriple Font()
    {
        return this.font;
    }

    public void Font(SectionTriple value)
    {
        this.font = value;
    }

    public float ScaleX()
    {
        return this.scaleX;
    }

    public void ScaleX(float value)
    {
        this.scaleX = value;
    }

    public float ScaleY()
    {
        return this.scaleY;
    }

    public void ScaleY(float value)
    {
        this.scaleY = value;
    }

    public float Rotation()
    {
        return this.rotation;
    }

    public void Rotation(float value)
    {
        this.rotation = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        // The order of these reads is the stream layout and must match WriteTo exactly. Inserting
        // or moving one read shifts every field after it.
        this.Pen(ReaderHelper.Z<BitmapInfoHeader>(reader));
        this.ColorRef(reader.ReadUInt32());
        this.StyleCount(reader.ReadUInt32());
        this.Width(reader.ReadUInt32());
        this.Height(reader.ReadUInt32());
        // Alignment travels on the stream as a four-byte uint and is cast to Cb on the way in.
        this.Alignment((Cb)reader.ReadUInt32());
        this.Font(ReaderHelper.Z<SectionTriple>(reader));
        this.ScaleX(reader.ReadSingle());
        this.ScaleY(reader.ReadSingle());
        this.Rotation(reader.ReadSingle());
    }

    /// <summary>
    /// Unlike AppendDescription, this does not call the base method, so only these ten fields go to
    /// the writer, in the order ReadFrom consumes them.
    /// </summary>
    public override void WriteTo(BinaryWriter writer)
    {
        BinaryWriterExtensions.WriteTo<BitmapInfoHeader>(writer, this.Pen());
        writer.Write(this.ColorRef());
        writer.Write(this.StyleCount());
        writer.Write(this.Width());
        writer.Write(this.Height());
        // Casting back to uint keeps the four-byte width that ReadFrom reads with ReadUInt32.
        writer.Write((uint)this.Alignment());
        BinaryWriterExtensions.WriteTo<SectionTriple>(writer, this.Font());
        writer.Write(this.ScaleX());
        writer.Write(this.ScaleY());
        writer.Write(this.Rotation());
    }

    /// <summary>
    /// Output order is: the base description, then the pen's own text, then one labelled line per
    /// scalar field. The font's description falls between Alignment and ScaleX. The float lines use
    /// float.ToString(), which formats with the current culture.
    /// </summary>
    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        this.Pen().AppendDescription(builder);
        builder.AppendLine(StringTable.Z(-1807010264) + this.ColorRef().ToString());
        builder.AppendLine(StringTable.Z(-1807010281) + this.StyleCount().ToString());
        builder.AppendLine(StringTable.Z(-1807010300) + this.Width().ToString());
        builder.AppendLine(StringTable.Z(-1807010190) + this.Height().ToString());
        builder.AppendLine(StringTable.Z(-1807010209) + this.Alignment().ToString());
        this.Font().AppendDescription(builder);
        builder.AppendLine(StringTable.Z(-1807010233) + this.ScaleX().ToString());
        builder.AppendLine(StringTable.Z(-1807013451) + this.ScaleY().ToString());
        builder.AppendLine(StringTable.Z(-1807013471) + this.Rotation().ToString());
    }

    private BitmapInfoHeader pen;

    private uint colorRef;

    private uint styleCount;

    private uint width;

    private uint height;

    private Cb alignment;

    private SectionTriple font;

    private float scaleX;

    private float scaleY;

    private float rotation;
}
