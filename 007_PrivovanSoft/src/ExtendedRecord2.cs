/*
 * Stores a fixed-layout binary record: a measured header followed by four 32-bit unsigned fields,
 * the first of which is carried as a BitmapColorSpace value. Read consumes the fields in order.
 * AppendDescription adds one labelled line per field after the base class's text.
 */
using System.IO;
using System.Text;

[Processing(Priority = 124)]
internal sealed class ExtendedRecord2 : VersionedRecord {
    private MeasuredRecord header;

    private BitmapColorSpace flags;

    private uint size;

    private uint offset;

    private uint count;

    public ExtendedRecord2() {
        // The header is created up front, so GetHeader has a value before Read or SetHeader run.
        SetHeader(new MeasuredRecord());
    }

    public MeasuredRecord GetHeader() {
        return header;
    }

    public void SetHeader(MeasuredRecord value) {
        header = value;
    }

    public BitmapColorSpace GetFlags() {
        return flags;
    }

    public void SetFlags(BitmapColorSpace value) {
        flags = value;
    }

    public uint GetSize() {
        return size;
    }

    public void SetSize(uint value) {
        size = value;
    }

    public uint GetOffset() {
        return offset;
    }

    public void SetOffset(uint value) {
        offset = value;
    }

    public uint GetCount() {
        return count;
    }

    public void SetCount(uint value) {
        count = value;
    }

    public override void Read(BinaryReader reader) {
        SetHeader(BinaryReaderExtensions.Z<MeasuredRecord>(reader));
        // The flags come from a raw uint cast, so values outside the named enum members are kept
        // as they are.
        SetFlags((BitmapColorSpace)reader.ReadUInt32());
        SetSize(reader.ReadUInt32());
        SetOffset(reader.ReadUInt32());
        SetCount(reader.ReadUInt32());
    }

    public override void Write(BinaryWriter writer) {
        // Writes the fields in the same order Read consumes them: header, flags, size, offset,
        // count.
        BinaryWriterExtensions.WriteValue(writer, GetHeader());
        writer.Write((uint)GetFlags());
        writer.Write(GetSize());
        writer.Write(GetOffset());
        writer.Write(GetCount());
    }

    public override void AppendDescription(StringBuilder builder) {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351788401)).Append(GetHeader().GetRecordSize());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788361) + GetFlags().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788377) + GetSize().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788336) + GetOffset().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788291) + GetCount().ToString());
    }
}
