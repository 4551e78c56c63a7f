/*
 * Record of eight 16-bit values: a bounding rectangle plus two points, ordered from Point3Y
 * through Left. SetFromRect fills them from SkiaSharp geometry. ReadFields and WriteFields move
 * them in that one fixed order, and AppendDescription prints one labelled line for each.
 */
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_CHORD, Options = 11u)]
internal sealed class QuadRecord : BinaryRecord6
{
    public QuadRecord()
    {
    }

    public short Point3Y { get; set; }

    public short Point3X { get; set; }

    public short Point2Y { get; set; }

    public short Point2X { get; set; }

    public short Bottom { get; set; }

    public short Right { get; set; }

    public short Top { get; set; }

    public short Left { get; set; }

    /// <summary>
    /// Each float is cast to short, which drops the fraction toward zero: 12.9 becomes 12 and -3.7
    /// becomes -3. Start fills Point2 and end fills Point3.
    /// </summary>
    public void SetFromRect(SKRect rect, SKPoint start, SKPoint end)
    {
        Point3Y = (short)end.Y;
        Point3X = (short)end.X;
        Point2Y = (short)start.Y;
        Point2X = (short)start.X;
        Bottom = (short)rect.Bottom;
        Right = (short)rect.Right;
        Top = (short)rect.Top;
        Left = (short)rect.Left;
    }

    /// <summary>
    /// Fields are read in the order WriteFields writes them, so reordering either list breaks round
    /// trips.
    /// </summary>
    public override void ReadFields(BinaryReader reader)
    {
        Point3Y = reader.ReadInt16();
        Point3X = reader.ReadInt16();
        Point2Y = reader.ReadInt16();
        Point2X = reader.ReadInt16();
        Bottom = reader.ReadInt16();
        Right = reader.ReadInt16();
        Top = reader.ReadInt16();
        Left = reader.ReadInt16();
    }

    public override void WriteFields(BinaryWriter writer)
    {
        // Base fields come before the eight values in the written output.
        base.WriteFields(writer);
        writer.Write(Point3Y);
        writer.Write(Point3X);
        writer.Write(Point2Y);
        writer.Write(Point2X);
        writer.Write(Bottom);
        writer.Write(Right);
        writer.Write(Top);
        writer.Write(Left);
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        // The base description comes first, then one line per field in stored order.
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351792864) + Point3Y.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792815) + Point3X.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792770) + Point2Y.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792785) + Point2X.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793599) + Bottom.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793556) + Right.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793510) + Top.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793526) + Left.ToString());
    }
}
