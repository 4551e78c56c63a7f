/// <summary>
/// Shape-kind flagged record whose body is eight bytes: a 32-bit key, a flags byte that is 4 when
/// enabled and 0 otherwise, a fixed byte 10 and two zero bytes. ReadHeader reads the key and a
/// 32-bit flags word after the base header. Both constructors set the low bits to 2.
/// </summary>
internal sealed class ContainerRecord : FlaggedRecord
{
    private static ErrorRecord _definition;
    private uint _key;
    private bool _enabled;

    static ContainerRecord()
    {
        _definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985550));
    }

    public ContainerRecord() : base(_definition, RecordKind.Shape)
    {
        base.SetLowBits(2);
        base.SetData(null);
    }

    public ContainerRecord(System.IO.BinaryReader reader) : base(_definition, reader, RecordKind.Shape)
    {
        base.SetLowBits(2);
    }

    public uint Key
    {
        set { _key = value; }
    }

    public bool Enabled
    {
        set { _enabled = value; }
    }

    public override int ReadHeader(System.IO.BinaryReader reader)
    {
        int result = base.ReadHeader(reader);
        _key = reader.ReadUInt32();
        uint flags = reader.ReadUInt32();
        // Only the value-4 bit of the flags word is kept, so BuildBody writes back 4 or 0 and no
        // other bits.
        _enabled = (flags & 4u) != 0;
        return result;
    }

    protected override byte[] BuildBody(ListGroup group)
    {
        byte[] body = new byte[8];
        System.BitConverter.GetBytes(_key).CopyTo(body, 0);
        body[4] = _enabled ? (byte)4 : (byte)0;
        body[5] = 10;
        body[6] = 0;
        body[7] = 0;
        return body;
    }
}
