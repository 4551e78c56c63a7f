/*
 * Record of kind BlipStoreEntry, described by a definition looked up once by name in the static
 * constructor. Reading takes a header whose value decides between skipping 36 bytes and parsing a
 * flags byte, fixed fields and an EncodedImageBlock header. Writing lays out the flags, zero
 * padding, the payload length and a constant 1, then appends the serialized payload at offset 36.
 * The base record's high bits carry an ImageFormat2 value.
 */
using System;
using System.IO;

internal sealed class PropertyRecord : FlaggedRecord
{
    private static ErrorRecord Definition;

    private byte flags;

    private EncodedImageBlock payload;

    static PropertyRecord()
    {
        Definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985156));
    }

    public PropertyRecord() : base(Definition, RecordKind.BlipStoreEntry)
    {
        base.Z((byte[])null);
    }

    public PropertyRecord(BinaryReader reader, ushort recordKind) : base(Definition, reader, RecordKind.BlipStoreEntry)
    {
        base.kind = recordKind;
    }

    public new ImageFormat2 Values()
    {
        return (ImageFormat2)this.GetHighBits();
    }

    public void Kind(ImageFormat2 format)
    {
        this.SetHighBits((int)format);
    }

    public EncodedImageBlock Payload()
    {
        return this.payload;
    }

    public void Payload(EncodedImageBlock value)
    {
        this.payload = value;
    }

    public void Flags(byte value)
    {
        this.flags = value;
    }

    public override int ReadHeader(BinaryReader reader)
    {
        int num = base.ReadHeader(reader);
        // A header value of 36 makes the reader skip 36 bytes and read neither flags nor payload,
        // so Payload() stays null unless set.
        if (num == 36)
        {
            reader.ReadBytes(36);
            return num;
        }
        // Otherwise 40 bytes are consumed before the payload header: the flags byte, 19 ignored
        // bytes, three uint32s, 4 bytes and two uint16s.
        this.flags = reader.ReadByte();
        reader.ReadBytes(19);
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadBytes(4);
        reader.ReadUInt16();
        reader.ReadUInt16();
        this.payload = new EncodedImageBlock();
        this.payload.ReadHeader(reader);
        return num;
    }

    protected override byte[] BuildBody(ListGroup group)
    {
        BufferWriter writer = new BufferWriter();
        byte[] array = this.Payload().Serialize(group);
        // A high-bit value of 5 becomes 6 when the payload reports IsActive(). This happens after
        // serialization and before the header bytes are written.
        if (this.GetHighBits() == 5 && this.Payload().IsActive())
        {
            this.SetHighBits(6);
        }
        writer.WriteByte(this.flags, 0);
        byte b = 0;
        int i = 0;
        while (i < 19)
        {
            writer.WriteByte(b, 1 + i);
            i++;
        }
        // Layout: offset 0 holds flags, 1–19 zeros, 20 the payload length, 24 the constant 1,
        // 28–35 zeros, and 36 onward the payload bytes.
        writer.WriteUInt32((uint)array.Length, 20);
        writer.WriteUInt32(1U, 24);
        for (int j = 0; j < 8; j++)
        {
            writer.WriteByte(b, 28 + j);
        }
        writer.WriteBytesRange(array, 36, 0, array.Length);
        return writer.ToByteArray();
    }
}
