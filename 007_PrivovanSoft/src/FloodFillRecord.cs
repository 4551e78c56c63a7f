/*
 * A record holding a colour and two 16-bit coordinates. ReadFields and WriteFields use the same
 * field order, while AppendDescription writes one labelled line per field.
 */
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_FLOODFILL, Options = 7u)]
internal sealed class FloodFillRecord : BinaryRecord6 {
    private RgbColor color;

    private short x;

    private short y;

    public FloodFillRecord() {
        this.SetColor(new RgbColor());
    }

    public RgbColor Type() {
        return color;
    }

    public void SetColor(RgbColor value) {
        color = value;
    }

    public short GetX() {
        return x;
    }

    public void SetX(short value) {
        x = value;
    }

    public short Size() {
        return this.y;
    }

    public void SetY(short value) {
        this.y = value;
    }

    /// <summary>
    /// Reads the colour, then x, then y; WriteFields must keep this order.
    /// </summary>
    public override void ReadFields(BinaryReader reader) {
        this.SetColor(BinaryReaderExtensions.ReadValue<RgbColor>(reader));
        this.SetX(reader.ReadInt16());
        this.SetY(reader.ReadInt16());
    }

    public override void WriteFields(BinaryWriter writer) {
        // The base fields are written first, followed by colour, x and y in the same order
        // ReadFields uses.
        base.WriteFields(writer);
        BinaryWriterExtensions.WriteValue(writer, this.Type());
        writer.Write(GetX());
        writer.Write(this.Size());
    }

    protected override void AppendDescription(StringBuilder builder) {
        base.AppendDescription(builder);
        // The colour line shows the value of GetRecordSize on the colour, not the colour itself.
        builder.AppendLine(EmbeddedStrings.GetString(-1351792757) + ((VersionedRecord)this.Type()).GetRecordSize());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794569) + GetX().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794586) + this.Size().ToString());
    }
}
