/// <summary>
/// Wraps exactly one INode and exposes it as the only child. The qualified name is CommonStrings.q
/// combined through Convert2.kis with the inner node's qualified name. The node passed in is not
/// checked, so a null node fails only when its name is asked for.
/// </summary>
internal sealed class WrappedNode : INamedBase, INode, IChildHost
{
	private readonly INode inner;

	[System.Runtime.CompilerServices.SpecialName]
	public string ConstantKey()
	{
		return CommonStrings.q;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string InnerName()
	{
		return inner.QualifiedName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public INode[] GetChildren()
	{
		return new INode[]
		{
			inner
		};
	}

	public WrappedNode(INode node)
	{
		inner = node;
	}

	public INode GetInner()
	{
		return inner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string QualifiedName()
	{
		return Convert2.kis(ConstantKey(), inner.QualifiedName());
	}
}
