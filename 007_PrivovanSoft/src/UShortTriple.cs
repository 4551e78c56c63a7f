/*
 * Three unsigned 16-bit values that are read and written in Major, Minor, Revision order and
 * always take six bytes, with a text form that joins them using embedded separator strings.
 */
using System.IO;

internal sealed class UShortTriple : RecordSerializer2 {
    public ushort Major;
    public ushort Minor;
    public ushort Revision;
    public UShortTriple() {
    }
    public UShortTriple(ushort major, ushort minor, ushort revision) {
        this.Major = major;
        this.Minor = minor;
        this.Revision = revision;
    }
    /// <summary>
    /// BinaryReader reads little-endian in the same order that WriteTo writes, so a round trip
    /// restores all three values.
    /// </summary>
    public UShortTriple(BinaryReader reader) {
        this.Major = reader.ReadUInt16();
        this.Minor = reader.ReadUInt16();
        this.Revision = reader.ReadUInt16();
    }
    /// <summary>
    /// Two bytes for each of the three fields.
    /// </summary>
    public override int GetSize() {
        return 6;
    }
    public override void WriteTo(BinaryWriter writer) {
        writer.Write(this.Major);
        writer.Write(this.Minor);
        writer.Write(this.Revision);
    }
    public override string ToString() {
        return EmbeddedStrings.GetString(-1351977561) + this.Major.ToString() + EmbeddedStrings.GetString(-1351977510) + this.Minor.ToString() + EmbeddedStrings.GetString(-1351977523) + this.Revision.ToString();
    }
}
