/*
 * A field that refers to an IdentifiedItem held in the ItemRegistry singleton. The item is
 * resolved either by name from loaded values or by a 16-bit id from bytes. Saving writes the
 * item's id into the buffer from the base class. Target, GetKind and ToString all read through to
 * the item, so one must be loaded first.
 */
using System;
using System.Text;

internal sealed class ItemReference : FieldBase
{
    private IdentifiedItem item;

    #region Public Methods

    public ItemReference(FieldKind2 kind) : base(kind, 3, FieldFlags.Medium)
    {
    }

    public IdentifiedItem Target() => this.item;

    public byte GetKind() => this.item.GetPriority();

    /// <summary>
    /// Only values[0] is used; a non-string value there becomes null before the name lookup.
    /// </summary>
    public override void Load(object[] values) => this.item = ItemRegistry.GetInstance().FindByName(values[0] as string);

    public override void LoadFromBytes(byte[] data, int offset)
    {
        // Reads two bytes at offset, in the machine's byte order, as the registry id.
        var id = BitConverter.ToUInt16(data, offset);
        this.item = ItemRegistry.GetInstance()[id];
    }

    public override byte[] SaveToBytes()
    {
        var buffer = base.SaveToBytes();
        // Copies the id bytes into the base buffer starting at index 1, leaving index 0 as the
        // base class wrote it.
        BitConverter.GetBytes(this.item.GetId()).CopyTo(buffer, 1);
        return buffer;
    }

    /// <summary>
    /// Upper-cases the item's name using the current culture.
    /// </summary>
    public override string ToString() => this.item.GetName().ToUpper();

    #endregion Public Methods
}
