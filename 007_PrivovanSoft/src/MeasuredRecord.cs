/*
 * Binary record made of a header, four unsigned 32-bit values, a kind, a payload and three floats.
 * Read and Write handle the fields in the same fixed order, so a written record reads back field
 * for field. AppendDescription prints them as labeled lines in that same order.
 */
using System.IO;
using System.Text;

[ProcessingAttribute(Priority = 108)]
internal sealed class MeasuredRecord : VersionedRecord
{
    /// <summary>
    /// Header and Payload start as fresh objects, so AppendDescription on a record that was never
    /// read does not dereference null for them.
    /// </summary>
    public MeasuredRecord()
    {
        Header = new FileHeader2();
        Payload = new ee();
    }

    public FileHeader2 Header { get; set; }

    public uint Flags { get; set; }

    public uint Version { get; set; }

    public uint Checksum { get; set; }

    public uint Size { get; set; }

    public ap Kind { get; set; }

    public ee Payload { get; set; }

    public float Scale { get; set; }

    public float Rotation { get; set; }

    public float Opacity { get; set; }

    /// <summary>
    /// Replaces Header and Payload with the objects deserialized by Z, discarding the ones made in
    /// the constructor.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        Header = BinaryReaderExtensions.Z<FileHeader2>(reader);
        Flags = reader.ReadUInt32();
        Version = reader.ReadUInt32();
        Checksum = reader.ReadUInt32();
        Size = reader.ReadUInt32();
        // Kind is stored as an unsigned 32-bit value and cast through int to the enum; a number
        // with no named member is kept as it is.
        Kind = (ap)(int)reader.ReadUInt32();
        Payload = BinaryReaderExtensions.Z<ee>(reader);
        Scale = reader.ReadSingle();
        Rotation = reader.ReadSingle();
        Opacity = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        BinaryWriterExtensions.WriteValue(writer, Header);
        writer.Write(Flags);
        writer.Write(Version);
        writer.Write(Checksum);
        writer.Write(Size);
        // Mirrors Read: the enum goes back through int to uint, so the stored number round-trips
        // unchanged.
        writer.Write((uint)(int)Kind);
        BinaryWriterExtensions.WriteValue(writer, Payload);
        writer.Write(Scale);
        writer.Write(Rotation);
        writer.Write(Opacity);
    }

    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        Header.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351788055) + Flags.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788522) + Version.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788539) + Checksum.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788493) + Size.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788450) + Kind.ToString());
        // The payload appends its own description here, between the Kind and Scale lines, keeping
        // the field order.
        Payload.CeFgZ(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351788474) + Scale.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788428) + Rotation.ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351788448) + Opacity.ToString());
    }
}
