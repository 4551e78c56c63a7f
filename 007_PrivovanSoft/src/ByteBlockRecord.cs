/*
 * Reads and writes a record laid out as three 16-bit values (version, flags, checksum), a byte
 * payload, and a trailing 16-bit copy of the version. Read works out the payload size from
 * Version, so the fields must be read in this order. It throws a RenderException when the trailing
 * value differs from Version. Write emits the same sequence and repeats Version at the end.
 */
using System.IO;

[Processing(Enabled = true)]
internal sealed class ByteBlockRecord : VersionedRecord
{
    ushort version;
    ushort flags;
    ushort checksum;
    byte[] data;

    public ByteBlockRecord()
    {
    }

    public ushort Version()
    {
        return this.version;
    }

    public void Version(ushort value)
    {
        this.version = value;
    }

    public ushort Flags()
    {
        return this.flags;
    }

    public void Flags(ushort value)
    {
        this.flags = value;
    }

    public ushort Checksum()
    {
        return this.checksum;
    }

    public void Checksum(ushort value)
    {
        this.checksum = value;
    }

    public byte[] Data()
    {
        return this.data;
    }

    public void Data(byte[] value)
    {
        this.data = value;
    }

    public override int GetRecordSize()
    {
        // The four 16-bit fields take 8 bytes, so a 12-byte payload gives 20; a null payload
        // counts as 0.
        return 8 + (Data() != null ? Data().Length : 0);
    }

    public override void Read(BinaryReader br)
    {
        this.Version(br.ReadUInt16());
        this.Flags(br.ReadUInt16());
        this.Checksum(br.ReadUInt16());
        // The payload length is four bytes per unit of the version just read, so Version 3 reads
        // 12 bytes.
        this.Data(br.ReadBytes(4 * (int)this.Version()));
        ushort checkSum = br.ReadUInt16();
        // The trailing value is checked against Version, not against the Checksum field.
        if (this.Version() != checkSum)
        {
            throw new RenderException(EmbeddedStrings.GetString(-1351793308));
        }
    }

    public override void Write(BinaryWriter bw)
    {
        bw.Write(this.Version());
        bw.Write(this.Flags());
        bw.Write(this.Checksum());
        bw.Write(Data());
        bw.Write(this.Version());
    }

    /// <summary>
    /// Generate the text corresponding to this record
    /// </summary>
    /// <param name="sb">String builder</param>
    public override void AppendDescription(System.Text.StringBuilder sb)
    {
        base.AppendDescription(sb);
        sb.AppendLine(EmbeddedStrings.GetString(-1351793186) + this.Version().ToString());
        sb.AppendLine(EmbeddedStrings.GetString(-1351787917) + this.Flags().ToString());
        sb.AppendLine(EmbeddedStrings.GetString(-1351787881) + this.Checksum().ToString());
        sb.AppendLine(EmbeddedStrings.GetString(-1351793199) + EmfRecordFactory.DescribeBytes(Data()));
        sb.AppendLine(EmbeddedStrings.GetString(-1351793156) + this.Version().ToString());
    }
}
