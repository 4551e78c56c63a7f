/// <summary>
/// An INode with a fixed type name and one NamedLeaf child built from the stored name.
/// </summary>
internal sealed class NamedGroup : IChildHost, INode
{
	private readonly string name;

	public NamedGroup(string name)
	{
		this.name = name;
	}

	public string TypeName()
	{
		return FlagOptions.w;
	}

	public INode[] Children()
	{
		// Each call creates a new array and a new leaf.
		return new INode[1] { new NamedLeaf(name) };
	}

	public string FullName()
	{
		return Convert2.kis(TypeName(), RuleBuilder.u(Children(), StringTable.Z(-1806760902)));
	}
}
