/// <summary>
/// Reference field that links to an item in ItemRegistry and carries a one-byte index.
/// LoadArguments fills it from an item name and an index. LoadBytes reads the index and then a
/// 16-bit item id. GetSize takes the base bytes, puts the index at offset 1 and copies the owner's
/// id from offset 2. ToString gives the owner's name in upper case.
/// </summary>
internal sealed class ObjectReference : FieldBase
{
    private IdentifiedItem _owner;
    private byte _index;

    public ObjectReference(FieldKind2 kind) : base(kind, 4, FieldFlags.Reference)
    {
    }

    public new IdentifiedItem GetOwner()
    {
        return _owner;
    }

    public byte Index
    {
        get { return _index; }
    }

    public override void LoadArguments(object[] args)
    {
        _owner = ItemRegistry.GetInstance().FindByName(args[0] as string);
        _index = (byte)args[1];
    }

    public override void LoadBytes(byte[] data, int offset)
    {
        _index = data[offset];
        ushort id = System.BitConverter.ToUInt16(data, offset + 1);
        _owner = ItemRegistry.GetInstance()[id];
    }

    public override byte[] GetSize()
    {
        byte[] bytes = base.GetSize();
        bytes[1] = _index;
        System.BitConverter.GetBytes(_owner.GetId()).CopyTo(bytes, 2);
        return bytes;
    }

    public override string ToString()
    {
        return _owner.GetName().ToUpper();
    }
}
