/*
 * Holds a record whose payload can be longer than one 8224-byte chunk. On read, a body of exactly
 * 8224 bytes pulls in the continuation records that follow and joins their bodies, then takes the
 * container from the first decoded value. On write, the container is serialized once and, from
 * 8224 bytes up, cut into 8224-byte pieces separated by 4-byte continuation headers. WriteBody
 * always writes that cached encoding, and Description uses it too when no raw bytes are held.
 */
using System.IO;

internal sealed class DataChunkRecord : BinaryBlob
{
    private ContainerRecord2 container;

    private byte[] encoded;

    /// <summary>
    /// Grows by 4 for each continuation header consumed while reading, so Description can count
    /// those headers in the size.
    /// </summary>
    private int continuationHeaderSize;

    private static ErrorRecord recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351976092));

    internal object[] children;

    public DataChunkRecord()
        : base(recordInfo)
    {
        // With no raw bytes, Description falls back to encoding the container, which has to be set
        // through SetContainer before the record is sized or written.
        SetBytes((byte[])null);
    }

    public DataChunkRecord(int length, BinaryReader reader, BiffRecord record, Binding2 binding)
        : base(recordInfo, length, reader)
    {
        Load(length, reader);
    }

    internal void SetContainer(ContainerRecord2 container)
    {
        this.container = container;
    }

    protected override int Description()
    {
        if (((BiffRecord)this).Bytes() == null)
        {
            Encode();
            return encoded.Length;
        }

        return ((BiffRecord)this).Bytes().Length + continuationHeaderSize;
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        Encode();
        writer.Write(encoded);
    }

    private void ReadContinuations(BinaryReader reader)
    {
        BufferWriter buffer = new BufferWriter();
        int offset = 0;
        // The first 8224 bytes of the payload already read start the joined buffer, and each
        // continuation body is appended at the running offset.
        buffer.WriteBytesRange(payload, 0, 0, 8224);
        offset += 8224;
        int chunkLength = 8224;
        do
        {
            ushort recordId = reader.ReadUInt16();
            ushort recordLength = reader.ReadUInt16();
            // Only IDs 60 and 235 are treated as continuations. Any other ID is not a continuation,
            // so its header is returned to the stream and the loop ends without reading its body.
            if (recordId != 60 && recordId != 235)
            {
                reader.BaseStream.Seek(-4, SeekOrigin.Current);
                break;
            }

            continuationHeaderSize += 4;

            chunkLength = recordLength;
            buffer.WriteBytesRange(reader.ReadBytes(chunkLength), offset, 0, chunkLength);
            offset += chunkLength;
        } while (chunkLength == 8224);

        payload = buffer.ToByteArray();
    }

    private void Load(int length, BinaryReader reader)
    {
        // Only a body filled to exactly 8224 bytes can be followed by continuations.
        if (length == 8224)
        {
            ReadContinuations(reader);
        }

        children = base.Values();
        // If the first value is not a ContainerRecord2, container becomes null.
        container = children[0] as ContainerRecord2;
    }

    private void Encode()
    {
        // The encoding is computed once and then reused, so container changes made after the first
        // Encode are not written.
        if (encoded != null)
        {
            return;
        }

        ListGroup group = new ListGroup();
        byte[] array = container.Serialize(group);
        // Exactly 8224 bytes goes through Split, where the loop does not run and the data is
        // copied unchanged.
        if (array.Length < 8224)
        {
            encoded = array;
        }
        else
        {
            Split(array.Length, array);
        }
    }

    private void Split(int length, byte[] data)
    {
        int sourceOffset = 0;
        int targetOffset = 0;
        int chunkCount = 0;
        BufferWriter buffer = new BufferWriter();
        // Example with 20000 bytes: 8224 bytes, header (235, 8224), 8224 bytes, header (60, 3552),
        // then the last 3552 bytes, for 20008 bytes in total.
        while (length > 8224)
        {
            length -= 8224;
            buffer.WriteBytesRange(data, targetOffset, sourceOffset, 8224);
            sourceOffset += 8224;
            targetOffset += 8224;
            // The first header uses ID 235 and each later one uses 60; its length field is the
            // size of the piece that follows, capped at 8224.
            ushort recordId;
            if (chunkCount != 0)
            {
                recordId = 60;
            }
            else
            {
                recordId = 235;
            }

            buffer.WriteUInt16(recordId, targetOffset);
            targetOffset += 2;
            buffer.WriteUInt16((ushort)((length <= 8224) ? length : 8224), targetOffset);
            targetOffset += 2;
            chunkCount++;
        }

        buffer.WriteBytesRange(data, targetOffset, sourceOffset, length);
        encoded = buffer.ToByteArray();
    }
}
