/// <summary>
/// An identifier Holder carrying a fixed flag, set at construction and read through Owner().
/// </summary>
internal sealed class OwnedName : Holder
{
	private readonly bool isOwner;

	public OwnedName(string name, bool isOwner)
		: base(SymbolKind.Identifier, name)
	{
		this.isOwner = isOwner;
	}

	public bool Owner()
	{
		return isOwner;
	}
}
