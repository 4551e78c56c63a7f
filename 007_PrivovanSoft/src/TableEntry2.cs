/// <summary>
/// Mutable record of an id, owning state node, offset, length and flag byte; neither constructor
/// sets Length or Owner.
/// </summary>
internal sealed class TableEntry2
{
	public int Id;
	public StateNode Owner;
	public int Offset;
	public int Length;
	public byte Flags;

	public TableEntry2()
	{

	}

	public TableEntry2(int id, int offset, byte flags)
	{
		this.Id = id;
		this.Offset = offset;
		this.Flags = flags;
	}
}
