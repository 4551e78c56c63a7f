/// <summary>
/// Base for fixed-size fields tagged with a kind: it keeps the kind, a byte size and a flag
/// wrapper. GetBytes returns GetSize zero bytes with the kind, cast to a byte, in the first one, so
/// a size of zero throws there. The load methods do nothing unless overridden.
/// </summary>
abstract class FieldBase
{
	private KindWrapper options;
	private FieldKind2 owner;

	private int size;

	public FieldBase(FieldKind2 owner, int size) : this(owner, size, FieldFlags.None)
	{
	}

	public FieldBase(FieldKind2 owner, int size, FieldFlags flags)
	{
		this.owner = owner;
		this.size = size;
		this.options = new KindWrapper(flags);
	}

	protected FieldKind2 GetOwner()
	{
		return this.owner;
	}

	public byte GetOwnerByte()
	{
		return (byte)this.GetOwner();
	}

	public virtual void LoadArguments(object[] arguments)
	{
	}

	public virtual void LoadBytes(byte[] data, int offset)
	{
	}

	public virtual int GetSize()
	{
		return this.size;
	}

	public virtual byte[] GetBytes()
	{
		byte[] array = new byte[this.GetSize()];
		array[0] = this.GetOwnerByte();
		return array;
	}

	public KindWrapper GetOptions()
	{
		return this.options;
	}

	public override string ToString()
	{
		return string.Empty;
	}
}
