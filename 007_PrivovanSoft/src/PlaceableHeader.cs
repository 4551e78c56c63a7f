/*
 * Holds the fields of a fixed binary header as unsigned 16-bit values and moves them to and from a
 * binary stream. WriteFields writes a 22-byte layout: a four-byte signature, six fields, a zero
 * 32-bit word and the checksum. ComputeChecksum writes a copy with the checksum zeroed and XORs
 * the first ten 16-bit words. The read methods expect the signature already consumed, and ReadBody
 * the key as well.
 */
using System.IO;
using System.Text;

/// <summary>
/// Represents a placeable metafile header.
/// </summary>
internal sealed class PlaceableHeader : BinaryRecord4
{
    #region private properties

    /// <summary>
    /// Backing fields for the accessors below; for example, _string holds the key and _reserved
    /// holds the checksum.
    /// </summary>
    ushort _string;
    ushort _inputString;
    ushort _value;
    ushort _fontRequest;
    ushort _pureValue;
    ushort _serializableType;
    ushort _reserved;

    #endregion

    #region public properties

    public PlaceableHeader()
    {
    }

    public ushort GetKey()
    {
        return _string;
    }

    public void SetKey(ushort value)
    {
        _string = value;
    }

    public ushort GetLeft()
    {
        return _inputString;
    }

    public void SetLeft(ushort value)
    {
        _inputString = value;
    }

    public ushort GetTop()
    {
        return _value;
    }

    public void SetTop(ushort value)
    {
        _value = value;
    }

    public ushort GetRight()
    {
        return _fontRequest;
    }

    public void SetRight(ushort value)
    {
        _fontRequest = value;
    }

    public ushort GetBottom()
    {
        return _pureValue;
    }

    public void SetBottom(ushort value)
    {
        _pureValue = value;
    }

    public ushort GetInch()
    {
        return _serializableType;
    }

    public void SetInch(ushort value)
    {
        _serializableType = value;
    }

    public ushort GetChecksum()
    {
        return _reserved;
    }

    public void SetChecksum(ushort value)
    {
        _reserved = value;
    }
    #endregion

    /// <summary>
    /// Copies each of the seven stored fields; ComputeChecksum uses it so the checksum of this
    /// instance is left as it is.
    /// </summary>
    public PlaceableHeader Clone()
    {
        PlaceableHeader clone = new PlaceableHeader();
        clone.SetKey(this.GetKey());
        clone.SetLeft(this.GetLeft());
        clone.SetTop(this.GetTop());
        clone.SetRight(this.GetRight());
        clone.SetBottom(this.GetBottom());
        clone.SetInch(this.GetInch());
        clone.SetChecksum(this.GetChecksum());
        return clone;
    }

    /// <summary>
    /// Reads the first 20 bytes back as ten little-endian words: two signature words, key, left,
    /// top, right, bottom, inch and two zero words. The checksum field at bytes 20-21 is not
    /// included, so the result does not depend on the stored checksum.
    /// </summary>
    public ushort ComputeChecksum()
    {
        ushort checksum = 0;

        MemoryStream mem = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(mem);

        PlaceableHeader copy = this.Clone();
        // Zeroing is done on the copy only; the stored checksum stays as it is.
        copy.SetChecksum(0);
        copy.WriteFields(writer);

        BinaryReader reader = new BinaryReader(new MemoryStream(mem.ToArray()));

        for (int i = 0; i < 10; i++)
        {
            ushort value = reader.ReadUInt16();
            checksum = (ushort)((ushort)(checksum ^ value));
        }

        writer.Close();
        reader.Close();

        return checksum;
    }

    public override string ToString()
    {
        return this.Describe();
    }

    /// <summary>
    /// Reads from a stream already positioned after the four signature bytes; the 32-bit word
    /// before the checksum is read and thrown away.
    /// </summary>
    public void ReadFields(BinaryReader reader)
    {
        this.SetKey(reader.ReadUInt16());
        this.SetLeft(reader.ReadUInt16());
        this.SetTop(reader.ReadUInt16());
        this.SetRight(reader.ReadUInt16());
        this.SetBottom(reader.ReadUInt16());
        this.SetInch(reader.ReadUInt16());
        reader.ReadUInt32();
        this.SetChecksum(reader.ReadUInt16());
    }

    /// <summary>
    /// Same as ReadFields but starting one field later, so the key must already have been read by
    /// the caller; the key keeps its current value.
    /// </summary>
    public void ReadBody(BinaryReader reader)
    {
        this.SetLeft(reader.ReadUInt16());
        this.SetTop(reader.ReadUInt16());
        this.SetRight(reader.ReadUInt16());
        this.SetBottom(reader.ReadUInt16());
        this.SetInch(reader.ReadUInt16());
        reader.ReadUInt32();
        this.SetChecksum(reader.ReadUInt16());
    }

    /// <summary>
    /// Field order and sizes here must match ReadFields and the ten-word range in ComputeChecksum.
    /// </summary>
    public void WriteFields(BinaryWriter writer)
    {
        writer.Write(new byte[] { 0xD7, 0xCD, 0xC6, 0x9A });
        writer.Write(this.GetKey());
        writer.Write(this.GetLeft());
        writer.Write(this.GetTop());
        writer.Write(this.GetRight());
        writer.Write(this.GetBottom());
        writer.Write(this.GetInch());
        // Always writes zero here, whatever was read in its place.
        writer.Write((uint)0);
        writer.Write(this.GetChecksum());
    }

    /// <summary>
    /// Builds one line per field after an embedded heading, each value prefixed by an embedded
    /// label.
    /// </summary>
    public string Describe()
    {
        StringBuilder builder = new StringBuilder(EmbeddedStrings.GetString(-1351794535));
        builder.AppendLine();
        builder.AppendLine(EmbeddedStrings.GetString(-1351794557) + this.GetKey().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794510) + this.GetLeft().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794521) + this.GetTop().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794469) + this.GetRight().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794483) + this.GetBottom().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794436) + this.GetInch().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794447) + this.GetChecksum().ToString());
        return builder.ToString();
    }
}
