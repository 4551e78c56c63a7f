/*
 * Serializes and parses binary records that carry a 16-bit id and a 16-bit length. WriteTo emits
 * the id, the length and then the subclass body. ReadRecord reads id and length, asks
 * PacketRegistry for a typed record, and falls back to a raw BinaryBlob. Describe builds one text
 * line from the name, id, description, size and a hex dump of the body.
 */
using System;
using System.IO;
using System.Text;

internal abstract partial class BiffRecord : RecordSerializer2
{
    public int padding;

    protected abstract void WriteBody(BinaryWriter writer);

    protected BiffRecord()
    {
    }

    public override int GetSize()
    {
        return 4 + BodySize();
    }

    public override void WriteTo(BinaryWriter writer)
    {
        writer.Write((ushort)RecordId());
        ushort size = (ushort)BodySize();
        // A BodySize above 8224 is written as 8224 in the length field, while WriteBody is still
        // called for the whole body.
        if (size > 8224)
        {
            writer.Write((ushort)8224);
        }
        else
        {
            writer.Write(size);
        }
        WriteBody(writer);
    }

    protected internal virtual byte[] ToBytes()
    {
        // Only the body goes into this array, through a writer using UnicodeEncoding; no id or
        // length header is written here.
        byte[] array = new byte[this.GetSize()];
        using (MemoryStream output = new MemoryStream(array))
        {
            using (BinaryWriter writer = new BinaryWriter(output, new UnicodeEncoding()))
            {
                this.WriteBody(writer);
            }
        }
        return array;
    }

    public static BiffRecord ReadRecord(BinaryReader reader, BiffRecord previous, Binding2 binding)
    {
        int id = reader.ReadUInt16();
        // An id of zero yields null right away, and no length field is consumed.
        if (id == 0)
        {
            return null;
        }
        int length = reader.ReadUInt16();
        ErrorRecord descriptor = PacketRegistry.FindById(id);
        // A descriptor whose parameter count does not fit the read length is discarded, so the
        // record is kept as raw bytes instead.
        if (!PacketRegistry.CheckParameterCount(descriptor, length, false))
        {
            descriptor = null;
        }
        if (descriptor != null && descriptor.Name == EmbeddedStrings.GetString(-1351970980))
        {
            throw new Exception(EmbeddedStrings.GetString(-1351970993));
        }
        // Only descriptors whose Message differs from this fixed value are built by the registry.
        // Unknown ids and the remaining descriptors keep their raw length bytes in a BinaryBlob.
        if (descriptor != null && descriptor.Message != EmbeddedStrings.GetString(-1351970845))
        {
            return PacketRegistry.CreateMessage(descriptor.Message, length, reader, previous, binding);
        }
        return new BinaryBlob(id, length, reader);
    }

    public string Describe(int index)
    {
        StringBuilder stringBuilder = new StringBuilder();
        string text = this.RecordName();
        // For these four record names the index is appended to the name. For the first name,
        // indexes above 3 are raised by one (5 becomes 6). For the second name, 164 is added (2
        // becomes 166).
        if (text == EmbeddedStrings.GetString(-1351971309) || text == EmbeddedStrings.GetString(-1351971322) || text == EmbeddedStrings.GetString(-1351971269) || text == EmbeddedStrings.GetString(-1351924205))
        {
            if (text == EmbeddedStrings.GetString(-1351971309) && index > 3)
            {
                index++;
            }
            if (text == EmbeddedStrings.GetString(-1351971322))
            {
                index += 164;
            }
            text = text + EmbeddedStrings.GetString(-1352013637) + index + EmbeddedStrings.GetString(-1352013645);
        }
        stringBuilder.AppendFormat(EmbeddedStrings.GetString(-1351971280), text, this.RecordId(), this.Description(), this.BodySize(), DataConvert.FormatHexBytes(this.ToBytes()));
        return stringBuilder.ToString();
    }
}
